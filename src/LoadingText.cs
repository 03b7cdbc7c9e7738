/*
 * Animates a dot sequence after a fixed message, advancing one step every animTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour {
    public string message;
    public float animTime;

    private Text text;
    private string indicatorText;
    private float lastUpdateTime;

    private void Awake() {
        text = GetComponentInChildren<Text>();
    }

    void Update() {
        if (Time.time >= lastUpdateTime + animTime) {
            Debug.Log("Update text");
            // Cycles through ".", "..", "..." and empty. The initial null value falls into the
            // default case, so the first update shows one dot.
            switch (indicatorText) {
                case ".":
                    indicatorText = "..";
                    break;
                case "..":
                    indicatorText = "...";
                    break;
                case "...":
                    indicatorText = string.Empty;
                    break;
                default:
                    indicatorText = ".";
                    break;
            }

            text.text = message + indicatorText;

            // The time is stamped here rather than advanced by animTime, so any frame overshoot is
            // not carried into the next step.
            lastUpdateTime = Time.time;
        }
    }
}
