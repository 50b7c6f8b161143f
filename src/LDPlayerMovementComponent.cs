/*
 * Drives the player from Rewired input for player 0. Each frame during gameplay, while the actor
 * lives, it moves, aims and fires the ranged weapon, and handles the roar that wakes nearby bee
 * slaves. Start hooks OnHitByProjectile into the combat component, which sends pickups to
 * OnGetPickup and every other projectile to the actor as damage. Pickups pay out health, armor, a
 * temporary weapon, wall breaking, a new bee slave and honey jars, which a coroutine launches one
 * at a time. The roar flags set by StartRoar are cleared by the animation-end callback or by
 * PrepareNewGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class LDPlayerMovementComponent : TM_MovementComponent
{
    LDGameActor myActor;
    LDCombatComponent myCombatComponent;

    public UnityEngine.AudioClip clip_pickupGet;

    public UnityEngine.AudioClip clip_roar;

    [Header("Movement")]
    public float Movespeed_BaseTilesPerSecond = 5.0f;

    private void Start()
    {
        // Start expects an LDGameActor and an LDCombatComponent on the same object; the other
        // methods use myActor without a null check.
        myActor     = GetComponent<LDGameActor>();
        myCombatComponent = GetComponent<LDCombatComponent>();
        myCombatComponent.AddOnHitFunction(OnHitByProjectile);

    }

    public override void Update()
    {
        if (myActor.IsDead() || GameManager.GetGame().GameState != EGameState.gameplay)
            return;

        CheckInputForMovement();
        CheckInputForFire();
        CheckInputForClickBee();
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Returns false for pickups and true for any other projectile; the as-cast yields null for
    /// projectiles that are not LDProjectile.
    /// </summary>
    bool OnHitByProjectile(TM_Projectile proj)
    {
        if (proj is LDPickup)
        {
            OnGetPickup((LDPickup)proj);
            return false;
        }

        myActor.OnHitByProjectile(proj as LDProjectile);
        return true;
    }

    void OnGetPickup(LDPickup p)
    {
        p.DoPickupAction();

        myActor.GiveHealth(p.fHealthValue);
        myActor.GiveArmor(p.fArmorValue);

        if (p.fHoneyValue > 0.0f)
        {
            // Each jar carries 5 honey and the count is truncated: 23 honey launches 4 jars worth
            // 20, and anything under 5 launches none.
            int iNum = (int)(p.fHoneyValue / 5.0f);
            StartCoroutine(SpawnHoneyChain(iNum, 5.0f, 0.1f));
        }
        if (p.prefab_weaponToAward != null)
        {
            myActor.SetTemporaryWeapon(p.prefab_weaponToAward);
        }
        if (p.IncreaseBreakWallNumber)
        {
            myActor.IncreaseBreakWallNumber();
        }
        if (p.AddNewBeeSlave)
        {
            GameManager.GetGame().AddNewBeeSlave();
        }


        TM_AudioManager.PlayClip(clip_pickupGet);
    }

    IEnumerator SpawnHoneyChain(int iNum, float fValue,float fDelay)
    {
        int iSpawned = 0;
        while (iSpawned < iNum)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/projectile_honey_jar")) as GameObject;

            LDFlyingHoneyJar jar = go.GetComponent<LDFlyingHoneyJar>();
            // Each jar flies from the actor's world position to the honey pot goal with a random
            // factor between 0.9 and 1.1.
            jar.LaunchHoney(myActor.vWorldPos, GameManager.GetGame().GetHoneyPotGoal(), UnityEngine.Random.Range(0.9f, 1.1f));
            jar.fHoneyValue = fValue;
            jar.bCausePulse = true;

            iSpawned++;
            // Spaces the jars 0.1 s apart.
            yield return new WaitForSeconds(fDelay);
        }
    }

    void CheckInputForFire()
    {
        Player playerForInput = ReInput.players.GetPlayer(0);
        if (playerForInput.GetButton("PlayerFire"))
        {
            // Fire works on a held button: StartBurst is called on every frame the button is down.
            GameManager.GetGame().SetSloppyCamThisFrame();
            myActor.myRangedWeapon.StartBurst();
        }

        Vector2 vAimDir = playerForInput.GetAxis2D("AimHorizontal", "AimVertical");

        // Dead zone: the stick must exceed magnitude 0.2, whose square is 0.04, or the weapon
        // keeps its last aim.
        if (vAimDir.sqrMagnitude > 0.04f)
        {
            Vector3 vRotateTo = myActor.myRangedWeapon.transform.rotation.eulerAngles;
            // Vector2.Angle is unsigned, from 0 to 180 degrees off up, so rightward aim is
            // negated: aiming at (1, 0) gives z = -90 and (-1, 0) gives 90.
            vRotateTo.z = Vector2.Angle(Vector2.up, vAimDir);
            if (vAimDir.x > 0.0f)
                vRotateTo.z *= -1.0f;

            myActor.myRangedWeapon.transform.rotation = Quaternion.Euler(vRotateTo);
        }
    }

    void CheckInputForMovement()
    {
        Player playerForInput = ReInput.players.GetPlayer(0);
        Vector2 vMove = playerForInput.GetAxis2D("MoveHorizontal", "MoveVertical");

        // Axis value times deltaTime times speed gives this frame's displacement in tiles.
        SetDirectMove(vMove * Time.deltaTime * Movespeed_BaseTilesPerSecond);
    }

    void CheckInputForClickBee()
    {
        Player playerForInput = ReInput.players.GetPlayer(0);
        float fRadius = 10.0f;

        if (playerForInput.GetButtonDown("ClickBee"))
        {
            StartRoar();

            // A cast of zero distance works as an overlap test, returning every collider within
            // radius 10 of the transform position.
            RaycastHit2D[] hitAll = Physics2D.CircleCastAll(transform.position, fRadius, Vector2.zero, 0.0f);
            foreach (RaycastHit2D hit in hitAll)
            {
                GameObject hitObject = hit.collider.gameObject;

                LDBeeSlaveActor slaveActor = hitObject.GetComponent<LDBeeSlaveActor>();
                if (slaveActor != null)
                {
                    slaveActor.OnClicked();
                }
            }
        }
    }

    void StartRoar()
    {
        TM_SpriteAnimator anim = GetComponent<TM_SpriteAnimator>();
        anim.StartIfNotRunning("roar");
        anim.behavior = EShepAnimBehavior.play_loop_and_then_idle;
        TM_AudioManager.PlayUIClip(clip_roar);

        // Score is granted on every press, even during a roar: a danger level of 2 adds 30.
        GameManager.GetGame().AddScore(10 * (GameManager.GetGame().GetHoneyDangerLevel() + 1));

        // Returning here registers OnEndRoar only once per roar.
        if (myActor.bIsRoaring)
            return;

        anim.AddFunctionOnAnimEnd(OnEndRoar);
        myActor.bPutWeaponsInBack = true;
        myActor.bIsRoaring = true;
    }

    void OnEndRoar(GameObject go)
    {
        myActor.bPutWeaponsInBack = false;
        myActor.bIsRoaring = false;
    }

    public override void PrepareNewGame()
    {
        // Clears the roar flags for a new game; passing null is fine because OnEndRoar ignores its
        // argument.
        OnEndRoar(null);
    }
}
