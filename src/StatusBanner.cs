/*
 * Holds references to one player's name, win condition and result labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusBanner : MonoBehaviour
{
    public Text playerName;
    public Text winCondition;
    public Text resultText;
}
