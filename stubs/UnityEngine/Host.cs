// Stand-in for Unity's player loop, not part of Unity's API: the host program registers the scenes
// by build index and runs the frames; this class calls Awake, Start, Update and OnDestroy, runs
// the coroutines, sends trigger overlaps and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static List<Action> answers = new List<Action>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static int frame, sceneToLoad = -1;
        static AsyncOperation loading;
        internal static bool building;
        internal static Scene activeScene;

        public static IEnumerable<GameObject> Live => objects.Where(o => !o.destroyed).ToList();

        public static void AddScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        // A prefab lies outside every scene: no Awake, Start or Update, tag searches skip it and
        // scene loads keep it.
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.live = false;
            objects.Remove(gameObject);
            foreach (var child in gameObject.transform.children)
                Prefab(child.gameObject);
            return gameObject;
        }

        // A new start of the application: no objects, scenes, coroutines or sign-in.
        public static void Reset()
        {
            foreach (var gameObject in objects.ToList())
                DestroyNow(gameObject);
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            touching.Clear();
            answers.Clear();
            sceneToLoad = -1;
            Time.timeScale = 1;
            Time.now = 0;
            Input.mouseHeld = false;
            Input.EndFrame();
            Social.Active = null;
            PlayGamesPlatform.Instance = new PlayGamesPlatform();
        }

        public static void Frame(float step)
        {
            frame++;
            Time.deltaTime = step * Time.timeScale;
            Time.now += Time.deltaTime;
            var due = answers;
            answers = new List<Action>();
            due.ForEach(answer => answer());
            foreach (var behaviour in Behaviours().Where(b => !b.started && b.enabled && !b.destroyed))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started && b.enabled && !b.destroyed))
                Call(behaviour, "Update");
            foreach (var routine in coroutines.ToList())
            {
                if (!routine.done && (routine.owner.destroyed || Ready(routine)))
                    Step(routine);
            }
            // Trigger messages come after Update and the coroutines here. Unity sends them in its
            // physics step, before Update.
            Triggers();
            foreach (var routine in coroutines.ToList())
            {
                if (!routine.done && routine.wait is WaitForEndOfFrame)
                    Step(routine);
            }
            if (sceneToLoad >= 0)
                Load();
            foreach (var gameObject in toDestroy.ToList())
                DestroyNow(gameObject);
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
        }

        // A service's answer to a call, given at the start of the next frame.
        internal static void Later(Action answer) => answers.Add(answer);

        internal static void LoadScene(int buildIndex, AsyncOperation operation)
        {
            sceneToLoad = buildIndex;
            loading = operation;
        }

        static void Load()
        {
            var (name, build) = scenes[sceneToLoad];
            activeScene = new Scene(name, sceneToLoad);
            sceneToLoad = -1;
            foreach (var gameObject in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                DestroyNow(gameObject);
            objects.RemoveAll(o => o.destroyed);
            building = true;
            build();
            building = false;
            foreach (var behaviour in Behaviours())
                Awake(behaviour);
            if (loading != null)
                loading.isDone = true;
            SceneManager.Loaded(activeScene);
        }

        static List<MonoBehaviour> Behaviours() => objects.Where(o => !o.destroyed).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken)
                return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            var found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Copies the object with its components' fields and its children into the active scene,
        // then runs Awake on the copy.
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!building)
                AwakeAll(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                copy.Attach(component.Copy());
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        static void AwakeAll(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
                Awake(behaviour);
            foreach (var child in gameObject.transform.children.ToList())
                AwakeAll(child.gameObject);
        }

        static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            foreach (var child in gameObject.transform.children.ToList())
                DestroyNow(child.gameObject);
            gameObject.destroyed = true;
            foreach (var component in gameObject.components)
            {
                component.destroyed = true;
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                    Call(behaviour, "OnDestroy");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static bool Ready(Coroutine routine) => routine.wait switch
        {
            WaitForSeconds _ => Time.now + 1e-4 >= routine.until,
            WaitForEndOfFrame _ => false,
            Coroutine other => other.done,
            AsyncOperation operation => operation.isDone,
            _ => routine.frame < frame,
        };

        static void Step(Coroutine routine)
        {
            if (routine.owner.destroyed || !routine.routine.MoveNext())
            {
                routine.done = true;
                return;
            }
            routine.wait = routine.routine.Current;
            routine.frame = frame;
            if (routine.wait is WaitForSeconds seconds)
                routine.until = Time.now + seconds.seconds;
        }

        // OnTriggerEnter goes to both objects when two live colliders start to overlap.
        static void Triggers()
        {
            // Unlike Unity, any two enabled box colliders raise OnTriggerEnter here, with no
            // Rigidbody or isTrigger needed. There are no OnTriggerStay or OnTriggerExit messages.
            var colliders = objects.Where(o => !o.destroyed).SelectMany(o => o.GetComponents<BoxCollider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!colliders[i].Overlaps(colliders[j]) || !now.Add(pair) || touching.Contains(pair))
                        continue;
                    foreach (var behaviour in pair.Item1.GetComponents<MonoBehaviour>())
                        Call(behaviour, "OnTriggerEnter", pair.Item2);
                    foreach (var behaviour in pair.Item2.GetComponents<MonoBehaviour>())
                        Call(behaviour, "OnTriggerEnter", pair.Item1);
                }
            }
            touching = now;
        }
    }
}
