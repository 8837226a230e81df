/*
 * Handles a projectile's trigger contacts with the arena walls. Entering a trigger tagged
 * "WallLeft_Normal" or "WallRight_Normal" spawns that side's wall effect at this object's own
 * position and rotation. If IsBullet is set, the object is then destroyed.
 */
using UnityEngine;

public class SC_BulletCol : MonoBehaviour
{
    public GameObject PowEffect;

    public GameObject LeftWallEffect;
    public GameObject RightWallEffect;

    public GameObject PowPosition;

    /// <summary>
    /// When false, wall contacts still spawn the effect but the object stays in play.
    /// </summary>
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
            if (IsBullet)
            {
            }
        }
        else if (collision.gameObject.tag == "Player2")
        {
            if (IsBullet)
            {
            }
        }

        else if (collision.gameObject.tag == "WallLeft_Normal")
        {
            Instantiate(LeftWallEffect, this.gameObject.transform.position, this.gameObject.transform.rotation);
            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }

        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            Instantiate(RightWallEffect, this.gameObject.transform.position, this.gameObject.transform.rotation);
            if (IsBullet)
            {
                Destroy(this.gameObject);
            }
        }

    }

}
