/*
 * Waits for GameManager's charge time after Start, then asks GameManager to open the scanner login
 * screen.
 */
using UnityEngine;

public class ScannerChargingScreen : MonoBehaviour
{
    public GameObject scannerLoginScreen;

    private float chargeFinishedTime;

    void Start()
    {
        chargeFinishedTime = Time.time + GameManager.Singleton.GetChargeTime();
    }

    void Update()
    {
        // The deadline is an absolute Time.time value set once in Start. Once it passes, the check
        // holds on every later frame.
        if (Time.time >= chargeFinishedTime)
        {
            GameManager.Singleton.OpenScreen(scannerLoginScreen);
        }
    }
}
