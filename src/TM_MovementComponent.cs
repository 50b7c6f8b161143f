/*
 * Builds a per-frame desired move from a directly set move plus fading impulses, and holds a goal
 * position and a possibly-stuck-on object for subclasses to act on. CalculateMoveThisFrame must
 * run each frame before GetDesiredMove is read, since it rebuilds the value and ages the impulses;
 * calling it twice in a frame ages them twice. Update calls EscapeStuckCollision while a stuck
 * object is set, and that does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

public class TM_MovementComponent : MonoBehaviour
{
    protected Vector2 _vDirectMove;
    protected Vector2 vGoalPosition;
    protected GameObject objectIMightBeStuckOn;

    Vector2 vDesiredMove;
    List<TM_Impulse> listImpulses = new List<TM_Impulse>();

    class TM_Impulse
    {
        public Vector2 vForce;
        public float fFalloffPerSecond;
        public float fStrength;
    }

    public virtual void Update()
    {
        if (objectIMightBeStuckOn != null)
        {
            EscapeStuckCollision();
        }
    }

    protected virtual void EscapeStuckCollision()
    {
    }

    public void SetDirectMove(Vector2 vMove)
    {
        _vDirectMove = vMove;
    }

    public void AddImpulse(Vector2 vForceInUnitsPerSecond, float fFalloffPerSecond)
    {
        TM_Impulse impulse = new TM_Impulse();
        impulse.vForce = vForceInUnitsPerSecond;
        impulse.fFalloffPerSecond = fFalloffPerSecond;
        impulse.fStrength = 1.0f;
        listImpulses.Add(impulse);
    }

    public virtual void CalculateMoveThisFrame()
    {
        vDesiredMove = _vDirectMove;

        // Each impulse fades from full strength to nothing, losing its falloff rate every second.
        for (int i = listImpulses.Count - 1; i >= 0; i--)
        {
            TM_Impulse impulse = listImpulses[i];
            // With force (10, 0) and falloff 2, strength falls from 1 to 0 in 0.5 s, so across
            // those frames the impulse adds about 2.5 units in total.
            vDesiredMove += impulse.vForce * impulse.fStrength * Time.deltaTime;

            impulse.fStrength -= impulse.fFalloffPerSecond * Time.deltaTime;
            if (impulse.fStrength <= 0.0f)
            {
                listImpulses.RemoveAt(i);
            }
        }
    }

    public Vector2 GetDesiredMove()
    {
        return vDesiredMove;
    }

    /// <summary>
    /// Dropping the impulses too means no leftover push reaches the next CalculateMoveThisFrame.
    /// </summary>
    public void StopAllMotion()
    {
        _vDirectMove = Vector2.zero;
        listImpulses.Clear();
    }

    public virtual void SetGoalPosition(Vector2 vGoal)
    {
        vGoalPosition = vGoal;
    }

    public void SetStuckOnThis(GameObject go)
    {
        objectIMightBeStuckOn = go;
    }

    public void SetNotStuck()
    {
        objectIMightBeStuckOn = null;
    }

    public virtual void PrepareNewGame()
    {
        StopAllMotion();
    }
}
