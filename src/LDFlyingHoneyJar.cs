/*
 * A projectile that carries honey along a coin-motion arc instead of normal projectile flight.
 * When it arrives, it gives fHoneyValue and the pulse flag to the game, then destroys itself.
 */
using UnityEngine;

public class LDFlyingHoneyJar : LDProjectile {

	public bool bCausePulse;
	public float fHoneyValue;

	/// <summary>
	/// The empty override keeps the base projectile Update from running, so the jar moves only
	/// through UpdateMovement.
	/// </summary>
	public override void Update()
	{
		// Nope lol.
	}

	public void LaunchHoney(Vector3 vPos, Vector3 vGoal, float fTime)
	{
		vWorldPosition = vPos;
		TM_SproggiwoodCoinMotionComponent coinMotion = GetComponent<TM_SproggiwoodCoinMotionComponent>();
		// The path gets a random direction and a random factor between 3 and 8, and takes fTime to
		// reach vGoal.
		coinMotion.Launch(vPos, vGoal, Random.onUnitSphere, Random.Range(3f, 8f), fTime);
		transform.rotation = Quaternion.Euler(0, 0, 0);
	}

	public override void UpdateMovement()
	{
		TM_SproggiwoodCoinMotionComponent coinMotion = GetComponent<TM_SproggiwoodCoinMotionComponent>();
		// If the motion component is disabled, the jar keeps tracking its position but never
		// impacts.
		if (coinMotion != null && coinMotion.enabled == true && coinMotion.ArrivedAtGoal()) {
			DoImpact(transform.position);
			Destroy(this.gameObject);
		} else {
			vWorldPosition = coinMotion.GetCurrentPosition();
		}
	}

	protected override void DoImpact(Vector3 pos)
	{
		GameManager.GetGame().GiveHoney(fHoneyValue, bCausePulse);
	}
}
