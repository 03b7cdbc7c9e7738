/*
 * Once at start, gives the object a random z rotation between minRotation and maxRotation, keeping
 * its current x and y angles.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    [SerializeField]
    private float minRotation;
    [SerializeField]
    private float maxRotation;

    private void Start()
    {
        transform.localRotation = Quaternion.Euler(new Vector3()
        {
            x = transform.localEulerAngles.x,
            y = transform.localEulerAngles.y,
            z = Random.Range(minRotation, maxRotation)
        });
    }
}
