using UnityEngine;

/// <summary>
/// What a pickup gives: "HP", "Freez" or "Bomb".
/// </summary>
public class ItemProperty : MonoBehaviour
{
    public string ItemType;
}
