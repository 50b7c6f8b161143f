using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void AKeyAfterTheShortDelayStartsTheGame()
    {
        Step(10, "e");
        Assert.Equal(EGameState.attract, game.GameState);

        StartGame();
        Assert.Equal(EGameState.gameplay, game.GameState);
        Assert.False(game.uiAttract.gameObject.activeInHierarchy);
        Assert.StartsWith("SCORING BLOCKED", Text("Score"));
        Assert.Equal("BEES FARMED: 0/8", Text("Bees"));
    }
}

public class WorldGenerationTests : GameTest
{
    [Fact]
    public void WorldHasBorderMoatCrossingsFreeStartAndStartingObjects()
    {
        Assert.True(Terrain.IsSolid(new Vector2(5, 100)) && Terrain.IsSolid(new Vector2(100, 190)));
        foreach (Vector2 v in new[] { new Vector2(72, 90), new Vector2(131, 110), new Vector2(90, 72), new Vector2(110, 131) })
            Assert.False(Terrain.CanBeWalkedOn(v) || Terrain.IsSolid(v));
        foreach (Vector2 v in new[] { new Vector2(72, 100), new Vector2(131, 100), new Vector2(100, 72), new Vector2(100, 131) })
            Assert.True(Terrain.CanBeWalkedOn(v));
        for (int x = 91; x <= 109; x++)
        {
            for (int y = 96; y <= 114; y++)
                Assert.True(new Vector2(x - 100, y - 105).magnitude >= 9.5f || Terrain.CanBeWalkedOn(new Vector2(x, y)));
        }

        Assert.Equal(8, Spawned("prefab_empty_machine").Count);
        Assert.Contains(Spawned("powerup_slave"), go => go.GetComponent<LDGameActor>().vWorldPos == new Vector3(102, 100, 0));
        Assert.Contains(Spawned("powerup_dualies"), go => go.GetComponent<LDGameActor>().vWorldPos == new Vector3(127, 127, 0));

        int iMeshWide = Screen.width / game.theCamera.pxPerTile + 4;
        int iMeshHigh = Screen.height / game.theCamera.pxPerTile + 4;
        Vector2 vBottomLeft = game.theCamera.GetWorldPosition() - new Vector2(iMeshWide / 2, iMeshHigh / 2);
        Vector2[] aUV = Terrain.GetComponent<MeshFilter>().mesh.uv;
        for (int i = 0; i < iMeshWide * iMeshHigh; i++)
        {
            int iTile = Map.GetTile((int)vBottomLeft.x + i % iMeshWide, (int)vBottomLeft.y + i / iMeshWide);
            Assert.Equal(new Vector2(iTile % 2 * 0.5f, iTile / 2 * 0.125f), aUV[i * 4]);
        }
    }
}

public class MovementTests : GameTest
{
    [Fact]
    public void PlayerWalksOnGrassAndStopsAtWallsAndWater()
    {
        StartGame();
        ClearAround(new Vector2(98, 97), 3);
        for (int i = 94; i <= 101; i++)
        {
            Map.SetTile(i, 95, ETerrainType.wall);
            Map.SetTile(96, i, ETerrainType.water);
        }

        Step(20, "s");
        Assert.InRange(Player.vWorldPos.y, 98f, 99f);

        Step(60, "s");
        Step(60, "a");
        Assert.InRange(Player.vWorldPos.y, 96.4f, 96.6f);
        Assert.InRange(Player.vWorldPos.x, 97.4f, 97.6f);
    }
}

public class BeeTests : GameTest
{
    [Fact]
    public void BeePowerUpFillsASlotWhoseHoneyJarsFlyToThePot()
    {
        StartGame();
        Step(30, "d");
        Assert.Equal(1, Terrain.GetSlaveCount());
        Assert.Equal("BEES FARMED: 1/8", Text("Bees"));
        LDBeeSlaveActor bee = Spawned("prefab_bee_slave").Single().GetComponent<LDBeeSlaveActor>();
        Assert.Equal(0, bee.iMyMachineSlot);
        Assert.Equal(new Vector3(95, 102, 0), bee.vWorldPos);

        Step(90);
        Assert.NotNull(GameObject.Find("projectile_honey_jar(Clone)"));
        Step(90);
        Assert.NotEqual("HONEY: 0", Text("Honey"));
        Assert.True(game.GetHoneyDangerLevel() == 0 && int.Parse(Text("Honey").Substring(7)) >= 5);
    }

    [Fact]
    public void ExpiredBeeLeavesItsSlotToAnEmptyMachine()
    {
        StartGame();
        Terrain.AddExtraSlave();
        Step(1);
        Spawned("prefab_bee_slave").Single().GetComponent<LDBeeSlaveActor>().fTotalLifeTimeRemaining = 0.1f;
        Step(10);

        Assert.Equal(0, Terrain.GetSlaveCount());
        Assert.Empty(Spawned("prefab_bee_slave"));
        Assert.Equal(9, Spawned("prefab_empty_machine").Count);
        Assert.Equal(new Vector3(95, 102, 0), Spawned("prefab_empty_machine").Last().GetComponent<LDGameActor>().vWorldPos);
    }
}

public class RoarTests : GameTest
{
    [Fact]
    public void RoarScoresByDangerClicksBeesInRangeAndEndsWithItsAnimation()
    {
        StartGame();
        Terrain.AddExtraSlave();
        game.GiveHoney(250, false);
        Step(1);
        SpriteRenderer playerSprite = Player.GetComponent<SpriteRenderer>();
        SpriteRenderer beeSprite = Spawned("prefab_bee_slave").Single().GetComponent<SpriteRenderer>();

        Step(1, "r");
        Assert.Equal(20, game.GetScore());
        Assert.True(Player.bIsRoaring);
        Assert.Contains("roar", playerSprite.sprite.name);
        Assert.Contains("panic", beeSprite.sprite.name);
        Assert.NotNull(GameObject.Find("projectile_honey_jar(Clone)"));

        Step(60);
        Assert.False(Player.bIsRoaring);
        Assert.Contains("idle", playerSprite.sprite.name);
    }
}

public class FiringTests : GameTest
{
    [Fact]
    public void ShotsFollowTheAimKillAFlyForScoreAndCrackWalls()
    {
        StartGame();
        ClearAround(new Vector2(100, 95), 4);
        Map.SetTile(100, 93, ETerrainType.wall);
        for (int i = 0; i < 4; i++)
            Player.IncreaseBreakWallNumber();

        Step(3, "down", "space");
        LDProjectile shot = GameObject.Find("projectile_bullet(Clone)").GetComponent<LDProjectile>();
        Assert.True(shot.vDirection == Vector3.down);
        Step(60, "down", "space");
        Assert.Equal(ETerrainType.grass, Map.GetTerrainForTile(100, 93));
        Assert.NotNull(GameObject.Find("gibs_rocks(Clone)"));

        Terrain.AddExtraSlave();
        Terrain.AddExtraSlave();
        LDGameActor fly = Spawn<LDEnemy_Fly>("enemy_fly", new Vector2(100, 92));
        Step(90, "down", "space");
        Assert.True(fly.IsDead());
        Assert.Equal(12, game.GetScore());
        Assert.NotNull(GameObject.Find("gibs_enemy_fly(Clone)"));
    }
}

public class PickupTests : GameTest
{
    void Pick(string strPrefab)
    {
        Spawn<LDGameActor>(strPrefab, Player.vWorldPos);
        Step(2);
    }

    [Fact]
    public void PickupsHealArmourGiveHoneyWeaponsShovelAndBees()
    {
        StartGame();
        Player.TakeDamage(30, Player.GetComponent<LDCombatComponent>());
        Pick("powerup_health_25");
        Assert.Equal(95, Player.GetHealthForUI());
        Pick("powerup_health_25");
        Assert.Equal(100, Player.GetHealthForUI());

        Pick("powerup_armor_25");
        Assert.Equal(25, Player.GetArmorForUI());

        Pick("powerup_honey_20");
        Step(120);
        Assert.Equal("HONEY: 20", Text("Honey"));

        TM_Weapon original = Player.myRangedWeapon;
        Pick("powerup_rocketlauncher");
        Assert.Equal("weapon_rocketlauncher(Clone)", Player.myRangedWeapon.name);
        Assert.False(original.gameObject.activeSelf);
        Step(600, "space");
        Assert.Same(original, Player.myRangedWeapon);
        Assert.True(original.gameObject.activeSelf);

        Pick("powerup_shovel");
        Assert.Equal(1, Player.GetBreakWallNumber());
        Pick("powerup_slave");
        Assert.Equal(1, Terrain.GetSlaveCount());
    }
}

public class EnemyTests : GameTest
{
    [Fact]
    public void FlyChasesAndBites()
    {
        StartGame();
        ClearAround(new Vector2(100, 96), 4);
        LDGameActor fly = Spawn<LDEnemy_Fly>("enemy_fly", new Vector2(100, 95));
        Step(30);
        Assert.True(fly.vWorldPos.y > 95.5f);
        Step(120);
        Assert.True(Player.GetHealthForUI() < 100);
    }

    [Fact]
    public void RangedBeeStopsToShootHurtsThePlayerAndChasesAgain()
    {
        StartGame();
        ClearAround(new Vector2(100, 95), 5);
        LDEnemy_RangedBee bee = Spawn<LDEnemy_RangedBee>("enemy_bee_ranged", new Vector2(100, 92));
        Step(150);
        Assert.Equal(EEnemyBeehavior.stand_and_fire, bee.beehaviorState);
        Step(120);
        Assert.True(Player.GetHealthForUI() < 100);
        game.SetGameState(EGameState.pause_menu);
        Step(180);
        Assert.Equal(EEnemyBeehavior.stand_and_fire, bee.beehaviorState);
        game.SetGameState(EGameState.gameplay);
        Step(180);
        Assert.Equal(EEnemyBeehavior.move_to_goal, bee.beehaviorState);
    }

    [Fact]
    public void FirstRandomEncounterComesAfterFifteenSecondsOffScreenNearThePlayer()
    {
        StartGame();
        Step(14 * 60);
        Assert.DoesNotContain(Spawned(), go => go.name.StartsWith("enemy_"));
        Step(60);
        var listEnemies = Spawned().Where(go => go.name.StartsWith("enemy_fly")).ToList();
        Assert.InRange(listEnemies.Count, 4, 6);
        Assert.All(listEnemies, go => Assert.InRange((go.GetComponent<LDGameActor>().vWorldPos - Player.vWorldPos).magnitude, 10f, 20f));
    }
}

public class DamageTests : GameTest
{
    [Fact]
    public void ArmourSoaksHalfHitsGiveInvincibilityAndDeathEndsTheGame()
    {
        StartGame();
        LDCombatComponent self = Player.GetComponent<LDCombatComponent>();
        Player.GiveArmor(20);
        Player.TakeDamage(30, self);
        Assert.Equal(80, Player.GetHealthForUI());
        Assert.Equal(0, Player.GetArmorForUI());

        Player.TakeDamage(10, self);
        Assert.Equal(80, Player.GetHealthForUI());

        Step(40);
        Player.TakeDamage(100, self);
        Step(1);
        Assert.True(Player.IsDead());
        Assert.Equal(EGameState.game_over, game.GameState);
        Assert.True(game.uiGameOver.gameObject.activeInHierarchy);
        Assert.Equal("0", Text("FinalScore"));
    }
}

public class GameOverTests : GameTest
{
    void DieWithScore(int iScore)
    {
        StartGame();
        Terrain.AddExtraSlave();
        game.AddScore(iScore);
        Player.TakeDamage(1000, Player.GetComponent<LDCombatComponent>());
        Step(241);
        Step(1, "e");
    }

    [Fact]
    public void NameEntryLeadsToTheLeaderboardThenTheTitleAndTheNameIsRemembered()
    {
        DieWithScore(50);
        Assert.Equal(EGameState.enter_name, game.GameState);
        Step(1, "enter");
        Assert.Equal(EGameState.enter_name, game.GameState);
        Type("BEAR");
        Assert.Equal("BEAR", Text("Name"));
        Step(1, "enter");
        Assert.Equal(EGameState.leaderboards, game.GameState);
        Assert.Equal("1. BEAR 50\n", Text("Entries"));

        Step(70);
        Step(1, "e");
        Assert.Equal(EGameState.attract, game.GameState);
        Assert.True(game.uiAttract.gameObject.activeInHierarchy);

        DieWithScore(80);
        Assert.Equal(EGameState.leaderboards, game.GameState);
        Assert.Equal("1. BEAR 80\n2. BEAR 50\n", Text("Entries"));
    }
}

public class ProgramTests : GameTest
{
    [Fact]
    public void InputLinesDriveTheGameAndChangedTextsArePrinted()
    {
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader("- 30\ntype e\nd 20\n- 2\n"));
        int iExit = Program.Main();
        Console.SetOut(oldOut);

        Assert.Equal(0, iExit);
        string[] aLines = output.ToString().Split('\n');
        Assert.Single(aLines, "Title: HONEY BEAR");
        Assert.Contains("Score: SCORING BLOCKED / 0", aLines);
        int iNoBees = Array.IndexOf(aLines, "Bees: BEES FARMED: 0/8");
        Assert.True(iNoBees >= 0 && Array.IndexOf(aLines, "Bees: BEES FARMED: 1/8") > iNoBees);
    }
}
