// Stands in for NGUI 2.x's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale): once played, a tween waits
// `delay` seconds, then moves its value linearly from `from` to `to` over `duration` seconds of Time.deltaTime
// (backwards for Play(false)) and disables itself at the end, then sends `callWhenFinished` to `eventReceiver`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    float mFactor = 0f, mWait;
    int mDirection = 1;
    bool mStarted = false;

    // The tween's progress, 0 at `from`, 1 at `to`.
    public float factor { get { return mFactor; } }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        enabled = true;
    }

    // Back to the start of the current direction; the delay applies again.
    public void Reset()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(mFactor);
    }

    void Update()
    {
        float delta = Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= delta; return; }
        mFactor += mDirection * (duration > 0f ? delta / duration : 1f);
        if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = mFactor > 0f ? 1f : 0f;
            enabled = false;
        }
        OnUpdate(mFactor);
        if (!enabled && eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
    }

    protected abstract void OnUpdate(float factor);
}

// Fades the first widget on the object or below it.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.alpha = from * (1f - factor) + to * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }
}
