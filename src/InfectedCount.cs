/*
 * Shows the game manager's infected count as text, read once at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class InfectedCount : MonoBehaviour {
    void Start() {
        GetComponent<Text>().text = GameManager.Singleton.GetInfectedCount().ToString();
    }
}
