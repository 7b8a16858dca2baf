/*
 * Stand-in for Unity's player loop (UnityEngine): the lifecycle messages, the fixed frame, coroutines,
 * Instantiate and Destroy, and Time, Debug, Application and Screen. The internal members are the
 * hooks through which the host runs frames, builds prefabs and quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, so deltaTime is always FrameTime times timeScale,
        /// unlike Unity, where frame times follow the real clock.
        /// </summary>
        internal const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        // the host's clicks, delivered in the frame's Update as the EventSystem does
        internal static readonly List<Action> clicks = new List<Action>();
        internal static int errorCount;
        internal static bool quitRequested;

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        // A template kept out of the scene, as a prefab asset is: it gets no messages.
        internal static GameObject CreatePrefab(string name, params Type[] componentTypes)
        {
            GameObject prefab = new GameObject(name, Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0) { isTemplate = true };
            foreach (Type type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        internal static void Register(Component component) => components.Add(component);

        private static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                messages[(type, name)] = method;
            }
            return method;
        }

        internal static bool Send(Component component, string message, object argument = null)
        {
            MethodInfo method = Message(component.GetType(), message);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            errorCount++;
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine($"Error: {e.GetType().Name}: {e.Message} {at}");
        }

        // Awake once, then OnEnable when enabled, for a component whose object is active in the hierarchy.
        internal static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
            if (component.IsEnabled && !component.destroyed && component.gameObject.activeInHierarchy)
            {
                SendEnable(component);
            }
        }

        internal static void SendEnable(Component component)
        {
            if (!component.enableSent)
            {
                component.enableSent = true;
                Send(component, "OnEnable");
            }
        }

        internal static void SendDisable(Component component)
        {
            if (component.enableSent)
            {
                component.enableSent = false;
                Send(component, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject gameObject, bool wasActive)
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive)
            {
                Activate(gameObject);
            }
            else if (!active && wasActive)
            {
                Deactivate(gameObject);
            }
        }

        private static void Activate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                if (!component.destroyed)
                {
                    Wake(component);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                SendDisable(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                Deactivate(gameObject);
                GameObject[] tree = gameObject.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (Component component in tree.SelectMany(g => g.components).ToArray())
                {
                    if (component.awoken)
                    {
                        Send(component, "OnDestroy");
                    }
                }
                Transform parent = gameObject.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(gameObject.transform);
                }
                roots.Remove(gameObject);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Component component && !(component is Transform))
            {
                SendDisable(component);
                if (component.awoken)
                {
                    Send(component, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.finished = true;
                return;
            }
            int frame = Time.frameCount;
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    double until = Time.timeAsDouble + wait.seconds - 1e-6;
                    coroutine.ready = () => Time.timeAsDouble >= until;
                    break;
                case WaitForSecondsRealtime wait:
                    double realUntil = Time.realtimeAsDouble + wait.seconds - 1e-6;
                    coroutine.ready = () => Time.realtimeAsDouble >= realUntil;
                    break;
                // Any other yield value, including a nested Coroutine or IEnumerator, resumes the
                // routine on the next frame here, whereas Unity waits for a yielded coroutine or
                // enumerator to finish first.
                default:
                    coroutine.ready = () => Time.frameCount > frame;
                    break;
            }
        }

        internal static Object Instantiate(Object original, Transform parent, (Vector3 position, Quaternion rotation)? placement)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is Material material)
            {
                return material.Copy("(Clone)");
            }
            GameObject source = original is Component sourceComponent ? sourceComponent.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (Object copied in map.Values.ToArray())
            {
                if (copied is Component component && !(component is Transform))
                {
                    Remap(component, map);
                }
            }
            clone.name = source.name + "(Clone)";
            clone.isTemplate = true;
            Transform t = clone.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            else
            {
                roots.Add(clone);
            }
            if (placement != null)
            {
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
            }
            else if (parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            clone.isTemplate = false;
            ActiveChanged(clone, false);
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform)
            {
                tag = source.tag, layer = source.layer, activeSelfField = source.activeSelf
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            }
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component copy = (Component)component.ShallowCopy();
                copy.gameObject = clone;
                copy.awoken = copy.enableSent = copy.started = false;
                clone.components.Add(copy);
                Register(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void Remap(Component component, Dictionary<Object, Object> map)
        {
            Type type = component.GetType();
            if (!fields.TryGetValue(type, out FieldInfo[] all))
            {
                List<FieldInfo> found = new List<FieldInfo>();
                for (Type t = type; t != typeof(Object); t = t.BaseType)
                {
                    found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)));
                }
                fields[type] = all = found.ToArray();
            }
            foreach (FieldInfo field in all)
            {
                object value = field.GetValue(component);
                object remapped = RemapValue(value, map);
                if (!ReferenceEquals(value, remapped))
                {
                    field.SetValue(component, remapped);
                }
            }
        }

        private static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.Clone(target => RemapValue(target, map));
                case Array array:
                    Array arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(RemapValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(RemapValue(item, map));
                    }
                    return listCopy;
                default:
                    return value;
            }
        }

        // Every active object, in hierarchy order.
        internal static List<GameObject> ActiveObjects()
        {
            return roots.ToArray().Where(r => r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToList();
        }

        // Sends a message, such as OnApplicationPause, to every component of every active object.
        internal static void Broadcast(string message, object argument)
        {
            foreach (Component component in ActiveObjects().SelectMany(g => g.components).ToArray())
            {
                Send(component, message, argument);
            }
        }

        // One frame: pending Starts, the host's clicks, Updates, coroutines, tweens, camera brains, the physics step,
        // scene activation and the end-of-frame destroys.
        internal static void Step()
        {
            Time.Advance();
            foreach (Component component in components.ToArray())
            {
                if (!component.started && component.awoken && !component.destroyed && component.IsEnabled && component.gameObject.activeInHierarchy)
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
            foreach (Action click in clicks.ToArray())
            {
                try
                {
                    click();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            clicks.Clear();
            foreach (Component component in components.ToArray())
            {
                if (component.started && !component.destroyed && component.IsEnabled && component.gameObject.activeInHierarchy)
                {
                    Send(component, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.finished = true;
                }
                else if (coroutine.ready())
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.finished);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            Unity.Cinemachine.CinemachineBrain.UpdateBrains(Time.deltaTime);
            // Physics steps after the Updates and coroutines here, while Unity runs its fixed-step
            // physics before Update in each frame.
            Physics.Step(Time.deltaTime);
            SceneManager.Update();
            while (pendingDestroy.Count > 0)
            {
                Object[] destroying = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in destroying)
                {
                    DestroyNow(obj);
                }
            }
            components.RemoveAll(c => c.destroyed);
        }

        // What the player does at quit: every object gets OnDisable and OnDestroy, and PlayerPrefs are saved.
        internal static void Quit()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            PlayerPrefs.Save();
        }

        // Forgets the whole world, for a fresh start in the same process.
        internal static void Reset()
        {
            roots.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            clicks.Clear();
            errorCount = 0;
            quitRequested = false;
            pointerDown = false;
            pointerPosition = Vector2.zero;
            Time.Reset();
            DG.Tweening.DOTween.Clear();
            SceneManager.Reset();
            Physics.Reset();
            PlayerPrefs.Reset();
            Debug.isDebugBuild = false;
        }

        // the host's pointer, read by the Input System's actions
        internal static bool pointerDown;
        internal static Vector2 pointerPosition;
    }

    public static class Time
    {
        private static double timeValue;
        private static double realtimeValue;

        public static float deltaTime { get; private set; }
        internal static float unscaledDeltaTime => Engine.FrameTime;
        public static float time => (float)timeValue;
        internal static double timeAsDouble => timeValue;
        internal static double realtimeAsDouble => realtimeValue;
        public static float timeScale { get; set; } = 1;
        internal static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            timeValue += deltaTime;
            // Realtime grows by one fixed frame per step instead of following the wall clock that
            // Unity's realtime reads, so WaitForSecondsRealtime counts simulated frames.
            realtimeValue += Engine.FrameTime;
        }

        internal static void Reset()
        {
            timeValue = realtimeValue = 0;
            deltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        public static void Log(object message) => Console.WriteLine(message);

        internal static void LogError(object message)
        {
            Engine.errorCount++;
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) => Engine.LogException(exception);
    }

    public static class Application
    {
        /// <summary>
        /// Unity returns the version set in the player settings; this stub reads the entry
        /// assembly's version in three parts, or 0.0.0 when it has none.
        /// </summary>
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "0.0.0";

        // ends the host's loop
        public static void Quit() => Engine.quitRequested = true;
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        /// <summary>
        /// The fullscreen argument is ignored and the new size applies at once, whereas Unity
        /// applies a resolution change when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
