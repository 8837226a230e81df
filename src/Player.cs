/*
 * Controls one ninja in a two-player bouncing fight. Collisions with tagged walls, ground and
 * obstacles push the rigidbody with fixed diagonal forces. Update works out the facing Direction
 * from horizontal movement and mirrors the visible ninja model. Attack plays weapon animations or
 * fires a shuriken, and AttackPlayer turns the weapon type into damage for SC_GameManager at most
 * once per attack. SetReadyToStart then SetStart run each round: the first picks the model and
 * resets the position, the second unfreezes the body and launches it in a random direction.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public float startSpeed;
    public float startPositionX;
    public float startPositionY;

    /// <summary>
    /// Minimum number of seconds between direction checks in Update.
    /// </summary>
    public float VectorCheckTurm;

    public string Direction;
    public string WeaponType;

    public GameObject Weapon;

    public GameObject GameManager;
    public Rigidbody2D ShurikenBullet;

    public AudioClip PlayerJumpSND;
    public AudioClip PlayerWallSND;
    public AudioClip PlayerAttackSND;
    public AudioClip PlayerAttackedSND;

    private float NowTime;
    /// <summary>
    /// Smallest horizontal move, in world units, that flips the facing; smaller moves keep the
    /// current Direction.
    /// </summary>
    public float Chdirectionturm;

    public bool StateAttack;


    /// <summary>
    /// positionX1 holds the x from the end of the previous frame, and VectorCheckTime1 holds the
    /// NowTime of the last direction check.
    /// </summary>
    private float positionX1;
    private float positionX2;
    private float VectorCheckTime1;


    /// <summary>
    /// AttackCount goes up by one for each attack started. DamageCount is set equal to it and then
    /// moved one past it when a hit lands, which allows one hit per swing.
    /// </summary>
    public int AttackCount;
    public int DamageCount;
    public int SwordDMG;
    public int AxeDMG;
    public int SpearDMG;
    public int ShurikenDMG;
    public int WoodArrowDMG;
    public int Damage;
    public GameObject SelectedNinja;
    public GameObject[] NinjaList;
    
    
    /// <summary>
    /// Every movement force goes to this rigidbody, while constraints are set on the Rigidbody2D
    /// found with GetComponent.
    /// </summary>
    [SerializeField] private Rigidbody2D objectRigidobody2d;
    [SerializeField] private GameObject PlayerPrefab;
    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        // Rotation stays frozen until SetStart clears all constraints.
        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

    }



    void OnCollisionEnter2D (Collision2D collision)
     {
         // Tags are compared as strings. The left wall pushes up and right: (1,1) normalized is
         // about (0.707, 0.707), and times 100 that gives about 70.7 on each axis.
         if (collision.gameObject.tag == "WallLeft_Normal")
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(PlayerWallSND);
            Vector2 v = new Vector2(1,1);
            v = v.normalized;
            objectRigidobody2d.AddForce(v*100);

        }
        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(PlayerWallSND);
            Vector2 v = new Vector2(-1, 1);
            v = v.normalized;
            objectRigidobody2d.AddForce(v * 100);
        }
        else if (collision.gameObject.tag == "Ground_Normal")
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(PlayerJumpSND);
            // A ground bounce keeps going in the facing direction that Update or SetStart last
            // set.
            if (Direction == "Left") {
                Vector2 v = new Vector2(-1, 1);
                v = v.normalized;
                objectRigidobody2d.AddForce(v * 100);
            }
            else
            {
                Vector2 v = new Vector2(1, 1);
                v = v.normalized;
                objectRigidobody2d.AddForce(v * 100);
            }

            // Both directions use the same clip, because the mirroring comes from the PlayerPrefab
            // localScale that Update sets.
            PlayerPrefab.GetComponent<Animation>().Play("Ninja_Jump_Right_1");

        }
        else if (collision.gameObject.tag == "Obstacles")
        {
            if (Direction == "Left")
            {
                Vector2 v = new Vector2(-1, 1);
                v = v.normalized;
                objectRigidobody2d.AddForce(v * 100);
            }
            else
            {
                Vector2 v = new Vector2(1, 1);
                v = v.normalized;
                objectRigidobody2d.AddForce(v * 100);
            }
            PlayerPrefab.GetComponent<Animation>().Play("Ninja_Jump_Right_1");
        }
        else if (collision.gameObject.tag == "Item")
        {
            // An HP item passes this player's tag so the manager knows which player picked it up.
            if (collision.gameObject.GetComponent<ItemProperty>().ItemType == "HP")
            {
                GameManager.GetComponent<SC_GameManager>().ItemGetHP(this.gameObject.tag);
            }
            else if (collision.gameObject.GetComponent<ItemProperty>().ItemType == "Freez")
            {

                

            }
            else if (collision.gameObject.GetComponent<ItemProperty>().ItemType == "Bomb")
            {
                
            }
        }
        else if (collision.gameObject.tag == "Player2")
        {
            if (StateAttack == true)
            {
                
            }
        }
        else if (collision.gameObject.tag == "Player1")
        {
            if (StateAttack == true)
            {
                
            }
        }

     }

    // Update is called once per frame
    void Update()
    {
        // positionX1 was stored at the end of the previous frame, so the check compares one
        // frame's movement. For example, with Chdirectionturm 0.05, an x that drops from 2.00 to
        // 1.93 gives 0.07, and the facing turns Left.
        if (VectorCheckTurm <= NowTime - VectorCheckTime1)
        {
            positionX2 = this.gameObject.GetComponent<Transform>().position.x;
                
            if (positionX1 - positionX2 >= Chdirectionturm)
            {
                PlayerPrefab.transform.localScale = new Vector3(-1, 1, 1);
                Direction = "Left";
            }
            else if (positionX1 - positionX2 <= Chdirectionturm * -1)
            {
                PlayerPrefab.transform.localScale = new Vector3(1, 1, 1);
                Direction = "Right";
            }
            // The next check waits until VectorCheckTurm seconds have passed from this one.
            VectorCheckTime1 = NowTime;
        }
        // NowTime only adds up frame time here, and SetStart sets it back to zero.
        NowTime += Time.deltaTime;
        positionX1 = this.gameObject.GetComponent<Transform>().position.x;
    }

    /// <summary>
    /// Changes only the x scale of this object's own transform and keeps y and z, unlike Update,
    /// which mirrors PlayerPrefab.
    /// </summary>
    public void ChangeDirection(float direction)
    {
        Vector3 scaleNow = this.gameObject.GetComponent<Transform>().localScale;
        scaleNow.x = direction;
        this.gameObject.GetComponent<Transform>().localScale = scaleNow;
    }

    public void Attack()
    {
        if (GameManager.GetComponent<SC_GameManager>().GameState == "Started")
        {
            string PlayName = "Ninja_Attack_" + PlayerPrefab.GetComponent<NinjaProperty>().NinjaNumber;
            // A new attack can start only when this object's Animation is idle, so the length of
            // the weapon animation acts as a cooldown.
            if (!gameObject.GetComponent<Animation>().isPlaying)
            {
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(PlayerAttackSND);
                AttackCount++;
                // Setting DamageCount equal to AttackCount allows one hit for AttackPlayer during
                // this swing.
                DamageCount = AttackCount;

                // A weapon type that matches no branch still plays the sound and counts the
                // attack, but plays no animation.
                if (WeaponType == "Sword")
                {
                    PlayerPrefab.GetComponent<Animation>().Play("Ninja_Attack_Sword_01");

                    if (Direction == "Left")
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Sword_Left");
                    }
                    else
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Sword_Right");
                    }
                }

                else if (WeaponType == "Axe")
                {
                    PlayerPrefab.GetComponent<Animation>().Play("Ninja_Attack_Axe_01");

                    if (Direction == "Left")
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Axe_Left");
                    }
                    else
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Axe_Right");
                    }
                }

                else if (WeaponType == "Spear")
                {
                    PlayerPrefab.GetComponent<Animation>().Play("Ninja_Attack_Spear_01");

                    if (Direction == "Left")
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Spear_Left");
                    }
                    else
                    {
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Spear_Right");
                    }
                }

                else if (WeaponType == "Shuriken")
                {
                    PlayerPrefab.GetComponent<Animation>().Play("Ninja_Attack_Shuriken_01");
                    
                    if (Direction == "Left")
                    {
                        // The clone spawns at the Weapon transform, learns its owner through
                        // SC_WeaponCol.PlayerPref and gets a sideways force of 100 in the facing
                        // direction.
                        Rigidbody2D instantiatedClone1 = Instantiate(ShurikenBullet, Weapon.transform.position, Weapon.transform.rotation);
                        instantiatedClone1.GetComponent<SC_WeaponCol>().PlayerPref = this.gameObject;
                        Vector2 VectorShuriken1 = new Vector2(-1, 0);
                        VectorShuriken1 = VectorShuriken1.normalized;
                        instantiatedClone1.AddForce(VectorShuriken1 * 100);
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Shuriken_Left");
                    }
                    else
                    {
                        Rigidbody2D instantiatedClone1 = Instantiate(ShurikenBullet, Weapon.transform.position, Weapon.transform.rotation);
                        instantiatedClone1.GetComponent<SC_WeaponCol>().PlayerPref = this.gameObject;
                        Vector2 VectorShuriken1 = new Vector2(1, 0);
                        VectorShuriken1 = VectorShuriken1.normalized;
                        instantiatedClone1.AddForce(VectorShuriken1 * 100);
                        gameObject.GetComponent<Animation>().Play("Weapon_Attack_Shuriken_Right");
                    }

                }
            }
        }
    }


    /// <summary>
    /// Works as a toggle. With no model it picks the NinjaList entry given by the manager's
    /// selection for this tag, shows it and takes its weapon type. With a model it hides and clears
    /// it. Both cases put the player back at the start position and freeze rotation.
    /// </summary>
    public void SetReadyToStart()
    {
        if (PlayerPrefab == null)
        {
            // Any tag other than Player1 uses Player2Selected.
            if (tag == "Player1")
            {
                PlayerPrefab = NinjaList[GameManager.GetComponent<SC_GameManager>().Player1Selected];
                PlayerPrefab.SetActive(true);
                WeaponType = PlayerPrefab.GetComponent<NinjaProperty>().WeaponType;
            }
            else
            {
                PlayerPrefab = NinjaList[GameManager.GetComponent<SC_GameManager>().Player2Selected];
                PlayerPrefab.SetActive(true);
                WeaponType = PlayerPrefab.GetComponent<NinjaProperty>().WeaponType;
            }
            
        }
        else
        {
            PlayerPrefab.SetActive(false);
            PlayerPrefab = null;
        }
        transform.position = new Vector2(startPositionX, startPositionY);
        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    public void SetStart()
    {
        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        // Each component is in [-1, 1] before normalizing. For example, (-0.3, 0.4) becomes (-0.6,
        // 0.8), which sets Left and launches with 0.8 × startSpeed upward.
        float tempX = UnityEngine.Random.Range(-1f, 1.0f);
        float tempY = UnityEngine.Random.Range(-1f, 1.0f);
        Vector2 v = new Vector2(tempX, tempY);
        v = v.normalized;
        if (v.x >= 0)
        {
            Direction = "Right";
        }
        else
        {
            Direction = "Left";
        }
        objectRigidobody2d.AddForce(v * startSpeed);
        // Restarts the direction-check clock for the new round.
        NowTime = 0;
        VectorCheckTime1 = 0;
        StateAttack = false;

        // The manager receives the weapon for this player's tag. The weapon change methods below
        // do the same after each switch.
        GameManager.GetComponent<SC_GameManager>().SetWeapon(this.gameObject.tag,WeaponType);
    }
    public void SetAttack()
    {
        StateAttack = true;
    }
    public void SetNormal()
    {
        StateAttack = false;
    }

    public void AttackPlayer(GameObject Player){
        // The checks run one after another, so a weapon type with no match keeps the Damage from
        // the last hit.
        if (WeaponType == "Sword")
        {
            Damage = SwordDMG;
        }
        if (WeaponType == "Axe")
        {
            Damage = AxeDMG;
        }
        if (WeaponType == "Spear")
        {
            Damage = SpearDMG;
        }
        if (WeaponType == "Shuriken")
        {
            Damage = ShurikenDMG;
        }

        // Damage lands only while DamageCount equals AttackCount. For example, at 3 and 3 a hit
        // lands and DamageCount becomes 4, so later contacts are ignored until Attack sets both to
        // 4.
        if (DamageCount == AttackCount)
        {
            if (Player.gameObject.tag =="Player1")
            {
                DamageCount += 1;
                GameManager.GetComponent<SC_GameManager>().AttackPlayer1(Damage);
                // The victim gets the attacker so it can work out which way to be knocked back.
                Player.GetComponent<Player>().Attacked(this.gameObject);
            }
            else if (Player.gameObject.tag == "Player2")
            {
                DamageCount += 1;
                GameManager.GetComponent<SC_GameManager>().AttackPlayer2(Damage);
                Player.GetComponent<Player>().Attacked(this.gameObject);
            }
        }
    }

    public void Attacked(GameObject Player)
    {
        // A victim to the right of the attacker, or level with it, is pushed right with force 200,
        // and one to the left is pushed left.
        float unitPosition = this.gameObject.transform.position.x-Player.transform.position.x;
            PlayerPrefab.GetComponent<Animation>().Play("Ninja_TakeDamage_LeftToRight");
            gameObject.GetComponent<AudioSource>().PlayOneShot(PlayerAttackedSND);
                if (unitPosition >= 0)
                {
                    Vector2 VectorKB = new Vector2(1, 0);
                    VectorKB = VectorKB.normalized;
                    objectRigidobody2d.AddForce(VectorKB * 200);
                }
                else
                {
                    Vector2 VectorKB = new Vector2(-1, 0);
                    VectorKB = VectorKB.normalized;
                    objectRigidobody2d.AddForce(VectorKB * 200);
                }
    }

    public void ChangeWeaponSword()
    {
        WeaponType = "Sword";
        GameManager.GetComponent<SC_GameManager>().SetWeapon(this.gameObject.tag, WeaponType);
    }

    public void ChangeWeaponSpear()
    {
        WeaponType = "Spear";
        GameManager.GetComponent<SC_GameManager>().SetWeapon(this.gameObject.tag, WeaponType);
    }

    public void ChangeWeaponAxe()
    {
        WeaponType = "Axe";
        GameManager.GetComponent<SC_GameManager>().SetWeapon(this.gameObject.tag, WeaponType);
    }

    public void ChangeWeaponShuriken()
    {
        WeaponType = "Shuriken";
        GameManager.GetComponent<SC_GameManager>().SetWeapon(this.gameObject.tag, WeaponType);
    }
}
