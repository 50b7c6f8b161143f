/*
 * Game states for attract, menus, gameplay, waves and scores; MAX equals nine.
 */
using UnityEngine;
using UnityEngine.Events;


public enum EGameState
{
    attract,
    main_menu,
    options,
    pause_menu,
    gameplay,
    wave_begin,
    game_over,
    leaderboards,
    enter_name,
    MAX
}
