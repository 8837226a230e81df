/*
 * Builds the game's objects by hand and wires every field that the game's components read. Make
 * gives each object a Collider2D, a tag and an active state. The constructor adds the manager,
 * stage, walls, ground, a shuriken template, both players, the UI, the banner and the ad
 * component, setting private serialized fields through reflection. Order matters: the manager and
 * the shuriken exist before the players, which take references to both.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code from the game's own classes in place of the engine's scene file.
/// Art, sounds and clips are blank placeholders.
/// </summary>
public class NinjaScene
{
    public SC_GameManager Manager;
    public SC_StageManager Stage;
    public Player Player1, Player2;
    public BannerSystem Banner;
    public GameObject BannerRemove;

    /// <summary>
    /// Field initializers run inside new NinjaScene(), after Build's EngineLoop.Reset, so these
    /// effects land in the fresh scene and are shared by the shuriken, both weapons and the
    /// manager.
    /// </summary>
    readonly GameObject pow = Effect("Pow");
    readonly GameObject wallLeftEffect = Effect("WallLeftEffect");
    readonly GameObject wallRightEffect = Effect("WallRightEffect");

    /// <summary>Unloads whatever ran before, as a fresh start of the program, and builds the scene.</summary>
    public static NinjaScene Build()
    {
        // Clears the scene first so that lookups by tag don't find objects of an earlier build.
        EngineLoop.Reset();
        return new NinjaScene();
    }

    NinjaScene()
    {
        GameObject managerObject = Make("GameManager");
        // The AudioSource goes on before SC_GameManager so it is already on the object when the
        // manager is added.
        managerObject.AddComponent<AudioSource>();
        Manager = managerObject.AddComponent<SC_GameManager>();
        Stage = Make("Stage").AddComponent<SC_StageManager>();
        Stage.Obstacles = new[] { Make("Obstacle1", "Obstacles"), Make("Obstacle2", "Obstacles") };
        // The walls and ground keep no reference; Host's touch command reaches them by tag, e.g.
        // "touch 1 Ground_Normal".
        Make("WallLeft", "WallLeft_Normal");
        Make("WallRight", "WallRight_Normal");
        Make("Ground", "Ground_Normal");

        // The shuriken's "Bullet" tag is what Host's shot command looks for; it carries both
        // collision components, each marked as a bullet, with the same effects and itself as
        // PowPosition.
        GameObject shuriken = EngineLoop.Asset("Shuriken");
        shuriken.tag = "Bullet";
        // The Rigidbody2D is required: MakePlayer reads it as each player's ShurikenBullet.
        shuriken.AddComponent<Rigidbody2D>();
        SC_WeaponCol shurikenCol = shuriken.AddComponent<SC_WeaponCol>();
        shurikenCol.IsBullet = true;
        Effects(shurikenCol, shuriken);
        SC_BulletCol bulletCol = shuriken.AddComponent<SC_BulletCol>();
        bulletCol.IsBullet = true;
        bulletCol.PowEffect = pow;
        bulletCol.LeftWallEffect = wallLeftEffect;
        bulletCol.RightWallEffect = wallRightEffect;
        bulletCol.PowPosition = shuriken;

        // Player1 starts at x 1 and Player2 at x -1, both at y 2.
        Player1 = MakePlayer("Player1", 1, shuriken);
        Player2 = MakePlayer("Player2", -1, shuriken);

        SC_GameManager m = Manager;
        m.Player1 = Player1.gameObject;
        m.Player2 = Player2.gameObject;
        m.Player1HPUI = Ui<Slider>("Player1HP").gameObject;
        m.Player2HPUI = Ui<Slider>("Player2HP").gameObject;
        m.Player1HPUI.GetComponent<Slider>().value = 100;
        m.Player2HPUI.GetComponent<Slider>().value = 100;
        m.Player1ResultUI = Make("Player1Result", active: false);
        m.Player2ResultUI = Make("Player2Result", active: false);
        m.Player1ScoredUI = Make("Player1Scored", active: false);
        m.Player2ScoredUI = Make("Player2Scored", active: false);
        m.Player1ScoreManager = ScoreMarks("Player1Score");
        m.Player2ScoreManager = ScoreMarks("Player2Score");
        m.Player1ReadyButton = Make("Player1ReadyButton");
        m.Player2ReadyButton = Make("Player2ReadyButton");
        m.Player1ReadyUI = Make("Player1Ready", active: false);
        m.Player2ReadyUI = Make("Player2Ready", active: false);
        m.StageManager = Stage.gameObject;
        m.StartPopup = Make("StartPopup");
        m.EffectPow = pow;
        m.P1WeaponSwordUI = Ui<Image>("P1Sword").gameObject;
        m.P1WeaponSpearUI = Ui<Image>("P1Spear").gameObject;
        m.P1WeaponShurikenUI = Ui<Image>("P1Shuriken").gameObject;
        m.P2WeaponSwordUI = Ui<Image>("P2Sword").gameObject;
        m.P2WeaponSpearUI = Ui<Image>("P2Spear").gameObject;
        m.P2WeaponShurikenUI = Ui<Image>("P2Shuriken").gameObject;
        // Hidden at first, so Status prints "-" for the count until the manager shows it.
        m.GameStartCountUI = Ui<Text>("GameStartCount").gameObject;
        m.GameStartCountUI.SetActive(false);
        m.DebugUI = Ui<Text>("Debug").gameObject;
        m.ExitPopupUI = Make("ExitPopup", active: false);
        m.ReviewPopupUI = Make("ReviewPopup");
        m.ItemSpawnArea = Make("ItemSpawnArea");
        m.ItemSpawnArea.transform.position = new Vector3(0, 3, 0);
        // The single item template, tagged "Item" and of type "HP", is all of Items.
        GameObject item = EngineLoop.Asset("ItemHP");
        item.tag = "Item";
        item.AddComponent<Collider2D>();
        item.AddComponent<ItemProperty>().ItemType = "HP";
        m.Items = new[] { item };
        m.StartCountSND = new AudioClip("count");
        m.MusicSND = Make("Music").AddComponent<AudioSource>();
        m.WeaponEnable = Color.white;
        m.WeaponDisable = Color.black;
        m.WinningScore = 3;
        m.Player1HP = 100;
        m.Player2HP = 100;
        BannerRemove = Make("BannerRemove");
        // BannerRemove is private on the manager, so it is set by reflection; the same object is
        // kept in this class's field for Status.
        Serialized(m, "BannerRemove", BannerRemove);

        Banner = Make("Banner").AddComponent<BannerSystem>();
        Banner.width = 400;
        Banner.height = 100;
        // The image's default 1×1 box spans x -0.5 to 0.5 and y -4.5 to -3.5, so a click at the
        // close button's position, x 2.3, hits only the close box.
        Banner.image = Make("BannerImage");
        Banner.image.transform.position = new Vector3(0, -4, 0);
        Banner.image.AddComponent<SpriteRenderer>();
        Banner.image.AddComponent<BoxCollider>();
        Banner.close = Make("BannerClose");
        Banner.close.transform.position = new Vector3(2.3f, -3.3f, -1);
        Banner.close.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1);
        Banner.camera = Make("Camera").AddComponent<Camera>();
        Banner.camera.transform.position = new Vector3(0, 0, -10);
        // A non-empty BANNER_URL replaces the banner's url; otherwise the component keeps its own.
        string url = Environment.GetEnvironmentVariable("BANNER_URL");
        if (!string.IsNullOrEmpty(url))
            Banner.url = url;

        Make("GoogleAdmob").AddComponent<GoogleAdmob>();
    }

    Player MakePlayer(string tag, float x, GameObject shuriken)
    {
        // The body is tagged with its own name, which the ready command passes to the manager.
        GameObject body = Make(tag, tag);
        body.transform.position = new Vector3(x, 2, 0);
        body.AddComponent<AudioSource>();
        body.AddComponent<Animation>();
        Player p = body.AddComponent<Player>();
        Serialized(p, "objectRigidobody2d", body.AddComponent<Rigidbody2D>());
        p.startSpeed = 300;
        p.startPositionX = x;
        p.startPositionY = 2;
        p.VectorCheckTurm = 0.1f;
        p.Chdirectionturm = 0.05f;
        p.GameManager = Manager.gameObject;
        p.ShurikenBullet = shuriken.GetComponent<Rigidbody2D>();
        p.PlayerJumpSND = new AudioClip("jump");
        p.PlayerWallSND = new AudioClip("wall");
        p.PlayerAttackSND = new AudioClip("attack");
        p.PlayerAttackedSND = new AudioClip("attacked");
        p.SwordDMG = 34;
        p.AxeDMG = 40;
        p.SpearDMG = 25;
        p.ShurikenDMG = 15;
        p.WoodArrowDMG = 10;

        // The weapon starts at the body's position but isn't its child; PlayerPref links it back
        // to the body.
        p.Weapon = Make(tag + "Weapon", "Weapon");
        p.Weapon.transform.position = body.transform.position;
        SC_WeaponCol weapon = p.Weapon.AddComponent<SC_WeaponCol>();
        weapon.PlayerPref = body;
        Effects(weapon, p.Weapon);

        // One inactive ninja, number 1 with a sword, makes up the whole NinjaList.
        GameObject ninja = Make(tag + "Ninja", active: false);
        ninja.AddComponent<Animation>();
        NinjaProperty property = ninja.AddComponent<NinjaProperty>();
        property.NinjaNumber = 1;
        property.WeaponType = "Sword";
        p.NinjaList = new[] { ninja };
        return p;
    }

    void Effects(SC_WeaponCol weapon, GameObject position)
    {
        weapon.PowEffect = pow;
        weapon.LeftWallEffect = wallLeftEffect;
        weapon.RightWallEffect = wallRightEffect;
        weapon.PowPosition = position;
    }

    static GameObject Effect(string name)
    {
        GameObject effect = EngineLoop.Asset(name);
        effect.tag = "Effect";
        return effect;
    }

    GameObject ScoreMarks(string name)
    {
        SC_ScoreUIManager score = Make(name).AddComponent<SC_ScoreUIManager>();
        // Three marks, named like Player1ScoreMark1 to 3, start black, so Host counts none of them
        // lit.
        score.ScoreMarks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            score.ScoreMarks[i] = Ui<Image>(name + "Mark" + (i + 1)).gameObject;
            score.ScoreMarks[i].GetComponent<Image>().color = Color.black;
        }
        return score.gameObject;
    }

    static T Ui<T>(string name) where T : Component
    {
        return Make(name).AddComponent<T>();
    }

    static GameObject Make(string name, string tag = "Untagged", bool active = true)
    {
        // Every object gets a Collider2D so that any object can be the other side of Host's
        // trigger messages.
        GameObject obj = new GameObject(name) { tag = tag };
        obj.AddComponent<Collider2D>();
        obj.SetActive(active);
        return obj;
    }

    /// <summary>Sets a [SerializeField] private field, as the engine does when it loads a scene.</summary>
    static void Serialized(object target, string field, object value)
    {
        // GetField finds only fields declared on the runtime type itself; when none matches it
        // returns null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
