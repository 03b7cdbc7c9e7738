/*
 * Component with an empty Awake; attaching it changes nothing.
 */
using UnityEngine;

public class IPhoneXCamera : MonoBehaviour
{
	private void Awake()
	{ 
	}
}
