/*
 * Turns a projectile into a collectible: UpdateMovement and SetDestroy are empty, so the base
 * class neither moves nor removes it. When a combat component accepts it as a hit, DoPickupAction
 * runs once. The shadow is detached and faded, the actor is tweened upward while Update spins it
 * ever faster, and sparkle gibs burst and trail behind. The object is destroyed three seconds
 * later. bPayloadSpent and bIsAscending together keep one pickup from being collected twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LDPickup : TM_Projectile
{
    [Header("Pickup Info")]
    public float fHoneyValue;
    public float fHealthValue;
    public float fArmorValue;
    public GameObject prefab_weaponToAward;
    public bool IncreaseBreakWallNumber;
    public bool AddNewBeeSlave;

    bool bIsAscending = false;
    float fTimeAscending = 0.0f;
    /// <summary>
    /// Spin rate in degrees per second, multiplied by the seconds spent ascending.
    /// </summary>
    float fRotValuePerSecond = 720.0f;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        if (bIsAscending)
        {
            fTimeAscending += Time.deltaTime;

            Vector3 vRot = this.transform.rotation.eulerAngles;
            // The turn rate grows with time: after 1 s ascending it turns 720 degrees per second,
            // after 2 s it turns 1440.
            vRot.y += fRotValuePerSecond * Time.deltaTime * fTimeAscending;
            
            this.transform.rotation = Quaternion.Euler(vRot);
        }
    }

    protected override void SetDestroy()
    {
    }

    public override void UpdateMovement()
    {
    }

    public void DoPickupAction()
    {
        // Re-entry guard, since both OnHitObject and the player's hit handler call this method.
        if (bIsAscending)
            return;

        bIsAscending = true;

        LDGameActor myActor = GetComponent<LDGameActor>();

        Vector3 vWorldPos = myActor.myShadowSprite.transform.position;

        // Detaching keeps the shadow at its ground position instead of rising with the pickup.
        myActor.myShadowSprite.transform.parent = null;
        myActor.myShadowSprite.transform.position = vWorldPos;

        LeanTween.scale(myActor.myShadowSprite.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 3.0f);
        LeanTween.color(myActor.myShadowSprite.gameObject, Color.clear, 3.0f);

        // Lifts the actor's world position 100 units over 3 s with an ease-in-back start, and sets
        // the target z to 1.
        LeanTween.value(gameObject, (Vector3 v) => { myActor.vWorldPos = v; }, myActor.vWorldPos, new Vector3(myActor.vWorldPos.x, myActor.vWorldPos.y + 100.0f, 1.0f), 3.0f).setEaseInBack().setOvershoot(0.05f);

        GameManager.GetGame().SpawnGibs(myActor.vWorldPos, "Prefabs/gibs_sparkle", 32, 1.0f, 20.0f);
        StartCoroutine(SparkleTrailYay(2.0f, myActor.vWorldPos.y + 0.5f, myActor));
      
        // The 3 s delay matches the tweens, so the object is removed when they end.
        Destroy(gameObject, 3.0f);
    }

    IEnumerator SparkleTrailYay(float fLifeTime, float fBaseZ, LDGameActor myActor)
    {
        float fTime = 0.0f;
        // Starting the pulse at the interval makes the first frame spawn a burst at once; over 2 s
        // this gives about ten bursts of 4 gibs.
        float fPulseTime = 0.2f;
        while(fTime < fLifeTime)
        {
            fTime += Time.deltaTime;
            fPulseTime += Time.deltaTime;
            if(fPulseTime > 0.2f)
            {
                fPulseTime -= 0.2f;
                // The z value is the rise since launch minus 0.5, so the trail follows the
                // pickup's height.
                GameManager.GetGame().SpawnGibs(new Vector3(myActor.vWorldPos.x, myActor.vWorldPos.y, myActor.vWorldPos.y - fBaseZ), "Prefabs/gibs_sparkle", 4, 8.0f, 16.0f);
            }
            yield return null;
        }
    }
    protected override bool OnHitObject(GameObject hitObject)
    {
        if (bPayloadSpent)
            return false;

        bool bHit = false;
        TM_CombatComponent comp = hitObject.GetComponent<TM_CombatComponent>();
        if(comp != null)
        {
            // Only an accepted hit collects the pickup; a refused hit leaves bPayloadSpent false,
            // so the pickup can still be hit later.
            if(comp.OnHitByProjectile(this))
            {
                bHit = true;
                DoPickupAction();
            }
        }

        if (bHit)
            bPayloadSpent = true;

        return bHit;
    }
}
