/*
 * Base behaviour for a fired shot, carrying damage, speed and direction settings, its owner and
 * the weapon that fired it, with movement left to subclasses. When it enters a trigger it ignores
 * its owner's object and asks the other object's combat component whether the hit is taken. Only
 * then does it spawn its impact prefab at its own position and, unless DontDestroyOnHit is set,
 * destroy itself.
 */
using UnityEngine;

public class TM_Projectile : MonoBehaviour
{
    public float fDamage;
    public float fDamageForce;
    public float fSpeed;
    public Vector3 vDirection;
    public Vector3 vWorldPosition;
    public float GravityPerSecond;
    public float RadiusForGrenadeDamageOnDeath;
    public bool DontDestroyOnHit;
    public Vector2 vLaunchOffsetFromWeapon;
    public AudioClip clip_launchClip;
    public GameObject Prefab_Impact;
    public TM_CombatComponent owningCombatComponent;
    public TM_Weapon weaponThatFiredMe;

    protected float fHackyGravity;
    protected float fDeliverPayloadTick;
    protected bool bPayloadSpent;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Launch(Vector3 vPosition, TM_CombatComponent owner)
    {
        // OnHitObject skips this owner's object; with no owner, nothing is skipped.
        owningCombatComponent = owner;
        vWorldPosition = vPosition;
    }

    public virtual void UpdateMovement()
    {
    }

    public void UpdateRotation()
    {
        // Turns the sprite so its up axis points along vDirection, using only its x and y.
        TM_Utilities.PointSpriteInDirection(vDirection, gameObject);
    }

    public void UpdateSize()
    {
        transform.localScale = Vector3.one;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        OnHitObject(other.gameObject);
    }

    protected virtual bool OnHitObject(GameObject hitObject)
    {
        if (owningCombatComponent != null && hitObject == owningCombatComponent.gameObject)
        {
            return false;
        }

        TM_CombatComponent combat = hitObject.GetComponent<TM_CombatComponent>();
        // An object with no combat component, or whose handlers all decline, leaves the projectile
        // flying with no impact.
        if (combat == null || !combat.OnHitByProjectile(this))
        {
            return false;
        }

        DoImpact(transform.position);
        if (!DontDestroyOnHit)
        {
            SetDestroy();
        }

        return true;
    }

    protected virtual void DoImpact(Vector3 vPosition)
    {
        if (Prefab_Impact != null)
        {
            SpawnImpactPrefab(vPosition);
        }
    }

    protected virtual void SetDestroy()
    {
        Destroy(gameObject);
    }

    protected virtual void SpawnImpactPrefab(Vector3 vPosition)
    {
        GameObject goImpact = Instantiate(Prefab_Impact);
        goImpact.transform.position = vPosition;
    }
}
