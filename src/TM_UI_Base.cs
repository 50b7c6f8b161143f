/*
 * Base UI panel, shown and hidden by activating or deactivating its game object.
 */
using UnityEngine;

public class TM_UI_Base : MonoBehaviour
{
    public virtual void TurnOn()
    {
        gameObject.SetActive(true);
    }

    public virtual void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
