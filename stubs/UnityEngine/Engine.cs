// A plain stand-in for the Unity engine, not the engine itself: the frame loop that the host drives, with time,
// input, resources and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Unscaled seconds of the frames run so far.</summary>
        internal static float time;
        internal static int frameCount;

        /// <summary>
        /// Runs one frame of 1/60 s with these keys held: a physics step, Awake for every component not yet
        /// awake, Start before a component's first Update, Update, then coroutines; a scene load comes last.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            frameCount++;
            time += 1 / 60f;
            Input.Hold(keys);
            Physics.Step();
            List<MonoBehaviour> asleep;
            while ((asleep = Behaviours().Where(b => !b.awake).ToList()).Count > 0)
                foreach (var behaviour in asleep)
                {
                    behaviour.awake = true;
                    behaviour.Send("Awake");
                }
            foreach (var behaviour in Behaviours())
                if (behaviour && behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            foreach (var behaviour in Behaviours())
                if (behaviour && behaviour.enabled && behaviour.started)
                    behaviour.Send("Update");
            foreach (var behaviour in Behaviours())
                foreach (var routine in behaviour.coroutines.ToList())
                    if (behaviour && !routine.MoveNext())
                        behaviour.coroutines.Remove(routine);
            GameObject.all.RemoveAll(go => !go);
            SceneManagement.SceneManager.LoadPending();
        }

        static List<MonoBehaviour> Behaviours() => GameObject.Find<MonoBehaviour>(GameObject.all).ToList();
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => timeScale / 60;
    }

    public enum KeyCode { A, D, F, J, K, L, S, Semicolon, Space, Escape, UpArrow, DownArrow, Return }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();

        internal static void Hold(KeyCode[] keys)
        {
            last = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
        public static bool anyKeyDown => held.Except(last).Any();
    }

    public static class Resources
    {
        static Dictionary<string, Prefab> prefabs = new Dictionary<string, Prefab>();

        /// <summary>The host registers each prefab by name, as a way to build it.</summary>
        public static void Register(string name, Func<GameObject> build) => prefabs[name] = new Prefab { build = build };

        public static Object Load(string path) => prefabs[path];
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the named scene; the host sets it.</summary>
        public static Action<string> loader;
        static string pending;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string sceneName = pending;
            pending = null;
            foreach (var go in GameObject.all)
                Object.Destroy(go);
            GameObject.all.Clear();
            loader(sceneName);
        }
    }
}
