/*
 * Moves a projectile in game-world coordinates and maps it to screen space each frame. Launch sets
 * the start point from the owner's shot origin or world position, plus the weapon and launch
 * offsets. LateUpdate steps the projectile along its direction with optional accumulating gravity
 * and tests the tiles it would touch. On the first solid tile it cracks walls, spawns the impact
 * and destroys itself before committing the move. Sprite sorting comes from world height, so lower
 * projectiles draw in front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LDProjectile : TM_Projectile
{
    protected CircleCollider2D myCollider;
    protected SpriteRenderer mySpriteRenderer;

    public override void Start()
    {
        base.Start();
        // Cached for the terrain overlap test and for sorting; SetSpriteOrderInLayer skips its
        // work when the renderer is missing.
        myCollider = GetComponent<CircleCollider2D>();
        mySpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void Update()
    {
        UpdateRotation();
        UpdateSize();

        // Only projectiles that survive hits count down their payload tick.
        if (DontDestroyOnHit)
        {
            fDeliverPayloadTick -= Time.deltaTime;
        }
    }

    public override void Launch(Vector3 worldPosition, TM_CombatComponent owner)
    {
        LDGameActor gameActor = owner.GetComponent<LDGameActor>();
        if(gameActor != null)
        {
            worldPosition = gameActor.GetShotOriginPosition();
        } else
        {
            worldPosition = owner.GetWorldPosition();
        }

        owningCombatComponent = owner;
        vWorldPosition = worldPosition;
        // The weapon's local position is added to the world start point.
        if(weaponThatFiredMe != null)
            vWorldPosition += weaponThatFiredMe.transform.localPosition;

        vWorldPosition.x += vLaunchOffsetFromWeapon.x;
        vWorldPosition.y += vLaunchOffsetFromWeapon.y;

        if(clip_launchClip != null)
        {
            TM_AudioManager.PlayClip(clip_launchClip);
        }
    }

    protected void LateUpdate()
    {
        UpdateMovement();
        transform.position = GameManager.GetGame().GetScreenspaceVectorFromGamePosition(vWorldPosition);

        SetSpriteOrderInLayer();
    }
    
    public override void UpdateMovement()
    {
        Vector3 vTryPos = vWorldPosition;
        vTryPos += (vDirection * fSpeed * Time.deltaTime);

        if(GravityPerSecond > 0.0f)
        {
            // Gravity accumulates into a downward speed: with GravityPerSecond at 10, after 0.5 s
            // the projectile falls 5 units per second on top of its own motion.
            fHackyGravity += (GravityPerSecond * Time.deltaTime);
            vTryPos += (UnityEngine.Vector3.down * fHackyGravity * Time.deltaTime);
        }

        // Tested at the tentative position, so a step into a wall is never committed.
        List<int> tilesTouched = GameManager.GetGame().theTerrainManager.GetAllTilesTouchedBy(vTryPos, myCollider);

        LDTerrainManager terrain = GameManager.GetGame().theTerrainManager;

        // The owner's wall-break number, or 0 when the owner has no LDGameActor.
        int iGoodGuyBreakNumber = 0;
        if(owningCombatComponent != null)
        {
            LDGameActor actor = owningCombatComponent.GetComponent<LDGameActor>();
            if(actor != null)
            {
                iGoodGuyBreakNumber = actor.GetBreakWallNumber();
            }
        }

        foreach(int i in tilesTouched)
        {
            if (terrain.IsSolid(i))
            {
                if(RadiusForGrenadeDamageOnDeath > 0.0f)
                {
                    CrackWallsInGrenadeRadius(vTryPos);
                } else
                {
                    // With int bounds Random.Range returns 0 to 4. A break number of 0 cracks the
                    // wall one time in five, 2 cracks it three times in five, and 4 or more always
                    // cracks it.
                    if(UnityEngine.Random.Range(0,5) <= iGoodGuyBreakNumber)
                        terrain.CrackWall(i, false);
                }

                // The impact is placed two frames of travel beyond the current transform position.
                Vector3 vCrackedPos = transform.position;
                vCrackedPos += (vDirection * fSpeed * (Time.deltaTime * 2.0f));

                DoImpact(vCrackedPos);
                // Returning here leaves vWorldPosition unchanged on the frame of impact.
                Destroy(this.gameObject);
                return;
            }
        }
        

        vWorldPosition = vTryPos;
    }

    protected virtual void CrackWallsInGrenadeRadius(Vector3 vOrigin)
    {
        List<int> tileIdx = GameManager.GetGame().theTerrainManager.GetAllTilesTouchedBy(vOrigin, RadiusForGrenadeDamageOnDeath);

        tileIdx.ForEach(
            (int i) => {
                // Every tile in the radius is cracked, with the second argument true for about 30
                // percent of them.
                GameManager.GetGame().theTerrainManager.CrackWall(i, UnityEngine.Random.value < 0.3f);
            });
    }

    protected override void SpawnImpactPrefab(Vector3 vWorldTransform)
    {
        GameObject partGo = Instantiate(Prefab_Impact);
        partGo.transform.position = vWorldTransform;
        TM_Utilities.PointSpriteInDirection(UnityEngine.Random.insideUnitCircle, partGo);

        LDParticle particle = partGo.GetComponent<LDParticle>();
        if (particle!=null)
        {
            // Converted back to game-world coordinates so the particle's LateUpdate keeps it at
            // this spot. Objects without LDParticle have no lifetime of their own and are
            // destroyed after 3 s.
            particle.vWorldPos = GameManager.GetGame().GetGameWorldPositionFromTransformPosition(partGo.transform.position);
        } else
        {
            Destroy(partGo, 3.0f);
        }
    }

    void SetSpriteOrderInLayer()
    {
        if (mySpriteRenderer == null)
            return;

        // Lower y gives a higher order, drawn in front: a world height of 50 and y of 10 give 400
        // + 9 = 409.
        int iSortOrder = (int)((GameManager.GetGame().theTerrainManager.iWorldHeight - vWorldPosition.y) * 10.0f);
        iSortOrder += 9;
        mySpriteRenderer.sortingOrder = iSortOrder;
    }
}
