/*
 * Runs a two-player fighting match: it holds both players' HP, round scores and weapon choices,
 * turns hits into HP loss and round wins, and drives the ready-up, countdown and reset flow. Start
 * loads the saved purchase and review flags, sets up ads and purchases, and waits for the sign-in
 * callback, which calls Init and unlocks the ready buttons. Once both players are ready, GameStart
 * runs the WaitAndStart countdown, which sets GameState to "Started". The attack methods end a
 * round with "GameSet" or the match with "GameEnd". ResetHP starts the next round and ResetGame
 * returns to the start popup.
 */
using System.Collections;
using System.Collections.Generic;
using CompleteProject;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SC_GameManager : MonoBehaviourSingleton<SC_GameManager>
{
    public GameObject Player1;
    public GameObject Player2;

    public GameObject Player1HPUI;
    public GameObject Player2HPUI;

    public GameObject Player1ResultUI;
    public GameObject Player2ResultUI;

    public GameObject Player1ScoredUI;
    public GameObject Player2ScoredUI;

    public GameObject Player1ScoreManager;
    public GameObject Player2ScoreManager;

    public GameObject Player1ReadyButton;
    public GameObject Player2ReadyButton;

    public GameObject StageManager;
    public GameObject StartPopup;

    public GameObject EffectPow;
    public GameObject Player1ReadyUI, Player2ReadyUI;
    public GameObject Player1ScrollviewUI, Player2ScrollviewUI;
    public GameObject P1WeaponSwordUI, P1WeaponSpearUI, P1WeaponShurikenUI;
    public GameObject P2WeaponSwordUI, P2WeaponSpearUI, P2WeaponShurikenUI;
    public GameObject GameStartCountUI;
    public GameObject DebugUI;
    public GameObject ExitPopupUI;
    public GameObject ReviewPopupUI;

    public GameObject ItemSpawnArea;
    public float ItemSpawnTime;
    public GameObject[] Items;
    /// <summary>
    /// Set once an item has spawned in the current round so Update spawns at most one; ResetHP and
    /// ResetGame clear it.
    /// </summary>
    public bool ItemDeployed;
    public bool IsGameStarted { get { return GameStarted; } }

    public AudioClip StartCountSND;
    public AudioSource MusicSND;

    public Color WeaponEnable, WeaponDisable;

    /// <summary>
    /// Round wins needed to take the match; the attack methods compare with ==, so scores must
    /// reach it exactly by single increments.
    /// </summary>
    public int WinningScore;

    public int Player1Score;
    public int Player2Score;

    /// <summary>
    /// Resets set these to 100 and the health item clamps at 100; the HP sliders display these
    /// values directly.
    /// </summary>
    public int Player1HP;
    public int Player2HP;

    public string Player1Weapon;
    public string Player2Weapon;

    /// <summary>
    /// Ready toggles from the start screen; both are cleared as soon as both become true.
    /// </summary>
    public bool Player1Ready, Player2Ready;
    public int Player1Selected, Player2Selected;

    /// <summary>
    /// Match phase compared by string value: "Started" after a countdown, "GameSet" after a lost
    /// round, "GameEnd" after the match is won, and "GameIng" while ResetHP's countdown runs.
    /// </summary>
    public string GameState;
    public float GameTime;

    public int Reviewed;

    /// <summary>
    /// Mirrors the saved BuyNoADS1 flag; when true, ResetGame skips the ad.
    /// </summary>
    bool BuyNoADS1 = false;
    /// <summary>
    /// Gate for the ready buttons; false until the sign-in callback runs Init.
    /// </summary>
    bool GameStarted;


    [SerializeField] private GameObject BannerRemove;

    bool googlePlayLogin;
    bool googlePlayLoginProcess;
    // Use this for initialization
    void Start()
    {
        // A saved Reviewed value of 1, written by ReviewButton, keeps the review popup hidden on
        // later launches.
        if (EncryptedPlayerPrefs.HasKey("Reviewed"))
        {
            if (EncryptedPlayerPrefs.GetInt("Reviewed") == 1)
            {
                ReviewPopupUI.SetActive(false);
            }
        }
        MusicSND.enabled = true;
        Advertisement.Initialize("YOUR_GAME_ID"); // 광고를 초기화하고 게임 실행 아이디는 스토어의 아이디를 확인하고사용하자

        MonoBehaviourSingleton<Purchaser>.instance.Init();

        GameStarted = false;
        BannerRemove.SetActive(false);
        if (EncryptedPlayerPrefs.GetInt("BuyNoADS1") == 1)
        {
            BuyNoADS1 = true;
        }
        else
        {
            BuyNoADS1 = false;
        }
        DebugUI.GetComponent<Text>().text = "false";
        // Init runs from this callback whether or not sign-in succeeded, so setup waits for the
        // callback but not for a successful login.
        MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS((login) =>
        {
            googlePlayLoginProcess = true;
            if (login)
            {
                googlePlayLogin = true;
            }
            Init();
        });


    }

    // Update is called once per frame
    void Update()
    {
        // Player2 can also be driven from these input-manager buttons; each weapon switch also
        // updates the weapon highlight through SetWeapon.
        if (Input.GetButtonDown("Fire1"))
        {
            Player2.GetComponent<Player>().Attack();
        }
        if (Input.GetButtonDown("ChangeSword"))
        {
            Player2.GetComponent<Player>().ChangeWeaponSword();
            SetWeapon("Player2", "Sword");
        }
        if (Input.GetButtonDown("ChangeSpear"))
        {
            Player2.GetComponent<Player>().ChangeWeaponSpear();
            SetWeapon("Player2", "Spear");
        }
        if (Input.GetButtonDown("ChangeShuriken"))
        {
            Player2.GetComponent<Player>().ChangeWeaponShuriken();
            SetWeapon("Player2", "Shuriken");
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the back key toggles the exit popup open and shut.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ExitPopupUI.activeInHierarchy)
                {
                    ExitPopupUI.SetActive(false);
                }

                else
                {
                    ExitPopupUI.SetActive(true);
                }


            }
        }



        if (GameState == "Started")
        {
            // Once the HP gap reaches 40 in a live round, one item spawns: 100 against 60 gives 40
            // and spawns, 100 against 61 does not. ItemDeployed stops a repeat spawn on later
            // frames.
            if (Mathf.Abs(Player1HP - Player2HP) >= 40)
            {
                if (ItemDeployed == false)
                {
                    ItemEnable();
                    ItemDeployed = true;
                }

            }
        }

    }
    /// <summary>
    /// Zeroes the round scores, passes WinningScore to both score displays and resets the stage,
    /// then sets GameStarted last so the ready buttons start working.
    /// </summary>
    void Init()
    {
        Player1Score = 0;
        Player2Score = 0;

        Player1ScoreManager.GetComponent<SC_ScoreUIManager>().SetWinningScore(WinningScore);
        Player2ScoreManager.GetComponent<SC_ScoreUIManager>().SetWinningScore(WinningScore);

        //score
        //체력은 어차피 입력을 new 연산으로 넣을거라서 상관이 없지만 스코어는 값이 계속 남아있기에, 초기화를 시켜줘야 한다.
        StageManager.GetComponent<SC_StageManager>().ResetGame();
        GameStarted = true;

    }
    /// <summary>
    /// Toggles the named player's ready flag and indicator; any name other than "Player1" counts as
    /// Player2. When both flags are set, the countdown starts and both flags are cleared, while the
    /// ready indicators are left shown.
    /// </summary>
    public void ReadytoStartButton(string Player)
    {
        if(GameStarted == false) { return; }
        if (Player == "Player1")
        {
            if (Player1Ready == true)
            {
                Player1Ready = false;
                Player1ReadyUI.SetActive(false);
            }
            else
            {
                Player1Ready = true;
                Player1ReadyUI.SetActive(true);
            }

            if (Player1Ready == true && Player2Ready == true)
            {
                GameStart();

                Player1Ready = false;
                Player2Ready = false;
            }
        }
        else
        {
            if (Player2Ready == true)
            {
                Player2Ready = false;
                Player2ReadyUI.SetActive(false);
            }
            else
            {
                Player2Ready = true;
                Player2ReadyUI.SetActive(true);
            }

            if (Player1Ready == true && Player2Ready == true)
            {
                GameStart();
                Player1Ready = false;
                Player2Ready = false;
            }
        }
    }
    /// <summary>
    /// Hides the start popup, puts both players in their ready state and starts the 3.5-second
    /// countdown; the round goes live only when WaitAndStart finishes.
    /// </summary>
    public void GameStart()
    {
        StartPopup.SetActive(false);
        Player1.GetComponent<Player>().SetReadyToStart();
        Player2.GetComponent<Player>().SetReadyToStart();
        StartCoroutine(WaitAndStart(3.0f));


        Debug.Log("ReadyToStart");
    }

    /// <summary>
    /// Shows 3, 2 and 1 one second apart, then "FIGHT" for half a second, each with the count
    /// sound. These waits use scaled time, so a hit pause still running stretches the countdown.
    /// Only at the end does GameState become "Started", which enables item spawning, and the
    /// players and stage are started.
    /// </summary>
    IEnumerator WaitAndStart(float waitTime)
    {
        GameStartCountUI.SetActive(true);
        GameStartCountUI.GetComponent<Text>().text = "3";
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(StartCountSND);
        yield return new WaitForSeconds(1.0f);
        GameStartCountUI.GetComponent<Text>().text = "2";
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(StartCountSND);
        yield return new WaitForSeconds(1.0f);
        GameStartCountUI.GetComponent<Text>().text = "1";
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(StartCountSND);
        yield return new WaitForSeconds(1.0f);
        GameStartCountUI.GetComponent<Text>().text = "FIGHT";
        this.gameObject.GetComponent<AudioSource>().PlayOneShot(StartCountSND);
        yield return new WaitForSeconds(0.5f);

        GameStartCountUI.SetActive(false);
        GameState = "Started";


        Player1.GetComponent<Player>().SetStart();
        Player2.GetComponent<Player>().SetStart();
        StageManager.GetComponent<SC_StageManager>().StartGame();
        Debug.Log("start");

    }

    public void ItemGetHP(string Player)
    {
        if (Player == "Player1")
        {
            // Heals 30 and caps at 100: 85 becomes 115, which is clamped to 100.
            Player1HP = Player1HP + 30;
            if (Player1HP > 100)
            {
                Player1HP = 100;
            }
            Player1HPUI.GetComponent<Slider>().value = Player1HP;
        }
        else if (Player == "Player2")
        {
            Player2HP = Player2HP + 30;
            if (Player2HP > 100)
            {
                Player2HP = 100;
            }
            Player2HPUI.GetComponent<Slider>().value = Player2HP;
        }

    }
    public void ItemGetBig(string Player)
    {
        StartCoroutine(GetItemBig(Player));
    }

    /// <summary>
    /// Doubles the player's scale for 5 seconds of scaled time, then sets it to 1 rather than
    /// restoring the previous scale. A second pickup within that window starts its own timer, and
    /// the first timer still shrinks the player when it ends.
    /// </summary>
    private IEnumerator GetItemBig(string Player)
    {
        if (Player == "Player1")
        {
            Player1.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            yield return new WaitForSeconds(5.0f);
            Player1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (Player == "Player2")
        {

            Player2.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            yield return new WaitForSeconds(5.0f);
            Player2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

    }

    /// <summary>
    /// Subtracts the damage from Player1 and updates the slider. A knockout scores a round for
    /// Player2: reaching WinningScore shows the result UI and sets "GameEnd" after a long hit
    /// pause; otherwise it shows the scored UI and sets "GameSet". A knockout that doesn't end the
    /// match gets no pause, and a non-lethal hit gets a short one.
    /// </summary>
    public void AttackPlayer1(int Damage)
    {
        // Damage is ignored in "GameSet", the pause between rounds, and in "GameEnd" once the match
        // is won. HP can drop below zero, and the slider receives the raw value.
        if (GameState == "GameSet" || GameState == "GameEnd") { return; }
        Player1HP = Player1HP - Damage;
        Player1HPUI.GetComponent<Slider>().value = Player1HP;


        if (Player1HP <= 0)
        {
            Player2Score++;

            if (Player2Score == WinningScore)
            {
                // At timeScale 0.01, this 0.05-second scaled wait lasts about 5 real seconds,
                // giving a slow-motion finish.
                StartCoroutine(DamageImpactTimeStop(0.05f));

                Player2ResultUI.SetActive(true);
                Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player2Score);
                GameState = "GameEnd";
            }
            else
            {
                Player2ScoredUI.SetActive(true);
                Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player2Score);
                GameState = "GameSet";

            }
        }
        else
        {
            // A 0.001-second scaled wait at timeScale 0.01 gives roughly 0.1 real seconds of
            // near-freeze per hit.
            StartCoroutine(DamageImpactTimeStop(0.001f));
        }
    }
    /// <summary>
    /// Mirror of AttackPlayer1 with the roles swapped: damage to Player2 scores for Player1, with
    /// the same states, pauses and UI.
    /// </summary>
    public void AttackPlayer2(int Damage)
    {
        if (GameState == "GameSet" || GameState == "GameEnd") { return; }
        Player2HP = Player2HP - Damage;
        Player2HPUI.GetComponent<Slider>().value = Player2HP;
        if (Player2HP <= 0)
        {
            Player1Score++;
            if (Player1Score == WinningScore)
            {
                StartCoroutine(DamageImpactTimeStop(0.05f));

                Player1ResultUI.SetActive(true);
                Player1ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player1Score);
                GameState = "GameEnd";

            }
            else
            {
                Player1ScoredUI.SetActive(true);
                Player1ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player1Score);
                GameState = "GameSet";
            }
        }
        else
        {
            StartCoroutine(DamageImpactTimeStop(0.001f));
        }

    }
    /// <summary>
    /// Slows the whole game to 1% speed, then restores normal speed. WaitForSeconds counts scaled
    /// time, so the real duration is WaitTime divided by 0.01. With overlapping pauses, the first
    /// one to finish sets timeScale back to 1 for all of them.
    /// </summary>
    IEnumerator DamageImpactTimeStop(float WaitTime)
    {
        Time.timeScale = 0.01f;
        yield return new WaitForSeconds(WaitTime);
        Time.timeScale = 1;
    }

    IEnumerator LastDamageTimeStop(float WaitTime)
    {
        Time.timeScale = 0.1f;
        yield return new WaitForSeconds(WaitTime);
        Time.timeScale = 1;
    }
    /// <summary>
    /// Starts the next round after a "GameSet". It refills both HP bars, hides the scored banners,
    /// resets the stage, allows a new item, runs the countdown, places Player1 at (1,2) and Player2
    /// at (-1,2), and marks Sword in both weapon displays. Scores are kept. "GameIng" holds until
    /// WaitAndStart sets "Started", so hits still count during the countdown but no item spawns.
    /// </summary>
    public void ResetHP()
    {
        Debug.Log("Reset");
        Player2HP = 100;
        Player1HP = 100;
        Player2HPUI.GetComponent<Slider>().value = Player2HP;
        Player1HPUI.GetComponent<Slider>().value = Player1HP;

        Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player2Score);
        Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player2Score);
        Player1ScoredUI.SetActive(false);
        Player2ScoredUI.SetActive(false);
        // 스테이지 초기화는 어느정도 편의상 놔둠
        StageManager.GetComponent<SC_StageManager>().ResetGame();
        GameState = "GameIng";
        ItemDeployed = false;

        GameStart();
        Player1.GetComponent<Player>().SetReadyToStart();
        Player2.GetComponent<Player>().SetReadyToStart();
        Player1.transform.position = new Vector2(1, 2);
        Player2.transform.position = new Vector2(-1, 2);
        SetWeapon("Player1", "Sword");
        SetWeapon("Player2", "Sword");

    }

    /// <summary>
    /// 모든 데이터를 리셋해주는 함수
    /// </summary>
    public void ResetGame()
    {

        // Returns to the start screen for a new match. Scores are zeroed and HP refilled, result
        // banners and ready indicators are hidden, and the start popup is shown so both players
        // must ready up again.
        Player1Score = 0;
        Player2Score = 0;
        Player2HP = 100;
        Player1HP = 100;
        Player2HPUI.GetComponent<Slider>().value = Player2HP;
        Player1HPUI.GetComponent<Slider>().value = Player1HP;

        Player1ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player1Score);
        Player2ScoreManager.GetComponent<SC_ScoreUIManager>().ScoreCheck(Player2Score);
        Player1ResultUI.SetActive(false);
        Player2ResultUI.SetActive(false);
        StageManager.GetComponent<SC_StageManager>().ResetGame();
        StartPopup.SetActive(true);
        Player1.GetComponent<Player>().SetReadyToStart();
        Player2.GetComponent<Player>().SetReadyToStart();
        Player1ReadyUI.SetActive(false);
        Player2ReadyUI.SetActive(false);
        ItemDeployed = false;
        // The ad plays after every full reset unless the no-ads flag is set.
        if (BuyNoADS1 == false) ShowRewardedVideo();

    }

    private void ShowRewardedVideo()
    {
        Advertisement.Show("rewardedVideo");
    }

    /// <summary>
    /// Stores the weapon name and shows its icon in white with the other two in black. Any player
    /// name other than "Player1" is treated as Player2. A weapon name other than the three known
    /// ones is stored but leaves the icons unchanged.
    /// </summary>
    public void SetWeapon(string Player, string Weapon)
    {
        if (Player == "Player1")
        {
            Player1Weapon = Weapon;

            if (Player1Weapon == "Sword")
            {
                P1WeaponSwordUI.GetComponent<Image>().color = Color.white;
                P1WeaponSpearUI.GetComponent<Image>().color = Color.black;
                P1WeaponShurikenUI.GetComponent<Image>().color = Color.black;

            }
            else if (Player1Weapon == "Spear")
            {
                P1WeaponSwordUI.GetComponent<Image>().color = Color.black;
                P1WeaponSpearUI.GetComponent<Image>().color = Color.white;
                P1WeaponShurikenUI.GetComponent<Image>().color = Color.black;
            }
            else if (Player1Weapon == "Shuriken")
            {
                P1WeaponSwordUI.GetComponent<Image>().color = Color.black;
                P1WeaponSpearUI.GetComponent<Image>().color = Color.black;
                P1WeaponShurikenUI.GetComponent<Image>().color = Color.white;
            }

        }
        else
        {
            Player2Weapon = Weapon;

            if (Player2Weapon == "Sword")
            {
                P2WeaponSwordUI.GetComponent<Image>().color = Color.white;
                P2WeaponSpearUI.GetComponent<Image>().color = Color.black;
                P2WeaponShurikenUI.GetComponent<Image>().color = Color.black;

            }
            else if (Player2Weapon == "Spear")
            {
                P2WeaponSwordUI.GetComponent<Image>().color = Color.black;
                P2WeaponSpearUI.GetComponent<Image>().color = Color.white;
                P2WeaponShurikenUI.GetComponent<Image>().color = Color.black;
            }
            else if (Player2Weapon == "Shuriken")
            {
                P2WeaponSwordUI.GetComponent<Image>().color = Color.black;
                P2WeaponSpearUI.GetComponent<Image>().color = Color.black;
                P2WeaponShurikenUI.GetComponent<Image>().color = Color.white;
            }

        }



    }

    public void ItemEnable()
    {
        // Random.Range with int bounds excludes the upper bound, so any index of Items can be
        // picked, and Items must be non-empty. The item appears at the spawn area with the
        // manager's rotation.
        Instantiate(Items[Random.Range(0, Items.Length)], ItemSpawnArea.transform.position, transform.rotation);
    }
    /// <summary>
    /// Passing true hides the remove-banner object, turns ads off and saves the flag. Passing false
    /// shows the object and clears the flag for this session only, since nothing is saved.
    /// </summary>
    public void ShowBannerRemove(bool enable)
    {
        BannerRemove.SetActive(!enable);
        BuyNoADS1 = enable;
        if (enable)
        {
            EncryptedPlayerPrefs.SetInt("BuyNoADS1", 1);

        }
    }

    public void BuyTest()
    {
        // The callback treats a result of 1 as a successful purchase, which turns on no-ads.
        MonoBehaviourSingleton<Purchaser>.instance.BuyProduct(Purchaser.kProductIDTestProduct,
            (result, product) =>
            {
                Debug.Log("Buy Item Result " + result + " " + product);
                if (result == 1)
                {
                    ShowBannerRemove(true);
                }
            });
    }
    public void ExitButton()
    {
        Application.Quit();
    }
    public void StayButton()
    {
        ExitPopupUI.SetActive(false);
    }
    public void ReviewButton()
    {
        // Saving Reviewed as 1 makes Start hide the review popup on later launches.
        EncryptedPlayerPrefs.SetInt("Reviewed", 1);
        Application.OpenURL("market://details?id=com.example.ninjabattle");
        ExitPopupUI.SetActive(false);
    }




}
