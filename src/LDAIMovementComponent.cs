/*
 * Steers an AI actor toward a goal each frame by mixing a direct move with side-step and
 * push-apart impulses. During gameplay the goal is the player's game position, set again every
 * frame. CalculateMoveThisFrame first adds avoidance impulses from a child polygon cone and a
 * same-layer box check, then sets the direct move, then lets the base class apply both. Transform
 * position and vWorldPos are moved together whenever the actor is nudged directly.
 */
using UnityEngine;

public class LDAIMovementComponent : TM_MovementComponent 
{
    /// <summary>
    /// The point steered toward; overrides of SetGoalPosition must keep it in step with the base
    /// goal.
    /// </summary>
    Vector2 vSubGoalPosition;
    public float MoveSpeedTilesPerSecond;

    LDGameActor myActor;

    PolygonCollider2D myAvoidanceCone;

    void Start()
    {
        myActor = GetComponent<LDGameActor>();
        myAvoidanceCone = GetComponentInChildren<PolygonCollider2D>();
    }

    public override void Update()
    {
        base.Update();

        if(GameManager.GetGame().GameState == EGameState.gameplay)
            UpdateMoveToGoal();
    }

    public virtual void UpdateMoveToGoal()
    {
        SetGoalPosition((Vector2)GameManager.GetGame().thePlayer.vWorldPos);
    }

    public override void SetGoalPosition(Vector2 vGoal)
    {
        vSubGoalPosition = vGoal;
        base.SetGoalPosition(vGoal);        
    }

    public override void CalculateMoveThisFrame()
    {
        AddImpulseToAvoidObstacles();

        Vector2 vecTowards = vSubGoalPosition - (Vector2)myActor.vWorldPos;
        // Direct move is a unit vector toward the goal times speed and frame time, so it does not
        // grow with distance.
        SetDirectMove(vecTowards.normalized * MoveSpeedTilesPerSecond * Time.deltaTime);
        base.CalculateMoveThisFrame();
    }

    /// <summary>
    /// Clears the direct move so only queued impulses move the actor this frame.
    /// </summary>
    public virtual void CalculateMoveWithOnlyImpulses()
    {
        _vDirectMove = Vector2.zero;

        base.CalculateMoveThisFrame();
    }

    public virtual void AddImpulseToAvoidObstacles()
    {
        Vector2 vecTowards = vSubGoalPosition - (Vector2)myActor.vWorldPos;
        // Turns the avoidance cone to face the goal before testing what is inside it.
        TM_Utilities.PointSpriteInDirection(vecTowards, myAvoidanceCone.gameObject);

        // The cross product with +z gives the clockwise perpendicular (y, -x); e.g. a goal
        // direction of (1,0) gives (0,-1). It is not normalized, so side impulses grow with
        // distance to the goal.
        Vector2 vImpulseTangent = Vector3.Cross(vecTowards, new Vector3( 0,0,1));

        // Holds up to 5 overlaps; empty slots stay null and are skipped.
        Collider2D[] hits = new Collider2D[5];

        Physics2D.OverlapCollider(myAvoidanceCone, new ContactFilter2D(), hits);

        float fMoveSpeed = MoveSpeedTilesPerSecond * 0.25f;
        fMoveSpeed *= Time.deltaTime;

        for(int i = 0 ; i < hits.Length ; i++)
        {
            if(hits[i] == null)
            {
                continue;
            }

            if(hits[i].gameObject == this.gameObject)
                continue;

            Vector2 vTowardsOther = (Vector2)(hits[i].gameObject.transform.position - gameObject.transform.position);
            float dotToMe = Vector2.Dot(vTowardsOther, vImpulseTangent);
            // Pushes sideways away from whichever side the other object is on, at a quarter of
            // move speed.
            AddImpulse(fMoveSpeed * vImpulseTangent *(dotToMe < 0 ? 1 : -1), 1);
        }


        float myHitBoxRadius = myActor.terrainCollider2D.radius;
        // A zero-distance box cast with side length equal to the collider radius finds what
        // overlaps the actor now.
        RaycastHit2D[] hits2 = Physics2D.BoxCastAll(transform.position, new Vector2(myHitBoxRadius, myHitBoxRadius), 0, Vector2.zero, 0);

        foreach (var hit in hits2)
        {
            GameObject hitObject = hit.collider.gameObject;

            if(hitObject.gameObject.layer ==  this.gameObject.layer)
            {
                ImpulseAwayFromObject(hitObject, 0.8f);
            }
        }
    }

    /// <summary>
    /// After the base handling, steps 0.1 units straight away from the object it may be stuck on
    /// and adds an impulse the same way.
    /// </summary>
    protected override void EscapeStuckCollision()
    {
        base.EscapeStuckCollision();

        if (objectIMightBeStuckOn == null)
            return;

        Vector2 vNormal = (Vector2)(objectIMightBeStuckOn.transform.position - transform.position);
        vNormal = vNormal.normalized *-1;

        Vector3 vEscapeDistance = vNormal * 0.1f;
        transform.position += vEscapeDistance;
        myActor.vWorldPos += vEscapeDistance;

        AddImpulse(vEscapeDistance * MoveSpeedTilesPerSecond * 2, 0.5f);
    }

    protected virtual void ImpulseAwayFromObject(GameObject otherObject, float fMoveSpeedMultiplier)
    {
        if (otherObject == gameObject)
            return;

        Vector2 vImpulse =(Vector2)( otherObject.transform.position - transform.position);

        float fMagnitude = vImpulse.magnitude;

        // Turns the offset into a vector pointing away; at distance 0.2 or more it has length 1,
        // closer it shrinks, e.g. 0.1 away gives length 0.5.
        vImpulse *= -1 / Mathf.Max(0.2f ,fMagnitude);

        // Exactly overlapping objects give a zero vector, so the actor is moved 0.01 on x and
        // pushed along +x at five times the strength.
        if (vImpulse == Vector2.zero)
        {
            vImpulse = new Vector2(1, 0);
            myActor.transform.position += new Vector3(0.01f, 0, 0);
            myActor.vWorldPos += new Vector3(0.01f, 0, 0);
            fMoveSpeedMultiplier *= 5;
        }

        AddImpulse(vImpulse * MoveSpeedTilesPerSecond  * fMoveSpeedMultiplier, 3);

        var otherActor = otherObject.GetComponent<TM_MovementComponent>();

        if(otherActor != null)
        {
            // The other mover gets the equal and opposite push, so both separate.
            otherActor.AddImpulse(vImpulse * -1 * MoveSpeedTilesPerSecond * fMoveSpeedMultiplier, 4);
        }
    }
}
