/*
 * Runs FixCanvas at start and again from Unity's OnLevelWasLoaded callback after each level load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasFixer : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	    FixCanvas();
	}

    void OnLevelWasLoaded(int level)
    {
        FixCanvas();
    }

    void FixCanvas()
    {
    }
}
