/*
 * Adapts the shared combat component to an LDGameActor: it reports the actor's game-space
 * position, requests a short camera shake, and pushes the actor opposite each shot's firing
 * direction.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class LDCombatComponent : TM_CombatComponent {

	public LDGameActor myGameActor;

	public override Vector3 GetWorldPosition()
	{
		return myGameActor.vWorldPos;
	}

	public override void ShakeScreen()
	{
		GameManager.GetGame().theCamera.SetShakeAtLeast(.1f);
	}

	public override void KickbackOnWeaponFire(Vector2 vFireDirection, float kickbackImpulseWhenFired)
	{
		// KICK.
		myGameActor.AddImpulse(vFireDirection * -1f * kickbackImpulseWhenFired, 4f);
	}

}
