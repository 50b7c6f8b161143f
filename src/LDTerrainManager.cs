/*
 * Draws a large tile map through a small, screen-sized quad mesh and generates the terrain, actors
 * and pickups for each new game. On the first Update, GenerateWorld fills a MapGrid through
 * CreateStartingEnvironment, sizes the mesh from the screen and the camera's pixels per tile,
 * builds it once and places the camera. Every LateUpdate the mesh follows the camera: when the
 * floored bottom-left tile changes, UpdateUVs repaints every quad from that window of the map, and
 * a negated fractional offset slides the mesh for movement within a tile. SetDirty defers a map
 * refresh and UV rebuild to the next LateUpdate. A fixed ring of machine slots around the start
 * point tracks spawned bee helper actors.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class LDTerrainManager : MonoBehaviour
{
    /// <summary>
    /// Mesh size in tiles. GenerateWorld overwrites both values from the screen size before
    /// BuildMesh reads them.
    /// </summary>
    private int iMeshWidthInTiles = 10;
    private int iMeshHeightInTiles = 10;

    /// <summary>
    /// Mesh buffers with four vertices, four UVs and six triangle indices per quad. UpdateUVs
    /// rewrites the UVs in place.
    /// </summary>
    public Vector3[] newVertices;
    public Vector2[] newUV;
    public int[] newTriangles;

    private MeshFilter myFilter;
    private Mesh myMesh;
    private MeshRenderer myRenderer;

    public int iWorldWidth;
    public int iWorldHeight;
    /// <summary>
    /// Passed only to MapGrid.InitMap.
    /// </summary>
    public Vector2 vStartLocation;

    private Vector2 vCurrentTopLeftPos;

    /// <summary>
    /// Player, honey pot, machine slots and nearby powerups are placed relative to this point. The
    /// literal ranges in CreateStartingEnvironment (trenches, water ring, corner powerups) are laid
    /// out around the default (100,100) and do not move with this field.
    /// </summary>
    public Vector2 vVeryBearyStart = new Vector2(100,100);

    [Header("Starting Objects")]
    public LDGameActor PlayerActor;
    [HideInInspector]
    public MapGrid theMap;

    /// <summary>
    /// Defers GenerateWorld from Start to the first Update, so it runs after Start has cached the
    /// camera and created the map.
    /// </summary>
    private bool bFirstUpdate = true; //A weird little naive hack to fix defaults not set.... 1.5 hours to fix it wow.

    private LDCameraManager theCamera;

    /// <summary>
    /// Floored map tile coordinates of the mesh's bottom-left quad. UpdateUVs reads the map window
    /// starting here, and UpdateMeshPosition only rebuilds UVs when it changes.
    /// </summary>
    private Vector2 vOldBottomLeftPosFloor;

    /// <summary>
    /// Set by SetDirty and cleared in HandleDirtyState, so several map edits in one frame cost a
    /// single UV rebuild.
    /// </summary>
    private bool bDirty;

    /// <summary>
    /// Parallel to listSlaveMachineSlots by index. A null slot entry means that position holds no
    /// bee.
    /// </summary>
    private List<Vector2> vBonusSlavePositions;
    private GameObject[] listSlaveMachineSlots;
    /// <summary>
    /// Counts AddExtraSlave calls since the last CreateStartingEnvironment. The first two bees of a
    /// game get a shortened lifetime.
    /// </summary>
    public int iNumBeesCappedThisGame;

    public AudioClip clip_wallBreak;

    private void Start() 
    {
        // Requires a MeshFilter and MeshRenderer on this object, and an LDCameraManager on the
        // main camera.
        myFilter = GetComponent<MeshFilter>();
        myRenderer = GetComponent<MeshRenderer>();

        // The grid is empty until GenerateWorld calls InitMap.
        theMap = new MapGrid();

        theCamera = Camera.main.GetComponent<LDCameraManager>();
    }

    private void Update()
    {
        if (bFirstUpdate)
        {
            GenerateWorld();

            bFirstUpdate = false;
        }
    }

    private void LateUpdate() 
    {

        // The dirty refresh runs before the position update, and the position update may call
        // UpdateUVs again when the window shifts in the same frame.
        if (bDirty)
        {
            HandleDirtyState();

        }

        UpdateMeshPosition(theCamera.GetWorldPosition());
    }

    public void PrepareNewGame()
    {
        // Reruns generation, but BuildMesh returns early once a mesh exists, so the mesh keeps the
        // size it was first built with.
        GenerateWorld();
    }

    //Remember: these all build top to bottom, not bottom to top. so "up" and "down" switch a bit.
    private void BuildMesh() 
    {

        // The mesh is built only once. Later games reuse it and only its UVs change.
        if (myMesh != null)
        {
            return;
        }

        myMesh = new Mesh();
        myFilter.mesh = myMesh;

       
        // Quad n occupies vertices 4n..4n+3 in the order (x,y), (x+1,y), (x,y+1), (x+1,y+1). For
        // example, in a 10-wide mesh, quad (2,1) is n=12 and uses vertices 48 to 51.
        newVertices = new Vector3[iMeshWidthInTiles * iMeshHeightInTiles * 4];

        int iVertIndex = 0;
        for (int iQuadY = 0; iQuadY < iMeshHeightInTiles; iQuadY++)
        {
            for (int iQuadX = 0; iQuadX < iMeshWidthInTiles; iQuadX++)
            {

                newVertices[iVertIndex++] = new Vector3(iQuadX, iQuadY, 0.0f); // "bottom left".... at top
                newVertices[iVertIndex++] = new Vector3(iQuadX + 1, iQuadY, 0.0f);//"bottom right"
                newVertices[iVertIndex++] = new Vector3(iQuadX, iQuadY + 1, 0.0f); //"top left"
                newVertices[iVertIndex++] = new Vector3(iQuadX + 1, iQuadY + 1, 0.0f); //"top right"
            }
        }

        int newTriIndex = 0;
        iVertIndex = 0;
        newTriangles = new int[iMeshWidthInTiles * iMeshHeightInTiles * 6];

        for (int iQuadY = 0; iQuadY < iMeshHeightInTiles; iQuadY++)
        {
            for (int iQuadX = 0; iQuadX < iMeshWidthInTiles; iQuadX++)
            {
                // Each quad is two triangles built from relative vertices (0,2,1) and (2,3,1),
                // sharing the edge between vertices 1 and 2.
                newTriangles[newTriIndex++] = iVertIndex; //topleft
                newTriangles[newTriIndex++] = iVertIndex + 2; //bottomright
                newTriangles[newTriIndex++] = iVertIndex + 1; //topright

                newTriangles[newTriIndex++] = iVertIndex + 2; 
                newTriangles[newTriIndex++] = iVertIndex + 3;
                newTriangles[newTriIndex++] = iVertIndex + 1;

                iVertIndex += 4;
            }
        }
        // Tiles are 24 texture pixels square, so a tile spans 24/width of the UV range. For
        // example, a 384-pixel-wide texture gives 0.0625 per tile. The height fraction also
        // divides 24, because tiles are square.
        float fTexWidthPix = myRenderer.material.mainTexture.width;
        float fTexHeightPix = myRenderer.material.mainTexture.height;
        float fTileWidthPix = 24.0f;
        float fTileWidthPercentOfTexture = fTileWidthPix / fTexWidthPix;
        float fTileHeightPercentOfTexture = fTileWidthPix / fTexHeightPix;

        int iVertUVIndex = 0;
        newUV = new Vector2[iMeshHeightInTiles * iMeshWidthInTiles * 4];
        for (int iTileY = 0; iTileY < iMeshHeightInTiles; iTileY++)
        {
            for (int iTileX = 0; iTileX < iMeshWidthInTiles; iTileX++)
            {
                // Random.Range with int arguments excludes the maximum, so this picks atlas column
                // 0–15 and row 0–19. These random tiles are placeholders until UpdateUVs paints
                // real map tiles.
                float fStartX = fTileWidthPercentOfTexture * Random.Range(0, 16); //touching hardcoded magic number!
                float fStartY = fTileHeightPercentOfTexture * Random.Range(0, 20); //smellin bad hardcoded mag num

                newUV[iVertUVIndex++] = new Vector2(fStartX, fStartY);
                newUV[iVertUVIndex++] = new Vector2(fStartX + fTileWidthPercentOfTexture, fStartY);
                newUV[iVertUVIndex++] = new Vector2(fStartX, fStartY + fTileHeightPercentOfTexture);
                newUV[iVertUVIndex++] = new Vector2(fStartX + fTileWidthPercentOfTexture, fStartY + fTileHeightPercentOfTexture);

            }
        }
        
        myMesh.vertices = newVertices;
        myMesh.uv = newUV;
        myMesh.triangles = newTriangles;
    }


    /// <summary>
    /// Paints each quad with its map tile's atlas cell. The tile ID becomes a column via ID %
    /// iTilesWide and a row via ID / iTilesWide. For example, with 16 tiles per atlas row, tile 35
    /// gives column 3, row 2, so UV x is 3×0.0625 = 0.1875. BuildMesh must have run first, since
    /// this reads myMesh.
    /// </summary>
    public void UpdateUVs()
    {
        float fTexWidthPix = myRenderer.material.mainTexture.width;
        float fTexHeightPix = myRenderer.material.mainTexture.height;

        float fTileWidthPix = 24.0f; //doesn't change probably. should probably be in a variable like fPixPerTile instead of hardcoded here. or do something 

        float fTileWidthPercentOfTexture = fTileWidthPix / fTexWidthPix;
        float fTileHeightPercentOfTexture = fTileWidthPix / fTexHeightPix;

        int iTilesWide = (int)(fTexWidthPix / fTileWidthPix);

        int iVertUVIndex = 0;

        int iMapIndex = 0;

        // Reuses the mesh's UV array, whose length matches the quad count set in BuildMesh. The
        // write order mirrors the vertex order there.
        newUV = myMesh.uv;
        for (int iTileY = 0; iTileY < iMeshHeightInTiles; iTileY++)
        {
            for (int iTileX = 0; iTileX < iMeshWidthInTiles; iTileX++)
            {
                int iThisTileXInMap = (int)vOldBottomLeftPosFloor.x + iTileX;
                int iThisTileYInMap = (int)vOldBottomLeftPosFloor.y + iTileY;

                // The map is row-major: index = x + y × width.
                iMapIndex = iThisTileXInMap + iThisTileYInMap * (theMap.Width);
                int iTile = theMap.GetTile(iMapIndex);

                int iTileIndexX = iTile % iTilesWide;
                int iTileIndexY = iTile / iTilesWide;

                float fUvPosX = fTileWidthPercentOfTexture * iTileIndexX;
                float fUvPosY = fTileHeightPercentOfTexture * iTileIndexY;

                newUV[iVertUVIndex++] = new Vector2(fUvPosX, fUvPosY); //bottomleft
                newUV[iVertUVIndex++] = new Vector2(fUvPosX + fTileWidthPercentOfTexture, fUvPosY); //bottomright
                newUV[iVertUVIndex++] = new Vector2(fUvPosX, fUvPosY + fTileHeightPercentOfTexture); //topleft
                newUV[iVertUVIndex++] = new Vector2(fUvPosX + fTileWidthPercentOfTexture, fUvPosY + fTileHeightPercentOfTexture); //topright
            }
        }

        myMesh.uv = newUV;
    }

    //run at level start to kick off new terrain map
    private void GenerateWorld() {

        // InitMap must come before CreateStartingEnvironment, which writes tiles into the grid.
        theMap.InitMap(iWorldWidth, iWorldHeight, vStartLocation, this);
        CreateStartingEnvironment();

        LDCameraManager mainCamera = Camera.main.GetComponent<LDCameraManager>();
        int iPerWidthTile = mainCamera.pxPerTile;

        // For example, a 1920×1080 screen at 48 px per tile gives 40×22 visible tiles and a 44×26
        // mesh. The four-tile margin keeps partial tiles covered while the mesh slides by
        // fractions of a tile.
        int iTilesWide = Screen.width / iPerWidthTile;
        int iTilesHigh = Screen.height / iPerWidthTile;

        iMeshWidthInTiles = iTilesWide + 4; //find a way to make sure these defaults are set properly :c
        iMeshHeightInTiles = iTilesHigh + 4;

        BuildMesh();


        // Integer division centres the camera on the mesh. For example, a 44×26 mesh gives (22,13)
        // at depth -10.
        Vector3 vStartPos = new Vector3(iMeshWidthInTiles / 2, iMeshHeightInTiles / 2, -10);

        theCamera.SetTransformBase(vStartPos);
    }

    private bool IsUnchangeableTile(int iTileID)
    {
        // Splits a row-major tile ID into x and y. For example, ID 4025 in a 200-wide world is
        // (25,20).
        int iX = iTileID % iWorldWidth;
        int iY = iTileID / iWorldWidth;
        return IsUnchangeableTile(iX, iY);
    }

    private bool IsUnchangeableTile(int x, int y)
    {
        // Protects a 20-tile border, matching the wall border CreateStartingEnvironment draws with
        // the same comparisons. In a 200-wide world, x 0–19 and 181–199 are protected, while x =
        // 180 is not.
        if (x < 20 || x > iWorldWidth - 20 || y < 20 || y > iWorldHeight - 20)
        {
            return true;
        }

        // Tiles within 10 units of the honey pot also cannot change, so the honey pot must be
        // positioned before this is used.
        if ((GameManager.GetGame().theHoneyPot.vWorldPos - new Vector3(x, y)).magnitude < 10)
        {
            return true;
        }

        return false;
    }

    //Current behavior:
    //"wall" - crack turns into damaged wall
    //"wall_bottom" - crack into cracked wall_bottom
    //"cracked_wall" - destroy into grass
    //"cracked_wall_bottom" - destroy into grass
    public void CrackWall(int iTileID, bool bGetChunky)
    {
        // Protected tiles return before any terrain change, gibs or sound.
        if (IsUnchangeableTile(iTileID))
        {
            return;
        }
        ETerrainType eCurrent = theMap.GetTerrainForTile(iTileID);
        float fSizeMult = 1.0f;
        Vector2 vGibnut = new Vector2(0.5f, 0.5f);

        // Walls break in two hits: an intact wall cracks, and a cracked wall becomes grass.
        // Non-wall terrain hits the default case and returns without effects.
        switch (eCurrent)
        {
            case ETerrainType.wall:
                theMap.ChangeTileToTerrain(iTileID, ETerrainType.cracked_wall);
                break;

            case ETerrainType.wall_bottom:
                theMap.ChangeTileToTerrain(iTileID, ETerrainType.cracked_wall_bottom);
                // Bottom wall pieces drop their gibs near the tile's lower edge instead of its
                // centre.
                vGibnut.y = -0.1f;
                break;

            case ETerrainType.cracked_wall:
                theMap.ChangeTileToTerrain(iTileID, ETerrainType.grass);
                // A wall that is fully destroyed scales both numeric gib arguments up: ×2 for a
                // wall and ×3 for a bottom wall.
                fSizeMult = 2.0f;
                break;

            case ETerrainType.cracked_wall_bottom:
                theMap.ChangeTileToTerrain(iTileID, ETerrainType.grass);
                fSizeMult = 3.0f;
                vGibnut.y = -0.1f;
                break;

            default:
                return; //don't crack this. abort.
        }

        //spawn some rocks
        Vector2 vBreakPos = new Vector2(iTileID % iWorldWidth, iTileID / iWorldWidth) + vGibnut;
        // The int Random.Range excludes its maximum, so this spawns 4–8 small rocks. The big-rock
        // call below spawns 1–3.
        GameManager.GetGame().SpawnGibs(new Vector3(vBreakPos.x, vBreakPos.y, 0.5f), "Prefabs/gibs_rocks", Random.Range(4, 9), 3.0f * fSizeMult, 7.0f * fSizeMult);

        if (bGetChunky)
        {
            GameManager.GetGame().SpawnGibs(new Vector3(vBreakPos.x, vBreakPos.y, 0.5f), "Prefabs/gibs_big_rocks", Random.Range(1, 4), 1.0f * fSizeMult, 2.0f * fSizeMult);

        }

        TM_AudioManager.PlayUIClip(clip_wallBreak);
    }


    public List<int> GetAllTilesTouchedBy(Vector2 vCheckPos, CircleCollider2D c)
    {
        // The collider offset is added to the given position, and the radius is used unscaled.
        Vector2 vOffset = vCheckPos + c.offset;
        float fRadius = c.radius;

        return (GetAllTilesTouchedBy(vOffset, fRadius));
    }


    /// <summary>
    /// Uses a square test, not a circle: every tile in the floored bounding box whose centre lies
    /// within radius + 0.5 on both axes counts, so corner tiles are included. For example, position
    /// (5.2,3.9) with radius 0.5 scans x 4–5 and y 3–4, and all four tiles pass.
    /// </summary>
    public List<int> GetAllTilesTouchedBy(Vector2 vColliderWorldPos, float fCircleRadius)
    {
        List<int> listTouched = new List<int>();
        //find any tiles touched and do stuff there!
        for (float x = Mathf.Floor(vColliderWorldPos.x - fCircleRadius); x <= Mathf.Floor(vColliderWorldPos.x + fCircleRadius); x += 1)
        {
            for (float y = Mathf.Floor(vColliderWorldPos.y - fCircleRadius); y <= Mathf.Floor(vColliderWorldPos.y + fCircleRadius); y += 1)
            {
                float fTileXPosition = Mathf.Floor(x);
                float fTileYPosition = Mathf.Floor(y);

                int iTileID = (int)(fTileXPosition + fTileYPosition * iWorldWidth);

                float fAdjRadius = fCircleRadius + 0.5f;

                Vector2 vOffset = vColliderWorldPos - new Vector2(fTileXPosition + 0.5f, fTileYPosition + 0.5f);

                if (Mathf.Abs(vOffset.x) < fAdjRadius && Mathf.Abs(vOffset.y) < fAdjRadius)
                {
                    listTouched.Add(iTileID);

                }
            }
        }

        return listTouched;
    }

    public bool CanBeWalkedOn(Vector2 vWorldPos)
    {
        int iTileIdx = theMap.GetIndexForTileVector(vWorldPos);
        return CanBeWalkedOn(iTileIdx);
    }

    /// <summary>
    /// Only grass is walkable. Water is neither walkable nor solid.
    /// </summary>
    public bool CanBeWalkedOn(int iTileIdx)
    {
        ETerrainType eTerrain = theMap.GetTerrainForTile(iTileIdx);
        if (eTerrain == ETerrainType.grass)
        {
            return true;
        }
        return false;
    }

    public bool IsSolid(Vector2 vWorldPos)
    {
        int iTileIdx = theMap.GetIndexForTileVector(vWorldPos);
        return IsSolid(iTileIdx);
    }

    /// <summary>
    /// All four wall states block, whether intact or cracked.
    /// </summary>
    public bool IsSolid(int iTileIdx)
    {
        ETerrainType eTerrain = theMap.GetTerrainForTile(iTileIdx);
        if (eTerrain == ETerrainType.cracked_wall || eTerrain == ETerrainType.cracked_wall_bottom
            || eTerrain == ETerrainType.wall || eTerrain == ETerrainType.wall_bottom)
        {
            return true;
        }

        return false;
    }

    public void SetDirty()
    {
        bDirty = true;
    }

    private void HandleDirtyState()
    {
        theMap.HandleDirtyState();
        UpdateUVs();

        bDirty = false;
    }

    /// <summary>
    /// Places the mesh window so the camera sits at its centre, clamped at zero on the low side
    /// only. For example, camera (53.4,40.75) with a 44×26 mesh gives (31.4,27.75): the window
    /// starts at tile (31,27) and the mesh shifts by (-0.4,-0.75), snapped by the camera for pixel
    /// alignment.
    /// </summary>
    public void UpdateMeshPosition(Vector2 vCamPosInGameWorld)
    {
        Vector2 vMeshPos = vCamPosInGameWorld;
        vMeshPos.x -= (iMeshWidthInTiles / 2);
        vMeshPos.y -= (iMeshHeightInTiles / 2);

        if (vMeshPos.x < 0)
        {
            vMeshPos.x = 0;
        }
        if (vMeshPos.y < 0)
        {
            vMeshPos.y = 0;
        }

        if (vOldBottomLeftPosFloor.x != Mathf.Floor(vMeshPos.x) || vOldBottomLeftPosFloor.y != Mathf.Floor(vMeshPos.y))
        {
            vOldBottomLeftPosFloor.x = Mathf.Floor(vMeshPos.x);
            vOldBottomLeftPosFloor.y = Mathf.Floor(vMeshPos.y);

            UpdateUVs();
        }

        // The mesh itself stays near the origin, offset only by the negated fraction, while
        // UpdateUVs scrolls the map through it.
        float fXDelta = vMeshPos.x - (int)vMeshPos.x;
        float fYDelta = vMeshPos.y - (int)vMeshPos.y;

        Vector3 vQuantPlus = new Vector3(0.0f, 0.0f, 0.0f);
        vQuantPlus.x = (fXDelta) * -1f;
        vQuantPlus.y = (fYDelta) * -1f;

        vQuantPlus = theCamera.QuantizeVectorForPixelPerfection(vQuantPlus);

        transform.position = vQuantPlus;



        Debug.Log("Delta from camera " + (theCamera.transform.position - transform.position));
    }




    //FUZZY GENERATION STUFF

    void CreateFuzzyTerrainHorizontal(int xStart, int xEnd, Vector2 vYStartRange, Vector2 vYEndRange, ETerrainType changeTo)
    {
        // For each column x in [xStart,xEnd), fills rows from a random start up to a random end,
        // each truncated from a float range. For example, (69,71)/(73,75) gives bands starting at
        // row 69–70 and ending before row 73–74. Protected tiles are not checked here.
        for (int i = xStart; i < xEnd; i++)
        {
            int iYStart = (int)Random.Range(vYStartRange.x, vYStartRange.y);
            int iYEnd = (int)Random.Range(vYEndRange.x, vYEndRange.y);

            for (int j = iYStart; j < iYEnd; j++)
            {
                theMap.ChangeTileToTerrain(i,j, changeTo);

            }
        }
    }

    void CreateFuzzyTerrainVertical(int yStart, int yEnd, Vector2 vXStartRange, Vector2 vXEndRange, ETerrainType changeTo)
    {
        // The same as the horizontal version with axes swapped: each row gets a randomly bounded
        // horizontal run.
        for (int i = yStart; i < yEnd; i++)
        {
            int iXStart = (int)Random.Range(vXStartRange.x, vXStartRange.y);
            int iXEnd = (int)Random.Range(vXEndRange.x, vXEndRange.y);

            for(int j = iXStart; j < iXEnd; j++)
            {
                theMap.ChangeTileToTerrain(j, i, changeTo);
            }
        }
    }

    void ChangeBoxToTerrain(int xStart, int xEnd, int yStart, int yEnd, ETerrainType changeTo)
    {
        // Both bounds are inclusive. For example, (128,135,99,101) changes an 8×3 block.
        for(int i = xStart; i <= xEnd; i++)
        {
            for(int j = yStart; j <= yEnd; j++)
            {
                theMap.ChangeTileToTerrain(i, j, changeTo);
            }
        }
    }

    /// <summary>
    /// Fills a disc of tiles within iRadius of the centre. Tiles within one unit of the edge are
    /// kept only with probability fFuzzChance, which roughens the outline. Protected tiles are
    /// skipped.
    /// </summary>
    void MakeRoundishTerrainChange(int xPos, int yPos, int iRadius, float fFuzzChance, ETerrainType changeTo )
    {
        int xStart = xPos - iRadius;
        int xEnd = xPos + iRadius;
        int yStart = yPos - iRadius;
        int yEnd = yPos + iRadius;

        Vector2 vCenter = new Vector2(xPos, yPos);

        for(int i = xStart; i <= xEnd; i++)
        {
            for (int j = yStart; j <= yEnd; j++)
            {
                Vector2 vCheck = new Vector2(i, j) - vCenter;
                float dist = vCheck.magnitude;
                if(dist > iRadius)
                {
                    continue;
                }

                if(iRadius - dist < 1 && Random.value > fFuzzChance)
                {
                    continue;
                }

                if (IsUnchangeableTile(i, j))
                {
                    continue;
                }
                theMap.ChangeTileToTerrain(i, j, changeTo);

            }
        }
    }

    public void CreateStartingEnvironment()
    {
        // Later steps overwrite earlier ones, so order matters. The honey pot is placed before any
        // MakeRoundishTerrainChange because IsUnchangeableTile reads its position. The grass boxes
        // come after the water ring to cut gaps in it. Drops come last so they land only on final
        // grass.
        const int borderSize = 20;

        //player and such
        GameManager theGame = GameManager.GetGame();
        theGame.thePlayer.vWorldPos = vVeryBearyStart;
        theGame.theHoneyPot.vWorldPos = new Vector3(vVeryBearyStart.x, vVeryBearyStart.y + 5, -1);

        //special boy initial spawns
        vBonusSlavePositions = new List<Vector2>();
        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x - 5, vVeryBearyStart.y + 2));
        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x + 5, vVeryBearyStart.y + 2));

        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x - 7, vVeryBearyStart.y + 4));
        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x + 7, vVeryBearyStart.y + 4));

        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x - 5, vVeryBearyStart.y + 6));
        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x + 5, vVeryBearyStart.y + 6));

        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x, vVeryBearyStart.y + 8));

        vBonusSlavePositions.Add(new Vector2(vVeryBearyStart.x, vVeryBearyStart.y - 1));


        listSlaveMachineSlots = new GameObject[vBonusSlavePositions.Count];

        iNumBeesCappedThisGame = 0;
        for (int i = 0; i < vBonusSlavePositions.Count; i++)
        {
            GameManager.GetGame().SpawnActorPrefab(vBonusSlavePositions[i], "Prefabs/prefab_empty_machine", true);
        }

        theGame.SpawnActorPrefab(new Vector2(vVeryBearyStart.x + 2, vVeryBearyStart.y), "Prefabs/powerup_slave", true);
        theGame.SpawnActorPrefab(new Vector2(vVeryBearyStart.x - 2, vVeryBearyStart.y), "Prefabs/powerup_slave", true);


        //BOARDER
        //set a wall a bit in from the edges
        for (int i = 0; i < iWorldWidth; i++)
        {
            for(int j = 0; j < iWorldHeight; j++)
            {
                // Uses the same comparisons as IsUnchangeableTile, so the wall border and the
                // protected area match.
                if (i < borderSize || i > iWorldWidth - borderSize || j < borderSize || j > iWorldHeight - borderSize)
                {
                    theMap.ChangeTileToTerrain(i, j, ETerrainType.wall);
                }
            }
        }



        //upper trench
        for (int i = 0; i < 3; i++)
        {

            // Three wall blobs of radius 4–6 are placed above the start and three below. The int
            // Random.Range calls exclude their maximums.
            int xCenterPos = Random.Range(80, 120);
            int yCenterPos = Random.Range(112, 120);
            MakeRoundishTerrainChange(xCenterPos, yCenterPos, 
                Random.Range(4, 7), 0.7f, ETerrainType.wall);
        }
        //lower trench
        for (int i = 0; i < 3; i++)
        {

            int xCenterPos = Random.Range(80, 120);
            int yCenterPos = Random.Range(78, 85);
            MakeRoundishTerrainChange(xCenterPos, yCenterPos,
                Random.Range(4, 7), 0.7f, ETerrainType.wall);
        }


        // Draws four fuzzy water bands forming a square ring roughly between 70 and 130 on both
        // axes.
        CreateFuzzyTerrainHorizontal(70, 130, new Vector2(69, 71), new Vector2(73, 75), ETerrainType.water);
        CreateFuzzyTerrainHorizontal(70, 130, new Vector2(129, 131), new Vector2(133, 135), ETerrainType.water);

        CreateFuzzyTerrainVertical(70, 130, new Vector2(69, 71), new Vector2(73, 75), ETerrainType.water);
        CreateFuzzyTerrainVertical(70, 130, new Vector2(129, 131), new Vector2(133, 135), ETerrainType.water);


        // These grass boxes cut a gap through the middle of each ring side, and a powerup is
        // placed in each gap.
        ChangeBoxToTerrain(128, 135, 99, 101, ETerrainType.grass);
        ChangeBoxToTerrain(68, 75, 99, 101, ETerrainType.grass);

        theGame.SpawnActorPrefab(new Vector2(130, 100), "Prefabs/powerup_slave", true);
        theGame.SpawnActorPrefab(new Vector2(70, 100), "Prefabs/powerup_slave", true);


        ChangeBoxToTerrain(99, 101, 68, 75, ETerrainType.grass);
        ChangeBoxToTerrain(99, 101, 128, 135, ETerrainType.grass);

        theGame.SpawnActorPrefab(new Vector2(100, 70), "Prefabs/powerup_slave", true);
        theGame.SpawnActorPrefab(new Vector2(100, 130), "Prefabs/powerup_slave", true);

        theGame.SpawnActorPrefab(new Vector2(77, 77), "Prefabs/powerup_dualies", true);
        theGame.SpawnActorPrefab(new Vector2(77, 127), "Prefabs/powerup_dualies", true);
        theGame.SpawnActorPrefab(new Vector2(127, 77), "Prefabs/powerup_dualies", true);
        theGame.SpawnActorPrefab(new Vector2(127, 127), "Prefabs/powerup_dualies", true);

        // Scatters features on a jittered grid with random steps of 9–11. It skips the central
        // 60–140 square and about 10% of points. Each feature is a roundish blob of radius 2–6
        // that is water 20% of the time and wall otherwise.
        for (int i = 15; i < iWorldWidth - 15; i += Random.Range(9, 12))
        {
            for(int j = 15; j < iWorldHeight - 15; j += Random.Range(9, 12))
            {
                if(i > 60 && i < 140 && j > 60 && j < 140){
                    continue;
                }
                if(Random.value < 0.1f)
                {
                    continue;
                }
                //spawn terrain feature
                int xPosOffset = Random.Range(i - 2, i + 3);
                int yPosOffset = Random.Range(j - 2, j + 3);

                ETerrainType eRan = ETerrainType.wall;

                if(Random.value < 0.2f)
                {
                    eRan = ETerrainType.water;
                }

                MakeRoundishTerrainChange(xPosOffset, yPosOffset, Random.Range(2, 7), 0.7f, eRan);
            }
        }



        for(int i = 0; i < iWorldWidth; i++)
        {
            for(int j = 0; j < iWorldHeight; j++)
            {
                Vector2 vPosition = new Vector2(i, j);

                if (!CanBeWalkedOn(vPosition))
                {
                    continue;
                }


                // Each walkable tile gets a drop with a 1-in-200 chance.
                if(Random.Range(0, 200) == 0)
                {
                    theGame.SpawnRandomDrop(new Vector2(i, j),1);
                }
            }
        }

        // Refreshes the map once after all the bulk edits.
        theMap.HandleDirtyState();
    }

    /// <summary>
    /// Makes up to 50 attempts to pick a point 15 units from the camera in a random direction,
    /// skipping protected tiles. Around each point, up to iCount positions within about ±3 tiles
    /// are tried, and only grass positions spawn. It can therefore spawn fewer than iCount actors,
    /// or none.
    /// </summary>
    public void PlaceRandomEncounterOffscreenNearPlayer(string strPrefab, int iCount)
    {
        int iTried = 50;
        int iSoFar = 0;

        while (iSoFar < iCount && iTried > 0)
        {
            iTried--;

            Vector2 vTrySpot = theCamera.GetWorldPosition() + (Random.insideUnitCircle.normalized * 15.0f);

            if (IsUnchangeableTile((int)vTrySpot.x, (int)vTrySpot.y))
            {
                continue;
            }

            for (int i = 0; i < iCount && iSoFar < iCount; i++)
            {
                Vector2 vSpawnPos = new Vector2(Random.Range((vTrySpot.x - 3), vTrySpot.x + 3.5f), Random.Range((vTrySpot.y - 3), vTrySpot.y + 3.5f));
                if (CanBeWalkedOn(vSpawnPos))
                {
                    GameManager.GetGame().SpawnActorPrefab(vSpawnPos, strPrefab, true);
                    iSoFar++;
                }
            }


        }
    }

    public void AddExtraSlave(int iForceSlot = -1)
    {
        // Without a forced slot, the first empty slot is used. If every slot is full, nothing
        // spawns.
        if(iForceSlot < 0)
        {
            for (int i = 0; i < listSlaveMachineSlots.Length; i++)
            {
                if (listSlaveMachineSlots[i] == null)
                {
                    iForceSlot = i;
                    break;
                }
            }
        }

        
        if (iForceSlot < 0)
        {
            return;
        }
      

        // A forced slot that is already occupied has its object destroyed and is replaced.
        if (listSlaveMachineSlots[iForceSlot] != null)
        {
            Destroy(listSlaveMachineSlots[iForceSlot]);
            listSlaveMachineSlots[iForceSlot] = null;
        }

        listSlaveMachineSlots[iForceSlot] = GameManager.GetGame().SpawnActorPrefab(vBonusSlavePositions[iForceSlot], "Prefabs/prefab_bee_slave", true).gameObject;

        LDBeeSlaveActor slaveActor = listSlaveMachineSlots[iForceSlot].GetComponent<LDBeeSlaveActor>();
        // The bee records its slot so that ASlaveBeeDied can free that slot.
        slaveActor.iMyMachineSlot = iForceSlot;

        // Only the first two bees of each game get a 20-unit lifetime. The counter still
        // increments for every bee.
        if(iNumBeesCappedThisGame < 2)
        {
            slaveActor.fTotalLifeTimeRemaining = 20; 
            slaveActor.MaxLifetime = 20; 

        }
        iNumBeesCappedThisGame++;

    }

    public void ASlaveBeeDied(LDBeeSlaveActor deadslave)
    {
        // Returns without changes when the actor already reports IsDead. Otherwise it puts an
        // empty machine back at the slot, clears the slot and destroys the bee.
        if (deadslave.IsDead())
        {
            return;
        }

        GameManager.GetGame().SpawnActorPrefab(vBonusSlavePositions[deadslave.iMyMachineSlot], "Prefabs/prefab_empty_machine", true);
        listSlaveMachineSlots[deadslave.iMyMachineSlot] = null;
        Destroy(deadslave.gameObject);
    }

    public int GetSlaveCount()
    {
        // Returns zero before the first game has built the slot array. It counts only occupied
        // slots whose object carries an LDBeeSlaveActor.
        if(listSlaveMachineSlots == null)
        {
            return 0;
        }

        int iSlaveCount = 0;
        for(int i = 0; i < listSlaveMachineSlots.Length; i++)
        {
            if(listSlaveMachineSlots[i] != null && listSlaveMachineSlots[i].GetComponent<LDBeeSlaveActor>() != null)
            {
                iSlaveCount++;
            }
        }

        return iSlaveCount;
    }
    public int GetSlaveMax()
    {
        // Returns the slot count, which is eight after CreateStartingEnvironment, or zero before
        // it has run.
        if(vBonusSlavePositions == null)
        {
            return 0;
        }

        return vBonusSlavePositions.Count;
    }
}
