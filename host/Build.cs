// The host's scene-building helpers: objects, texts and buttons made in code, as a scene file would hold them.
using System;
using System.Reflection;
using RTL.Components;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	/// <summary>Inactive parent of every prefab, so prefabs never wake. Made by Scenes before the prefabs.</summary>
	public static Transform prefabs;

	/// <summary>A new object under parent. Components added to an active object wake at once, so objects whose
	/// fields must be set first are made under an inactive parent (or with active false) and activated after.</summary>
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A prefab root, kept under the inactive prefab parent.</summary>
	public static GameObject Prefab(string name)
	{
		return Obj(name, prefabs);
	}

	/// <summary>Adds a component and sets the named fields (public or private) before anything else reads them.</summary>
	public static T Add<T>(GameObject go, params object[] fieldValuePairs) where T : Component
	{
		var c = go.AddComponent<T>();
		for (int i = 0; i + 1 < fieldValuePairs.Length; i += 2)
			Set(c, (string)fieldValuePairs[i], fieldValuePairs[i + 1]);
		return c;
	}

	/// <summary>A right-to-left text (HybridRtlText); a plain Text where src reads the text back to add to it, compare it
	/// or toggle it, since a HybridRtlText reads back shaped.</summary>
	public static Text Text(string name, Transform parent, string text = "", bool plain = false)
	{
		var t = plain ? Obj(name, parent).AddComponent<Text>() : Obj(name, parent).AddComponent<HybridRtlText>();
		t.text = text;
		return t;
	}

	/// <summary>A right-to-left text (HybridRtlText, shaped when it holds Arabic) filled from the Strings files by its key
	/// (TextSetter).</summary>
	public static Text Label(string name, Transform parent, string key)
	{
		var t = Obj(name, parent).AddComponent<HybridRtlText>();
		t.gameObject.AddComponent<TextSetter>().stringTag = key;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<Image>();
	}

	/// <summary>An Image with a Button, and a child Text "Text" when a label or key is given.</summary>
	public static Button Button(string name, Transform parent, string label = null, string key = null)
	{
		var go = Obj(name, parent);
		go.AddComponent<Image>();
		var b = go.AddComponent<Button>();
		if (key != null)
			Label("Text", go.transform, key);
		else if (label != null)
			Text("Text", go.transform, label);
		return b;
	}

	/// <summary>An Animator whose "In" starts as given (see AnimatorDefaults), on prefabs as on scene objects.</summary>
	public static Animator Animator(GameObject go, bool startIn = false)
	{
		Add<AnimatorDefaults>(go, "startIn", startIn);
		return go.AddComponent<Animator>();
	}

	/// <summary>Wires a button to a public method of target as a scene file does (a persistent listener), so that a
	/// prefab's clone calls its own clone of target.</summary>
	public static void Wire(Button button, Component target, string method)
	{
		button.onClick.AddPersistentListener(target, method);
	}

	/// <summary>Sets a field by name on target's type or a base type, private ones included.</summary>
	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	static FieldInfo Field(Type type, string field)
	{
		for (var t = type; t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(type.Name, field);
	}
}

/// <summary>The stand-in for an Animator controller's default parameter values (the stub's Animator starts with none,
/// and a clone does not copy them): sets "In" when the object wakes.</summary>
public class AnimatorDefaults : MonoBehaviour
{
	public bool startIn;

	void Awake()
	{
		GetComponent<Animator>().SetBool("In", startIn);
	}
}
