/*
 * Gives a pressed look by shifting a target transform by a fixed offset on pointer down and
 * restoring it on pointer up; the target defaults to this transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnim : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
	private Transform target;
    [SerializeField]
	private Vector2 offset;

    private Vector3 upPosition;

	void Start ()
	{
	    if (target == null)
	    {
	        target = transform;
	    }
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        upPosition = target.localPosition;
        target.localPosition = upPosition + (Vector3)offset;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        target.localPosition = upPosition;
    }
}
