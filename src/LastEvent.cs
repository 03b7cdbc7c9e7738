/*
 * Event whose Init override has an empty body and never calls base.Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastEvent : Event {

	[SerializeField]
	private Image statusImage;
    [SerializeField]
    private Text infoText;

    private int index;
    private bool previous = true;

    public override void Init() {
    }
}
