/*
 * Stages of a leaderboard data request, through ready or failed.
 */
using UnityEngine;


public enum ELeaderboardDataState
{
    uninitialized,
    no_data_ready,
    waiting_for_data,
    player_rank_unknown,
    ready,
    request_failed
}
