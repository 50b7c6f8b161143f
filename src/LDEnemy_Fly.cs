/*
 * An enemy that loses health to projectile hits and is knocked back by them. It bites the player
 * on contact, then must wait DelayBetweenBites before it can bite again.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class LDEnemy_Fly : LDGameActor
{
	[Header("Biting Info")]
	public float BiteDamage;
	public float DelayBetweenBites;
	float fBiteDelayCounter;



	public override void Start ()
	{
		base.Start();

		myCombatComponent.AddOnHitFunction(HitByProjectile);
	}

	bool HitByProjectile(TM_Projectile tmProj)
	{
		LDProjectile projectile = tmProj as LDProjectile;
		Assert.IsTrue(projectile != null);

		// Sound and knockback still apply after a killing hit; OnKilled's own guard keeps the
		// death from running twice.
		fCurrentHealth -= projectile.fDamage;

		if (fCurrentHealth <= 0f) {
			OnKilled(projectile.owningCombatComponent);
		}

		if (clip_onDamage != null) {
			TM_AudioManager.PlayClip(clip_onDamage);
		}

		Vector2 vToMe = this.transform.position - projectile.transform.position;
		vToMe.Normalize();
		myMovementComponent.AddImpulse (vToMe * projectile.fDamageForce * PercentOfWeaponKnockbackToAccept, 1f);

		return true;
	}

	public override void Update()
	{
		base.Update();

		if (bDied || GameManager.GetGame().GameState != EGameState.gameplay) {
			return;
		}

		// The cooldown counts down in seconds, and no range check happens until it ends.
		if (fBiteDelayCounter > 0f) {
			fBiteDelayCounter -= Time.deltaTime;

		} else {
		Vector2 vDelta = GameManager.GetGame().thePlayer.vWorldPos - vWorldPos;
		// 0.25 is 0.5 squared, so a bite lands within 0.5 units of the player.
		if (vDelta.sqrMagnitude < 0.25f) {
				GameManager.GetGame().thePlayer.TakeDamage (BiteDamage, myCombatComponent);
				fBiteDelayCounter = DelayBetweenBites;
				// The negative scale pushes the fly away from the player after it bites.
				AddImpulse (vDelta.normalized * -10f, 1f);
		}
		}
	}

}
