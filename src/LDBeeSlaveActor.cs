/*
 * Generates honey during gameplay by launching a honey jar toward the honey pot once per second,
 * with extra jars on click, and counts down a fixed lifetime. When the lifetime runs out it
 * reports to the terrain manager and sets bDied. A child sprite is scaled to show the life left.
 */
using UnityEngine;

public class LDBeeSlaveActor : LDGameActor
{
    [Header("Honey Generation")]
    public float HoneyPerSecondIdle;
    public float HoneyPerClick;

    float fIdleTimer;

    public int iMyMachineSlot;

    public float MaxLifetime;
    [HideInInspector] public float fTotalLifeTimeRemaining;

    public override void Start()
    {
        base.Start();
        // A random start between 0 and 1 staggers bees spawned together so their jars do not fire
        // on the same frame.
        fIdleTimer = Random.Range(0, 1.0f);
        fTotalLifeTimeRemaining = MaxLifetime;
    }
    // Update is called once per frame
    void Update()
    {
        if (GameManager.GetGame().GameState != EGameState.gameplay)
            return;

        fIdleTimer += Time.deltaTime;

        if(fIdleTimer > 1)
        {
            GenerateIdleHoney();
            // Subtracting 1 rather than zeroing keeps the extra fraction, so the average stays one
            // jar per second.
            fIdleTimer -= 1;
        }

        fTotalLifeTimeRemaining -= Time.deltaTime;
        if (fTotalLifeTimeRemaining < 0)
        {
            GameManager.GetGame().theTerrainManager.ASlaveBeeDied(this);
            bDied = true;
        }

        if (myAmmoSprite != null)
        {
            // Width is 4 times the fraction of life left; e.g. half the lifetime gives 2.
            myAmmoSprite.transform.localScale = new Vector3(4 * (
                fTotalLifeTimeRemaining / MaxLifetime), 0.25f, 1);
        }
    }

    void GenerateIdleHoney()
    {
        GenerateHoney(HoneyPerSecondIdle, false);
    }

    void GenerateClickHoney()
    {
        GenerateHoney(HoneyPerClick, true);
    }

    void GenerateHoney(float fAmount, bool bShouldPulse)
    {
        var goJar = Instantiate(Resources.Load("Prefabs/projectile_honey_jar")) as GameObject;

        var jar = goJar.GetComponent<LDFlyingHoneyJar>();
        // Launches from this bee's game position to the honey pot's game position with a random
        // factor between 0.9 and 1.1.
        jar.LaunchHoney(vWorldPos, GameManager.GetGame().GetHoneyPotGoal(),
            Random.Range(0.9f, 1.1f));

        jar.fHoneyValue = fAmount;
        jar.bCausePulse = bShouldPulse;
    }

    public void OnClicked()
    {
        TM_SpriteAnimator goAnim = GetComponent<TM_SpriteAnimator>();
        goAnim.StartIfNotRunning("panic");
        goAnim.behavior = EShepAnimBehavior.play_loop_and_then_idle;

        GenerateClickHoney();

        // Setting the timer to 1 means the next gameplay frame passes the check above, so a click
        // also triggers an idle jar right after.
        fIdleTimer = 1;
    }
}
