// Stand-in for the Unity engine (UnityEngine): a plain scene of GameObjects and components with the
// script messages, coroutines, input, physics queries and PlayerPrefs that the game's scripts use.
// Nothing is drawn. Engine.Frame runs one frame where Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>
    /// The player loop. The host builds its scene, then calls Frame once a frame.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static int frameCount;
        internal static float time, realtime;
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Set by Application.Quit: the host's loop ends.
        /// </summary>
        public static bool quitting;

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            realtime += seconds;
            foreach (GameObject root in roots.ToArray())
                Refresh(root);
            MonoBehaviour[] behaviours = components.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.enabledState && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            DG.Tweening.Core.TweenRunner.Step(Time.deltaTime, seconds);
            // Only Awake, OnEnable, OnDisable, Start and Update are sent by name; Unity also sends
            // FixedUpdate, LateUpdate, OnDestroy and OnApplicationQuit, which never arrive here.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.enabledState && behaviour.started)
                    Send(behaviour, "Update");
            }
            // Coroutines and Invoke calls run for every behaviour in the snapshot, active or not,
            // whereas Unity stops a behaviour's coroutines when its object is deactivated.
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.RunScheduled();
            Input.EndFrame();
            foreach (GameObject gameObject in doomed)
                gameObject.Remove();
            doomed.Clear();
            components.RemoveAll(c => c.gameObject.destroyed);
        }

        /// <summary>
        /// A fresh start of the player: no scene, no tweens, input released, PlayerPrefs read again
        /// from their file.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            components.Clear();
            doomed.Clear();
            DG.Tweening.Core.TweenRunner.tweens.Clear();
            Time.timeScale = 1;
            quitting = false;
            Input.SetMouseButton(false);
            Input.EndFrame();
            PlayerPrefs.values = null;
        }

        // Awake once, when the object is first active in the hierarchy; then OnEnable and
        // OnDisable as that changes.
        internal static void Refresh(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                bool active = gameObject.activeInHierarchy;
                if (active && !behaviour.enabledState)
                {
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Send(behaviour, "Awake");
                    }
                    behaviour.enabledState = true;
                    Send(behaviour, "OnEnable");
                }
                else if (!active && behaviour.enabledState)
                {
                    behaviour.enabledState = false;
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        // Messages are found by name whatever their access, as Unity finds them.
        static void Send(MonoBehaviour target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method != null)
                Call(target, method);
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        internal static void Call(object target, MethodInfo method)
        {
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    /// <summary>
    /// Unlike Unity's Object, == is not overridden, so a destroyed object never compares equal to
    /// null.
    /// </summary>
    public class Object
    {
        public string name;

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The copy keeps the original's name; Unity names it with "(Clone)" appended.
            GameObject copy = original.Copy(parent);
            Engine.Refresh(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            // The rotation argument is ignored; Unity gives the copy that rotation.
            copy.transform.position = position;
            Engine.Refresh(copy);
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            // Only whole GameObjects can be destroyed, with no delay; Unity's Destroy also takes a
            // component or asset and an optional delay in seconds.
            Engine.doomed.Add(gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;
        public int layer;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
        }

        // A copy with its children and components; the copy's scripts are not yet awoken.
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { layer = layer, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            // A cloned component's references are copied as they are, so a field pointing at the
            // original's child still points there, where Unity's Instantiate redirects it to the
            // copy's matching part; localEulerAngles is not copied.
            foreach (Component component in components)
            {
                if (component != transform)
                    copy.Attach(component.Clone());
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        /// <summary>
        /// No OnDisable or OnDestroy reaches the object's scripts, though Unity sends both when it
        /// destroys an object.
        /// </summary>
        internal void Remove()
        {
            if (transform.parent == null)
                Engine.roots.Remove(this);
            else
                transform.parent.children.Remove(transform);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform.children)
                child.gameObject.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// enabledState follows only the object's activity: there is no enabled property, as on
        /// Unity's Behaviour, to switch one script off.
        /// </summary>
        internal bool awoken, enabledState, started;
        List<Routine> routines = new List<Routine>();
        List<Routine> invokes = new List<Routine>();

        class Routine
        {
            public IEnumerator body;
            public string method;
            public float until;
            public bool realtime, stopped;
            public int frame;
        }

        /// <summary>
        /// Runs the routine at once up to its first yield, then once a frame when its wait is over.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, which Unity refuses with an error, and returns
            // nothing where Unity returns a Coroutine.
            Routine started = new Routine { body = routine };
            routines.Add(started);
            Advance(started);
        }

        /// <summary>
        /// Stops this behaviour's coroutines; one that calls it runs on to its next yield.
        /// </summary>
        public void StopAllCoroutines()
        {
            foreach (Routine routine in routines)
                routine.stopped = true;
            routines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Routine { method = methodName, until = Engine.time + time, frame = Engine.frameCount });
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.enabledState = copy.started = false;
            copy.routines = new List<Routine>();
            copy.invokes = new List<Routine>();
            return copy;
        }

        internal void RunScheduled()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.stopped && routine.frame < Engine.frameCount && (routine.realtime ? Engine.realtime : Engine.time) >= routine.until)
                    Advance(routine);
            }
            foreach (Routine call in invokes.ToArray())
            {
                if (call.frame < Engine.frameCount && Engine.time >= call.until)
                {
                    invokes.Remove(call);
                    Engine.Call(this, GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                }
            }
        }

        void Advance(Routine routine)
        {
            routine.frame = Engine.frameCount;
            bool more = false;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            if (!more || routine.stopped)
            {
                routines.Remove(routine);
                return;
            }
            object wait = routine.body.Current;
            routine.realtime = wait is WaitForSecondsRealtime;
            // Any other yielded value, null or a nested IEnumerator, resumes on the next frame;
            // Unity waits for a nested coroutine to finish and knows other instructions such as
            // WaitForEndOfFrame.
            routine.until = wait is WaitForSeconds scaled ? Engine.time + scaled.seconds
                : wait is WaitForSecondsRealtime real ? Engine.realtime + real.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Position without rotation or scale: a child's position follows its parent's.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localEulerAngles;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting it keeps the world position, as in Unity.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform == null)
                    Engine.roots.Remove(gameObject);
                else
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null)
                    Engine.roots.Add(gameObject);
                else
                    value.children.Add(this);
                position = world;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetAsFirstSibling()
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        /// <summary>
        /// Only the position turns about the point; Unity's RotateAround also turns the object's
        /// rotation by the same angle.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis * (1 / (float)Math.Sqrt(Vector3.Dot(axis, axis)));
            Vector3 v = position - point;
            double radians = angle * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * cos + cross * sin + k * (Vector3.Dot(k, v) * (1 - cos));
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// 0 freezes scaled time: Update still runs, with a deltaTime of 0.
        /// </summary>
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Space,
        Escape
    }

    public static class Input
    {
        static List<KeyCode> keysDown = new List<KeyCode>();
        static bool held, pressed;

        /// <summary>
        /// The pointer in pixels, set by the host.
        /// </summary>
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// The button argument is ignored here and in GetMouseButton: every button reads as the one
        /// set by SetMouseButton, where Unity tells 0, 1 and 2 apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return pressed;
        }

        public static bool GetMouseButton(int button)
        {
            return held;
        }

        /// <summary>
        /// The host presses a key for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>
        /// The host holds or releases the left button (a finger) from the next frame on.
        /// </summary>
        public static void SetMouseButton(bool down)
        {
            pressed = down && !held;
            held = down;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            pressed = false;
        }
    }

    /// <summary>
    /// An upright phone.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed values; Unity reports the size of the real display or window, which can change
        /// while running.
        /// </summary>
        public static readonly int width = 1080, height = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// Nothing reads this: the host's calls to Engine.Frame set the pace, where Unity paces
        /// frames by it.
        /// </summary>
        public static int targetFrameRate;

        /// <summary>
        /// Writes PlayerPrefs and tells the host's loop to end; the process goes on.
        /// </summary>
        public static void Quit()
        {
            // Unity sends OnApplicationQuit to scripts first and ignores Quit in the editor;
            // neither happens here.
            PlayerPrefs.Save();
            Engine.quitting = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Values live in memory, are read from a file on first use and written to it on Save. The
    /// file is the setting PLAYERPREFS, or PlayerPrefs.txt in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        // A line a key: name, type and value, split by tabs.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] part = line.Split('\t', 3);
                            values[part[0]] = part[1] == "int" ? int.Parse(part[2], CultureInfo.InvariantCulture)
                                : part[1] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int found ? found : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is float found ? found : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string found ? found : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string")
                + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        // Unity counts vectors closer than 1e-5 as equal.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return Dot(a - b, a - b) < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return (x, y, z).GetHashCode();
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        /// <summary>
        /// Lands exactly on target on the step that reaches it.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 step = target - current;
            float distance = (float)Math.Sqrt(Dot(step, step));
            if (distance == 0 || distance <= maxDistanceDelta)
                return target;
            return current + step * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This Quaternion has no components and identity is its default value; Unity's identity is
        /// (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }

        // Compared as Unity compares colours, as four-component vectors.
        public static bool operator ==(Color x, Color y)
        {
            float r = x.r - y.r, g = x.g - y.g, b = x.b - y.b, a = x.a - y.a;
            return r * r + g * g + b * b + a * a < 9.99999944E-11f;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Color c && this == c;
        }

        public override int GetHashCode()
        {
            return (r, g, b, a).GetHashCode();
        }
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// y counts from the bottom row.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            // Coordinates outside the texture are not clamped or repeated by wrap mode as in
            // Unity: x = width with y = 0 reads pixel (0, 1), and an index outside the array
            // throws.
            return pixels[y * width + x];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The decoder's rows run from the top.
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        Material own;

        /// <summary>
        /// A renderer that was never handed a material makes its own on first read, as in Unity.
        /// </summary>
        public Material material
        {
            // Unity's getter copies a material that other renderers share; a renderer copied by
            // Instantiate after its material was read shares that Material with its original, so
            // changing one's color changes both.
            get { return own ?? (own = new Material()); }
            set { own = value; }
        }
    }

    /// <summary>
    /// Nothing is drawn, so there is no trail to clear.
    /// </summary>
    public class TrailRenderer : Component
    {
        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient colorGradient;

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule { system = this }; }
        }

        // Nothing is drawn: no particles to emit or stop.
        public void Play()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// A copy that writes back to its system, as Unity's modules do.
        /// </summary>
        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;

            public MinMaxGradient color
            {
                set { system.colorGradient = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }
        }
    }

    /// <summary>
    /// No animation plays here.
    /// </summary>
    public class Animator : Component
    {
        public void Play(string stateName)
        {
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker prints what it plays and at what volume.
    /// </summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("sound: " + clip.name + " at volume " + volumeScale);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public abstract class Collider : Component
    {
        // The distance along a unit ray at which it enters, or -1; a ray that starts inside does
        // not hit, as in Unity.
        internal abstract float Enter(Vector3 origin, Vector3 direction);

        internal abstract bool Overlaps(Vector3 centre, float radius);
    }

    /// <summary>
    /// A unit cube at its transform.
    /// </summary>
    public class BoxCollider : Collider
    {
        /// <summary>
        /// The cube ignores localScale, rotation and any size or center, all of which shape Unity's
        /// BoxCollider; likewise the sphere's radius is never scaled.
        /// </summary>
        internal override float Enter(Vector3 origin, Vector3 direction)
        {
            Vector3 o = origin - transform.position;
            float[] start = { o.x, o.y, o.z }, along = { direction.x, direction.y, direction.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (along[i] == 0)
                {
                    if (Math.Abs(start[i]) > 0.5f)
                        return -1;
                    continue;
                }
                float t1 = (-0.5f - start[i]) / along[i], t2 = (0.5f - start[i]) / along[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near >= 0 && near <= far ? near : -1;
        }

        internal override bool Overlaps(Vector3 centre, float radius)
        {
            Vector3 o = centre - transform.position;
            Vector3 outside = new Vector3(Math.Max(Math.Abs(o.x) - 0.5f, 0), Math.Max(Math.Abs(o.y) - 0.5f, 0), Math.Max(Math.Abs(o.z) - 0.5f, 0));
            return Vector3.Dot(outside, outside) < radius * radius;
        }
    }

    /// <summary>
    /// A sphere of radius 0.5 at its transform.
    /// </summary>
    public class SphereCollider : Collider
    {
        internal override float Enter(Vector3 origin, Vector3 direction)
        {
            Vector3 o = origin - transform.position;
            float b = Vector3.Dot(o, direction), c = Vector3.Dot(o, o) - 0.25f;
            if (c <= 0 || b > 0 || b * b < c)
                return -1;
            return -b - (float)Math.Sqrt(b * b - c);
        }

        internal override bool Overlaps(Vector3 centre, float radius)
        {
            Vector3 o = centre - transform.position;
            return Vector3.Dot(o, o) < (radius + 0.5f) * (radius + 0.5f);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest collider of an active object in the mask that the ray enters.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            // The default mask hits every layer, where Unity's leaves out Ignore Raycast;
            // direction is not normalised as Unity does, so distances and the sphere test are
            // exact only for a direction of length 1.
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance = collider.Enter(origin, direction);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.components.OfType<Collider>().Where(c => c.gameObject.activeInHierarchy && !c.gameObject.destroyed && (layerMask & 1 << c.gameObject.layer) != 0);
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // Declared so that the namespace exists: the game imports it and uses nothing from it.
    internal static class NamespaceMarker
    {
    }
}
