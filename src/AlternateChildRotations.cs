/*
 * At start, sets each direct child's Z rotation from the array in turn, cycling when children
 * outnumber entries, while keeping X and Y.
 */
using UnityEngine;

public class AlternateChildRotations : MonoBehaviour
{

    [SerializeField] private float[] rotations;

	void Start ()
	{
	    // Returning on an empty array also keeps the modulo below from dividing by zero.
	    if (rotations.Length == 0)
	    {
	        return;
	    }
	    int i = 0;
        foreach (Transform child in transform)
        {
            
            child.transform.localRotation = Quaternion.Euler(new Vector3() {x = child.localEulerAngles.x, y = child.localEulerAngles.y, z = rotations[i]});
            i = (i + 1) % rotations.Length;
        }
	}
	
}
