/*
 * Sets the canvas scaler's width/height match from the screen's aspect ratio when the object
 * wakes, so the UI adapts to narrow or wide screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectFixer : MonoBehaviour
{
    private void Awake()
    {
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();

        float aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        float maxAspect = 0.75f;
        float minAspect = 0.5f;

        Debug.Log("Aspect is " + aspect);
        // InverseLerp clamps to 0..1: an aspect of 0.5 or less gives 0 (match width), 0.75 or more
        // gives 1 (match height), and 1080x1920 (0.5625) gives 0.25.
        canvasScaler.matchWidthOrHeight = Mathf.InverseLerp(minAspect, maxAspect, aspect);
    }
}
