/*
 * Plays named frame-by-frame sprite animations on the object's SpriteRenderer, advancing once a
 * frame's frametime has passed. At an animation's end it acts by the one behavior field: loop,
 * stop on the last frame, hide, destroy the object, or switch to "idle". Start picks "idle" unless
 * something already set an animation. Callbacks added with AddFunctionOnAnimEnd run once at the
 * next end and are then dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TM_SpriteAnimation
{
    public string name;
    public List<TM_AnimFrame> frames;
}

public class TM_SpriteAnimator : MonoBehaviour
{
    public EShepAnimBehavior behavior;
    public List<TM_SpriteAnimation> Animations = new List<TM_SpriteAnimation>();

    TM_SpriteAnimation currentAnimation;
    int iCurrentFrame;
    float fTimeOnFrame;
    bool bStopped;
    List<Action<GameObject>> listOnAnimEnd = new List<Action<GameObject>>();

    void Start()
    {
        if (currentAnimation == null)
        {
            SetAnimation("idle");
        }
    }

    void Update()
    {
        if (currentAnimation == null || bStopped)
        {
            return;
        }

        fTimeOnFrame += Time.deltaTime;
        if (fTimeOnFrame < currentAnimation.frames[iCurrentFrame].frametime)
        {
            return;
        }

        // The overshoot is discarded: with frametime 0.15 and 0.1 s frames, each sprite stays for
        // two frames, 0.2 s.
        fTimeOnFrame = 0.0f;
        iCurrentFrame++;
        if (iCurrentFrame < currentAnimation.frames.Count)
        {
            ShowCurrentFrame();
        }
        else
        {
            OnAnimationEnd();
        }
    }

    public void SetAnimation(string strName)
    {
        // An unknown name leaves the current animation running untouched.
        TM_SpriteAnimation anim = Animations.Find(a => a.name == strName);
        if (anim == null)
        {
            return;
        }

        currentAnimation = anim;
        iCurrentFrame = 0;
        fTimeOnFrame = 0.0f;
        bStopped = false;
        ShowCurrentFrame();
    }

    public void StartIfNotRunning(string strName)
    {
        // Only a different name restarts playback, so calling this every frame doesn't pin the
        // animation at frame 0.
        if (currentAnimation != null && currentAnimation.name == strName)
        {
            return;
        }

        SetAnimation(strName);
    }

    public void AddFunctionOnAnimEnd(Action<GameObject> onAnimEnd)
    {
        listOnAnimEnd.Add(onAnimEnd);
    }

    void ShowCurrentFrame()
    {
        GetComponent<SpriteRenderer>().sprite = currentAnimation.frames[iCurrentFrame].sprite;
    }

    void OnAnimationEnd()
    {
        switch (behavior)
        {
            case EShepAnimBehavior.loop_idle:
                iCurrentFrame = 0;
                ShowCurrentFrame();
                break;
            case EShepAnimBehavior.play_once:
                iCurrentFrame = currentAnimation.frames.Count - 1;
                bStopped = true;
                break;
            case EShepAnimBehavior.play_once_and_hide:
                iCurrentFrame = currentAnimation.frames.Count - 1;
                bStopped = true;
                GetComponent<SpriteRenderer>().enabled = false;
                break;
            case EShepAnimBehavior.play_once_and_destroy:
                iCurrentFrame = currentAnimation.frames.Count - 1;
                bStopped = true;
                Destroy(gameObject);
                break;
            case EShepAnimBehavior.play_once_then_idle:
            // If there is no "idle", SetAnimation does nothing and the finished animation carries
            // on from frame 0.
            case EShepAnimBehavior.play_loop_and_then_idle:
                iCurrentFrame = 0;
                SetAnimation("idle");
                break;
        }

        // Each function hears about one end only.
        List<Action<GameObject>> listToCall = listOnAnimEnd;
        // A fresh list goes in before the calls, so a callback that registers itself again waits
        // for the following end.
        listOnAnimEnd = new List<Action<GameObject>>();
        foreach (Action<GameObject> onAnimEnd in listToCall)
        {
            onAnimEnd(gameObject);
        }
    }
}
