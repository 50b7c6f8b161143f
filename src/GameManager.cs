/*
 * Runs the game: it finds itself as a scene singleton, drives a state machine of menus, waves and
 * play, spawns actors and effects, and keeps score, honey and spawn pacing. Awake fills a table of
 * state-entry handlers indexed by EGameState, and SetGameState only dispatches through it, so
 * Awake must run before any state change. Update then polls the current state each frame, counting
 * down fGenericStateChangeTimer and waiting for input to move on. Spawned objects are tracked in
 * one list that a new game or the attract state destroys, and the danger tiers from honey total
 * and player position set what random drops and enemy waves appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Cached on the first GetGame call and reused after that.
    /// </summary>
    static GameManager instance;

    /// <summary>
    /// Objects a new game or the attract state destroys; entries may already be destroyed, so
    /// cleanup skips nulls.
    /// </summary>
    private List<GameObject> spawnedObjects;
    private List<GameObject> enemyAIObjects;

    public LDCameraManager theCamera;
    public LDTerrainManager theTerrainManager;

    [Header("Debug Flags")]
    public bool Debug_SkipMenusJustPlay = false;
    public bool Debug_NoPlayerDamage = false;

    [Header("Bear Is Best")]
    public LDGameActor thePlayer;

    public LDGameActor theHoneyPot;

    [Header("UI")]
    public UI_Main uiMain;
    public UI_Attract uiAttract;
    public UI_Leaderboards uiLeaderboards;
    public UI_EnterName uiEnterName;

    public UI_GameOver uiGameOver;

    //SM stuff
    EGameState _gameState = EGameState.main_menu;
    /// <summary>
    /// Entry handlers indexed by (int)EGameState; a null slot makes SetGameState a no-op for that
    /// state.
    /// </summary>
    Action<EGameState>[] Action_EnterNewState;

    int _iWaveNumber = 0;
    int iScore = 0;
    string strPlayerName;

    /// <summary>
    /// Shared countdown that each state's entry handler sets to its own duration (attract 0.5, wave
    /// begin 5, gameplay 10, game over 4).
    /// </summary>
    float fGenericStateChangeTimer;
    float fHoneyTotal;

    /// <summary>
    /// Set by callers during Update and cleared in LateUpdate, so it only holds for the frame that
    /// set it.
    /// </summary>
    bool bSloppyCam;

    /// <summary>
    /// Seconds toward the next random encounter; a badger spawn sets it negative to add a delay.
    /// </summary>
    float fTimeSinceLastRandomSpawn;

    public static GameManager GetGame()
    {
        if(instance == null) { 
           // Looks the object up by the name "GameManager", so the scene object must carry that
           // exact name.
           instance = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        return instance;
    }

    public EGameState GameState { get { return _gameState; } }

    [HideInInspector]public int WaveNumber
    {
        get { return _iWaveNumber; }
    }

    void Awake()
    {
        // One slot per state, so an EGameState value added before MAX gets a slot too.
        Action_EnterNewState = new Action<EGameState>[(int)EGameState.MAX];
        Action_EnterNewState[(int)EGameState.leaderboards] = OnEnterLeaderboards;
        Action_EnterNewState[(int)EGameState.main_menu] = OnEnterMainMenu;
        Action_EnterNewState[(int)EGameState.game_over] = OnEnterGameOver;
        Action_EnterNewState[(int)EGameState.gameplay] = OnEnterGameplay;
        Action_EnterNewState[(int)EGameState.pause_menu] = OnEnterPause;
        Action_EnterNewState[(int)EGameState.options] = OnEnterOptions;
        Action_EnterNewState[(int)EGameState.wave_begin] = OnEnterWaveBegin;
        Action_EnterNewState[(int)EGameState.attract] = OnEnterAttract;
        Action_EnterNewState[(int)EGameState.enter_name] = OnEnter_EnterName;
    }

    // Start is called before the first frame update
    void Start()
    {
        // spawnedObjects is still null on both paths here, because it is created just below; the
        // null checks in PrepareNewGame and OnEnterAttract are what let them run first.
        if (Debug_SkipMenusJustPlay) 
        {
            uiAttract.TurnOff();
            PrepareNewGame();
        }
        else       
        { 
            SetGameState(EGameState.attract);
        }

         spawnedObjects = new List<GameObject>();

        TM_AudioManager.InitSources();
    }

    public Vector2 GetWorldSize()
    {
        return new Vector2(theTerrainManager.iWorldWidth, theTerrainManager.iWorldHeight);
    }

    public void PrepareNewGame()
    {
        iScore = 0;
        fHoneyTotal = 0;

        uiMain.TurnOn();

        //clean up old stuff and spawn new stuff
        if (spawnedObjects != null) 
        { 
            foreach(GameObject go in spawnedObjects)
            {
                if(go != null)
                    Destroy(go);
            }
            spawnedObjects.Clear();    
        }

        thePlayer.PrepareNewGame(); //will only set this up once and never destroy, I hope
        theTerrainManager.PrepareNewGame();

       

        // The old state passed to OnEnterGameplay is whatever state was current, so coming from
        // anything but pause resets the timer to 10.
        SetGameState(EGameState.gameplay);
    }

    // Update is called once per frame
    void Update()
    {
        TM_AudioManager.Update();

        // The state branches are separate ifs run in order, so a change made in one branch can
        // reach a later branch in the same frame, as gameplay moving to game_over does.
        if (_gameState == EGameState.attract)
        {
            // Shows the UI with fixed stand-by values (health 100, no armor or slaves) while
            // attract mode runs.
            uiMain.UpdateGameplay(iScore, fHoneyTotal, 100, 0, 0, 0);

            fGenericStateChangeTimer -= Time.deltaTime;
            // The 0.5 second delay set on entering attract keeps a key still held from the
            // previous screen from starting a game at once.
            if(fGenericStateChangeTimer <= 0 && Input.anyKey)
            {
                uiAttract.TurnOff();
                PrepareNewGame();
            }
        }

        if (_gameState == EGameState.gameplay )
        {
            uiMain.UpdateGameplay(iScore, fHoneyTotal, thePlayer.GetHealthForUI(), thePlayer.GetArmorForUI(), theTerrainManager.GetSlaveCount(), theTerrainManager.GetSlaveMax());

            fGenericStateChangeTimer -= Time.deltaTime;

            CheckSpawnNewWave();

            if (thePlayer.IsDead())
            {
                SetGameState(EGameState.game_over);
            }
        }

        if(_gameState == EGameState.wave_begin)
        {
            fGenericStateChangeTimer -= Time.deltaTime;
            if(fGenericStateChangeTimer <= 0)
            {
                SetGameState(EGameState.gameplay);
            }
        }

        if (_gameState == EGameState.game_over)
        {
            fGenericStateChangeTimer -= Time.deltaTime;

            uiGameOver.txtScore.text = iScore.ToString();

            // The 4 second wait from OnEnterGameOver has to pass before a key press is taken.
            if (fGenericStateChangeTimer <= 0)
            {
                if (Input.anyKey)
                {
                    uiGameOver.TurnOff();
                    // GetHighScoreName turns an empty name into null, so a player with no name yet
                    // is sent to name entry first.
                    if (String.IsNullOrEmpty(GetHighScoreName()))
                    {
                        SetGameState(EGameState.enter_name);
                    }
                    else
                    {
                        uiLeaderboards.SubmitHighScore(GetHighScoreName(), iScore);
                        SetGameState(EGameState.leaderboards);
                    }
                }
            }
        }
    }

    private void LateUpdate()
    {
        bSloppyCam = false;
    }

    /// <summary>
    /// Calls the entry handler with the state being left; the handler itself sets _gameState, so
    /// the state does not change if no handler is registered.
    /// </summary>
    public void SetGameState(EGameState newState)
    {
        if(Action_EnterNewState[(int)newState] != null)
        {
            Action_EnterNewState[(int)newState](_gameState);
        }
    }

    public void OnEnterGameplay(EGameState oldstate)
    {
        uiMain.On_Gameplay();

        // Coming back from pause keeps the current timer value; any other entry restarts it at 10.
        if(oldstate == EGameState.pause_menu)
        {
        }
        else
        {
            fGenericStateChangeTimer = 10;
        }
        _gameState = EGameState.gameplay;
    }

    public void OnEnterAttract(EGameState oldstate)
    {
        uiMain.TurnOff();
        uiAttract.TurnOn();

        // Same cleanup as PrepareNewGame, so attract mode starts with no leftover spawns from the
        // last game.
        if (spawnedObjects != null)
        {
            foreach (GameObject go in spawnedObjects)
            {
                if (go != null)
                    Destroy(go);
            }
            spawnedObjects.Clear();
        }

        thePlayer.PrepareNewGame(); //will only set this up once and never destroy, I hope

        fGenericStateChangeTimer = 0.5f;
        _gameState = EGameState.attract;
    }

    public void OnEnterLeaderboards(EGameState oldstate)
    {
        uiMain.TurnOff();
        uiEnterName.TurnOff();
        uiAttract.TurnOff();
        uiGameOver.TurnOff();

        uiLeaderboards.TurnOn();
        _gameState = EGameState.leaderboards;
    }

    public void OnEnterOptions(EGameState oldstate)
    {
        _gameState = EGameState.options;
    }

    public void OnEnterMainMenu(EGameState oldstate)
    {
        _gameState = EGameState.main_menu;
    }

    public void OnEnterPause(EGameState oldstate)
    {
        _gameState = EGameState.pause_menu;
    }

    public void OnEnterGameOver(EGameState oldstate)
    {
        fGenericStateChangeTimer = 4f;
        uiMain.TurnOff();
        uiGameOver.TurnOn();

        _gameState = EGameState.game_over;
    }
    public void OnEnter_EnterName(EGameState oldstate)
    {
        uiGameOver.TurnOff();
        uiEnterName.TurnOn();
        _gameState = EGameState.enter_name;
    }

    public void OnEnterWaveBegin(EGameState oldstate)
    {
        TM_AudioManager.PlayClip(Resources.Load<AudioClip>("Sound/wave_begin"));

        fGenericStateChangeTimer = 5;
        uiMain.On_WaveBegin("WAVE " + _iWaveNumber, "lol");
        _gameState = EGameState.wave_begin;
    }

    public Vector2 GetGameWorldPositionFromTransformPosition(Vector3 vUnityPosition)
    {
        Vector2 vGamePos = theCamera.GetWorldPosition();

        //convert so camera is at gamepos
        var vCameraOffsetInUnity = (Vector2)vUnityPosition - (Vector2)theCamera.transform.position;

        vGamePos += vCameraOffsetInUnity;

        return vGamePos;
    }

    public Vector3 GetScreenspaceVectorFromGamePosition(Vector2 vGamePos)
    {
        Vector3 vPos = theCamera.transform.position;
        vPos += (Vector3)(vGamePos - theCamera.GetWorldPosition());
        vPos.z = -1;

        vPos = theCamera.QuantizeVectorForPixelPerfection(vPos);

        return vPos;
    }

    public void SpawnGibs(Vector3 vWorldPosWithZ, string strPrefab, int iCount, float fMinForce, float fMaxForce)
    {
        for(int i = 0; i < iCount; i++)
        {
            var goGib = SpawnActorPrefab(vWorldPosWithZ, strPrefab, false) as LDGibs;
            goGib.vWorldPos = vWorldPosWithZ;

            Vector3 vImpetus = UnityEngine.Random.onUnitSphere;
            vImpetus *= UnityEngine.Random.Range(fMinForce, fMaxForce);

            goGib.SetImpetus(vImpetus);
            goGib.SetLifetime(2);
        }
    }

    public LDGameActor SpawnActorPrefab(Vector2 vGamePos, string strPrefab, bool bAddToList = true)
    {
        var prefab = Resources.Load<GameObject>(strPrefab);
        if(prefab == null)
        {
            // Logs a missing resource but still passes the null prefab to the overload below.
            Debug.LogError("Hey stupid: " +  strPrefab);
        }
        return SpawnActorPrefab(vGamePos, prefab, bAddToList);
    }

    public LDGameActor SpawnActorPrefab(Vector2 vGamePos, 
        GameObject prefab, 
        bool bAddToList = true)
    {
        var go = Instantiate(prefab);

        // The transform starts at a fixed spot; the actor's game position is kept separately in
        // vWorldPos.
        go.transform.position = new Vector3(-20, -20, 1);

        if (bAddToList)
        {
            spawnedObjects.Add(go);
        }

        // The object is instantiated and listed even if it has no LDGameActor, in which case null
        // is returned.
        var goActor = go.GetComponent<LDGameActor>();
        if(goActor == null)
        {
            Debug.LogError("lol what");
            return null;
        }

        goActor.vWorldPos = vGamePos;

        return goActor;
    }

    public GameObject PlayParticleEffect(Vector2 vGamePos, GameObject prefab)
    {
        var go = Instantiate(prefab);

        Vector3 vPos = GetScreenspaceVectorFromGamePosition(vGamePos);
        // Placed 2 units beyond the camera on z after the screen conversion sets -1.
        vPos.z = theCamera.gameObject.transform.position.z + 2;

        go.transform.position = vPos;

        // Destroyed after 3 seconds, and also listed so a new game can remove it sooner.
        Destroy(go, 3);

        spawnedObjects.Add(go);

        var act = go.GetComponent<LDGameActor>();
        if(act != null)
        {
            act.vWorldPos = vGamePos;
        }

        return go;
    }

    public IEnumerator SpawnMobAtPlaceAndTime(GameObject spawnpoint, float fSpawnTime, 
       int iNumSpawned, string strPrefab)
    {
        yield return new WaitForSeconds(fSpawnTime);

        if(_gameState == EGameState.gameplay || _gameState == EGameState.wave_begin)
        {
            for (int numSpawned = 0; numSpawned < iNumSpawned; numSpawned++)
            {
                Vector3 vLoc = spawnpoint.transform.position;
                // Scatters each mob 2 units either side on x and up to 3 above on y of the spawn
                // point.
                vLoc.x += UnityEngine.Random.Range(-2f, 2f);
                vLoc.y += UnityEngine.Random.Range(0f, 3f);

                SpawnActorPrefab(vLoc, strPrefab, true);
            }
        }
    }

    public void SetHighScoreName(string strName)
    {
        strPlayerName = strName;
    }

    public string GetHighScoreName()
    {
        // Normalizes an empty name to null so callers can test one case.
        if(String.IsNullOrEmpty(strPlayerName))
            return null;

        return strPlayerName;
    }

    public int GetScore()
    {
        return iScore;
    }

    public void EndGameOverState()
    {
        SetGameState(EGameState.attract);
    }

    public void AddScore(int ScoreValueOnDeath)
    {
        int iNumSlaves = theTerrainManager.GetSlaveCount();

        if (iNumSlaves == 0)
            return;

        float fMult = (iNumSlaves-1) * 0.2f;

        iScore += ScoreValueOnDeath + (int)(fMult * ScoreValueOnDeath );
    }

    public bool SloppyCameraMode()
    {
        return bSloppyCam;
    }

    public void SetSloppyCamThisFrame()
    {
        bSloppyCam = true;
    }

    public void GiveHoney(float fAmount, bool bShouldPulse)
    {
        fHoneyTotal += fAmount;

        if (bShouldPulse)
        {
            uiMain.PulseHoneyText();

            //pulsing the object out of game logic might make it run off the screen?
            if (LeanTween.isTweening(theHoneyPot.gameObject))
            {
                LeanTween.cancel(theHoneyPot.gameObject);
            }
            theHoneyPot.transform.localScale = new Vector3(1.2f, 0.7f, 1f);
            // Both axes ease back to 1 over 0.2 seconds.
            LeanTween.scaleY(theHoneyPot.gameObject, 1, 0.2f).setEaseInOutBack();
            LeanTween.scaleX(theHoneyPot.gameObject, 1, 0.2f).setEaseInOutBack();
        }
    }
    
    public Vector2 GetHoneyPotGoal()
    {
        return theHoneyPot.vWorldPos;
    }

    public void AddNewBeeSlave()
    {
        theTerrainManager.AddExtraSlave(-1); //add new bee from roar
    } 

    public int GetHoneyDangerLevel()
    {
        if (fHoneyTotal < 200)
            return 0;
        if (fHoneyTotal < 400)
            return 1;
        if (fHoneyTotal < 600)
            return 2;
        if (fHoneyTotal < 1100)
            return 3;
        if (fHoneyTotal < 1600)
            return 4;
        if (fHoneyTotal < 2500)
            return 5;
        if (fHoneyTotal < 5000)
            return 6;

        return 6 + (int)(fHoneyTotal / 5000);
    }  

    public void SpawnRandomDrop(Vector2 vGamePos, int iMinTier = 0)
    {
        // Tier comes from where the drop is, and drops below iMinTier are skipped.
        int iTier = GetDangerTierFromLocation(vGamePos);

        if (iTier < iMinTier)
            return;

        string strPowerupName = String.Empty;
        // Range on ints excludes the upper bound, so this rolls 1 to 20.
        int iRandom = UnityEngine.Random.Range(1, 21);
        switch (iTier)
        {
            case 0:
                // Tier 0: rolls 1 to 5 (25%) give health, the rest small honey.
                if (iRandom < 6)
                {
                    strPowerupName = "powerup_health_10";
                }
                else 
                {
                    strPowerupName = "powerup_honey_20";
                }
                break;
            case 1:
                // Tier 1 by roll: 1-5 health, 6-9 large honey, 10-12 dualies, 13-16 triblaster,
                // 17-18 armor, 19-20 shovel.
                if (iRandom < 6)
                {
                    strPowerupName = "powerup_health_10";
                }
                else if (iRandom < 10)
                {
                    strPowerupName = "powerup_honey_200";
                }
                else if (iRandom < 13)
                {
                    strPowerupName = "powerup_dualies";
                }
                else if (iRandom < 17)
                {
                    strPowerupName = "powerup_triblaster";
                }
                else if (iRandom < 19)
                {
                    strPowerupName = "powerup_armor_25";
                }
                else if (iRandom <= 20)
                {
                    strPowerupName = "powerup_shovel";
                }
                    break;
            case  2:
                // Tier 2 by roll: 1-2 health, 3-5 slave, 6-9 chaingun, 10-13 rocket launcher, 14
                // armor, 15-20 slave.
                if (iRandom < 3)
                {
                    strPowerupName = "powerup_health_25";
                }
                else if (iRandom < 6)
                {
                    strPowerupName = "powerup_slave";
                }
                else if (iRandom < 10)
                {
                    strPowerupName = "powerup_chaingun";
                }
                else if (iRandom < 14)
                {
                    strPowerupName = "powerup_rocketlauncher";
                }
                else if (iRandom < 15)
                {
                    strPowerupName = "powerup_armor_50";
                }
                else if (iRandom <= 20)
                {
                    strPowerupName = "powerup_slave";
                }    
            break;
            default: break;
        }

        // Names are resource paths under Prefabs.
        strPowerupName = "Prefabs/" + strPowerupName;

       SpawnActorPrefab(vGamePos, strPowerupName, true) ;
    }

    public int GetDangerTierFromLocation(Vector2 vGamePos)
    {
        // Within 33 units of any world edge is tier 2; this test runs first, so the edge wins over
        // the center test.
        if (vGamePos.x < 33 || vGamePos.x > theTerrainManager.iWorldWidth - 33 ||
            vGamePos.y < 33 || vGamePos.y > theTerrainManager.iWorldHeight - 33)
        {
            return 2;
        }

        // The open box from 70 to 130 on both axes is tier 0.
        if (vGamePos.x > 70 && vGamePos.x < 130 && vGamePos.y > 70 && vGamePos.y < 130)
        {
            return 0; //center tier
        }

        return 1; //anywhere else
    }

    public void CheckSpawnNewWave()
    {
        // Sums the honey danger level and the player's location tier; e.g. 450 honey (level 2) in
        // tier 1 gives 3.
        int iGlobalSpawnTierApproximation = GetHoneyDangerLevel() + GetDangerTierFromLocation(thePlayer.vWorldPos);

        fTimeSinceLastRandomSpawn += Time.deltaTime;

        if (thePlayer.bIsRoaring)
        {
            // Roaring adds the frame time twice, so encounters come twice as fast while it lasts.
            fTimeSinceLastRandomSpawn += Time.deltaTime;
        }

        float fDelayBeforeNextWave = 10.0f;
        
        // Later checks override earlier ones: 15 seconds while fewer than 3 bees are capped, 8
        // above tier 2, 5 above tier 6, else 10.
        if(theTerrainManager.iNumBeesCappedThisGame < 3)
        {
            fDelayBeforeNextWave = 15.0f;
        }

        if (iGlobalSpawnTierApproximation > 2)
        {
            fDelayBeforeNextWave = 8.0f;
        }

        if (iGlobalSpawnTierApproximation > 6)
        {
            fDelayBeforeNextWave = 5.0f;
        }

        if(fTimeSinceLastRandomSpawn< fDelayBeforeNextWave)
            return;

        fTimeSinceLastRandomSpawn = 0;

        string strPrefab = string.Empty;
        int iSpawnNum = 0;
        // Rolls 1 to 20 for the enemy choice; Range(4, 7) below gives 4 to 6 flies.
        int iRandom = UnityEngine.Random.Range(1, 21);

        strPrefab = "enemy_fly";
        iSpawnNum = UnityEngine.Random.Range(4, 7);

        // Flies are the default; below tier 1, or on a roll of 1 to 5, nothing else is picked.
        if(iGlobalSpawnTierApproximation < 1 || iRandom < 6)
        {//nothing extra to spawn
        }
        else if(iGlobalSpawnTierApproximation < 3)
        {//honey tier 1 spawns        
            // Rolls 6 and 7 fall through every branch to the default flies.
            if(iRandom > 7)
            {
                strPrefab = "enemy_bee_ranged";
                iSpawnNum = 2;
            }
        }
        else if(iGlobalSpawnTierApproximation == 3 )
        {//honey tier 2 spawns        
             if(iRandom > 7)
             {   
                strPrefab = "enemy_bee_ranged";
                iSpawnNum = UnityEngine.Random.Range(3, 6);
             }
        }
        else if(iGlobalSpawnTierApproximation == 4)
        {//tier 3 spawns
            if(iRandom > 14)
            {
                strPrefab = "enemy_snek";
                iSpawnNum = 1;
            }
            else if (iRandom > 7)
            {
                strPrefab = "enemy_bee_ranged";
                iSpawnNum = UnityEngine.Random.Range(3, 7);
            }
        }
        else if(iGlobalSpawnTierApproximation == 5)
        {//tier 4 spawns
            if(iRandom > 14)
            {
                strPrefab = "enemy_snek";
                iSpawnNum = UnityEngine.Random.Range(2, 5);
            }            
            else if (iRandom > 7)
            {
                strPrefab = "enemy_bee_ranged";
                iSpawnNum = UnityEngine.Random.Range(4, 8);
            }
        }
        else //tier at least 6 spawns
        {
            if(iRandom > 18)
            {
                strPrefab = "enemy_badger";
                iSpawnNum = 1;
                // A badger resets the timer to -15, so the next encounter waits the current delay
                // plus 15 seconds.
                fTimeSinceLastRandomSpawn = -15; //this buys a little breathing room
            }else if(iRandom > 12)
            {
                strPrefab = "enemy_snek";
                iSpawnNum = UnityEngine.Random.Range(3, 7);
            }
            else if(iRandom > 6)
            {
                strPrefab = "enemy_bee_ranged";
                iSpawnNum = UnityEngine.Random.Range(4, 10);
            }
        }

        // The terrain manager picks the spot off screen near the player.
        theTerrainManager.PlaceRandomEncounterOffscreenNearPlayer("Prefabs/" + strPrefab, iSpawnNum);
    }
}
