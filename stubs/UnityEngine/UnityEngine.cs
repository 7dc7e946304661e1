// A plain stand-in for the Unity engine, which cannot run here: only what the scripts and their host call.
// No geometry or renderer (the ground is the plane y = 0) and no animator controller (the host plays states).
using System.Reflection;

namespace UnityEngine;

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
    public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Kept as Unity's Euler angles in degrees: roll about z, then pitch about x, then yaw about y.
public struct Quaternion
{
    Vector3 angles;
    public static Quaternion Euler(float x, float y, float z) => new() { angles = new(x, y, z) };
    internal Vector3 eulerAngles => new(Mathf.Repeat(angles.x), Mathf.Repeat(angles.y), Mathf.Repeat(angles.z));

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        static float Cos(float a) => MathF.Cos(a / Mathf.Rad2Deg);
        static float Sin(float a) => MathF.Sin(a / Mathf.Rad2Deg);
        Vector3 a = q.angles;
        v = new(v.x * Cos(a.z) - v.y * Sin(a.z), v.x * Sin(a.z) + v.y * Cos(a.z), v.z);
        v = new(v.x, v.y * Cos(a.x) - v.z * Sin(a.x), v.y * Sin(a.x) + v.z * Cos(a.x));
        return new(v.x * Cos(a.y) + v.z * Sin(a.y), v.y, v.z * Cos(a.y) - v.x * Sin(a.y));
    }
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    internal static float Repeat(float angle) => (angle % 360 + 360) % 360;

    // Critically damped spring, solved exactly over Time.deltaTime, towards the target the shorter way round.
    public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
    {
        float omega = 2 / smoothTime, t = Time.deltaTime, e = MathF.Exp(-omega * t);
        float offset = Repeat(current - target + 180) - 180, c = currentVelocity + omega * offset;
        currentVelocity = (currentVelocity - omega * c * t) * e;
        return current - offset + (offset + c * t) * e;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public enum KeyCode { LeftControl, Mouse0 }

public static class Input
{
    internal static HashSet<string> held = [], before = [];
    static string Name(KeyCode key) => key == KeyCode.LeftControl ? "left ctrl" : "mouse 0";
    static string Key(string button) => button == "Jump" ? "space" : button;
    static bool Up(string name) => !held.Contains(name) && before.Contains(name);

    public static float GetAxisRaw(string axis) => axis == "Horizontal" ? Held("d") - Held("a") : Held("w") - Held("s");
    static float Held(string name) => held.Contains(name) ? 1 : 0;
    public static bool GetKey(string name) => held.Contains(name);
    public static bool GetKey(KeyCode key) => GetKey(Name(key));
    public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
    public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
    public static bool GetKeyUp(KeyCode key) => Up(Name(key));
    public static bool GetButton(string button) => GetKey(Key(button));
    public static bool GetButtonUp(string button) => Up(Key(button));
}

public enum CursorLockMode { Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class SerializeField : Attribute { }

public class GameObject
{
    internal readonly List<Component> components = [];
    /// <summary>
    /// This stub accepts any string as a tag, while Unity throws when the tag is not defined in the
    /// project.
    /// </summary>
    public string tag = "Untagged";
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject()
    {
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Unlike Unity, where physics reports OnTriggerEnter only for overlapping colliders, this stub
    /// sends it whenever the object goes from inactive to active. It calls it on every behaviour of
    /// every other object with a collider, passing this object's collider, wherever they are.
    /// </summary>
    public void SetActive(bool value)
    {
        bool entered = value && !activeSelf;
        activeSelf = value;
        if (entered && GetComponent<Collider>() is Collider collider)
            foreach (var other in Engine.scene.Where(o => o != this && o.GetComponent<Collider>() != null))
                foreach (var behaviour in other.components.OfType<MonoBehaviour>())
                    Engine.Call(behaviour, "OnTriggerEnter", collider);
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 eulerAngles => rotation.eulerAngles;
}

public class Collider : Component { }

public class CharacterController : Collider
{
    public bool isGrounded { get; private set; }

    public void Move(Vector3 motion)
    {
        var p = transform.position;
        p = new(p.x + motion.x, p.y + motion.y, p.z + motion.z);
        isGrounded = p.y <= 0;
        transform.position = isGrounded ? new(p.x, 0, p.z) : p;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
}

public readonly struct AnimatorStateInfo(string name, float time)
{
    public bool IsName(string stateName) => stateName == name;
    /// <summary>
    /// In this stub this is the seconds since Play, as Engine.Frame adds each frame's deltaTime,
    /// not the fraction of the state's length that Unity gives.
    /// </summary>
    public float normalizedTime => time;
}

public class Animator : Component
{
    readonly Dictionary<string, object> parameters = [];
    string state = "";
    internal float stateTime;

    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetInteger(string name, int value) => parameters[name] = value;
    public void SetTrigger(string name) => parameters[name] = true;
    public void ResetTrigger(string name) => parameters.Remove(name);
    public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    public void Play(string stateName) => (state, stateTime) = (stateName, 0);
    /// <summary>
    /// The layer index is ignored in this stub, while Unity reports the state of the given layer.
    /// </summary>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(state, stateTime);
}

// The host's side of the engine: the scene, and the frames it runs.
public static class Engine
{
    internal static readonly List<GameObject> scene = [];
    internal static readonly List<(float at, MonoBehaviour behaviour, string method)> invokes = [];

    internal static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

    public static void Frame(float deltaTime, params string[] keys)
    {
        (Input.before, Input.held) = (Input.held, [.. keys]);
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        var components = scene.SelectMany(o => o.components).ToList();
        var behaviours = components.OfType<MonoBehaviour>().ToList();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        foreach (var b in behaviours) Call(b, "Update");
        foreach (var due in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
        {
            invokes.Remove(due);
            Call(due.behaviour, due.method);
        }
        foreach (var animator in components.OfType<Animator>()) animator.stateTime += deltaTime;
    }

    public static void Clear()
    {
        scene.Clear();
        invokes.Clear();
        Time.time = 0;
        Input.held = [];
        Input.before = [];
    }
}
