/*
 * Component whose Awake is empty, so attaching it has no effect.
 */
using UnityEngine;

public class IPhoneXBlackout : MonoBehaviour
{
	private void Awake()
	{
	}
}
