using UnityEngine;

/// <summary>
/// One ninja of a player's NinjaList: its number, which names its attack clip, and its weapon.
/// </summary>
public class NinjaProperty : MonoBehaviour
{
    public int NinjaNumber;
    public string WeaponType;
}
