/*
 * Steps the Z rotation by tickAngle whenever more than tickTime seconds have passed since the last
 * step, like a ticking clock hand.
 */
using UnityEngine;

public class ClockArm : MonoBehaviour
{
    [SerializeField]
    private float tickTime;
    [SerializeField]
    private float tickAngle;

    private float lastTickTime;

    void Update()
    {
        if (Time.time > lastTickTime + tickTime)
        {
            transform.eulerAngles = new Vector3() {x = transform.eulerAngles.x, y = transform.eulerAngles.y, z = transform.eulerAngles.z + tickAngle};
            lastTickTime = Time.time;
        }
    }
}
