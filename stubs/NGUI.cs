// Stand-in for the NGUI widget kit (not NGUI's code): widgets that keep their text, colour and
// texture, tweens that play over game time and call back when they finish, and the few helpers the
// game calls. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIButtonSound : MonoBehaviour
{
}

/// <summary>The camera that passes clicks on to the widgets.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake() { currentCamera = GetComponent<Camera>(); }
}

/// <summary>
/// Turning a tween on plays it from its start after `delay`; at the end it sets the end value, turns
/// itself off and calls onFinished and eventReceiver's callWhenFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;
    float m_Time;

    void OnEnable() { m_Time = 0f; }

    void Update()
    {
        m_Time += Time.deltaTime;
        if (m_Time < delay) return;
        float f = duration > 0f ? Mathf.Clamp01((m_Time - delay) / duration) : 1f;
        Sample(method == Method.EaseIn ? f * f : method == Method.EaseOut ? 1f - (1f - f) * (1f - f) : f);
        if (f < 1f) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void Sample(float factor)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, factor);
    }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>Both ends included.</summary>
    public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }
}

public static class NGUIMath
{
    /// <summary>NGUI 2 widgets take their size from their scale.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform t) { return new Bounds(t.position, t.lossyScale); }
}
