/*
 * A ranged enemy with a two-state AI. In move_to_goal it uses the base movement. It switches to
 * stand_and_fire once it has chased for at least MinTimeToChaseBetweenShootPhases and the player
 * is within CloseRangeToEnterShootState. While firing it aims at the player, starts bursts, and
 * only drifts on impulses. It returns to chasing after MaxTimeToStayInShootState or when the
 * player moves beyond FarRangeToStartChasingAgain, but never before 2 seconds. fStateTimer is
 * shared by both states and reset on each switch.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class LDEnemy_RangedBee : LDGameActor
{
	public EEnemyBeehavior beehaviorState;
	float fStateTimer;

	[Header("AI Shoots Behavior")]
	public float MaxTimeToStayInShootState;
	public float CloseRangeToEnterShootState;
	public float FarRangeToStartChasingAgain;
	public float MinTimeToChaseBetweenShootPhases;

	public override void Start ()
	{
		base.Start();

		myCombatComponent.AddOnHitFunction(HitByProjectile);
		beehaviorState = EEnemyBeehavior.move_to_goal;
		// Starts at -1, unlike the 0 that ResetBreakWallNumber sets.
		iBreakWallNumber = -1;
	}

	bool HitByProjectile(TM_Projectile tmProj)
	{
		LDProjectile projectile = tmProj as LDProjectile;
		Assert.IsTrue(projectile != null);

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

		// The timer advances before the state checks, so they see this frame's time.
		fStateTimer += Time.deltaTime;

		switch(beehaviorState)
		{
		case EEnemyBeehavior.move_to_goal:
			CheckChangeToTargetingState();
			break;
		case EEnemyBeehavior.stand_and_fire:
			AimWeaponAtTarget(GameManager.GetGame().thePlayer);
			myRangedWeapon.StartBurst();
			CheckChangeToChaseState();
			break;
		}
	}

	public virtual void CheckChangeToTargetingState()
	{
		if (fStateTimer < MinTimeToChaseBetweenShootPhases) {
			return;
		}

		Vector3 vPlayerPos = GameManager.GetGame().thePlayer.vWorldPos;
		Vector3 vToTarget = vPlayerPos - vWorldPos;
		// Comparing squared distances avoids a square root; for example, a range of 4 is checked
		// against 16.
		if (vToTarget.sqrMagnitude < CloseRangeToEnterShootState * CloseRangeToEnterShootState) {
			beehaviorState = EEnemyBeehavior.stand_and_fire;
			fStateTimer = 0f;
			// Motion is stopped on entry so the bee halts where it starts firing.
			myMovementComponent.StopAllMotion();
		}
	}

	public virtual void CheckChangeToChaseState()
	{
		// minimum time in firing phase.
		if (fStateTimer < 2f) {
			return;
		}

		bool bChangeState = false;
		// The time cap wins over distance. Because the 2 second floor is checked first, a cap of
		// 1.5 still keeps the bee firing for 2 seconds.
		if (fStateTimer > MaxTimeToStayInShootState) {
			bChangeState = true;

		} else {
			Vector3 vPlayerPos = GameManager.GetGame().thePlayer.vWorldPos;
			Vector3 vToTarget = vPlayerPos - vWorldPos;
			if (vToTarget.sqrMagnitude > FarRangeToStartChasingAgain * FarRangeToStartChasingAgain) {
				bChangeState = true;
			}
		}

		if (bChangeState) {
			beehaviorState = EEnemyBeehavior.move_to_goal;
			fStateTimer = 0f;
		}
	}

	protected override void UpdateFacing()
	{
		// Movement-based facing runs only while chasing, which also means vLastFrameTransform is
		// not refreshed while firing.
		if (beehaviorState == EEnemyBeehavior.move_to_goal) {
			base.UpdateFacing();
		}

		Vector2 vToPlayer = GameManager.GetGame().thePlayer.vWorldPos - vWorldPos;
		// This always ends by facing the player, overriding whatever the base method chose.
		mySpriteRenderer.flipX = vToPlayer.x < 0;
	}

	protected override Vector3 GetPossiblePositionAfterMoving(out Vector3 vDelta)
	{
		vDelta = Vector3.zero;
		if (myMovementComponent == null) {
			return vWorldPos;
		}

		if (beehaviorState == EEnemyBeehavior.move_to_goal) {
			return base.GetPossiblePositionAfterMoving(out vDelta);
		} else {
			// In the firing state, path movement is skipped. This branch needs the movement
			// component to be an LDAIMovementComponent, and only obstacle avoidance and other
			// impulses such as knockback move the bee.
			LDAIMovementComponent aiMove = myMovementComponent as LDAIMovementComponent;
			aiMove.AddImpulseToAvoidObstacles();
			aiMove.CalculateMoveWithOnlyImpulses();
			vDelta = aiMove.GetDesiredMove();
			return vWorldPos + vDelta;
		}
	}
}
