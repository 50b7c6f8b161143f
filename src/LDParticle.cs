/*
 * Plays a one-shot effect. On Start it can shake the camera and play a clip. It destroys itself
 * once its age passes LifeTime, and each LateUpdate it pins its transform to the screen position
 * of vWorldPos.
 */
using UnityEngine;

public class LDParticle : MonoBehaviour
{
    public float LifeTime = 0.0f;

    public UnityEngine.AudioClip clip_PlayOnStart;

    float fTimeAlive = 0.0f;

    public Vector2 vWorldPos;

    public float ScreenShakeOnStart;

    void Start()
    {
        if(ScreenShakeOnStart > 0.0f)
        {
            GameManager.GetGame().theCamera.SetShakeAtLeast(ScreenShakeOnStart);
        }

        if (clip_PlayOnStart != null)
        {
            TM_AudioManager.PlayClip(clip_PlayOnStart);
        }
    }

    void Update()
    {
        fTimeAlive += Time.deltaTime;
        // The test is strictly greater, so a LifeTime of 0 removes the particle on the first frame
        // with a positive deltaTime.
        if(fTimeAlive > LifeTime)
            Destroy(gameObject);
    }

    void LateUpdate()
    {
        this.gameObject.transform.position = GameManager.GetGame().GetScreenspaceVectorFromGamePosition(vWorldPos);
    }
}
