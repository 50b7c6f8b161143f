// Stands in for LeanTween's tween description: its ease curve, chosen by the calls that return it.
using System;
using UnityEngine;

public class LTDescr
{
    internal GameObject goTarget;

    float fTime;
    float fElapsed;
    float fOvershoot = 1.70158f;
    Action<float> onEasedUpdate;
    Func<float, float> ease;

    internal LTDescr(GameObject go, float fDuration, Action<float> onUpdate)
    {
        goTarget = go;
        fTime = fDuration;
        onEasedUpdate = onUpdate;
        ease = EaseLinear;
    }

    public LTDescr setEaseInOutBack()
    {
        ease = EaseInOutBack;
        return this;
    }

    public LTDescr setEaseInBack()
    {
        ease = EaseInBack;
        return this;
    }

    public LTDescr setOvershoot(float fAmount)
    {
        fOvershoot = fAmount;
        return this;
    }

    // True once the tween has reached its end.
    internal bool Advance(float fDeltaTime)
    {
        fElapsed += fDeltaTime;
        float fT = Mathf.Clamp01(fElapsed / fTime);
        onEasedUpdate(ease(fT));
        return fT >= 1.0f;
    }

    float EaseLinear(float fT)
    {
        return fT;
    }

    // Backs off below the start by an amount set by the overshoot, then speeds to the end.
    float EaseInBack(float fT)
    {
        return fT * fT * ((fOvershoot + 1.0f) * fT - fOvershoot);
    }

    // Backs off at the start and overshoots at the end, each half an in-back curve at double speed.
    float EaseInOutBack(float fT)
    {
        float fS = fOvershoot * 1.525f;
        float fU = fT * 2.0f;
        if (fU < 1.0f)
        {
            return 0.5f * fU * fU * ((fS + 1.0f) * fU - fS);
        }

        fU -= 2.0f;
        return 0.5f * (fU * fU * ((fS + 1.0f) * fU + fS) + 2.0f);
    }
}
