/*
 * Waits titleDelay, plays the title transitions in, then starts loading MainScene asynchronously
 * without waiting on it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
	[SerializeField]
	private float logoDelay;
	[SerializeField]
	private float titleDelay;
	[SerializeField]
	private float editorLoadDelay;

	[SerializeField]
	private UITransition logo;
	[SerializeField]
	private UITransition[] titleScreen;

	private void Start()
	{
		StartCoroutine(LoadMainScene());
	}

	private IEnumerator LoadMainScene()
	{
		yield return new WaitForSeconds(titleDelay);
		foreach (var transition in titleScreen)
		{
			transition.SetIn(true, false);
		}
		// The load is started but not awaited, so the coroutine ends here while loading continues.
		SceneManager.LoadSceneAsync("MainScene");
	}
}
