/*
 * Saves a screenshot into a Screenshots folder each time S is pressed, naming the file with the
 * current local time.
 */
using System;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			string screenshotName = "Screenshot Triple Agent " + DateTime.Now.ToString("yyyy - MM - dd_HH - mm - s") + ".png";
			// A size multiplier of 1 keeps the native resolution.
			ScreenCapture.CaptureScreenshot("Screenshots/" + screenshotName, 1);
			Debug.Log("Screenshotted: " + screenshotName);
		}
	}
}
