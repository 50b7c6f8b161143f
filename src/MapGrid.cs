/*
 * Stores the tile map as a flat row-major list of texture indices. A tile's index is x + y *
 * width, with y growing north, and its terrain comes from the texture's row, two textures per row.
 * InitMap must run first: it fixes the size, fills every tile with grass and places the player.
 * Changing terrain picks a random texture of that terrain and marks the terrain manager dirty.
 * HandleDirtyState then rewrites walls and water from their neighbours so edges get bottom and top
 * variants. Reads and writes off the map return -1 or false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapGrid
{
    /// <summary>
    /// One texture index per tile; GetTerrainFromTexture turns it back into a terrain.
    /// </summary>
    List<int> listWorldTiles;

    int iWorldSizeX;
    int iWorldSizeY;
    int iMaxTiles;

    GameManager theGame;

    /// <summary>
    /// Textures per row of the material; dividing a texture index by this gives its row.
    /// </summary>
    const int kWorldMaterialWidthInTiles = 2;

    public MapGrid()
    {
        
    }

    public int Width
    {
        get { return iWorldSizeX; }
    }

    public int Height
    {
        get { return iWorldSizeY; }
    }

    public void HandleDirtyState()
    {
        {
            // Turn walls into bottoms of walls
            HashSet<ETerrainType> needsToBeNeighborsToConvert = new HashSet<ETerrainType>();
            needsToBeNeighborsToConvert.Add(ETerrainType.grass);
            needsToBeNeighborsToConvert.Add(ETerrainType.water);
            needsToBeNeighborsToConvert.Add(ETerrainType.water_top);
            // A wall or cracked wall with grass or water directly south becomes its bottom
            // variant.
            ConvertTerrainBasedOnNeighbor(ETerrainType.wall, needsToBeNeighborsToConvert, ETerrainType.wall_bottom, ECompassDirection.south);
            ConvertTerrainBasedOnNeighbor(ETerrainType.cracked_wall, needsToBeNeighborsToConvert, ETerrainType.cracked_wall_bottom, ECompassDirection.south);
        }
        {
            // Turn waters into empty above waters
            HashSet<ETerrainType> needsToBeNeighborsToConvert = new HashSet<ETerrainType>();
            needsToBeNeighborsToConvert.Add(ETerrainType.grass);
            needsToBeNeighborsToConvert.Add(ETerrainType.wall);
            needsToBeNeighborsToConvert.Add(ETerrainType.wall_bottom);
            needsToBeNeighborsToConvert.Add(ETerrainType.cracked_wall_bottom);
            needsToBeNeighborsToConvert.Add(ETerrainType.cracked_wall);
            // Water with grass or any wall directly north becomes water_top.
            ConvertTerrainBasedOnNeighbor(ETerrainType.water, needsToBeNeighborsToConvert, ETerrainType.water_top, ECompassDirection.north);

        }
    }

    public int GetRandomTextureForTerrain(ETerrainType terrain)
    {
        // True nine times in ten; in the remaining tenth, grass and wall bottoms take an alternate
        // texture.
        bool bNoBigVariation = (UnityEngine.Random.Range(0, 10) != 0);

        switch (terrain)
        {
            case ETerrainType.grass:
                {
                    if (bNoBigVariation)
                        return 0;
                    else
                        return UnityEngine.Random.Range(1,2);
                }
            case ETerrainType.wall:
                return 4;
            case ETerrainType.wall_bottom:
                {
                    if (bNoBigVariation)
                        return 2;
                    else
                        return 2 + UnityEngine.Random.Range(1,2);
                }
            case ETerrainType.cracked_wall_bottom:
                {
                    if (bNoBigVariation)
                        return 6;
                    else
                        return 6 + UnityEngine.Random.Range(1,2);
                }
            case ETerrainType.cracked_wall:
                {
                    return 8 + UnityEngine.Random.Range(1,2);
                }
            case ETerrainType.water_top:
                {
                    return 12 + UnityEngine.Random.Range(1,2);
                }
            case ETerrainType.water:
                {
                    return 10 + UnityEngine.Random.Range(1,2);
                }
        }

        // Any terrain without a case, such as empty_space, gets texture 14.
        return 14;
    }

    public ETerrainType GetTerrainForTile(UnityEngine.Vector2 vPos)
    {
        // Float coordinates are truncated to ints before the lookup.
        return GetTerrainForTile((int)vPos.x, (int)vPos.y);
    }

    public ETerrainType GetTerrainForTile(int idx)
    {
        int iTextureVal = GetTile(idx);
        return GetTerrainFromTexture(iTextureVal);
    }

    public ETerrainType GetTerrainForTile(int x, int y)
    {
        int iTextureVal = GetTile(x, y);
        return GetTerrainFromTexture(iTextureVal);
    }

    public ETerrainType GetTerrainFromTexture(int iTextureIdx)
    {
        // Row is index / 2, so textures 4 and 5 both fall in row 2.
        int iRow = iTextureIdx / kWorldMaterialWidthInTiles;
        ETextureRowIdx rowIdx = (ETextureRowIdx)iRow;

        switch(rowIdx)
        {
            case ETextureRowIdx.floor:
                return ETerrainType.grass;
            case ETextureRowIdx.wall_bottom:
                return ETerrainType.wall_bottom;
            case ETextureRowIdx.wall_top:
                return ETerrainType.wall;
            case ETextureRowIdx.cracked_wall_bottom:
                return ETerrainType.cracked_wall_bottom;
            case ETextureRowIdx.cracked_wall_top:
                return ETerrainType.cracked_wall;
            case ETextureRowIdx.water:
                return ETerrainType.water;
            case ETextureRowIdx.water_top:
                return ETerrainType.water_top;
        }

        // Rows without a case read as empty_space.
        return ETerrainType.empty_space;
    }

    public void ChangeAreaToTerrain(int iTileIdx, int iRadius, ETerrainType changeTo)
    {
        Vector2 vTileLoc = GetVectorForTile(iTileIdx);

        // Walks the square of (2r+1) by (2r+1) tiles centred on the tile, so a radius of 1 touches
        // 9 tiles. Columns off the map are skipped, and rows off it are dropped by SetTile.
        for (int y = (int)vTileLoc.y - iRadius; y <= vTileLoc.y + iRadius; ++y)
        {
            for (int x = (int)vTileLoc.x - iRadius; x <= vTileLoc.x + iRadius; ++x)
            {
                if (x >= 0 && x < iWorldSizeX)
                    ChangeTileToTerrain(x + (y * iWorldSizeX), changeTo);
            }
        }
    }

    public void ChangeTileToTerrain(int x, int y, ETerrainType changeTo)
    {
        ChangeTileToTerrain(x + (y * iWorldSizeX), changeTo);
    }

    public void ChangeTileToTerrain(int iTileID, ETerrainType changeTo)
    {
        SetTile(iTileID, changeTo);
        // SetDirty is called even when SetTile rejected an off-map id.
        theGame.theTerrainManager.SetDirty();
    }

    public float SqDistFromVectorToTile(Vector2 vPos, int iTileIdx)
    {
        Vector2 vTileLoc = GetVectorForTile(iTileIdx);
        return (vTileLoc - vPos).sqrMagnitude;
    }

    public Vector2 GetVectorForTile(int iTileIdx)
    {
        // With width 10, index 23 gives (3, 2).
        return new Vector2(iTileIdx % iWorldSizeX, iTileIdx / iWorldSizeX);
    }

    public int GetIndexForTileVector(Vector2 vLoc)
    {
        // Inverse of GetVectorForTile, truncating fractions: (3.7, 2.2) with width 10 gives 23.
        return ((int)vLoc.x + ((int)vLoc.y * iWorldSizeX));
    }

    public void InitMap(int iWidth, int iHeight, Vector2 vStartPosition, LDTerrainManager theTerrainManager)
    {
        theGame = GameManager.GetGame();
        iWorldSizeX = iWidth;
        iWorldSizeY = iHeight;
        iMaxTiles = iWorldSizeX * iWorldSizeY;

        listWorldTiles = new List<int>();
        // Every tile starts with a grass texture.
        for(int i = 0; i < iMaxTiles; ++i)
        {
            listWorldTiles.Add(GetRandomTextureForTerrain(ETerrainType.grass));
        }

        Vector3 vInitialPosition = vStartPosition;
        // The half-tile offsets centre the player in the start tile, and the extra 2 lifts it two
        // tiles north.
        vInitialPosition.x += 0.5f;
        vInitialPosition.y += 0.5f;
        vInitialPosition.y += 2.0f;
        theTerrainManager.PlayerActor.vWorldPos = vInitialPosition;
    }

    public void ConvertTerrainBasedOnNeighbor(ETerrainType baseTerrain, HashSet<ETerrainType> doConvertIfNeighborIsThis, ETerrainType convertTo, ECompassDirection checkDir)
    {
        // A converted tile no longer matches baseTerrain, and bottom variants are not in the wall
        // neighbour set. So in a stack of walls over grass, only the lowest wall becomes a bottom.
        for (int x = 0; x < iWorldSizeX; ++x)
        {
            for (int y = iWorldSizeY - 1; y >= 0; --y)
            {
                int idx = x + (y * iWorldSizeX);

                //Check if this is a tile of TerrainType.
                ETerrainType eCurrentTerrain = GetTerrainForTile(idx);
                if (eCurrentTerrain != baseTerrain)
                    continue;

                int iNeighborIdx = GetTileNeighborIndex(idx, checkDir);

                // A tile whose neighbour is off the map is left unchanged.
                if (iNeighborIdx == -1)
                    continue;


                ETerrainType testTerrain = GetTerrainForTile(iNeighborIdx);

                bool bConvert = false;
                if (doConvertIfNeighborIsThis != null && doConvertIfNeighborIsThis.Contains(testTerrain))
                {
                    bConvert = true;
                }
                else if (doConvertIfNeighborIsThis == null)
                {
                    if (testTerrain != eCurrentTerrain)
                       bConvert = true;
                }

                if (bConvert)
                {
                    // Each conversion calls SetDirty again through ChangeTileToTerrain.
                    ChangeTileToTerrain(idx, convertTo);
                }
            }
        }
    }

    public int GetTileNeighborIndex(int iBaseX, int iBaseY, ECompassDirection dir)
    {
        return GetTileNeighborIndex(iBaseX + (iBaseY * iWorldSizeX), dir);
    }

    public int GetTileNeighborIndex(int iBaseIdx, ECompassDirection dir)
    {
        switch (dir)
        {
            case ECompassDirection.north:
                // North is one row up, adding the width; south subtracts it.
                iBaseIdx += iWorldSizeX;
                break;
            case ECompassDirection.northeast:
                iBaseIdx += iWorldSizeX;
                ++iBaseIdx;
                break;
            case ECompassDirection.east:
                ++iBaseIdx;
                break;
            case ECompassDirection.southeast:
                iBaseIdx -= iWorldSizeX;
                ++iBaseIdx;
                break;
            case ECompassDirection.south:
                iBaseIdx -= iWorldSizeX;
                break;
            case ECompassDirection.southwest:
                iBaseIdx -= iWorldSizeX;
                --iBaseIdx;
                break;
            case ECompassDirection.west:
                --iBaseIdx;
                break;
            case ECompassDirection.northwest:
                iBaseIdx += iWorldSizeX;
                --iBaseIdx;
                break;
        }

        // Results outside 0 to iMaxTiles - 1 become -1; a direction with no case returns the base
        // index unchanged.
        if (iBaseIdx < 0 || iBaseIdx >= iMaxTiles)
            return -1;

        return iBaseIdx;
    }

    public bool CheckTileNeighbor(int iBaseIdx, ECompassDirection dir, Func<int, bool> condition)
    {
        int iCheckTileIdx = GetTileNeighborIndex(iBaseIdx, dir);
        // A neighbour off the map passes -1 to the condition.
        return condition.Invoke(GetTile(iCheckTileIdx));
    }

    public int GetTile(int tileID)
    {
        // -1 marks an id outside the map.
        if (tileID < 0 || tileID >= iMaxTiles)
            return -1;

        return listWorldTiles[tileID];
    }

    public int GetTile(int x, int y)
    {
        int tileID = x + (y * iWorldSizeX);
        return GetTile(tileID);
    }

    public bool SetTile(int id, ETerrainType newTerrain)
    {
        // Writes off the map change nothing and report false.
        if (id < 0 || id >= iMaxTiles)
            return false;

        listWorldTiles[id] = GetRandomTextureForTerrain(newTerrain);
        return true;
    }

    public bool SetTile(int x, int y, ETerrainType newTerrain)
    {
        return SetTile(x + (y * iWorldSizeX), newTerrain);
    }
}
