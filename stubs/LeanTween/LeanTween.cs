// Stands in for LeanTween: scale, colour and value tweens, advanced each frame by a runner object of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call reads the start value now, wraps the setter in a callback and appends an LTDescr to
/// the runner's list. The runner's Update then advances every tween by Time.deltaTime until it
/// ends.
/// </summary>
public static class LeanTween
{
    static LeanTweenRunner runner;

    static List<LTDescr> GetTweens()
    {
        // A new runner, with no tweens, replaces one destroyed with its scene.
        if (runner == null)
        {
            runner = new GameObject("LeanTweenRunner").AddComponent<LeanTweenRunner>();
        }
        return runner.listTweens;
    }

    static LTDescr AddTween(GameObject go, float fTime, Action<float> onEasedUpdate)
    {
        LTDescr tween = new LTDescr(go, fTime, onEasedUpdate);
        GetTweens().Add(tween);
        return tween;
    }

    static Color LerpColor(Color from, Color to, float fT)
    {
        return new Color(from.r + (to.r - from.r) * fT, from.g + (to.g - from.g) * fT, from.b + (to.b - from.b) * fT, from.a + (to.a - from.a) * fT);
    }

    static LTDescr ScaleTransform(Transform tr, Vector3 vTo, float fTime)
    {
        Vector3 vFrom = tr.localScale;
        return AddTween(tr.gameObject, fTime, fT => { tr.localScale = vFrom + (vTo - vFrom) * fT; });
    }

    public static bool isTweening(GameObject go)
    {
        return GetTweens().Exists(tween => tween.goTarget == go);
    }

    public static bool isTweening(RectTransform rt)
    {
        return isTweening(rt.gameObject);
    }

    public static void cancel(GameObject go)
    {
        GetTweens().RemoveAll(tween => tween.goTarget == go);
    }

    public static void cancel(RectTransform rt)
    {
        cancel(rt.gameObject);
    }

    public static LTDescr scale(GameObject go, Vector3 vTo, float fTime)
    {
        return ScaleTransform(go.transform, vTo, fTime);
    }

    public static LTDescr scale(RectTransform rt, Vector3 vTo, float fTime)
    {
        return ScaleTransform(rt, vTo, fTime);
    }

    public static LTDescr scaleX(GameObject go, float fTo, float fTime)
    {
        Transform tr = go.transform;
        float fFrom = tr.localScale.x;
        return AddTween(go, fTime, fT =>
        {
            Vector3 vScale = tr.localScale;
            vScale.x = fFrom + (fTo - fFrom) * fT;
            tr.localScale = vScale;
        });
    }

    public static LTDescr scaleY(GameObject go, float fTo, float fTime)
    {
        Transform tr = go.transform;
        float fFrom = tr.localScale.y;
        return AddTween(go, fTime, fT =>
        {
            Vector3 vScale = tr.localScale;
            vScale.y = fFrom + (fTo - fFrom) * fT;
            tr.localScale = vScale;
        });
    }

    public static LTDescr color(GameObject go, Color to, float fTime)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        Color from = sr.color;
        return AddTween(go, fTime, fT => { sr.color = LerpColor(from, to, fT); });
    }

    public static LTDescr value(GameObject go, Action<Color> onUpdate, Color from, Color to, float fTime)
    {
        return AddTween(go, fTime, fT => { onUpdate(LerpColor(from, to, fT)); });
    }

    public static LTDescr value(GameObject go, Action<Vector3> onUpdate, Vector3 vFrom, Vector3 vTo, float fTime)
    {
        return AddTween(go, fTime, fT => { onUpdate(vFrom + (vTo - vFrom) * fT); });
    }
}

public class LeanTweenRunner : MonoBehaviour
{
    internal List<LTDescr> listTweens = new List<LTDescr>();

    void Update()
    {
        // A tween whose object was destroyed is dropped without a last update.
        foreach (LTDescr tween in listTweens.ToArray())
        {
            if (tween.goTarget == null || tween.Advance(Time.deltaTime))
            {
                listTweens.Remove(tween);
            }
        }
    }
}
