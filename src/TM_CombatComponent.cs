/*
 * Collects hit handlers that a projectile consults on contact, plus overridable hooks for
 * position, screen shake and weapon kickback that here return the transform's position or do
 * nothing. A hit counts as taken when at least one handler returns true, so with no handlers it is
 * refused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TM_CombatComponent : MonoBehaviour
{
    List<Func<TM_Projectile, bool>> listOnHitFunctions = new List<Func<TM_Projectile, bool>>();

    public void AddOnHitFunction(Func<TM_Projectile, bool> onHitFunction)
    {
        listOnHitFunctions.Add(onHitFunction);
    }

    public bool OnHitByProjectile(TM_Projectile projectile)
    {
        // Every function hears about the hit, even after one has already taken it.
        bool bTookHit = false;
        foreach (Func<TM_Projectile, bool> onHitFunction in listOnHitFunctions)
        {
            if (onHitFunction(projectile))
            {
                bTookHit = true;
            }
        }

        return bTookHit;
    }

    public virtual Vector3 GetWorldPosition()
    {
        return transform.position;
    }

    public virtual void ShakeScreen()
    {
    }

    public virtual void KickbackOnWeaponFire(Vector2 vFireDirection, float fKickbackImpulseWhenFired)
    {
    }
}
