/*
 * Forwards UI pointer down and up on this object to plain C# events, raising each only when it has
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DownUpEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Action OnDown;
    public event Action OnUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
        {
            OnDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
        {
            OnUp();
        }
    }
}
