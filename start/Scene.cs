// The scene, prefabs, resources and layers that Unity's editor data would hold, built with blank art and silent clips.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Scene
{
    /// <summary>
    /// User layers 8 to 12 hold the player, enemies, player shots, enemy shots and pickups, in the
    /// order Build names them.
    /// </summary>
    const int iPlayerLayer = 8, iEnemyLayer = 9, iPlayerShotLayer = 10, iEnemyShotLayer = 11, iPickupLayer = 12;

    /// <summary>
    /// Resets the engine, builds the prefabs and every scene object while their roots are inactive,
    /// wires the references, then activates the roots and returns the GameManager.
    /// </summary>
    public static GameManager Build()
    {
        Engine.Reset();
        string[] aLayerNames = { "Player", "Enemies", "PlayerShots", "EnemyShots", "Pickups" };
        // Every pair among layers 0 to 12, default layer 0 included, is first told to ignore
        // collisions, so only the pairs re-enabled below can collide.
        for (int i = 0; i < 13; i++)
        {
            if (i >= iPlayerLayer)
            {
                // i - 8 maps layer 8 to "Player" up to layer 12 to "Pickups"; layers below 8 get
                // no name here.
                Engine.SetLayerName(i, aLayerNames[i - iPlayerLayer]);
            }
            for (int j = 0; j < 13; j++)
            {
                Physics2D.IgnoreLayerCollision(i, j);
            }
        }
        // These are the only colliding pairs: the player with enemy shots and pickups, and enemies
        // with player shots, so no shot hits its own side.
        Physics2D.IgnoreLayerCollision(iPlayerLayer, iEnemyShotLayer, false);
        Physics2D.IgnoreLayerCollision(iPlayerLayer, iPickupLayer, false);
        Physics2D.IgnoreLayerCollision(iEnemyLayer, iPlayerShotLayer, false);
        // Registered under a path so it can be found by name; Prefab registers prefabs the same
        // way under "Prefabs/".
        Engine.AddResource("Sound/wave_begin", Clip("wave_begin"));
        // Prefabs come first because the player's weapon below fires the bullet prefab this
        // returns.
        LDProjectile prefab_bullet = BuildPrefabs();

        // Program looks the canvas up by this name; each panel inside stays inactive until its
        // TurnOn.
        GameObject goCanvas = Root("Canvas", typeof(RectTransform));
        UI_Main uiMain = Panel<UI_Main>(goCanvas, "UI_Main");
        uiMain.txt_score = Text(uiMain, "Score");
        uiMain.txt_health = Text(uiMain, "Health");
        uiMain.txt_honey = Text(uiMain, "Honey");
        uiMain.txt_slavecount = Text(uiMain, "Bees");
        uiMain.txt_armor = Text(uiMain, "Armor");
        uiMain.img_armor = UIChild(uiMain, "ArmorIcon").AddComponent<Image>();
        uiMain.txt_label_big = Text(uiMain, "Wave");
        uiMain.txt_label_small = Text(uiMain, "Message");
        // Texts given a third argument are fixed labels; the others start empty.
        UI_Attract uiAttract = Panel<UI_Attract>(goCanvas, "UI_Attract");
        Text(uiAttract, "Title", "HONEY BEAR");
        Text(uiAttract, "PressAnyKey", "PRESS ANY KEY");
        UI_GameOver uiGameOver = Panel<UI_GameOver>(goCanvas, "UI_GameOver");
        Text(uiGameOver, "GameOver", "GAME OVER");
        uiGameOver.txtScore = Text(uiGameOver, "FinalScore");
        UI_EnterName uiEnterName = Panel<UI_EnterName>(goCanvas, "UI_EnterName");
        Text(uiEnterName, "EnterName", "ENTER YOUR NAME");
        uiEnterName.txtName = Text(uiEnterName, "Name");
        UI_Leaderboards uiLeaderboards = Panel<UI_Leaderboards>(goCanvas, "UI_Leaderboards");
        Text(uiLeaderboards, "Leaderboard", "HIGH SCORES");
        uiLeaderboards.txtEntries = Text(uiLeaderboards, "Entries");

        GameObject goCamera = Root("Main Camera");
        goCamera.AddComponent<Camera>();
        LDCameraManager cameraManager = goCamera.AddComponent<LDCameraManager>();
        cameraManager.pxPerTile = 48;
        cameraManager.StartWorldPos = new Vector2(100, 100);

        GameObject goTerrain = Root("Terrain");
        LDTerrainManager terrain = goTerrain.AddComponent<LDTerrainManager>();
        terrain.iWorldWidth = 200;
        terrain.iWorldHeight = 200;
        terrain.clip_wallBreak = Clip("wall_break");
        goTerrain.AddComponent<MeshFilter>();
        goTerrain.AddComponent<MeshRenderer>().material = new Material { mainTexture = new Texture2D(48, 192) };

        GameObject goHoneyPot = Root("HoneyPot");
        Sprite(goHoneyPot);
        // The honey pot is a bare actor with a sprite and no collider.
        LDGameActor honeyPot = goHoneyPot.AddComponent<LDGameActor>();

        GameObject goPlayer = Root("Player");
        // On the player layer, the player only meets enemy shots and pickups.
        goPlayer.layer = iPlayerLayer;
        Sprite(goPlayer);
        LDPlayerGameActor player = goPlayer.AddComponent<LDPlayerGameActor>();
        player.MaxHealth = 100;
        player.InvincibilitySecondsOnHit = 0.5f;
        LDPlayerMovementComponent playerMovement = goPlayer.AddComponent<LDPlayerMovementComponent>();
        playerMovement.clip_pickupGet = Clip("pickup_get");
        playerMovement.clip_roar = Clip("roar");
        goPlayer.AddComponent<LDCombatComponent>().myGameActor = player;
        Animator(goPlayer, "idle", "roar", "dead");
        // A solid 0.4 circle, unlike the trigger circles on shots and pickups, kept as the
        // player's terrain collider.
        player.terrainCollider2D = Circle(goPlayer, 0.4f);
        // One shot per burst, 0.2 s between bursts, one projectile, no spread and MaxAmmo 0, which
        // TM_Weapon treats as endless.
        player.myRangedWeapon = Weapon(Child(goPlayer, "Weapon"), prefab_bullet, 1, 0, 0.2f, 1, 0, 0);
        player.myShadowSprite = Sprite(Child(goPlayer, "Shadow"));
        player.myAmmoSprite = Sprite(Child(goPlayer, "AmmoBar"));
        // Terrain and camera both get the same player actor.
        terrain.PlayerActor = player;
        cameraManager.focusActor = player;

        GameObject goGame = Root("GameManager");
        GameManager game = goGame.AddComponent<GameManager>();
        game.theCamera = cameraManager;
        game.theTerrainManager = terrain;
        game.thePlayer = player;
        game.theHoneyPot = honeyPot;
        game.uiMain = uiMain;
        game.uiAttract = uiAttract;
        game.uiGameOver = uiGameOver;
        game.uiEnterName = uiEnterName;
        game.uiLeaderboards = uiLeaderboards;

        // Woken in this order, so GameManager starts after everything it drives.
        foreach (GameObject go in new[] { goCanvas, goCamera, goTerrain, goHoneyPot, goPlayer, goGame })
        {
            go.SetActive(true);
        }
        return game;
    }

    static LDProjectile BuildPrefabs()
    {
        // A bare actor with a sprite and 1 health on the default layer.
        Actor<LDGameActor>("prefab_empty_machine", 0, 1);
        // The bee prefab sits on layer 0, so its solid 0.5 circle collides with nothing.
        LDBeeSlaveActor bee = Actor<LDBeeSlaveActor>("prefab_bee_slave", 0, 1);
        bee.HoneyPerSecondIdle = 5;
        bee.HoneyPerClick = 10;
        bee.MaxLifetime = 40;
        Animator(bee.gameObject, "idle", "panic");
        Circle(bee.gameObject, 0.5f);
        bee.myAmmoSprite = Sprite(Child(bee.gameObject, "LifeBar"));

        // The honey jar pairs LDFlyingHoneyJar with the arc motion component that can compute a
        // curved flight path.
        GameObject goJar = Prefab("projectile_honey_jar", 0);
        Sprite(goJar);
        goJar.AddComponent<LDFlyingHoneyJar>();
        goJar.AddComponent<TM_SproggiwoodCoinMotionComponent>();

        foreach (string strGibs in new[] { "sparkle", "rocks", "big_rocks" })
        {
            // Creates gibs_sparkle, gibs_rocks and gibs_big_rocks as one-health actors.
            Actor<LDGibs>("gibs_" + strGibs, 0, 1);
        }

        // Each pickup sets a single field; every other pickup field keeps its default.
        Pickup("powerup_slave").AddNewBeeSlave = true;
        Pickup("powerup_shovel").IncreaseBreakWallNumber = true;
        Pickup("powerup_health_10").fHealthValue = 10;
        Pickup("powerup_health_25").fHealthValue = 25;
        Pickup("powerup_honey_20").fHoneyValue = 20;
        Pickup("powerup_honey_200").fHoneyValue = 200;
        Pickup("powerup_armor_25").fArmorValue = 25;
        Pickup("powerup_armor_50").fArmorValue = 50;

        // Player-shot layer, 10 damage, speed 20; the starting weapon and three pickup weapons
        // share it.
        LDProjectile prefab_bullet = Shot("projectile_bullet", iPlayerShotLayer, 10, 20);
        // Two shots 0.08 s apart per burst and 60 ammo, one round per shot, so 30 bursts empty it.
        Pickup("powerup_dualies").prefab_weaponToAward = WeaponPrefab("weapon_dualies", prefab_bullet, 2, 0.08f, 0.2f, 1, 0, 60);
        // Three projectiles fanned over 30 degrees, at -15, 0 and 15, with 40 ammo counted per
        // shot.
        Pickup("powerup_triblaster").prefab_weaponToAward = WeaponPrefab("weapon_triblaster", prefab_bullet, 1, 0, 0.3f, 3, 30, 40);
        // One shot every 0.05 s at best, so its 200 rounds last at least 10 s of steady fire.
        Pickup("powerup_chaingun").prefab_weaponToAward = WeaponPrefab("weapon_chaingun", prefab_bullet, 1, 0, 0.05f, 1, 0, 200);
        // 50 damage and speed 12; a radius of 2 is set for grenade damage.
        LDProjectile prefab_rocket = Shot("projectile_rocket", iPlayerShotLayer, 50, 12);
        prefab_rocket.RadiusForGrenadeDamageOnDeath = 2;
        GameObject goExplosion = Prefab("particle_explosion", 0);
        Sprite(goExplosion);
        LDParticle explosion = goExplosion.AddComponent<LDParticle>();
        explosion.LifeTime = 0.5f;
        explosion.ScreenShakeOnStart = 0.3f;
        explosion.clip_PlayOnStart = Clip("explosion");
        // Prefab_Impact is what TM_Projectile's DoImpact instantiates at the hit position.
        prefab_rocket.Prefab_Impact = goExplosion;
        // One rocket per burst, bursts 0.8 s apart, 10 ammo.
        Pickup("powerup_rocketlauncher").prefab_weaponToAward = WeaponPrefab("weapon_rocketlauncher", prefab_rocket, 1, 0, 0.8f, 1, 0, 10);

        // Biter arguments are health, speed, score, hover, bite damage and delay between bites;
        // the fly hovers between 0.3 and 0.6.
        Biter("enemy_fly", 20, 3, 10, 0.3f, 10, 1);
        Biter("enemy_snek", 60, 2.5f, 25, 0, 15, 1);
        Biter("enemy_badger", 250, 2, 100, 0, 30, 1.5f);
        // Ranged bee: 20 health, speed 3, 15 points and hover 0.3, plus its shooting ranges and
        // phase times.
        LDEnemy_RangedBee rangedBee = Enemy<LDEnemy_RangedBee>("enemy_bee_ranged", 20, 3, 15, 0.3f);
        rangedBee.CloseRangeToEnterShootState = 6;
        rangedBee.FarRangeToStartChasingAgain = 10;
        rangedBee.MaxTimeToStayInShootState = 4;
        rangedBee.MinTimeToChaseBetweenShootPhases = 2;
        // Stinger on the enemy-shot layer with 5 damage and speed 8, fired in bursts of three 0.2
        // s apart, 1.5 s between bursts, with endless ammo.
        rangedBee.myRangedWeapon = Weapon(Child(rangedBee.gameObject, "Weapon"), Shot("projectile_stinger", iEnemyShotLayer, 5, 8), 3, 0.2f, 1.5f, 1, 0, 0);
        return prefab_bullet;
    }

    /// <summary>
    /// Roots start inactive; Build activates them together at the end, in a set order.
    /// </summary>
    static GameObject Root(string strName, params System.Type[] aTypes)
    {
        GameObject go = new GameObject(strName, aTypes);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Registered under "Prefabs/" plus its name; callers pass layer 0 for prefabs that should
    /// collide with nothing.
    /// </summary>
    static GameObject Prefab(string strName, int iLayer)
    {
        GameObject go = new GameObject(strName);
        Engine.MakePrefab(go);
        Engine.AddResource("Prefabs/" + strName, go);
        go.layer = iLayer;
        return go;
    }

    static GameObject Child(GameObject goParent, string strName)
    {
        GameObject go = new GameObject(strName);
        go.transform.SetParent(goParent.transform);
        return go;
    }

    static GameObject UIChild(Component parent, string strName)
    {
        GameObject go = new GameObject(strName, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Deactivated at once, so a panel stays hidden when the canvas wakes, until its own TurnOn
    /// activates it.
    /// </summary>
    static T Panel<T>(GameObject goCanvas, string strName) where T : TM_UI_Base
    {
        GameObject go = UIChild(goCanvas.transform, strName);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A text object under the panel, starting with strText, which defaults to empty.
    /// </summary>
    static TextMeshProUGUI Text(Component panel, string strName, string strText = "")
    {
        TextMeshProUGUI txt = UIChild(panel, strName).AddComponent<TextMeshProUGUI>();
        txt.text = strText;
        return txt;
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite { name = go.name };
        return sr;
    }

    static AudioClip Clip(string strName)
    {
        return new AudioClip(strName, 0.5f);
    }

    static CircleCollider2D Circle(GameObject go, float fRadius)
    {
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = fRadius;
        return collider;
    }

    /// <summary>
    /// Each named animation gets four blank frames of 0.15 s, so one pass takes 0.6 s; frames are
    /// named like Player_idle0.
    /// </summary>
    static void Animator(GameObject go, params string[] aNames)
    {
        TM_SpriteAnimator animator = go.AddComponent<TM_SpriteAnimator>();
        foreach (string strName in aNames)
        {
            List<TM_AnimFrame> listFrames = new List<TM_AnimFrame>();
            for (int i = 0; i < 4; i++)
            {
                listFrames.Add(new TM_AnimFrame { sprite = new Sprite { name = go.name + "_" + strName + i }, frametime = 0.15f });
            }
            animator.Animations.Add(new TM_SpriteAnimation { name = strName, frames = listFrames });
        }
    }

    /// <summary>
    /// Makes a prefab on the given layer with a sprite and an actor of type T at the given
    /// MaxHealth.
    /// </summary>
    static T Actor<T>(string strName, int iLayer, float fHealth) where T : LDGameActor
    {
        GameObject go = Prefab(strName, iLayer);
        Sprite(go);
        T actor = go.AddComponent<T>();
        actor.MaxHealth = fHealth;
        return actor;
    }

    static LDPickup Pickup(string strName)
    {
        GameObject go = Prefab(strName, iPickupLayer);
        Sprite(go);
        // A 0.5 trigger on the pickup layer, so pickups overlap the player rather than blocking
        // it.
        Circle(go, 0.5f).isTrigger = true;
        // Before the LDGameActor, so the actor's LateUpdate places it last.
        LDPickup pickup = go.AddComponent<LDPickup>();
        go.AddComponent<LDGameActor>().myShadowSprite = Sprite(Child(go, "Shadow"));
        return pickup;
    }

    /// <summary>
    /// Every shot gets a 0.2 trigger circle, so contact reaches TM_Projectile through
    /// OnTriggerEnter2D, plus damage force 10 and a launch clip named after it.
    /// </summary>
    static LDProjectile Shot(string strName, int iLayer, float fDamage, float fSpeed)
    {
        GameObject go = Prefab(strName, iLayer);
        Sprite(go);
        Circle(go, 0.2f).isTrigger = true;
        LDProjectile shot = go.AddComponent<LDProjectile>();
        shot.fDamage = fDamage;
        shot.fSpeed = fSpeed;
        shot.fDamageForce = 10;
        shot.clip_launchClip = Clip(strName);
        return shot;
    }

    /// <summary>
    /// Adds a sprite and a TM_Weapon to go and copies each argument into the matching field; the
    /// projectile prefab is the shot's game object.
    /// </summary>
    static TM_Weapon Weapon(GameObject go, LDProjectile prefab_shot, int iShotsPerBurst, float fBetweenShots, float fBetweenBursts, int iPerShot, float fSpread, int iMaxAmmo)
    {
        Sprite(go);
        TM_Weapon weapon = go.AddComponent<TM_Weapon>();
        weapon.Prefab_Projectile = prefab_shot.gameObject;
        weapon.ShotsPerBurst = iShotsPerBurst;
        weapon.TimeBetweenShots = fBetweenShots;
        weapon.TimeBetweenBursts = fBetweenBursts;
        weapon.ProjectilesPerShot = iPerShot;
        weapon.SpreadDegrees = fSpread;
        weapon.MaxAmmo = iMaxAmmo;
        return weapon;
    }

    /// <summary>
    /// Same as Weapon, on a registered layer-0 prefab for pickups to award.
    /// </summary>
    static GameObject WeaponPrefab(string strName, LDProjectile prefab_shot, int iShotsPerBurst, float fBetweenShots, float fBetweenBursts, int iPerShot, float fSpread, int iMaxAmmo)
    {
        return Weapon(Prefab(strName, 0), prefab_shot, iShotsPerBurst, fBetweenShots, fBetweenBursts, iPerShot, fSpread, iMaxAmmo).gameObject;
    }

    /// <summary>
    /// Builds an enemy prefab on the enemy layer with score, a hover range from fHover to twice
    /// fHover over a 1 s period, hurt and die clips named after it, its own gibs prefab, a terrain
    /// collider, shadow, AI movement, combat and idle and die animations.
    /// </summary>
    static T Enemy<T>(string strName, float fHealth, float fSpeed, int iScore, float fHover) where T : LDGameActor
    {
        T enemy = Actor<T>(strName, iEnemyLayer, fHealth);
        GameObject go = enemy.gameObject;
        enemy.iScoreValue = iScore;
        enemy.vHoverMinMax = new Vector2(fHover, fHover * 2);
        enemy.HoverPeriod = 1;
        enemy.clip_onDamage = Clip(strName + "_hurt");
        enemy.clip_onDeath = Clip(strName + "_die");
        Actor<LDGibs>("gibs_" + strName, 0, 1);
        // The gibs path refers to the prefab made just above by the same name.
        enemy.listGibsOnDeath = new List<string> { "Prefabs/gibs_" + strName + ",6" };
        enemy.terrainCollider2D = Circle(go, 0.4f);
        enemy.myShadowSprite = Sprite(Child(go, "Shadow"));
        go.AddComponent<LDAIMovementComponent>().MoveSpeedTilesPerSecond = fSpeed;
        go.AddComponent<LDCombatComponent>().myGameActor = enemy;
        Animator(go, "idle", "die");
        // The avoidance cone, on the default layer that collides with nothing.
        Child(go, "AvoidanceCone").AddComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(-0.5f, 1.5f), new Vector2(0.5f, 1.5f) };
        return enemy;
    }

    /// <summary>
    /// A biting enemy: Enemy plus the bite damage and delay between bites.
    /// </summary>
    static void Biter(string strName, float fHealth, float fSpeed, int iScore, float fHover, float fBite, float fBiteDelay)
    {
        LDEnemy_Fly biter = Enemy<LDEnemy_Fly>(strName, fHealth, fSpeed, iScore, fHover);
        biter.BiteDamage = fBite;
        biter.DelayBetweenBites = fBiteDelay;
    }
}
