/*
 * Terrain cell kinds, ending in MAX as their count, plus texture row indices with bad_value one
 * past the highest row.
 */
using UnityEngine;

//---ENUMS-----------------
public enum ETerrainType
{
	empty_space,

	grass,
	wall,
	wall_bottom,
	water,
	water_top,
	cracked_wall,
	cracked_wall_bottom,

	MAX
}

public enum ETextureRowIdx
{
	water_top 			= 6,
	water			 	= 5,
	cracked_wall_top	= 4,
	cracked_wall_bottom = 3,
	wall_top 			= 2,
	wall_bottom 		= 1,
	floor 				= 0,
	bad_value			= 7
};
