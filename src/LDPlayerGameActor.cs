/*
 * Specialises the game actor for the player. Damage first drains armor, which still passes on half
 * of what it absorbs. A survived hit then grants invincibility and, for hits from other objects, a
 * short movement lock. Update counts both timers down and tints the sprite while the player is
 * invincible. CantMoveBecauseReasons checks the lock before the base rules. PrepareNewGame
 * restores health, armor, timers, movement and weapon state, and OnKilled switches to the dead
 * animation once.
 */
using System;
using UnityEngine;

public class LDPlayerGameActor : LDGameActor {

    [Header("Player Specific Settings")]
    public float InvincibilitySecondsOnHit = 0.0f;

    /// <summary>
    /// Seconds left of the 0.25 s movement lock set by a hit from another object.
    /// </summary>
    float fStopMovingFromDamageTimer = 0.0f;
    float fInvincibilityTimer = 0.0f;
    float fArmor = 0.0f;

    public override void PrepareNewGame()
    {
        fCurrentHealth = 100.0f;
        bDied = false;
        fArmor = 0.0f;
        fStopMovingFromDamageTimer = 0.0f;
        fInvincibilityTimer = 0.0f;
        myMovementComponent.PrepareNewGame();

        PrepareWeaponForNewGame();

        TM_SpriteAnimator anim = GetComponent<TM_SpriteAnimator>();
        anim.behavior = EShepAnimBehavior.loop_idle;
        anim.SetAnimation("idle");
    }

    public override void Update ()
    {
        base.Update();

        if(fInvincibilityTimer > 0.0f)
        {
            fInvincibilityTimer -= Time.deltaTime;

            // The sprite is half grey and half transparent while the timer runs, and is set back
            // to white on the frame it runs out.
            mySpriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            if(fInvincibilityTimer <= 0.0f)
            {
                mySpriteRenderer.color = Color.white;
            }
        }

        if (fStopMovingFromDamageTimer > 0.0f)
        {
            fStopMovingFromDamageTimer -= Time.deltaTime;
        }
    }

    protected override bool CantMoveBecauseReasons()
    {
        if (fStopMovingFromDamageTimer > 0.0f)
            return true;

        return base.CantMoveBecauseReasons();
    }

    public override void TakeDamage(float fDamage, TM_CombatComponent damageDealer)
    {
        if (bDied)
            return;

        // Invincibility swallows the whole hit, armor loss included.
        if (fInvincibilityTimer > 0.0f)
            return;

        if (fArmor > 0.0f)
        {
            // Armor soaks up to its remaining amount, but half of that part still reaches health.
            // Damage 30 against armor 20 leaves armor 0 and costs 10 + 10 = 20 health. Damage 10
            // against armor 50 leaves armor 40 and costs 5.
            float fTakenOverflow = Mathf.Min(fDamage, fArmor);

            fArmor -= fTakenOverflow;
            fDamage -= fTakenOverflow;

            fTakenOverflow *= 0.5f;
            fDamage += fTakenOverflow;
        }
        GameManager.GetGame().uiMain.ShakeHealthOnDamage();
        fCurrentHealth -= fDamage;
        if (fCurrentHealth <= 0.0f)
        {
            OnKilled(damageDealer);
        } else
        {
            fInvincibilityTimer = InvincibilitySecondsOnHit;
            // Damage the player deals to itself sets no movement lock.
            if(damageDealer.gameObject != this.gameObject)
                fStopMovingFromDamageTimer = 0.25f;
        }
    }

    public override void OnHitByProjectile(LDProjectile p)
    {
        // Knockback points from the projectile to the player; if both share a position, Normalize
        // yields a zero vector and the impulse is zero.
        Vector2 vKnockback = transform.position - p.transform.position;
        vKnockback.Normalize();

        myMovementComponent.AddImpulse(vKnockback * p.fDamageForce * PercentOfWeaponKnockbackToAccept, 1.0f);

        TakeDamage(p.fDamage, p.owningCombatComponent);
    }

    protected override void OnKilled(TM_CombatComponent killer)
    {
        // Health is forced to zero before the death guard, so repeated calls still clamp it.
        fCurrentHealth = 0.0f;

        if (bDied)
            return;

        bDied = true;

        TM_SpriteAnimator anim = GetComponent<TM_SpriteAnimator>();
        anim.StartIfNotRunning("dead");
        anim.behavior = EShepAnimBehavior.play_once;
        bPutWeaponsInBack = true;

        if (myAmmoSprite != null)
            myAmmoSprite.enabled = false;
    }

    public override int GetArmorForUI()
    {
        // Truncated for display, so 7.9 armor shows as 7.
        return (int)fArmor;
    }

    public override void GiveArmor(float fValue)
    {
        fArmor += fValue;
        GameManager.GetGame().uiMain.GlowArmorOnHeal();
    }
}
