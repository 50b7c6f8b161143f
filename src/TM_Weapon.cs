/*
 * Fires projectiles in timed bursts for a combat component, which is taken from its parents unless
 * set. StartBurst arms a burst; each Update then fires one shot whenever TimeBetweenShots has run
 * down, until the burst's shots are spent, after which TimeBetweenBursts must run out before
 * another StartBurst is accepted. Each shot spawns ProjectilesPerShot projectiles and kicks back
 * and shakes the owner once. With limited ammo it also uses one round, ending the burst and
 * calling the deplete action when none remain.
 */
using System;
using UnityEngine;

public class TM_Weapon : MonoBehaviour
{
    public GameObject Prefab_Projectile;
    public int ShotsPerBurst = 1;
    public float TimeBetweenShots;
    public float TimeBetweenBursts;
    public int ProjectilesPerShot = 1;
    [Tooltip("Total spread, in degrees, across the projectiles of one shot.")]
    public float SpreadDegrees;
    [Tooltip("0 means endless ammo.")]
    public int MaxAmmo;
    public float KickbackImpulseWhenFired;

    TM_CombatComponent myOwningCombatComponent;
    Action<TM_CombatComponent> actionOnAmmoDeplete;

    int iAmmo;
    int iShotsLeftInBurst;
    float fShotTimer;
    float fBurstCooldown;

    public TM_CombatComponent OwningCombatComponent
    {
        get
        {
            if (myOwningCombatComponent == null)
            {
                myOwningCombatComponent = GetComponentInParent<TM_CombatComponent>();
            }
            return myOwningCombatComponent;
        }
        set { myOwningCombatComponent = value; }
    }

    void Awake()
    {
        iAmmo = MaxAmmo;
    }

    void Update()
    {
        // The cooldown ticks only while no burst runs and can go below zero, which StartBurst
        // treats like zero.
        if (iShotsLeftInBurst <= 0)
        {
            fBurstCooldown -= Time.deltaTime;
            return;
        }

        fShotTimer -= Time.deltaTime;
        if (fShotTimer > 0.0f)
        {
            return;
        }

        // StartBurst zeroes the timer, so a burst's first shot fires on the next Update.
        iShotsLeftInBurst--;
        fShotTimer = TimeBetweenShots;
        if (iShotsLeftInBurst <= 0)
        {
            fBurstCooldown = TimeBetweenBursts;
        }

        FireShot();
    }

    public void StartBurst()
    {
        // A new burst waits for the last one and its cooldown, and for ammo when it is limited.
        if (iShotsLeftInBurst > 0 || fBurstCooldown > 0.0f || (MaxAmmo > 0 && iAmmo <= 0))
        {
            return;
        }

        iShotsLeftInBurst = ShotsPerBurst;
        fShotTimer = 0.0f;
    }

    public void StopBurstImmediate()
    {
        iShotsLeftInBurst = 0;
    }

    public void SetActionOnAmmoDeplete(Action<TM_CombatComponent> onAmmoDeplete)
    {
        actionOnAmmoDeplete = onAmmoDeplete;
    }

    public float GetAmmoRatio()
    {
        // Endless ammo reads as a full bar.
        if (MaxAmmo <= 0)
        {
            return 1.0f;
        }

        return (float)iAmmo / MaxAmmo;
    }

    void FireShot()
    {
        TM_CombatComponent owner = OwningCombatComponent;

        for (int i = 0; i < ProjectilesPerShot; i++)
        {
            // Projectiles fan out evenly across the spread, centred on the weapon's up.
            float fAngle = 0.0f;
            if (ProjectilesPerShot > 1)
            {
                // With 3 projectiles and 30 degrees, i = 0, 1, 2 gives -15, 0 and 15 degrees; a
                // single projectile goes straight along up.
                fAngle = -SpreadDegrees * 0.5f + SpreadDegrees * i / (ProjectilesPerShot - 1);
            }

            GameObject goProjectile = Instantiate(Prefab_Projectile);
            TM_Projectile projectile = goProjectile.GetComponent<TM_Projectile>();
            projectile.vDirection = Quaternion.Euler(0.0f, 0.0f, fAngle) * transform.up;
            projectile.weaponThatFiredMe = this;
            projectile.Launch(transform.position, owner);
        }

        owner.KickbackOnWeaponFire(transform.up, KickbackImpulseWhenFired);
        owner.ShakeScreen();

        if (MaxAmmo <= 0)
        {
            return;
        }

        // One round per shot, however many projectiles it spawned.
        iAmmo--;
        if (iAmmo <= 0)
        {
            StopBurstImmediate();
            if (actionOnAmmoDeplete != null)
            {
                actionOnAmmoDeplete(owner);
            }
        }
    }
}
