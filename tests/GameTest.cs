using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds start/'s scene, seeds Random and steps frames with scripted keys; a test fails when
/// anything logged an exception or a failed assertion.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameManager game;
    readonly StringWriter errors = new StringWriter();
    readonly TextWriter oldError = Console.Error;

    protected GameTest()
    {
        Console.SetError(errors);
        game = Scene.Build();
        UnityEngine.Random.InitState(7);
        Step(1);
    }

    protected LDGameActor Player { get { return game.thePlayer; } }
    protected LDTerrainManager Terrain { get { return game.theTerrainManager; } }
    protected MapGrid Map { get { return game.theTerrainManager.theMap; } }

    protected void Step(int iFrames, params string[] keys)
    {
        for (int i = 0; i < iFrames; i++)
            Engine.Step(keys, "");
    }

    protected void Type(string strText)
    {
        Engine.Step(new string[0], strText);
    }

    protected void StartGame()
    {
        Step(30);
        Step(1, "e");
        Step(1);
    }

    protected List<GameObject> Spawned()
    {
        FieldInfo field = typeof(GameManager).GetField("spawnedObjects", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((List<GameObject>)field.GetValue(game)).Where(go => go != null).ToList();
    }

    protected List<GameObject> Spawned(string strPrefab)
    {
        return Spawned().Where(go => go.name == strPrefab + "(Clone)").ToList();
    }

    protected T Spawn<T>(string strPrefab, Vector2 vPos) where T : LDGameActor
    {
        return (T)game.SpawnActorPrefab(vPos, "Prefabs/" + strPrefab);
    }

    protected string Text(string strName)
    {
        return GameObject.Find(strName).GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    protected void ClearAround(Vector2 vCenter, int iRadius)
    {
        for (int x = (int)vCenter.x - iRadius; x <= vCenter.x + iRadius; x++)
        {
            for (int y = (int)vCenter.y - iRadius; y <= vCenter.y + iRadius; y++)
                Map.SetTile(x, y, ETerrainType.grass);
        }
    }

    public void Dispose()
    {
        Console.SetError(oldError);
        string strErrors = errors.ToString();
        Assert.DoesNotContain("Exception", strErrors);
        Assert.DoesNotContain("Assertion failed", strErrors);
    }
}
