/*
 * Runs delayed callbacks: AddTimer registers a callback with a start time and length, and Update
 * fires and removes each one once Time.time passes its end. The static Singleton is set in Awake,
 * so calls through it work only after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    public static TimerManager Singleton;

    private List<Timer> timers = new List<Timer>();

    private void Awake()
    {
        Singleton = this;
    }

    private void Update()
    {
        for (int i = 0; i < timers.Count; i++)
        {
            // Strict greater-than: a zero-length timer added this frame fires on a later frame,
            // not this one.
            if (Time.time > (timers[i].startTime + timers[i].length))
            {
                Timer timer = timers[i];
                // The callback runs before removal; i-- keeps the loop on the element that shifted
                // into this slot.
                timer.callback();
                timers.Remove(timer);
                i--;
            }
        }
    }

    public class Timer
    {
        public float startTime;
        public float length;
        public System.Action callback;

        public float GetTimeRemaining()
        {
            return Mathf.Max((startTime + length) - Time.time, 0);
        }
    }

    public Timer AddTimer(float length, System.Action callback, float startTime = -1)
    {
        
        // A negative start time means now; a start time in the past shortens the remaining wait.
        if (startTime < 0)
            startTime = Time.time;

        Timer timer = new Timer();
        timer.startTime = startTime;
        timer.length = length;
        timer.callback = callback;

        timers.Add(timer);

        return timer;
    }

    public void RemoveTimer(Timer timer)
    {
        timers.Remove(timer);
    }
}
