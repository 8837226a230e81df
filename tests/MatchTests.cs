/*
 * Drives whole matches through scripted commands and checks the results: boot and sign-in gating,
 * ready toggling and the countdown, motion and facing, attacks, hits, rounds, weapon icons, items
 * and resets. Each test starts a scene with Start or Fight, feeds Do commands and waits, then
 * reads match state from M, the players from P1 and P2, and the log through Logged or Tagged
 * counts. Timing is checked by waiting across boundaries, such as 4.9 and then 5.1 seconds.
 * Several tests rely on Fight leaving the round already in the Started state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs of a match: boot, ready, motion, attacks, hits, rounds, weapons, items, resets.</summary>
public class MatchTests : GameTest
{
    /// <summary>
    /// Reads an icon's tint; throughout these tests white means lit or selected and black means
    /// unlit.
    /// </summary>
    static Color Icon(GameObject icon)
    {
        return icon.GetComponent<Image>().color;
    }

    /// <summary>
    /// Before Host.Boot the ready press is ignored and the review popup shows, while the debug text
    /// reads "false". Once boot runs, the game starts, the sign-in callback logs a false result,
    /// the first obstacle stays hidden until a round starts, and the same press now registers.
    /// </summary>
    [Fact]
    public void Boot_SetsUpAndTakesReadyPressesOnlyAfterSignInAnswers()
    {
        Start(boot: false);
        Do("ready 1");
        Assert.False(M.Player1Ready);
        Assert.False(M.IsGameStarted);
        Assert.True(M.ReviewPopupUI.activeSelf);
        Assert.False(Host.Scene.BannerRemove.activeSelf);
        Assert.Equal("false", M.DebugUI.GetComponent<Text>().text);

        Host.Boot();
        Assert.True(M.IsGameStarted);
        Assert.Equal(1, Logged("LoginCallBackGPGS False"));
        Assert.False(Host.Scene.Stage.Obstacles[0].activeSelf);
        Do("ready 1");
        Assert.True(M.Player1Ready);
    }

    /// <summary>
    /// A second press of the same player's ready clears the mark again, so only one press from each
    /// player starts the round. The countdown text steps 3, 2, 1 and then FIGHT, one second apart.
    /// The state becomes Started only 0.5 seconds after FIGHT, at which point the body is unfrozen
    /// with a speed of 6.
    /// </summary>
    [Fact]
    public void Ready_PressesToggleMarksAndBothStartTheCountdown()
    {
        Start();
        Do("ready 1", "ready 1");
        Assert.False(M.Player1Ready);
        Assert.False(M.Player1ReadyUI.activeSelf);

        Do("ready 2", "ready 1");
        Text count = M.GameStartCountUI.GetComponent<Text>();
        Assert.True(P1.NinjaList[0].activeSelf && P2.NinjaList[0].activeSelf);
        Assert.False(M.StartPopup.activeSelf);
        Assert.False(M.Player1Ready || M.Player2Ready);
        Assert.Equal("3", count.text);
        Do("wait 1");
        Assert.Equal("2", count.text);
        Do("wait 1");
        Assert.Equal("1", count.text);
        Do("wait 1");
        Assert.Equal("FIGHT", count.text);
        Assert.NotEqual("Started", M.GameState);
        Do("wait 0.5");
        Assert.Equal("Started", M.GameState);
        Assert.False(M.GameStartCountUI.activeSelf);
        Assert.True(Host.Scene.Stage.Obstacles[0].activeSelf);
        Assert.Equal(RigidbodyConstraints2D.None, P1.GetComponent<Rigidbody2D>().constraints);
        Assert.Equal(6f, P1.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
    }

    /// <summary>Moves Player1 by step each frame for longer than one facing check, as the physics would.</summary>
    void Slide(float step)
    {
        // Eight frames at a fixed step: 8 × 0.04 = 0.32 leaves the facing as it was, while 8 × 0.1
        // = 0.8 flips it, so the facing threshold lies between those two distances.
        for (int i = 0; i < 8; i++)
            Do("move 1 " + (P1.transform.position.x + step).ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// A left-wall bounce from rest gives a velocity of (1.414, 1.414), a speed of 2 at 45 degrees.
    /// The right wall then zeroes x. Touching the ground and then an obstacle gives an x of −2.828,
    /// twice 1.414, pointing the way the player faces, and plays the jump animation twice. Facing
    /// left mirrors the ninja with a localScale.x of −1.
    /// </summary>
    [Fact]
    public void Motion_BouncesPushTheBodyAndFacingFollowsMovement()
    {
        Fight();
        Rigidbody2D body = P1.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(0, 0);
        Do("touch 1 WallLeft_Normal");
        Assert.Equal(1.414f, body.velocity.x, 3);
        Assert.Equal(1.414f, body.velocity.y, 3);
        Assert.Equal(1, Logged("Player1 sounds wall"));
        Do("touch 1 WallRight_Normal");
        Assert.Equal(0f, body.velocity.x, 3);

        Slide(-0.1f);
        Assert.Equal("Left", P1.Direction);
        Assert.Equal(-1f, P1.NinjaList[0].transform.localScale.x);
        Do("touch 1 Ground_Normal", "touch 1 Obstacles");
        Assert.Equal(-2.828f, body.velocity.x, 3);
        Assert.Equal(1, Logged("Player1 sounds jump"));
        Assert.Equal(2, Logged("Player1Ninja plays Ninja_Jump_Right_1"));

        Slide(0.04f);
        Assert.Equal("Left", P1.Direction);
        Slide(0.1f);
        Assert.Equal("Right", P1.Direction);
        Assert.Equal(1f, P1.NinjaList[0].transform.localScale.x);
    }

    /// <summary>
    /// An attack before the countdown ends logs nothing, and four seconds covers the 3.5-second
    /// countdown. The animation name combines the weapon with the current Direction. The shuriken
    /// records its thrower in PlayerPref and flies at −2 in x when thrown facing left.
    /// </summary>
    [Fact]
    public void Attack_OnlyWhileStarted_SwingsByFacing_ShurikenCarriesThrower()
    {
        Start();
        Do("ready 1", "ready 2", "attack 1");
        Assert.Equal(0, Logged("Weapon_Attack"));

        Do("wait 4");
        P1.Direction = "Left";
        Do("attack 1");
        Assert.Equal(1, Logged("Player1 plays Weapon_Attack_Sword_Left"));
        P1.ChangeWeaponAxe();
        P1.Direction = "Right";
        Do("attack 1");
        Assert.Equal(1, Logged("Player1 plays Weapon_Attack_Axe_Right"));
        Do("spear", "fire");
        Assert.Equal(1, Logged("Player2Ninja plays Ninja_Attack_Spear_01"));

        P2.Direction = "Left";
        Do("shuriken", "fire");
        GameObject shuriken = GameObject.FindGameObjectsWithTag("Bullet")[0];
        Assert.Same(P2.gameObject, shuriken.GetComponent<SC_WeaponCol>().PlayerPref);
        Assert.Equal(-2f, shuriken.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(1, Logged("Player2 plays Weapon_Attack_Shuriken_Left"));
    }

    /// <summary>
    /// Damage by weapon, traced from 100 HP: the starting sword deals 34 (100 to 66), the spear 25
    /// (66 to 41), and the shuriken 15 (41 to 26). A second hit from the same attack does nothing.
    /// A hit knocks the target back at 4 in x, spawns one effect and drops timeScale to 0.01, which
    /// is restored to 1 within 0.2 seconds.
    /// </summary>
    [Fact]
    public void Hits_OneHitPerAttack_DamageByWeapon_KnockbackPowAndHitStop()
    {
        Fight();
        P1.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        Do("fire", "hit 2");
        Assert.Equal(66, M.Player1HP);
        Assert.Equal(66f, M.Player1HPUI.GetComponent<Slider>().value);
        Assert.Equal(4f, P1.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(1, Tagged("Effect"));
        Assert.Equal(0.01f, Time.timeScale);
        Do("hit 2");
        Assert.Equal(66, M.Player1HP);
        Do("wait 0.2");
        Assert.Equal(1f, Time.timeScale);

        Do("spear", "fire", "hit 2");
        Assert.Equal(41, M.Player1HP);
        Do("shuriken", "fire", "shot Player1");
        Assert.Equal(26, M.Player1HP);
        P1.ChangeWeaponSpear();
        Do("attack 1", "hit 1");
        Assert.Equal(75, M.Player2HP);
    }

    /// <summary>
    /// Each KO sets GameSet and adds a score mark, lighting marks from the first onward. Attacks
    /// are ignored while GameSet holds. The third KO gives GameEnd and the result UI, after which
    /// further KOs change no score. About a second later timeScale is held at 0.01, and it is back
    /// to 1 within another five seconds.
    /// </summary>
    [Fact]
    public void Rounds_KOScoresAndOnlyTheWinningScoreThWinEndsTheMatch()
    {
        Fight();
        M.AttackPlayer1(100);
        Assert.Equal("GameSet", M.GameState);
        Assert.Equal(1, M.Player2Score);
        Assert.True(M.Player2ScoredUI.activeSelf);
        Assert.Equal(Color.white, Icon(M.Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreMarks[0]));
        Assert.Equal(Color.black, Icon(M.Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreMarks[1]));
        M.AttackPlayer1(10);
        M.AttackPlayer2(10);
        Assert.Equal(0, M.Player1HP);
        Assert.Equal(100, M.Player2HP);

        Do("next", "wait 4");
        M.AttackPlayer1(100);
        Assert.Equal("GameSet", M.GameState);
        Do("next", "wait 4");
        M.AttackPlayer1(100);
        Assert.Equal("GameEnd", M.GameState);
        Assert.Equal(3, M.Player2Score);
        Assert.True(M.Player2ResultUI.activeSelf);
        M.AttackPlayer2(100);
        M.AttackPlayer1(100);
        Assert.Equal("GameEnd", M.GameState);
        Assert.Equal(0, M.Player1Score);
        Assert.Equal(3, M.Player2Score);
        Do("wait 1");
        Assert.Equal(0.01f, Time.timeScale);
        Do("wait 5");
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// A shuriken that meets a wall or a weapon is removed. The wall case leaves two effects and
    /// the weapon case adds a third.
    /// </summary>
    [Fact]
    public void Projectiles_WallsAndWeaponsSpawnEffectsAndRemoveTheBullet()
    {
        Fight();
        Do("shuriken", "fire", "shot WallLeft_Normal");
        Assert.Equal(0, Tagged("Bullet"));
        Assert.Equal(2, Tagged("Effect"));

        Do("fire", "shot Weapon");
        Assert.Equal(0, Tagged("Bullet"));
        Assert.Equal(3, Tagged("Effect"));
    }

    /// <summary>
    /// For Player2, changing weapon sets both the player's WeaponType and the manager's copy, and
    /// lights that weapon's icon alone. For Player1, choosing Axe leaves the spear icon lit and the
    /// sword icon dark, as asserted here.
    /// </summary>
    [Fact]
    public void WeaponChange_SetsTheWeaponAndLightsOnlyItsIcon()
    {
        Start();
        Do("spear");
        Assert.Equal("Spear", P2.WeaponType);
        Assert.Equal("Spear", M.Player2Weapon);
        Assert.Equal(Color.white, Icon(M.P2WeaponSpearUI));
        Assert.Equal(Color.black, Icon(M.P2WeaponSwordUI));
        Assert.Equal(Color.black, Icon(M.P2WeaponShurikenUI));
        Do("shuriken");
        Assert.Equal(Color.white, Icon(M.P2WeaponShurikenUI));
        Assert.Equal(Color.black, Icon(M.P2WeaponSpearUI));

        P1.ChangeWeaponSpear();
        P1.ChangeWeaponAxe();
        Assert.Equal("Axe", M.Player1Weapon);
        Assert.Equal(Color.white, Icon(M.P1WeaponSpearUI));
        Assert.Equal(Color.black, Icon(M.P1WeaponSwordUI));
    }

    /// <summary>
    /// An HP gap of 39 spawns no item, while 40 spawns one; widening the gap to 50 spawns no second
    /// item. Touching the item raises HP from 50 to 80, and touching again brings it to 100 rather
    /// than 110.
    /// </summary>
    [Fact]
    public void Items_AGapOf40SpawnsOneHPItemThatHeals30()
    {
        Fight();
        M.AttackPlayer1(39);
        Do("wait 0.2");
        Assert.Equal(0, Tagged("Item"));
        M.AttackPlayer1(1);
        Do("wait 0.2");
        Assert.Equal(1, Tagged("Item"));
        M.AttackPlayer1(10);
        Do("wait 0.2");
        Assert.Equal(1, Tagged("Item"));

        Do("touch 1 Item");
        Assert.Equal(80, M.Player1HP);
        Assert.Equal(80f, M.Player1HPUI.GetComponent<Slider>().value);
        Do("touch 1 Item");
        Assert.Equal(100, M.Player1HP);
    }

    /// <summary>
    /// Only the named player doubles in scale. The scale is still 2 at 4.9 seconds and back to 1 by
    /// 5.1 seconds.
    /// </summary>
    [Fact]
    public void ItemGetBig_DoublesThePlayerForFiveSeconds()
    {
        Fight();
        M.ItemGetBig("Player2");
        Assert.Equal(2f, P2.transform.localScale.x);
        Assert.Equal(1f, P1.transform.localScale.x);
        Do("wait 4.9");
        Assert.Equal(2f, P2.transform.localScale.y);
        Do("wait 0.2");
        Assert.Equal(1f, P2.transform.localScale.y);
    }

    /// <summary>
    /// After a KO, next keeps the score but restores HP, the slider and the scored popup. It moves
    /// Player2 back to (−1, 2) from x 3, resets the weapon to Sword with its icon, shows the
    /// ninjas, and restarts the countdown at 3 in the GameIng state.
    /// </summary>
    [Fact]
    public void NextRound_KeepsScoresAndResetsHPPositionsWeaponsThenCountsDown()
    {
        Fight();
        Do("spear", "fire", "hit 2", "wait 0.2", "move 2 3");
        M.AttackPlayer1(100);
        Do("wait 0.2", "next");
        Assert.Equal(1, M.Player2Score);
        Assert.Equal(100, M.Player1HP);
        Assert.Equal(100f, M.Player1HPUI.GetComponent<Slider>().value);
        Assert.False(M.Player2ScoredUI.activeSelf);
        Assert.Equal(-1f, P2.transform.position.x);
        Assert.Equal(2f, P2.transform.position.y);
        Assert.Equal("Sword", M.Player2Weapon);
        Assert.Equal(Color.white, Icon(M.P2WeaponSwordUI));
        Assert.True(P1.NinjaList[0].activeSelf);
        Assert.Equal("3", M.GameStartCountUI.GetComponent<Text>().text);
        Assert.Equal("GameIng", M.GameState);
        Do("wait 4");
        Assert.Equal("Started", M.GameState);
    }

    /// <summary>
    /// newgame clears scores and score marks, returns to the start popup with the ready, result and
    /// ninja objects hidden, and shows one rewarded video.
    /// </summary>
    [Fact]
    public void NewGame_ResetsScoresAndPopupsAndShowsTheRewardedAd()
    {
        Fight();
        M.AttackPlayer2(100);
        Do("wait 0.2");
        Do("newgame");
        Assert.Equal(0, M.Player1Score);
        Assert.Equal(Color.black, Icon(M.Player1ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreMarks[0]));
        Assert.True(M.StartPopup.activeSelf);
        Assert.False(M.Player1ReadyUI.activeSelf || M.Player1ResultUI.activeSelf);
        Assert.False(P1.NinjaList[0].activeSelf);
        Assert.Equal(1, Logged("Unity Ads YOUR_GAME_ID shows rewardedVideo"));
    }
}
