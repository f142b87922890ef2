// Stand-in for the Unity player loop: the objects of the loaded scenes, the frame (Start, Update,
// Invoke, coroutines, OnGUI, end of frame) and scene loading. The host registers the scenes and
// drives the frames; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        internal static bool building;
        internal static Scene activeScene;
        static Scene pendingScene;
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>Every line written by Debug.Log, print and Application.OpenURL.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions that scripts threw; each is also written out.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;
        /// <summary>The label of the OnGUI button to press in the next frame.</summary>
        public static string GuiClick;
        /// <summary>
        /// Each frame moves Time.time forward by exactly this step, whatever the wall-clock time.
        /// Unity's Time.time follows the real time between frames. So Run(1f) plays Math.Round(1 /
        /// 0.02) = 50 frames.
        /// </summary>
        public const float FrameTime = 0.02f;

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes.Add((buildIndex, name, build));
        }

        /// <summary>Forgets every object, scene, timer and log: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                go.DestroyTree();
            objects.Clear();
            scenes.Clear();
            loading.Clear();
            Log.Clear();
            Errors.Clear();
            pendingScene = default(Scene);
            QuitRequested = false;
            GuiClick = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Reset();
            PlayerPrefs.Reload();
            RenderTexture.active = null;
            building = false;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
        }

        /// <summary>Every object of the loaded scenes, in the order they were made.</summary>
        public static List<GameObject> Objects()
        {
            return objects.ToList();
        }

        /// <summary>The first object, active or not as asked, whose name or path ends as given.</summary>
        public static GameObject Find(string path, bool activeOnly)
        {
            return objects.FirstOrDefault(g => (!activeOnly || g.activeInHierarchy) && g.transform.MatchesPath(path));
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Write("Exception: " + e);
        }

        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                if (found != null)
                    break;
            }
            messages[key] = found;
            return found;
        }

        // The scripts of active objects, or of all objects: an Invoke runs on an inactive one too.
        static List<MonoBehaviour> Live(bool inactiveToo = false)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (inactiveToo || go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb)
                            list.Add(mb);
            return list;
        }

        /// <summary>Sends a message to every active script, enabled or not (OnApplicationQuit).</summary>
        public static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Live())
                if (mb.IsAlive)
                    mb.SendMessageByName(message);
        }

        /// <summary>Loads the scene of build index 0 as the player does at its start.</summary>
        public static void Start()
        {
            LoadNow(SceneManager.GetSceneByBuildIndex(0));
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            Input.BeginFrame();
            RunStarts();
            foreach (MonoBehaviour mb in Live())
                if (mb.IsAlive && mb.enabled && mb.started && mb.gameObject.activeInHierarchy)
                    mb.SendMessageByName("Update");
            foreach (MonoBehaviour mb in Live(true))
                RunInvokes(mb);
            foreach (MonoBehaviour mb in Live())
                RunCoroutines(mb, false);
            // OnGUI is sent once per frame, with one layout pass. Unity calls OnGUI several times
            // per frame, at least once for its Layout event and once for Repaint.
            foreach (MonoBehaviour mb in Live())
                if (mb.IsAlive && mb.enabled && mb.gameObject.activeInHierarchy && Engine.FindMessage(mb.GetType(), "OnGUI", 0) != null)
                {
                    GUILayout.Begin();
                    mb.SendMessageByName("OnGUI");
                }
            GuiClick = null;
            foreach (MonoBehaviour mb in Live())
                RunCoroutines(mb, true);
            foreach (AsyncOperation op in loading.ToArray())
            {
                // Progress climbs a fixed 0.3 per pass (0.3, 0.6, 0.9) and does not track real
                // loading work. As in Unity, it stops at 0.9 while allowSceneActivation is false,
                // so a scene can activate no earlier than the third pass after the request.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    loading.Remove(op);
                    LoadNow(op.scene);
                    op.progress = 1f;
                    op.done = true;
                }
            }
            if (pendingScene.IsValid())
            {
                Scene s = pendingScene;
                pendingScene = default(Scene);
                LoadNow(s);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (mb.started || !mb.enabled || !mb.IsAlive || !mb.gameObject.activeInHierarchy)
                        continue;
                    mb.started = true;
                    any = true;
                    mb.SendMessageByName("Start");
                }
                if (!any)
                    return;
            }
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (MonoBehaviour.Invocation inv in mb.invocations.ToArray())
            {
                while (mb.IsAlive && mb.invocations.Contains(inv) && inv.next <= Time.time + 0.0001f)
                {
                    if (inv.rate < 0)
                        mb.invocations.Remove(inv);
                    else
                        inv.next += Math.Max(inv.rate, FrameTime);
                    mb.SendMessageByName(inv.method);
                }
            }
        }

        static void RunCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (Coroutine co in mb.coroutines.ToArray())
            {
                if (!mb.IsAlive || !mb.gameObject.activeInHierarchy)
                    co.done = true;
                if (co.done)
                {
                    mb.coroutines.Remove(co);
                    continue;
                }
                if ((co.waitFor is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (Ready(co))
                    Step(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _:
                    return true;
                case WaitForSeconds w:
                    return Time.time + 0.0001f >= co.resumeTime && Time.frameCount > co.yieldFrame;
                case Coroutine child:
                    return child.done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                default:
                    return Time.frameCount > co.yieldFrame;
            }
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (!more)
                {
                    co.done = true;
                    return;
                }
                object y = co.routine.Current;
                co.yieldFrame = Time.frameCount;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    Coroutine child = co.owner.StartCoroutine(nested);
                    if (child.done)
                        continue;
                    y = child;
                }
                co.waitFor = y;
                if (y is WaitForSeconds w)
                    co.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        internal static void RequestLoad(Scene scene)
        {
            pendingScene = scene;
        }

        internal static AsyncOperation RequestLoadAsync(Scene scene)
        {
            var op = new AsyncOperation { scene = scene };
            loading.Add(op);
            return op;
        }

        static void LoadNow(Scene scene)
        {
            var entry = scenes.First(s => s.index == scene.buildIndex);
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent)
                    go.DestroyTree();
            activeScene = scene;
            int first = objects.Count;
            building = true;
            try
            {
                entry.build();
            }
            finally
            {
                building = false;
            }
            GameObject.Wake(objects.Skip(first).Where(g => g.transform.parent == null).ToList());
        }
    }
}
