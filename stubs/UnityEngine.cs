// Stand-in for the Unity engine, which can't run here: only the members that src/, stubs/, Host.cs
// and the tests call. Engine.Step runs one frame as Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class RequireComponent : Attribute
{
    /// <summary>
    /// The type is dropped and AddComponent never reads this attribute, so no required component is
    /// added; Unity adds it with the script.
    /// </summary>
    public RequireComponent(Type type)
    {
    }
}

public enum KeyCode
{
    Q,
    E
}

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Turns about z, then x, then y, as Unity does.
    public static Quaternion Euler(Vector3 euler) => Axis(new Vector3(0, 1, 0), euler.y) * Axis(new Vector3(1, 0, 0), euler.x) * Axis(new Vector3(0, 0, 1), euler.z);

    static Quaternion Axis(Vector3 axis, float degrees)
    {
        double half = degrees * Math.PI / 360;
        Vector3 v = axis * (float)Math.Sin(half);
        return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(r.x, r.y, r.z);
    }

    // Normalized linear blend along the shorter way round, t clamped to 0..1.
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
        Quaternion q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
        float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    // Degrees in 0..360, the inverse of Euler.
    public Vector3 eulerAngles => new Vector3(
        Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
        Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

    static float Degrees(double radians) => (float)(radians * 180 / Math.PI + 360) % 360;
}

public static class Mathf
{
    public const float Rad2Deg = 57.29578f;

    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

// Set by the host from the typed commands.
public static class Input
{
    public static Vector3 mousePosition;
    public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
    public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

    /// <summary>
    /// This returns the set value at once, without the smoothing Unity applies to keyboard axes.
    /// </summary>
    public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);
    public static bool GetKey(KeyCode key) => Keys.Contains(key);
}

public class GameObject
{
    public string name;
    public string tag = "Untagged";
    public readonly Transform transform;
    internal readonly List<Component> components = new List<Component>();
    bool active = true;

    // A RectTransform among the types replaces the plain Transform, as in Unity.
    public GameObject(string name, params Type[] types)
    {
        this.name = name;
        // Of the given types, only RectTransform is used; Unity would add a component for each
        // one.
        transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
        Attach(transform);
        Engine.Objects.Add(this);
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        // Only the flag changes: no OnEnable or OnDisable is sent, as Unity would send them.
        active = value;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

    Component Attach(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    /// <summary>
    /// Inactive children are searched too, unlike Unity's default, which skips them.
    /// </summary>
    public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component, IEnumerable
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    // Keeps the world position and rotation, as Unity does.
    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
        set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
    }

    public Quaternion rotation
    {
        get { return parent == null ? localRotation : parent.rotation * localRotation; }
        set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Vector3 localEulerAngles => localRotation.eulerAngles;
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public IEnumerator GetEnumerator() => children.GetEnumerator();

    public void Rotate(Vector3 eulers)
    {
        localRotation = localRotation * Quaternion.Euler(eulers);
    }
}

public class RectTransform : Transform
{
}

public class Collider : Component
{
    public bool isTrigger;
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = new Vector3(1, 1, 1);

    internal Vector3 worldCenter => transform.position + transform.rotation * center;

    // Axis-aligned test, enough for the scene's unturned boxes and the player's square one.
    internal bool Overlaps(BoxCollider other)
    {
        Vector3 gap = worldCenter - other.worldCenter;
        return Enumerable.Range(0, 3).All(i => Math.Abs(gap[i]) < (size[i] + other.size[i]) / 2);
    }
}

public struct RaycastHit
{
    public Collider collider;
}

public static class Physics
{
    // Nearest non-trigger box entered within maxDistance; a box holding the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = new RaycastHit();
        float nearest = maxDistance;
        // Trigger boxes are skipped, whereas Unity's Raycast hits triggers under the default
        // queriesHitTriggers setting.
        foreach (BoxCollider box in Engine.Active<BoxCollider>().Where(b => !b.isTrigger))
        {
            Quaternion back = Quaternion.Inverse(box.transform.rotation);
            Vector3 from = back * (origin - box.worldCenter);
            Vector3 way = back * direction;
            double enter = 0, exit = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double near = (-box.size[i] / 2 - from[i]) / way[i], far = (box.size[i] / 2 - from[i]) / way[i];
                enter = Math.Max(enter, Math.Min(near, far));
                exit = Math.Min(exit, Math.Max(near, far));
            }
            if (enter > 0 && enter <= exit && enter <= nearest)
            {
                nearest = (float)enter;
                hitInfo.collider = box;
            }
        }
        return hitInfo.collider != null;
    }
}

public class Animator : Component
{
    readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public bool GetBool(string key) => values.GetValueOrDefault(key) != 0;
    public int GetInteger(string key) => values.GetValueOrDefault(key);
    public void SetBool(string key, bool value) => Set(key, value ? 1 : 0, value);
    public void SetInteger(string key, int value) => Set(key, value, value);

    // Prints a value when it changes.
    void Set(string key, int value, object shown)
    {
        // These prints are the stub's own; Unity's Animator logs nothing on set.
        if (values.GetValueOrDefault(key) != value)
        {
            Debug.Log($"{name}: {key} = {shown}");
        }
        values[key] = value;
    }
}

public class Sprite
{
    public string name;
}

// Unity's player loop: the host and the tests build a scene, then step it.
public static class Engine
{
    public static readonly List<GameObject> Objects = new List<GameObject>();
    static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

    public static void Clear()
    {
        Objects.Clear();
        touching.Clear();
        SceneManagement.SceneManager.activeScene = 0;
    }

    internal static IEnumerable<T> Active<T>() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    public static void Step(float dt)
    {
        Time.deltaTime = dt;
        List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
        {
            b.started = true;
            Send(b, "Start");
        }
        foreach (string message in new[] { "Update", "LateUpdate" })
        {
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            {
                Send(b, message);
            }
        }
        IEnumerable<BoxCollider> boxes = Active<BoxCollider>();
        HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
        foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger))
        {
            foreach (BoxCollider other in boxes.Where(b => !b.isTrigger && b.Overlaps(trigger)))
            {
                now.Add((trigger, other));
                if (!touching.Contains((trigger, other)))
                {
                    // Only the trigger's own scripts get the message, and no Rigidbody is needed;
                    // Unity sends it to both objects and needs a Rigidbody on one of them.
                    trigger.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnTriggerEnter", other));
                }
            }
        }
        touching = now;
    }

    // Messages are found by name, private ones too.
    static void Send(MonoBehaviour target, string message, params object[] args)
    {
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
    }
}
