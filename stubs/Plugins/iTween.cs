// Stand-in for the iTween tweening plug-in, written from the calls the game's scripts make
// (ValueTo, MoveBy, RotateAdd, ScaleBy, Stop, Hash) and Penner's easing formulas.
// Each running tween is one iTween component on its target GameObject.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five ease types exist here, in a different order from iTween's much longer list, so
    /// their integer values differ from iTween's and any other name given as a string falls back to
    /// the default.
    /// </summary>
    public enum EaseType { linear, easeOutQuint, easeOutCubic, easeOutQuart, easeInOutBounce }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Value, MoveBy, RotateAdd, ScaleBy }

    Kind kind;
    Hashtable args;          // kept by reference: read on the first Update
    bool started, stopped;
    float time, delay, clock, from, to, prevEased;
    EaseType ease;
    LoopType loop;
    Vector3 amount, startScale;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>())
        {
            if (tween == null || tween.stopped) continue;
            tween.stopped = true;
            tween.enabled = false;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null) return;
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args ?? new Hashtable();
    }

    void Begin()
    {
        started = true;
        // Only time sets the duration here; iTween's speed argument is not read.
        time = Float("time", 1f);
        delay = Float("delay", 0f);
        // Without an easetype key this stub eases linearly, while iTween defaults to easeOutExpo.
        ease = ReadEnum<EaseType>("easetype", EaseType.linear);
        loop = ReadEnum<LoopType>("looptype", LoopType.none);
        from = Float("from", 0f);
        to = Float("to", 0f);
        float baseValue = kind == Kind.ScaleBy ? 1f : 0f;
        amount = args["amount"] is Vector3 a ? a : new Vector3(baseValue, baseValue, baseValue);
        amount = new Vector3(Float("x", amount.x), Float("y", amount.y), Float("z", amount.z));
        startScale = transform.localScale;
        prevEased = 0f;
    }

    void Update()
    {
        if (stopped) return;
        if (!started) Begin();
        clock += Time.deltaTime;
        if (clock < delay) return;
        float elapsed = clock - delay;
        if (time <= 0f || (loop == LoopType.none && elapsed >= time))
        {
            Complete();
            return;
        }
        float phase = elapsed / time, t;
        if (loop == LoopType.loop) t = phase - Mathf.Floor(phase);
        else if (loop == LoopType.pingPong)
        {
            t = phase % 2f;
            if (t > 1f) t = 2f - t;
        }
        else t = Mathf.Clamp01(phase);
        Apply(Ease(ease, t), false);
    }

    void Complete()
    {
        Apply(1f, true);
        if (stopped) return;     // the onupdate handler may have called Stop
        stopped = true;
        if (loop == LoopType.none) Send("oncomplete", "oncompletetarget", null, false);
        Destroy(this);
    }

    void Apply(float eased, bool final)
    {
        switch (kind)
        {
            case Kind.Value:
                float value = final ? to : from + (to - from) * eased;
                Send("onupdate", "onupdatetarget", value, true);
                break;
            case Kind.MoveBy:
                // Any space key is ignored, so moves and rotations are always applied in local
                // space; iTween reads that argument.
                transform.Translate(amount * (eased - prevEased), Space.Self);
                break;
            case Kind.RotateAdd:
                transform.Rotate(amount * (eased - prevEased), Space.Self);
                break;
            case Kind.ScaleBy:
                transform.localScale = Vector3.Scale(startScale, Vector3.Lerp(Vector3.one, amount, eased));
                break;
        }
        prevEased = eased;
    }

    void Send(string key, string targetKey, object value, bool withValue)
    {
        var method = args[key] as string;
        if (string.IsNullOrEmpty(method)) return;
        var receiver = args[targetKey] as GameObject;
        if (receiver == null) receiver = gameObject;
        if (withValue) receiver.SendMessage(method, value);
        else receiver.SendMessage(method);
    }

    float Float(string key, float fallback)
    {
        var v = args[key];
        return v == null ? fallback : Convert.ToSingle(v);
    }

    T ReadEnum<T>(string key, T fallback) where T : struct
    {
        var v = args[key];
        if (v is T e) return e;
        if (v is string s && System.Enum.TryParse(s, true, out T parsed)) return parsed;
        return fallback;
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuint: t -= 1f; return t * t * t * t * t + 1f;
            case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case EaseType.easeOutQuart: t -= 1f; return 1f - t * t * t * t;
            case EaseType.easeInOutBounce:
                return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : (1f + BounceOut(2f * t - 1f)) * 0.5f;
            default: return t;
        }
    }

    static float BounceOut(float t)
    {
        const float k = 7.5625f, d = 2.75f;
        if (t < 1f / d) return k * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
        t -= 2.625f / d;
        return k * t * t + 0.984375f;
    }
}
