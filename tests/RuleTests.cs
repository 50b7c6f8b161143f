/*
 * Checks map, terrain, scoring, camera and HUD rules against one shared game fixture. Tiles are
 * addressed by index x + y * 200 on a 200 by 200 grid. Most tests write tiles through Map, act
 * through Terrain or the game, and read back terrain types, scores or texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapGridTests : GameTest
{
    [Fact]
    public void TextureIndexesMapToTerrainRowByRow()
    {
        Assert.Equal(ETerrainType.grass, Map.GetTerrainFromTexture(1));
        Assert.Equal(ETerrainType.wall_bottom, Map.GetTerrainFromTexture(3));
        Assert.Equal(ETerrainType.wall, Map.GetTerrainFromTexture(4));
        Assert.Equal(ETerrainType.cracked_wall_bottom, Map.GetTerrainFromTexture(7));
        Assert.Equal(ETerrainType.cracked_wall, Map.GetTerrainFromTexture(9));
        Assert.Equal(ETerrainType.water, Map.GetTerrainFromTexture(11));
        Assert.Equal(ETerrainType.water_top, Map.GetTerrainFromTexture(13));
        Assert.Equal(ETerrainType.empty_space, Map.GetTerrainFromTexture(14));
    }

    [Fact]
    public void WallsGetBottomsAndWaterGetsATopFromTheirNeighbours()
    {
        // The lower wall and the upper water are read back only after HandleDirtyState runs. This
        // shows the higher y is the tile above.
        ClearAround(new Vector2(90, 95), 3);
        Map.SetTile(90, 95, ETerrainType.wall);
        Map.SetTile(90, 96, ETerrainType.wall);
        Map.SetTile(92, 95, ETerrainType.water);
        Map.SetTile(92, 96, ETerrainType.water);
        Map.HandleDirtyState();

        // The wall at (90,95) has another wall directly above it, so it becomes a bottom. The wall
        // at (90,96) has nothing above it and stays a plain wall.
        Assert.Equal(ETerrainType.wall_bottom, Map.GetTerrainForTile(90, 95));
        Assert.Equal(ETerrainType.wall, Map.GetTerrainForTile(90, 96));
        Assert.Equal(ETerrainType.water_top, Map.GetTerrainForTile(92, 96));
        Assert.Equal(ETerrainType.water, Map.GetTerrainForTile(92, 95));
    }

    [Fact]
    public void TilesOutOfRangeAreNeitherReadNorWritten()
    {
        // Valid indexes run from 0 to 39999. Both -5 and 40000 fall outside, so they read -1, and
        // the write at 40000 returns false.
        Assert.Equal(-1, Map.GetTile(-5));
        Assert.Equal(-1, Map.GetTile(200 * 200));
        Assert.False(Map.SetTile(200 * 200, ETerrainType.wall));
        // 403 splits into x = 403 % 200 = 3 and y = 403 / 200 = 2.
        Assert.Equal(new Vector2(3, 2), Map.GetVectorForTile(3 + 2 * 200));

        ClearAround(new Vector2(3, 100), 3);
        Map.SetTile(199, 100, ETerrainType.grass);
        // Index 20000 is (0,100). With radius 1 the water reaches (1,101), but (199,100) at the
        // far end of that row keeps its grass. So the area does not wrap across the map edge.
        Map.ChangeAreaToTerrain(100 * 200, 1, ETerrainType.water);
        Assert.Equal(ETerrainType.water, Map.GetTerrainForTile(1, 101));
        Assert.Equal(ETerrainType.grass, Map.GetTerrainForTile(199, 100));
    }
}

public class TerrainManagerTests : GameTest
{
    [Fact]
    public void CrackWallTakesWallsThroughCrackedToGrassWithRocks()
    {
        ClearAround(new Vector2(90, 95), 2);
        Map.SetTile(90, 95, ETerrainType.wall);
        Map.SetTile(91, 95, ETerrainType.wall_bottom);
        // 90 + 95 * 200 = 19090, and iWall + 1 is the bottom tile at (91,95).
        int iWall = 90 + 95 * 200;

        // The first crack turns each wall type into its cracked form and leaves a rocks gib in the
        // scene. The second crack turns the cracked tile into grass.
        Terrain.CrackWall(iWall, false);
        Terrain.CrackWall(iWall + 1, false);
        Assert.Equal(ETerrainType.cracked_wall, Map.GetTerrainForTile(iWall));
        Assert.Equal(ETerrainType.cracked_wall_bottom, Map.GetTerrainForTile(iWall + 1));
        Assert.NotNull(GameObject.Find("gibs_rocks(Clone)"));

        Terrain.CrackWall(iWall, false);
        Terrain.CrackWall(iWall + 1, false);
        Assert.Equal(ETerrainType.grass, Map.GetTerrainForTile(iWall));
        Assert.Equal(ETerrainType.grass, Map.GetTerrainForTile(iWall + 1));
    }

    [Fact]
    public void BorderAndHoneyPotSurroundingsCannotBeCracked()
    {
        Map.SetTile(100, 108, ETerrainType.wall);
        // Both calls leave a wall in place: one on the tile (10,100) and one on the wall set at
        // (100,108).
        Terrain.CrackWall(10 + 100 * 200, true);
        Terrain.CrackWall(100 + 108 * 200, true);

        Assert.Equal(ETerrainType.wall, Map.GetTerrainForTile(10, 100));
        Assert.Equal(ETerrainType.wall, Map.GetTerrainForTile(100, 108));
    }

    [Fact]
    public void CircleTouchesEveryTileWithinItsRadius()
    {
        // A radius of 0.4 around the tile centre (50.5,50.5) stays inside tile (50,50). A radius
        // of 0.6 crosses every side and reaches the 3 by 3 block from (49,49) to (51,51), which
        // gives 9 tiles, including 49 + 49 * 200 = 9849.
        Assert.Equal(new[] { 50 + 50 * 200 }, Terrain.GetAllTilesTouchedBy(new Vector2(50.5f, 50.5f), 0.4f));
        Assert.Equal(9, Terrain.GetAllTilesTouchedBy(new Vector2(50.5f, 50.5f), 0.6f).Count);
        Assert.Contains(49 + 49 * 200, Terrain.GetAllTilesTouchedBy(new Vector2(50.5f, 50.5f), 0.6f));
    }

    [Fact]
    public void OnlyGrassIsWalkableAndOnlyWallsAreSolid()
    {
        Map.SetTile(90, 95, ETerrainType.grass);
        Map.SetTile(91, 95, ETerrainType.water);
        Map.SetTile(92, 95, ETerrainType.cracked_wall);
        int iGrass = 90 + 95 * 200;

        // Grass is walkable and not solid. Water is neither. A cracked wall is solid but not
        // walkable.
        Assert.True(Terrain.CanBeWalkedOn(iGrass) && !Terrain.IsSolid(iGrass));
        Assert.False(Terrain.CanBeWalkedOn(iGrass + 1) || Terrain.IsSolid(iGrass + 1));
        Assert.True(!Terrain.CanBeWalkedOn(iGrass + 2) && Terrain.IsSolid(iGrass + 2));
        Assert.True(Terrain.IsSolid(new Vector2(10.5f, 100.5f)));
    }
}

public class GameManagerRuleTests : GameTest
{
    [Fact]
    public void ScoreNeedsABeeAndEachFurtherBeeAddsTwentyPercent()
    {
        // With no bees, AddScore adds nothing.
        game.AddScore(100);
        Assert.Equal(0, game.GetScore());

        Terrain.AddExtraSlave();
        game.AddScore(100);
        Assert.Equal(100, game.GetScore());

        // With one bee, 100 adds 100. With three bees, 100 * (1 + 0.2 * 2) = 140 is added, so the
        // score goes from 100 to 240.
        Terrain.AddExtraSlave();
        Terrain.AddExtraSlave();
        game.AddScore(100);
        Assert.Equal(240, game.GetScore());
    }

    [Fact]
    public void HoneyDangerLevelFollowsTheThresholds()
    {
        int[] aExpected = { 0, 1, 2, 7, 8 };
        float[] aHoney = { 199, 1, 200, 4600, 7000 };
        // The gifts go in turn to the same game, so each expected level is read after every
        // earlier gift.
        for (int i = 0; i < aHoney.Length; i++)
        {
            game.GiveHoney(aHoney[i], false);
            Assert.Equal(aExpected[i], game.GetHoneyDangerLevel());
        }
    }

    [Fact]
    public void DangerTierIsHighestNearTheEdgesAndLowestInTheCentre()
    {
        Assert.Equal(2, game.GetDangerTierFromLocation(new Vector2(10, 100)));
        Assert.Equal(2, game.GetDangerTierFromLocation(new Vector2(100, 168)));
        Assert.Equal(1, game.GetDangerTierFromLocation(new Vector2(50, 100)));
        Assert.Equal(0, game.GetDangerTierFromLocation(new Vector2(100, 100)));
    }

    [Fact]
    public void RandomDropsComeFromTheirTiersListAndRespectTheMinimumTier()
    {
        // Minimum tier 1 at the centre, which is tier 0, spawns nothing.
        int iBefore = Spawned().Count;
        game.SpawnRandomDrop(new Vector2(100, 100), 1);
        Assert.Equal(iBefore, Spawned().Count);

        // The calls alternate between the centre and (25,100). Even positions in the spawned list
        // must come from tier 0 and odd positions from tier 2.
        for (int i = 0; i < 20; i++)
        {
            game.SpawnRandomDrop(new Vector2(100, 100));
            game.SpawnRandomDrop(new Vector2(25, 100));
        }
        string[] aTier0 = { "powerup_health_10", "powerup_honey_20" };
        string[] aTier2 = { "powerup_health_25", "powerup_slave", "powerup_chaingun", "powerup_rocketlauncher", "powerup_armor_50" };
        var listNames = Spawned().Skip(iBefore).Select(go => go.name.Replace("(Clone)", "")).ToList();
        Assert.All(listNames.Where((s, i) => i % 2 == 0), s => Assert.Contains(s, aTier0));
        Assert.All(listNames.Where((s, i) => i % 2 == 1), s => Assert.Contains(s, aTier2));
    }
}

public class CameraTests : GameTest
{
    [Fact]
    public void PositionsSnapDownToThePixelGrid()
    {
        Vector3 v = game.theCamera.QuantizeVectorForPixelPerfection(new Vector3(1.37f, -0.01f, 5));
        int iPx = game.theCamera.pxPerTile;
        // 1.37 * px is floored, not rounded, and -0.01 snaps down to -1/px rather than 0. z passes
        // through unchanged.
        Assert.Equal(Mathf.Floor(1.37f * iPx) / iPx, v.x, 4);
        Assert.Equal(-1f / iPx, v.y, 4);
        Assert.Equal(5f, v.z);
    }

    [Fact]
    public void CameraFollowsThePlayerButStaysWithinFiftyOfTheWorld()
    {
        Player.vWorldPos = new Vector3(400, 120, 0);
        Step(300);
        Vector2 vCamera = game.theCamera.GetWorldPosition();
        // The player stands at x 400, but the camera stops near 250, about 50 past the 200-wide
        // map. The y of 120 is inside the map, so it is followed.
        Assert.InRange(vCamera.x, 240f, 250f);
        Assert.InRange(vCamera.y, 119f, 121f);

        Terrain.UpdateMeshPosition(new Vector2(1.5f, 1.5f));
        Assert.Equal(Vector3.zero, Terrain.transform.position);
    }
}

public class UIMainTests : GameTest
{
    [Fact]
    public void GameplayTextsShowScoreBonusHealthArmourAndBees()
    {
        StartGame();
        UI_Main ui = game.uiMain;
        // 0 of 8 bees blocks scoring and shows the bee count in red. Honey 12.7 is shown as 12.
        // Zero armor blanks the armor text and hides its image.
        ui.UpdateGameplay(50, 12.7f, 20, 0, 0, 8);
        Assert.Equal("SCORING BLOCKED\n50", ui.txt_score.text);
        Assert.Equal("BEES FARMED: 0/8", ui.txt_slavecount.text);
        Assert.Equal(Color.red, ui.txt_slavecount.color);
        Assert.Equal("HONEY: 12", ui.txt_honey.text);
        Assert.Equal("", ui.txt_armor.text);
        Assert.False(ui.img_armor.enabled);

        // Four bees give (4 - 1) * 20 = 60% bonus.
        ui.UpdateGameplay(50, 0, 100, 25, 4, 8);
        Assert.Equal("SCORE + 60%\n50", ui.txt_score.text);
        Assert.Equal("HEALTH\n100", ui.txt_health.text);
        Assert.Equal("ARMOR\n25", ui.txt_armor.text);
        Assert.True(ui.img_armor.enabled);

        // One bee shows a plain score. A limit of 0 clears the bee count text.
        ui.UpdateGameplay(50, 0, 100, 0, 1, 0);
        Assert.Equal("SCORE\n50", ui.txt_score.text);
        Assert.Equal("", ui.txt_slavecount.text);
    }
}
