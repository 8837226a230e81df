/*
 * Turns trigger contacts of a weapon or thrown weapon into hits. Touching the other player's tag
 * makes the owning Player attack that object and spawns a hit effect. Touching walls, another
 * weapon or a bullet spawns an impact effect instead. All effects appear at PowPosition. Objects
 * flagged IsBullet destroy themselves on those impacts but not on player contact.
 */
using UnityEngine;

public class SC_WeaponCol : MonoBehaviour
{

    /// <summary>
    /// The owning player; a contact whose tag matches this object's tag is ignored as self-contact.
    /// </summary>
    public GameObject PlayerPref;

    public GameObject PowEffect;

    public GameObject LeftWallEffect;
    public GameObject RightWallEffect;

    public GameObject PowPosition;

    public bool IsBullet;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player1")
        {
            if (PlayerPref.gameObject.tag == collision.gameObject.tag)
            {
                return;
            }
            else
            {
                Debug.Log(PlayerPref.GetComponent<Player>().DamageCount);
                Debug.Log(PlayerPref.GetComponent<Player>().AttackCount);
                // A hit goes through only while the owner's DamageCount equals its AttackCount;
                // when they differ, the contact does nothing.
                if (PlayerPref.GetComponent<Player>().DamageCount == PlayerPref.GetComponent<Player>().AttackCount)
                {
                    PlayerPref.GetComponent<Player>().AttackPlayer(collision.gameObject);

                    Instantiate(PowEffect, PowPosition.transform.position, PowPosition.transform.rotation);
                }
            }

        }
        else if (collision.gameObject.tag == "Player2")
        {
            if (PlayerPref.gameObject.tag == collision.gameObject.tag)
            {
                return;
            }
            if (PlayerPref.GetComponent<Player>().DamageCount == PlayerPref.GetComponent<Player>().AttackCount)
            {
                PlayerPref.GetComponent<Player>().AttackPlayer(collision.gameObject);

                Instantiate(PowEffect, PowPosition.transform.position, PowPosition.transform.rotation);
            }
        }

        else if (collision.gameObject.tag == "WallLeft_Normal")
        {
            Instantiate(LeftWallEffect, PowPosition.transform.position, PowPosition.transform.rotation);

            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }

        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            Instantiate(RightWallEffect, PowPosition.transform.position, PowPosition.transform.rotation);

            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }
        else if (collision.gameObject.tag == "Weapon")
        {
            // Clashes with another weapon or a bullet reuse the left-wall effect.
            Instantiate(LeftWallEffect, PowPosition.transform.position, PowPosition.transform.rotation);

            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }
        else if (collision.gameObject.tag == "Bullet")
        {
            Instantiate(LeftWallEffect, PowPosition.transform.position, PowPosition.transform.rotation);

            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }
    }

}
