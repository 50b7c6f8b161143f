/*
 * The base for every game actor. Game-space position lives in vWorldPos, and LateUpdate converts
 * it to a screen-space transform each frame. During gameplay, LateUpdate takes the move from
 * GetPossiblePositionAfterMoving, which subclasses override, and tests it against terrain tiles
 * and WorldCollision colliders. If the full move is blocked it tries x alone, then y alone. It
 * then applies hover bobbing and depth-based sort order. The class also covers health, death
 * rewards and drops, temporary weapons that restore the original, and an ammo meter. Awake caches
 * components, and Start caches the GameManager that LateUpdate needs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDGameActor : MonoBehaviour
{
	public Vector3 vWorldPos;

	public float MaxHealth;
	/// <summary>
	/// Filled from MaxHealth in Awake, so MaxHealth must already be set by then.
	/// </summary>
	protected float fCurrentHealth;

	[Tooltip("Radius that checks to make sure we don't walk into solid things.")]
	public CircleCollider2D terrainCollider2D;

	[Header("Shadow and Flight")]
	public SpriteRenderer myShadowSprite;
	/// <summary>
	/// A zero vector disables bobbing; a positive x also makes CanActorGoHere treat the actor as
	/// flying.
	/// </summary>
	public Vector2 vHoverMinMax;
	public float HoverPeriod;
	public float ChanceToWreckWallsOnContact;

	[Header("Death!")]
	public List<string> listGibsOnDeath;
	public int iScoreValue;
	public GameObject guaranteedDrop;

	public AudioClip clip_onDamage;
	public AudioClip clip_onDeath;

	/// <summary>
	/// A random phase, so actors sharing a HoverPeriod don't bob in unison.
	/// </summary>
	float fHoverOffset;

	protected TM_MovementComponent myMovementComponent;
	protected LDCombatComponent myCombatComponent;
	[Header("Knockback")]
	public float PercentOfWeaponKnockbackToAccept = 0.25f;

	public TM_Weapon myRangedWeapon;
	/// <summary>
	/// Holds the normal weapon while a temporary one is active, and is null otherwise.
	/// </summary>
	TM_Weapon originalWeaponStorage;
	public SpriteRenderer myAmmoSprite;
	bool bUsingSpecialWeapon;

	protected SpriteRenderer mySpriteRenderer;
	GameManager theGame;
	protected bool bDied;
	protected Vector3 vLastFrameTransform;

	public bool bPutWeaponsInBack;

	public int iDropChances = 1;
	protected int iBreakWallNumber;

	[HideInInspector] public bool bIsRoaring;

	void Awake()
	{
		myMovementComponent = GetComponent<TM_MovementComponent>();
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		myCombatComponent = GetComponent<LDCombatComponent>();
		fCurrentHealth = MaxHealth;

		fHoverOffset = Random.Range(0f, HoverPeriod);
	}

	public virtual Vector3 GetCameraFocusPosition()
	{
		return vWorldPos;
	}

	public virtual void Start()
	{
		theGame = GameManager.GetGame();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		UpdateFacing();
		UpdateWeaponAmmoMeter();
	}

	protected virtual void UpdateFacing()
	{
		if (bDied) {
			mySpriteRenderer.flipX = false;
			return;
		}
		
		if (vLastFrameTransform != vWorldPos) {
			Vector2 vDelta = vWorldPos - vLastFrameTransform;
			// The actor must have moved more than 0.01 units, and only an x change beyond ±0.01
			// flips it, so purely vertical motion keeps the current facing.
			if (vDelta.sqrMagnitude > 0.0001f) {
				if (vDelta.x > .01f) {
					mySpriteRenderer.flipX = false;
				}
				if (vDelta.x < -0.01f) {
					mySpriteRenderer.flipX = true;
				}
			}
		}

		vLastFrameTransform = vWorldPos;
	}

	protected virtual bool CantMoveBecauseReasons()
	{
		return false;
	}

	void LateUpdate ()
	{
		// The transform is placed first so that the early returns below still show the current
		// position.
		transform.position = theGame.GetScreenspaceVectorFromGamePosition(vWorldPos);

		if (theGame.GameState != EGameState.gameplay) {
			SetSpriteOrderInLayer();
			return;
		}

		if (bDied == true) {
			// Remove you from the peoples...
			SetSpriteOrderInLayer();
			return;
		}

		if (CantMoveBecauseReasons()) {
			SetSpriteOrderInLayer();
			return;
		}

		Vector3 vDelta;
		Vector3 vPossiblePosition = GetPossiblePositionAfterMoving(out vDelta);
		
		// Standing still skips the collision test.
		bool bCanGoToPos = vPossiblePosition == vWorldPos || CanActorGoHere(vPossiblePosition);
		if (!bCanGoToPos) {
			// Try the x-desired instead.
			vPossiblePosition = vWorldPos + new Vector3(vDelta.x, 0, 0);
			bCanGoToPos = CanActorGoHere(vPossiblePosition);
			if (!bCanGoToPos) {
				// Try the y-desired instead.
				vPossiblePosition = vWorldPos + new Vector3(0, vDelta.y, 0);
				bCanGoToPos = CanActorGoHere(vPossiblePosition);
			}
		}

		// If the full, x-only and y-only moves all fail, the actor stays where it is this frame.
		if (bCanGoToPos) {
			vWorldPos = vPossiblePosition;
		}

		transform.position = theGame.GetScreenspaceVectorFromGamePosition(vWorldPos);
		if (vHoverMinMax != Vector2.zero) {
			// The phase runs 0 to 1 over the period and is scaled by about 2π. The height x + amp
			// + amp·sin swings between x and y; for example, (0.2, 0.6) gives 0.4 ± 0.2. Real time
			// keeps the bob going regardless of time scale.
			float fSinVal = Mathf.Sin(((Time.realtimeSinceStartup + fHoverOffset) % HoverPeriod) / HoverPeriod * 6.28f);
			float fAmp = vHoverMinMax.y - vHoverMinMax.x;
			fAmp *= .5f;
			float fZ = vHoverMinMax.x + fAmp + fAmp * fSinVal;
			transform.position += new Vector3(0, fZ, 0);
			if (myShadowSprite != null) {
				// The shadow is shifted down by the same amount so it stays on the ground.
				myShadowSprite.transform.localPosition = new Vector3(0, -fZ, 0);
			}
		}

		SetSpriteOrderInLayer();
	}

	protected virtual Vector3 GetPossiblePositionAfterMoving(out Vector3 vDelta)
	{
		// which direction are we planning to go this turn...
		if (myMovementComponent == null) {
			vDelta = Vector3.zero;
			return vWorldPos;
		}

		myMovementComponent.CalculateMoveThisFrame();

		vDelta = myMovementComponent.GetDesiredMove();
		return vWorldPos + vDelta;
	}

	bool CanActorGoHere(Vector2 vCheckPos)
	{
		// Flying actors are blocked only by solid tiles, which they may crack on contact; ground
		// actors are blocked by any tile that can't be walked on. The first blocking tile ends the
		// check.
		List<int> allTiles = theGame.theTerrainManager.GetAllTilesTouchedBy(vCheckPos, terrainCollider2D);
		for(int i = 0; i < allTiles.Count; i++) {
			if (vHoverMinMax.x > 0) {
				if (theGame.theTerrainManager.IsSolid(allTiles[i]) == true) {
					// Bump into wall, break it if chance
					if (Random.value < ChanceToWreckWallsOnContact) {
						theGame.theTerrainManager.CrackWall(allTiles[i], false);
					}
					return false;
				}
			} else {
				if (theGame.theTerrainManager.CanBeWalkedOn(allTiles[i]) == false) {
					return false;
				}
			}
		}

		Vector3 v3WorldPos = theGame.GetScreenspaceVectorFromGamePosition(vCheckPos + terrainCollider2D.offset);
		// A zero-distance circle cast works as an overlap test at the collider's screen position.
		// Only objects on the WorldCollision layer block, and the blocker is recorded as what the
		// actor is stuck on.
		RaycastHit2D[] rays = Physics2D.CircleCastAll(v3WorldPos, terrainCollider2D.radius, Vector2.zero, 0f);
		foreach(RaycastHit2D hitInfo in rays) {
			GameObject go = hitInfo.collider.gameObject;
			if (go.gameObject.layer == LayerMask.NameToLayer("WorldCollision")) {
				myMovementComponent.SetStuckOnThis(go);
				return false;
			}
		}
		// Reached only when no tile and no collider blocked.
		myMovementComponent.SetNotStuck();

		return true;
	}

	void SetSpriteOrderInLayer()
	{
		if (mySpriteRenderer == null) {
			return;
		}

		// A lower y gives a higher order, so the actor is drawn in front. The factor of 10 keeps
		// tenth-unit resolution; for example, a height of 100 and y = 40.27 give 597. Weapons sit
		// at ±1 from this, the shadow at -2, and the ammo bar at +2.
		int iOrder = (int)((theGame.theTerrainManager.iWorldHeight - vWorldPos.y) * 10);
		mySpriteRenderer.sortingOrder = iOrder;
		
		TM_Weapon[] allWeapons = GetComponentsInChildren<TM_Weapon>();
		foreach(TM_Weapon w in allWeapons) {
			SpriteRenderer sr = w.GetComponentInChildren<SpriteRenderer>();
			if (sr) {
				sr.sortingOrder = iOrder + (bPutWeaponsInBack ? -1 : 1);
			}
		}

		if (myShadowSprite != null) {
			myShadowSprite.sortingOrder = iOrder - 2;
		}

		if (myAmmoSprite != null) {
			myAmmoSprite.sortingOrder = iOrder + 2;
		}

	}

	protected virtual void OnKilled(TM_CombatComponent killer)
	{
		// The guard makes death run once; bDied also halts movement in LateUpdate.
		if (bDied) {
			return;
		}

		bDied = true;

		if (clip_onDeath != null) {
			TM_AudioManager.PlayClip(clip_onDeath);
		}

		// Hide us. Play death anim. Insta-destroy all weapons. etc.
		Collider2D[] allColliders = GetComponentsInChildren<Collider2D>();
		// Disabling every collider stops further hits on the corpse.
		foreach(Collider2D c in allColliders) {
			c.enabled = false;
		}

		int iDangerLevel = GameManager.GetGame().GetHoneyDangerLevel() + GameManager.GetGame().GetDangerTierFromLocation(vWorldPos);

		// Score is scaled by danger; for example, a value of 10 with danger 2 gives 10 + 20 = 30.
		GameManager.GetGame().AddScore(iScoreValue + iScoreValue * iDangerLevel);

		for(int i = 0; i < iDropChances; i++) {
			// The integer range is 0 to 39, so each chance succeeds with probability (danger + 1)
			// / 40, and is certain from danger 39 upward.
			if (Random.Range(0, 40) <= iDangerLevel) {
				GameManager.GetGame().SpawnRandomDrop(vWorldPos, 0);
			}
		}

		if (guaranteedDrop != null) {
			GameManager.GetGame().SpawnActorPrefab(vWorldPos, guaranteedDrop, true);
		}

		foreach(string sGib in listGibsOnDeath) {
			// Each entry is either "name" or "name,count"; for example, "name,3" spawns 3 gibs.
			// int.Parse throws if the count isn't a number.
			string[] splitGibs = sGib.Split(',');
			int iGibCount = 1;
			if (splitGibs.Length > 1) {
				iGibCount = int.Parse(splitGibs[1]);
			}

			// Gibs start 0.5 above the actor's lowest hover height.
			GameManager.GetGame().SpawnGibs(new Vector3(vWorldPos.x, vWorldPos.y, 0.5f + vHoverMinMax.x), splitGibs[0], iGibCount, 4f, 12f);
		}

		
		if (myShadowSprite != null) {
			myShadowSprite.enabled = false;
		}

		TM_SpriteAnimator myAnim = GetComponent<TM_SpriteAnimator>();
		// With an animator, the die animation plays once and the object is removed after 2
		// seconds; without one, it is destroyed at once.
		if (myAnim) {
			myAnim.StartIfNotRunning ("die");
			myAnim.behavior = EShepAnimBehavior.play_once_and_hide;
			Destroy(this.gameObject, 2f);
		} else {
			Destroy(this.gameObject);
		}

		if (myRangedWeapon != null) {
			myRangedWeapon.StopBurstImmediate ();
		}
	}

	public virtual void AimWeaponAtTarget(LDGameActor target)
	{
		Vector3 vRotate = myRangedWeapon.transform.rotation.eulerAngles;
		Vector2 vToPlayer = target.vWorldPos - vWorldPos;
		vToPlayer.Normalize();
		// The angle from up is unsigned (0 to 180), so it is negated for targets to the right. A
		// target directly right gives -90, which turns an up-pointing weapon clockwise to face
		// right.
		vRotate.z = Vector2.Angle(Vector2.up, vToPlayer);
		if (vToPlayer.x > 0f ) {
			vRotate.z *= -1f;
		}
		myRangedWeapon.transform.rotation = Quaternion.Euler(vRotate);
	}

	public virtual Vector3 GetShotOriginPosition()
	{
		if (myRangedWeapon == null) {
			return vWorldPos;
		}

		// Adds the weapon's local offset to the actor's game position.
		return vWorldPos + myRangedWeapon.transform.localPosition;
	}

	public virtual void PrepareNewGame()
	{
	}

	public virtual void GiveHealth(float fHealth)
	{
		if (fHealth <= 0f) {
			return;
		}

		// Non-positive amounts are ignored, and health is capped at MaxHealth. The UI glow is
		// requested for any actor that heals.
		fCurrentHealth = System.Math.Min(fCurrentHealth + fHealth, MaxHealth);
		GameManager.GetGame().uiMain.GlowHealthOnHeal();
	}

	public virtual void GiveArmor(float fValue)
	{
	}

	public virtual void TakeDamage(float fDamageAmount, TM_CombatComponent attacker)
	{
		// Damage is not checked against bDied; OnKilled's guard handles repeated kills.
		fCurrentHealth -= fDamageAmount;
		if (fCurrentHealth <= 0f) {
			OnKilled(attacker);
		}
	}

	public virtual void SetTemporaryWeapon(GameObject prefabNewWeapon)
	{
		// An active special weapon is removed first, which restores the original, so the original
		// is always what gets stored next.
		if (bUsingSpecialWeapon) {
			OnSpecialWeaponAmmoDeplete(null);
		}

		originalWeaponStorage = myRangedWeapon;
		originalWeaponStorage.gameObject.SetActive(false);
		GameObject newWeaponGO = Instantiate(prefabNewWeapon, transform);
		// The new weapon takes the local position of the weapon it replaces.
		newWeaponGO.transform.localPosition = originalWeaponStorage.transform.localPosition;

		myRangedWeapon = newWeaponGO.GetComponent<TM_Weapon>();
		myRangedWeapon.OwningCombatComponent = myCombatComponent;
		// When the ammo runs out, the same depletion path destroys this weapon and restores the
		// original.
		myRangedWeapon.SetActionOnAmmoDeplete(OnSpecialWeaponAmmoDeplete);

		bUsingSpecialWeapon = true;

		if (myAmmoSprite != null) {
			myAmmoSprite.enabled = true;
		}
	}

	public void PrepareWeaponForNewGame()
	{
		// If a temporary weapon is active, discarding it also restores the original; otherwise the
		// current weapon is just re-enabled.
		if (originalWeaponStorage != null) {
			OnSpecialWeaponAmmoDeplete(null);
		} else {
			ResetOriginalWeapon();
		}
	}

	public void ResetOriginalWeapon()
	{
		if (originalWeaponStorage != null) {
			myRangedWeapon = originalWeaponStorage;
		}
		
		myRangedWeapon.gameObject.SetActive(true);
		originalWeaponStorage = null;
		bUsingSpecialWeapon = false;
		
		if (myAmmoSprite != null) {
			myAmmoSprite.enabled = false;
		}
	}

	public virtual void OnSpecialWeaponAmmoDeplete(TM_CombatComponent cc)
	{
		// Turn off and destroy the special piece.
		myRangedWeapon.gameObject.SetActive(false);
		// Hidden immediately and destroyed 0.1 seconds later.
		Destroy(myRangedWeapon.gameObject, .1f);
		ResetOriginalWeapon();
	}

	public virtual void AddImpulse(Vector2 vForceInUnitsPerSecond, float fFalloffPerSecond)
	{
		if (myMovementComponent != null) {
			myMovementComponent.AddImpulse(vForceInUnitsPerSecond, fFalloffPerSecond);
		}
	}

	void UpdateWeaponAmmoMeter()
	{
		if (myAmmoSprite == null) {
			return;
		}

		if (!bUsingSpecialWeapon) {
			myAmmoSprite.enabled = false;
			return;
		} 

		myAmmoSprite.enabled = true;
		float fAmmoRatio = myRangedWeapon.GetAmmoRatio();
		// The bar's width scales with ammo; for example, a ratio of 0.5 gives a width scale of 5.
		myAmmoSprite.transform.localScale = new Vector3(fAmmoRatio * 10f, 0.5f, 1f);
	}

	public int GetBreakWallNumber()
	{
		return iBreakWallNumber;
	}

	public void IncreaseBreakWallNumber()
	{
		iBreakWallNumber += 1;
	}

	public void ResetBreakWallNumber()
	{
		iBreakWallNumber = 0;
	}

	public virtual void OnHitByProjectile(LDProjectile p)
	{
		// Per enemy tweaks
	}

	public int GetHealthForUI()
	{
		// Truncates toward zero; for example, 2.9 shows as 2.
		return (int)fCurrentHealth;
	}

	public virtual int GetArmorForUI()
	{
		return 0;
	}

	public bool IsDead()
	{
		return bDied;
	}
}
