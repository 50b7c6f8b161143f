using System.Collections;
using UnityEngine;

public static class TM_Utilities
{
    public static void PointSpriteInDirection(Vector2 vDirection, GameObject go)
    {
        // Angle from up is unsigned, so it is negated for directions to the right to turn clockwise.
        Vector3 vRotate = go.transform.rotation.eulerAngles;
        vRotate.z = Vector2.Angle(Vector2.up, vDirection);
        if (vDirection.x > 0.0f)
        {
            vRotate.z *= -1.0f;
        }
        go.transform.rotation = Quaternion.Euler(vRotate);
    }

    public static IEnumerator ShakeGraphicObject(float fAmount, float fRate, RectTransform rt)
    {
        // Jumps to a new random offset of up to fAmount fRate times a second for half a second.
        // Only its own offset is added and taken back, so overlapping shakes leave it in place.
        float fShakeTime = 0.5f;
        float fTime = 0.0f;
        float fNextJump = 0.0f;
        Vector3 vOffset = Vector3.zero;

        while (fTime < fShakeTime)
        {
            if (fTime >= fNextJump)
            {
                Vector3 vNewOffset = Random.insideUnitCircle * fAmount;
                rt.localPosition += vNewOffset - vOffset;
                vOffset = vNewOffset;
                fNextJump += 1.0f / fRate;
            }

            fTime += Time.deltaTime;
            yield return null;
        }

        rt.localPosition -= vOffset;
    }
}
