/*
 * Short-lived debris that spins and falls along z under its own gravity. It bounces on the ground,
 * reverses off solid terrain, fades over its last half second, and destroys itself after
 * fMaxLifetime. All of this happens in its own LateUpdate, with z used as height above the ground.
 */
using UnityEngine;

public class LDGibs : LDGameActor {

	float fZValue;
	Vector3 vImpetus;
	float fBounceValue = 0.25f;
	float fGravity = -2.0f;
	float fTimeAlive;
	float fMaxLifetime = 2f;
	float fRotValuePerSecond;

	// Use this for initialization
	public override void Start () {
		base.Start();
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		fRotValuePerSecond = Random.Range(-720f, 720f);
	}

	/// <summary>
	/// Left empty so debris never flips with movement.
	/// </summary>
	protected override void UpdateFacing()
	{
	}

	public void SetImpetus(Vector3 vImp)
	{
		vImpetus = vImp;
	}

	public void SetLifetime(float fMax)
	{
		fMaxLifetime = fMax;
	}

	bool TickLifetime()
	{
		fTimeAlive += Time.deltaTime;
		if (fTimeAlive > fMaxLifetime) {
			Destroy(this.gameObject);
			return false;
		} else {
			float fInverse = fMaxLifetime - fTimeAlive;
			if (fInverse <= .5f) {
				// Alpha follows the remaining time; for example, 0.25 seconds left gives half
				// alpha.
				mySpriteRenderer.color = Color.Lerp(Color.clear, Color.white, fInverse / .5f);
			}
		}
		return true;
	}

	void LateUpdate ()
	{
		if (!TickLifetime()) {
			return;
		}
		
		Vector3 vRot = transform.rotation.eulerAngles;
		vRot.z += fRotValuePerSecond * Time.deltaTime;
		transform.rotation = Quaternion.Euler(vRot);

		vImpetus.z += Time.deltaTime * fGravity;

		Vector3 vNewPos = vWorldPos + vImpetus * Time.deltaTime;
		// On reaching the ground, the fall turns upward and keeps 25% of its speed; for example,
		// -2 becomes 0.5.
		if (vNewPos.z <= 0) {
			vNewPos.z = 0;
			vImpetus.z = Mathf.Abs(vImpetus.z);
			vImpetus.z *= fBounceValue;
		}

		// Tries reversing x, then reversing y with x restored. If both are still solid, the debris
		// stops, hides, and is pushed past its lifetime so the next tick destroys it.
		if (GameManager.GetGame().theTerrainManager.IsSolid(vNewPos)) {
			vImpetus.x *= -1;
			vNewPos = vWorldPos + vImpetus * Time.deltaTime;
			if (GameManager.GetGame().theTerrainManager.IsSolid(vNewPos)) {
				vImpetus.x *= -1;
				vImpetus.y *= -1;
				vNewPos = vWorldPos + vImpetus * Time.deltaTime;
				if (GameManager.GetGame().theTerrainManager.IsSolid(vNewPos)) {
					vImpetus.x = 0f;
					vImpetus.y = 0f;
					fTimeAlive = fMaxLifetime + .1f;
					mySpriteRenderer.enabled = false;
				}
			}
		}

		vWorldPos = vNewPos;

		Vector3 vScreenPos = GameManager.GetGame().GetScreenspaceVectorFromGamePosition(vWorldPos);
		// Height is added to screen y so the debris appears lifted off the ground.
		vScreenPos.y += vWorldPos.z;
		transform.position = vScreenPos;
	}
}
