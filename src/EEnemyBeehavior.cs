/*
 * Two enemy behaviours: move toward a goal, or stand and fire.
 */
using UnityEngine;
using UnityEngine.Events;

public enum EEnemyBeehavior
{
    move_to_goal,
    stand_and_fire,
}
