// Stands in for NGUI's tweens (global namespace, as in NGUI):
// UITweener, TweenPosition, TweenScale, TweenAlpha, SpringPosition. They run in Update with Time.deltaTime.
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only Once is offered, unlike NGUI's Style, which also has Loop and PingPong.
    /// </summary>
    public enum Style { Once }

    public Style style = Style.Once;
    public AnimationCurve animationCurve;   // null: linear
    public float delay;
    public float duration = 1f;

    float factor;          // 0 = from, 1 = to
    bool forward = true;
    bool begun;
    float startTime;

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    void Play(bool fwd)
    {
        forward = fwd;
        if (!enabled) { enabled = true; begun = false; }
        Update();
    }

    // Snaps to `from`; the next Play starts over (after its delay).
    public void ResetToBeginning()
    {
        // Even after PlayReverse this resets to from, whereas NGUI resets to to when the tween
        // last ran in reverse.
        begun = false;
        factor = 0f;
        Sample(factor);
    }

    void OnDisable() { begun = false; }

    void Update()
    {
        float time = Time.time, delta = Time.deltaTime;
        if (!begun) { delta = 0f; begun = true; startTime = time + delay; }
        if (time < startTime) return;
        if (duration <= 0f) factor = forward ? 1f : 0f;
        else factor += (forward ? delta : -delta) / duration;
        if (duration <= 0f || factor > 1f || factor < 0f)
        {
            factor = Math.Clamp(factor, 0f, 1f);
            Sample(factor);
            enabled = false;   // a Once tween stops when done
        }
        else Sample(factor);
    }

    void Sample(float f) { OnUpdate(Curve(f)); }

    float Curve(float f) { return animationCurve != null ? animationCurve.Evaluate(f) : f; }

    protected abstract void OnUpdate(float f);

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = Lerp(from, to, f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float f)
    {
        float a = from + (to - from) * f;
        // Alpha goes to a uGUI Graphic, not an NGUI widget or panel as in NGUI; without one,
        // nothing changes.
        var g = GetComponent<Graphic>();
        if (g != null) { var c = g.color; c.a = a; g.color = c; }
    }
}

// Springs localPosition toward target each frame (NGUI's SpringLerp) and disables itself when there.
public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;
    float threshold;

    void OnEnable() { threshold = 0f; }

    void Update()
    {
        Vector3 p = transform.localPosition;
        if (threshold == 0f) threshold = Math.Max((p - target).sqrMagnitude * 0.001f, 1e-6f);
        float dt = Math.Min(Time.deltaTime, 1f);
        float t = 1f - (float)Math.Pow(1.0 - Math.Min(1.0, 0.001 * strength), Math.Round(dt * 1000f));
        p = new Vector3(p.x + (target.x - p.x) * t, p.y + (target.y - p.y) * t, p.z + (target.z - p.z) * t);
        if ((p - target).sqrMagnitude <= threshold) { p = target; enabled = false; }
        transform.localPosition = p;
    }
}
