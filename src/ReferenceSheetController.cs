/*
 * Toggles a sheet through the Animator bool "In": opening sets Time.timeScale to 0 and hides the
 * pause buttons, and closing restores timescale 1 and shows them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReferenceSheetController : MonoBehaviour
{
	[SerializeField]
	private GameObject pauseButtons;

	public Animator sheetAnimator;

	private void Awake()
	{

	}

	private void Update()
	{

	}

	private void UpdateSheet()
	{

	}

	private void ToggleSheet()
	{
		if (!sheetAnimator.GetBool("In"))
		{
			Time.timeScale = 0;
			if (sheetAnimator)
			{
				sheetAnimator.SetBool("In", true);
			}
			pauseButtons.SetActive(false);
		}
		else
		{
			Time.timeScale = 1;
			if (sheetAnimator)
			{
				sheetAnimator.SetBool("In", false);
			}
			pauseButtons.SetActive(true);
		}
	}
}
