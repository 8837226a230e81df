// Stand-in for the Unity engine's player loop (not Unity): the scene's objects, the frame step
// that the host calls, coroutines, Time and Input. Plain, just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the scripts: the host builds the scene, then calls Frame once per
    /// frame, and delivers contacts with Send.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> answers = new List<Action>();

        public static int frameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Unloads the scene and starts the engine afresh, as a new start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject obj in scene.ToArray())
                Object.Destroy(obj);
            scene.Clear();
            coroutines.Clear();
            answers.Clear();
            frameCount = 0;
            QuitRequested = false;
            Time.Reset();
            Input.EndFrame();
            Random.state = new System.Random(0);
            PlayerPrefs.Unload();
            Social.Active = null;
            UnityEngine.Purchasing.StandardPurchasingModule.ApprovePurchases(false);
            GooglePlayGames.PlayGamesPlatform.SignInAccount(null);
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
        }

        /// <summary>A prefab: an object that is not in the scene, only copied by Instantiate.</summary>
        public static GameObject Asset(string name)
        {
            GameObject obj = new GameObject(name);
            scene.Remove(obj);
            return obj;
        }

        /// <summary>A service's answer, delivered at the start of the next frame, never inside the call.</summary>
        internal static void Later(Action answer)
        {
            answers.Add(answer);
        }

        /// <summary>One frame: services answer, Start, Update, then the coroutines; then the input is cleared.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            List<Action> due = answers;
            answers = new List<Action>();
            foreach (Action answer in due)
                Run(answer);

            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject obj in scene.ToArray())
                if (obj.activeSelf)
                    foreach (Component c in obj.components.ToArray())
                        if (c is MonoBehaviour b && b.enabled)
                            live.Add(b);
            foreach (MonoBehaviour b in live)
                if (!b.started && b.gameObject != null)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.gameObject != null && b.gameObject.activeSelf)
                    Call(b, "Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner == null)
                    coroutines.Remove(c);
                else if (c.Ready())
                    c.Advance();
            }
            Input.EndFrame();
        }

        /// <summary>Delivers an engine message (OnCollisionEnter2D, OnTriggerEnter2D) to every script of the object.</summary>
        public static void Send(GameObject target, string message, object argument)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour b)
                    Call(b, message, argument);
        }

        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length)
                Run(() => m.Invoke(b, args));
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in the engine.</summary>
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.Advance();
            if (!c.done)
                coroutines.Add(c);
            return c;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running routine. It resumes on a later frame, once what it yielded is over.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        int waitFrame;
        float resumeAt;

        internal void Advance()
        {
            EngineLoop.Run(() =>
            {
                done = true;
                if (!routine.MoveNext())
                    return;
                done = false;
                waitFor = routine.Current;
                waitFrame = EngineLoop.frameCount;
                if (waitFor is WaitForSeconds w)
                    resumeAt = Time.time + w.seconds;
            });
        }

        internal bool Ready()
        {
            if (EngineLoop.frameCount <= waitFrame)
                return false;
            if (waitFor is WaitForSeconds)
                return Time.time >= resumeAt - 1e-5f;
            if (waitFor is WWW www)
                return www.isDone;
            if (waitFor is Coroutine other)
                return other.done;
            return true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal const float fixedDeltaTime = 0.02f;

        internal static void Advance()
        {
            deltaTime = EngineLoop.FrameTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>Buttons, keys and the mouse, set by the host for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static void PressButton(string buttonName)
        {
            buttons.Add(buttonName);
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        public static void Click(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }

        internal static void EndFrame()
        {
            buttons.Clear();
            keys.Clear();
            mouseDown = false;
        }
    }
}
