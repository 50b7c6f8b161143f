using UnityEngine;

public class TM_SproggiwoodCoinMotionComponent : MonoBehaviour
{
    Vector3 vStartPosition;
    Vector3 vGoalPosition;
    Vector3 vArcDirection;
    float fArcHeight;
    float fFlightTime;
    float fTimeFlying;

    void Update()
    {
        fTimeFlying += Time.deltaTime;
    }

    public void Launch(Vector3 vStart, Vector3 vGoal, Vector3 vRandomDir, float fHeight, float fTime)
    {
        vStartPosition = vStart;
        vGoalPosition = vGoal;
        vArcDirection = vRandomDir;
        fArcHeight = fHeight;
        fFlightTime = fTime;
        fTimeFlying = 0.0f;
    }

    public Vector3 GetCurrentPosition()
    {
        // The straight line to the goal, bowed out along the arc direction: fully at half time,
        // not at all at either end.
        float fT = Mathf.Clamp01(fTimeFlying / fFlightTime);
        return Vector3.Lerp(vStartPosition, vGoalPosition, fT) + vArcDirection * (fArcHeight * Mathf.Sin(fT * Mathf.PI));
    }

    public bool ArrivedAtGoal()
    {
        return fTimeFlying >= fFlightTime;
    }
}
