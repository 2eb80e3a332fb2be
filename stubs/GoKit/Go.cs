// GoKit (prime31) replacement: Go.to tweens a target's properties by reflection on the engine loop, linear, in
// scaled time; a tween with no property is a timer. A hidden DontDestroyOnLoad object "GoKit" runs them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    static Go instance;
    readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        if (instance == null)
        {
            var go = new GameObject("GoKit");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Go>();
        }
        var tween = new GoTween(target, duration, config);
        instance.tweens.Add(tween);
        return tween;
    }

    public static void killAllTweensWithTarget(object target)
    {
        if (instance != null) foreach (GoTween t in instance.tweens) if (ReferenceEquals(t.target, target)) t.destroy();
    }

    void Update()
    {
        foreach (GoTween t in tweens.ToArray())
        {
            if (!t.destroyed && t.target is UnityEngine.Object o && o == null) t.destroy();
            if (t.destroyed) continue;
            try { t.update(Time.deltaTime); }
            catch (Exception e) { t.destroy(); Debug.LogException(e); }
        }
        tweens.RemoveAll(t => t.destroyed);
    }
}

[Flags]
public enum GoShakeType { Position = 1, Scale = 2, Eulers = 4 }

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal Action<AbstractGoTween> completeHandler, updateHandler;

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { completeHandler = onComplete; return this; }
    public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate) { updateHandler = onUpdate; return this; }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return add(propertyName, endValue, isRelative); }
    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false) { return add(propertyName, endValue, isRelative); }
    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return add("position", endValue, isRelative); }
    public GoTweenConfig scale(float endValue, bool isRelative = false) { return add("localScale", new Vector3(endValue, endValue, endValue), isRelative); }
    public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false) { return add("localRotation", endValue, isRelative); }
    public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position)
    {
        properties.Add(new GoTweenProperty { shakeMagnitude = shakeMagnitude, shakeType = shakeType });
        return this;
    }

    GoTweenConfig add(string name, object endValue, bool isRelative)
    {
        properties.Add(new GoTweenProperty { name = name, end = endValue, relative = isRelative });
        return this;
    }
}

public abstract class AbstractGoTween
{
    protected Action<AbstractGoTween> completeHandler, updateHandler;
    internal bool destroyed;

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { completeHandler = onComplete; }
    public void setOnUpdateHandler(Action<AbstractGoTween> onUpdate) { updateHandler = onUpdate; }
    public void destroy() { destroyed = true; }
}

public class GoTween : AbstractGoTween
{
    public object target { get; private set; }
    public float duration { get; private set; }
    float elapsed;
    bool started;
    readonly List<GoTweenProperty> properties;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        properties = config.properties;
        completeHandler = config.completeHandler;
        updateHandler = config.updateHandler;
    }

    internal void update(float deltaTime)
    {
        if (!started)
        {
            started = true;
            foreach (GoTweenProperty p in properties) p.begin(target);
        }
        elapsed += deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        foreach (GoTweenProperty p in properties) p.apply(target, t);
        updateHandler?.Invoke(this);
        if (t < 1f || destroyed) return;
        destroyed = true;
        completeHandler?.Invoke(this);
    }
}

// one tweened member: a float, Vector2, Vector3, Color or Quaternion field or property, or a shake of the position
class GoTweenProperty
{
    internal string name;
    internal object end;
    internal bool relative;
    internal Vector3 shakeMagnitude;
    internal GoShakeType shakeType;
    object start, finish;
    System.Reflection.MemberInfo member;

    bool isShake { get { return name == null; } }

    internal void begin(object target)
    {
        if (isShake)
        {
            var tr = target as Transform;
            if (tr == null) return;
            start = new[] { tr.position, tr.localScale, tr.localEulerAngles };
            return;
        }
        if (target == null) return;
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        member = (System.Reflection.MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
        if (member == null)
        {
            Debug.LogError("GoKit: " + target.GetType().Name + " has no property " + name);
            return;
        }
        start = get(target);
        finish = relative ? add(start, end) : end;
    }

    internal void apply(object target, float t)
    {
        if (isShake) { shake(target as Transform, t); return; }
        if (member == null) return;
        object value;
        if (start is float a) value = Mathf.LerpUnclamped(a, Convert.ToSingle(finish), t);
        else if (start is Vector2 v2) value = Vector2.LerpUnclamped(v2, (Vector2)finish, t);
        else if (start is Vector3 v3) value = Vector3.LerpUnclamped(v3, (Vector3)finish, t);
        else if (start is Color c) value = Color.Lerp(c, (Color)finish, t);
        else if (start is Quaternion q) value = Quaternion.Slerp(q, (Quaternion)finish, t);
        else return;
        set(target, value);
    }

    void shake(Transform tr, float t)
    {
        if (tr == null || start == null) return;
        var original = (Vector3[])start;
        Vector3 offset = t >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-shakeMagnitude.x, shakeMagnitude.x),
            UnityEngine.Random.Range(-shakeMagnitude.y, shakeMagnitude.y), UnityEngine.Random.Range(-shakeMagnitude.z, shakeMagnitude.z)) * (1f - t);
        if ((shakeType & GoShakeType.Position) != 0) tr.position = original[0] + offset;
        if ((shakeType & GoShakeType.Scale) != 0) tr.localScale = original[1] + offset;
        if ((shakeType & GoShakeType.Eulers) != 0) tr.localEulerAngles = original[2] + offset;
    }

    static object add(object a, object b)
    {
        if (a is float f) return f + Convert.ToSingle(b);
        if (a is Vector2 v2) return v2 + (Vector2)b;
        if (a is Vector3 v3) return v3 + (Vector3)b;
        if (a is Color c) return c + (Color)b;
        if (a is Quaternion q) return q * (Quaternion)b;
        return b;
    }

    object get(object target)
    {
        return member is System.Reflection.PropertyInfo p ? p.GetValue(target) : ((System.Reflection.FieldInfo)member).GetValue(target);
    }
    void set(object target, object value)
    {
        if (member is System.Reflection.PropertyInfo p) p.SetValue(target, value);
        else ((System.Reflection.FieldInfo)member).SetValue(target, value);
    }
}
