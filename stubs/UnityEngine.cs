// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, and
// a small player loop that sends Unity's messages (Awake, OnEnable, OnDisable, Start, Update,
// OnApplicationPause, OnDestroy) as the engine sends them. Engine at the end holds the host
// entries, which are not Unity API: the example and the tests alone call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public virtual string name { get; set; }

    private static bool IsNull(Object o) => (object)o == null || o.destroyed;

    public static implicit operator bool(Object o) => !IsNull(o);
    public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : (object)a == b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => base.Equals(o);
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object
    {
        // Only a GameObject can be copied in this stub: any other original makes the cast null and
        // the call throws, whereas Unity also accepts a component, clones its object and returns
        // the clone's component.
        GameObject copy = (original as GameObject).Copy(null);
        copy.name += "(Clone)";
        copy.Enter();
        return copy as T;
    }

    public static void DontDestroyOnLoad(Object target)
    {
        ((GameObject)target).keep = true;
    }

    public static void Destroy(Object obj)
    {
        // Destruction here is immediate, with OnDisable and OnDestroy sent at once, while Unity
        // defers it to the end of the frame; a Component argument is ignored, where Unity removes
        // that component.
        if (obj is GameObject go && go)
        {
            go.Kill();
        }
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool asset, live, keep;
    private bool _active = true;

    public Transform transform { get; }
    public bool activeSelf => _active;

    public GameObject(string name) : this(name, false)
    {
    }

    internal GameObject(string name, bool asset)
    {
        this.name = name;
        this.asset = asset;
        transform = new Transform();
        Attach(transform);
        if (!asset)
        {
            Enter();
        }
    }

    public static GameObject Find(string name) => scene.Find(g => g.live && g.name == name);

    public void SetActive(bool value)
    {
        _active = value;
        Sync();
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        Component c = Attach((Component)Activator.CreateInstance(type));
        if (live)
        {
            Engine.Enable(c, true);
        }
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in components)
        {
            if (c is T t)
            {
                return t;
            }
        }
        return default;
    }

    private Component Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    private bool activeInHierarchy => _active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    // Sends OnEnable or OnDisable (Awake before the first OnEnable) where the object and its
    // children become active or inactive in the scene.
    internal void Sync()
    {
        bool now = activeInHierarchy;
        if (now == live)
        {
            return;
        }
        live = now;
        foreach (Component c in components.ToArray())
        {
            Engine.Enable(c, now);
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.Sync();
        }
    }

    // A copy kept out of the scene, as an asset, until Enter.
    internal GameObject Copy(Transform parent)
    {
        GameObject copy = new GameObject(name, true);
        copy._active = _active;
        foreach (Component c in components.Skip(1))
        {
            copy.Attach(c.Clone());
        }
        copy.transform.parent = parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localScale = transform.localScale;
        copy.transform.rotation = transform.rotation;
        foreach (Transform child in transform.children)
        {
            child.gameObject.Copy(copy.transform);
        }
        return copy;
    }

    internal void Enter()
    {
        asset = false;
        scene.Add(this);
        Sync();
        foreach (Transform child in transform.children)
        {
            child.gameObject.Enter();
        }
    }

    internal void Kill()
    {
        foreach (Component c in components)
        {
            if (live)
            {
                Engine.Send(c, "OnDisable");
            }
            if (c.awake)
            {
                Engine.Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.Kill();
        }
        destroyed = true;
        live = false;
        scene.Remove(this);
    }
}

public class Component : Object
{
    internal bool awake, started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject.name;
        set => gameObject.name = value;
    }

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Clone()
    {
        // MemberwiseClone is shallow, so the clone shares reference-typed fields such as lists and
        // dictionaries with the prefab's component, and references into the prefab still point
        // there. Unity instead constructs a new component, copies only serialized fields and
        // redirects references within the copied hierarchy to the copy.
        Component c = (Component)MemberwiseClone();
        c.awake = c.started = false;
        return c;
    }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        // Only the first part runs at once, as in Unity, but every later yield resumes on the next
        // Step whatever was yielded, including waits that Unity would honour.
        if (routine.MoveNext())
        {
            Engine.routines.Add((this, routine));
        }
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
    }

    public void CancelInvoke(string methodName)
    {
        Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }
}

// Only translation: a child's position is its parent's plus its local position.
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform _parent;

    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation = Quaternion.identity;

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent == null ? value : value - _parent.position;
    }

    // Reparenting keeps the world position.
    public Transform parent
    {
        get => _parent;
        set
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
            position = world;
            gameObject.Sync();
        }
    }

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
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

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion
{
    public float x, y, z, w;

    public static Quaternion identity => new Quaternion { w = 1 };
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

    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);

    public static Color HSVToRGB(float H, float S, float V)
    {
        float sector = (float)Math.Floor(H * 6), f = H * 6 - sector;
        float p = V * (1 - S), q = V * (1 - f * S), t = V * (1 - (1 - f) * S);
        switch (((int)sector % 6 + 6) % 6)
        {
            case 0: return new Color(V, t, p);
            case 1: return new Color(q, V, p);
            case 2: return new Color(p, V, t);
            case 3: return new Color(p, q, V);
            case 4: return new Color(t, p, V);
            default: return new Color(V, p, q);
        }
    }
}

public static class Random
{
    private static readonly System.Random _random = new System.Random();

    // The int form excludes max, and gives min when max is not above it.
    public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    /// <summary>
    /// Never returns max, while Unity's float Range can.
    /// </summary>
    public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
}

public static class Mathf
{
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public class SerializeField : Attribute
{
}

public class Camera : Component
{
    public float orthographicSize = 5f;

    /// <summary>
    /// Picks the first Camera on any live object in scene order, whereas Unity's Camera.main looks
    /// for an enabled camera tagged MainCamera.
    /// </summary>
    public static Camera main => GameObject.scene.Where(g => g.live).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
}

// Plays from when it is enabled until its duration has passed.
public class ParticleSystem : Component
{
    public struct MainModule
    {
        internal ParticleSystem system;

        public Color startColor
        {
            get => system._startColor;
            set => system._startColor = value;
        }
    }

    public float duration = 1f;
    private Color _startColor;
    private float _startTime = float.NegativeInfinity;

    public MainModule main => new MainModule { system = this };

    public bool IsAlive() => Time.time - _startTime < duration;

    public void Clear()
    {
        _startTime = float.NegativeInfinity;
    }

    private void OnEnable()
    {
        _startTime = Time.time;
    }
}

public static class Resources
{
    internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

    public static T Load<T>(string path) where T : Object => prefabs.TryGetValue(path, out Object o) ? o as T : null;
}

// Saved to a file in the working directory, read back at first use.
public static class PlayerPrefs
{
    private const string FileName = "PlayerPrefs.txt";
    private static Dictionary<string, int> _values;

    private static Dictionary<string, int> Values => _values ??= File.Exists(FileName)
        ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;

    public static void SetInt(string key, int value)
    {
        Values[key] = value;
    }

    public static void Save()
    {
        File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll()
    {
        Values.Clear();
    }
}

public static class RemoteSettings
{
    private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

    public static event Action Updated;

    public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out int v) ? v : defaultValue;

    // Host entry: the remote settings service sends key = value.
    public static void Set(string key, int value)
    {
        _values[key] = value;
        Updated?.Invoke();
    }
}

// Host entries and the player loop.
public static class Engine
{
    internal class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public float next, rate;
    }

    internal static readonly List<(MonoBehaviour owner, IEnumerator body)> routines = new List<(MonoBehaviour, IEnumerator)>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();

    // Unity finds message methods by name, private ones included.
    internal static void Send(Component c, string message, params object[] args)
    {
        // Exceptions are not wrapped, so one thrown in a message stops the whole Step or host
        // call, while Unity logs it and carries on with the other scripts.
        c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    internal static void Enable(Component c, bool on)
    {
        if (on && !c.awake)
        {
            c.awake = true;
            Send(c, "Awake");
        }
        Send(c, on ? "OnEnable" : "OnDisable");
    }

    private static bool Alive(Component c) => !c.destroyed && c.gameObject.live;

    private static List<Component> Live() => GameObject.scene.Where(g => g.live).SelectMany(g => g.components).ToList();

    // One frame of the player loop.
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        List<Component> live = Live();
        foreach (Component c in live)
        {
            if (!c.started && Alive(c))
            {
                c.started = true;
                Send(c, "Start");
            }
        }
        foreach (Component c in live)
        {
            if (c.started && Alive(c))
            {
                Send(c, "Update");
            }
        }
        foreach (var routine in routines.ToArray())
        {
            if (!Alive(routine.owner) || !routine.body.MoveNext())
            {
                routines.Remove(routine);
            }
        }
        foreach (Invocation i in invokes.ToArray())
        {
            if (Alive(i.owner) && Time.time >= i.next)
            {
                i.next += i.rate;
                Send(i.owner, i.method);
            }
        }
    }

    // The app loses (true) or regains (false) focus.
    public static void Pause(bool paused)
    {
        foreach (Component c in Live())
        {
            Send(c, "OnApplicationPause", paused);
        }
    }

    // Registers a prefab under a Resources path: an asset, outside the scene until instantiated.
    public static GameObject Prefab(string path, params Type[] components)
    {
        GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        Resources.prefabs[path] = prefab;
        return prefab;
    }

    // Leaves the scene: destroys every root object that DontDestroyOnLoad does not keep.
    public static void Unload()
    {
        foreach (GameObject go in GameObject.scene.ToArray())
        {
            if (!go.keep && go.transform.parent == null)
            {
                Object.Destroy(go);
            }
        }
    }
}
