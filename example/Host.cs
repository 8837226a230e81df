/*
 * Turns typed commands into engine events and reports the screen. Boot and Wait move time only
 * through EngineLoop.Frame. Do picks the acting player and the opponent from the words, maps the
 * first word to a manager or player call, an input press or click, or a contact message, and then
 * runs one frame. Status reads the manager, both players and the active popups. Everything shares
 * only the Scene given to the constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: runs the frames and turns typed commands into the presses, keys,
/// contacts and clicks that the engine would deliver. Time moves only with "wait".
/// </summary>
public class Host
{
    public readonly NinjaScene Scene;

    public Host(NinjaScene scene)
    {
        Scene = scene;
    }

    /// <summary>Runs frames until the game takes ready presses (sign-in has answered), 10 s at most.</summary>
    public void Boot()
    {
        // Stops as soon as IsGameStarted turns true; if it never does, Boot returns after the cap
        // without any sign of failure.
        for (int i = 0; i < 600 && !Scene.Manager.IsGameStarted; i++)
            EngineLoop.Frame();
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames: if FrameTime were 1/60 s, 0.5 s would run 30 frames, and
        // anything under half a frame runs none.
        for (int i = 0; i < System.Math.Round(seconds / EngineLoop.FrameTime); i++)
            EngineLoop.Frame();
    }

    /// <summary>Delivers one command in one frame; false for a command it doesn't know.</summary>
    public bool Do(string line)
    {
        string[] w = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return false;
        SC_GameManager m = Scene.Manager;
        // The second word picks Player2 only when it is exactly "2"; any other word, or none,
        // picks Player1.
        Player player = w.Length > 1 && w[1] == "2" ? Scene.Player2 : Scene.Player1;
        Player other = player == Scene.Player1 ? Scene.Player2 : Scene.Player1;
        switch (w[0])
        {
            // Returns before the closing frame, so wait adds no extra frame; a missing or
            // unparsable number throws, and the caller reports it.
            case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return true;
            case "ready": m.ReadytoStartButton(player.tag); break;
            case "attack": player.Attack(); break;
            case "next": m.ResetHP(); break;
            case "newgame": m.ResetGame(); break;
            case "buy": m.BuyTest(); break;
            case "exit": m.ExitButton(); break;
            case "stay": m.StayButton(); break;
            case "review": m.ReviewButton(); break;
            case "fire": Input.PressButton("Fire1"); break;
            case "sword": Input.PressButton("ChangeSword"); break;
            case "spear": Input.PressButton("ChangeSpear"); break;
            case "shuriken": Input.PressButton("ChangeShuriken"); break;
            case "back": Input.PressKey(KeyCode.Escape); break;
            case "move":
                // Takes x from the third word and keeps y, so "move 2 -3" puts Player2 at x -3.
                player.transform.position = new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), player.transform.position.y, 0);
                break;
            case "hit": Contact(player.Weapon, "OnTriggerEnter2D", other.gameObject); break;
            case "touch": Contact(player.gameObject, "OnCollisionEnter2D", Newest(w[2])); break;
            // Here the second word is a tag, not a player: the newest Bullet meets the newest
            // object with that tag.
            case "shot": Contact(Newest("Bullet"), "OnTriggerEnter2D", Newest(w[1])); break;
            case "click":
                Input.Click((w[1] == "close" ? Scene.Banner.close : Scene.Banner.image).transform.position);
                break;
            default: return false;
        }
        // Each delivered command gets one frame so that its effects show up in the next Status.
        EngineLoop.Frame();
        return true;
    }

    static GameObject Newest(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).LastOrDefault();
    }

    /// <summary>
    /// Logs and sends nothing when either side is missing; collision messages carry a Collision2D
    /// wrapping the other object, and trigger messages carry its Collider2D.
    /// </summary>
    static void Contact(GameObject target, string message, GameObject other)
    {
        if (target == null || other == null)
            Debug.Log("nothing there to meet");
        else if (message == "OnCollisionEnter2D")
            EngineLoop.Send(target, message, new Collision2D(other));
        else
            EngineLoop.Send(target, message, other.GetComponent<Collider2D>());
    }

    /// <summary>One line of what the screen shows.</summary>
    public string Status()
    {
        SC_GameManager m = Scene.Manager;
        List<string> up = new List<string>();
        foreach (GameObject popup in new[] { m.StartPopup, m.Player1ReadyUI, m.Player2ReadyUI, m.Player1ScoredUI, m.Player2ScoredUI,
            m.Player1ResultUI, m.Player2ResultUI, m.ExitPopupUI, m.ReviewPopupUI, Scene.BannerRemove, Scene.Banner.image, Scene.Banner.close })
            if (popup.activeSelf)
                up.Add(popup.name);
        Text count = m.GameStartCountUI.GetComponent<Text>();
        return string.Format("state {0} | count {1} | {2} | {3} | up: {4}", m.GameState, count.gameObject.activeSelf ? count.text : "-",
            Describe(Scene.Player1, m.Player1HPUI, m.Player1Score, m.Player1ScoreManager),
            Describe(Scene.Player2, m.Player2HPUI, m.Player2Score, m.Player2ScoreManager), string.Join(", ", up));
    }

    static string Describe(Player p, GameObject hp, int score, GameObject marks)
    {
        // Counts marks painted white, as ScoreCheck paints won ones: a score of 2 with three marks
        // gives 2.
        int lit = marks.GetComponent<SC_ScoreUIManager>().ScoreMarks.Count(s => s.GetComponent<Image>().color.Equals(Color.white));
        return string.Format("{0} hp {1} score {2} marks {3} weapon {4} facing {5} v {6}", p.tag, hp.GetComponent<Slider>().value,
            score, lit, p.WeaponType, p.Direction, p.GetComponent<Rigidbody2D>().velocity);
    }
}
