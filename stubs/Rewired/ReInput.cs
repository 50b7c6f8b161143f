// Stands in for Rewired's input: player 0 reads the keyboard through one fixed map.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Named actions and axes map to keyboard keys through fixed tables.
    /// </summary>
    public static class ReInput
    {
        public static PlayerList players = new PlayerList();
    }

    public class PlayerList
    {
        Player player = new Player();

        /// <summary>
        /// The id is ignored, so every id gets the same player; Rewired keeps a separate player for
        /// each id.
        /// </summary>
        public Player GetPlayer(int iPlayerId)
        {
            return player;
        }
    }

    public class Player
    {
        static Dictionary<string, string> dictButtonKeys = new Dictionary<string, string>
        {
            { "PlayerFire", "space" },
            { "ClickBee", "r" },
        };

        // Each axis: the key for -1, then the key for +1.
        static Dictionary<string, string[]> dictAxisKeys = new Dictionary<string, string[]>
        {
            { "MoveHorizontal", new string[] { "a", "d" } },
            { "MoveVertical", new string[] { "s", "w" } },
            { "AimHorizontal", new string[] { "left", "right" } },
            { "AimVertical", new string[] { "down", "up" } },
        };

        public bool GetButton(string strAction)
        {
            return Input.GetKey(dictButtonKeys[strAction]);
        }

        public bool GetButtonDown(string strAction)
        {
            return Input.GetKeyDown(dictButtonKeys[strAction]);
        }

        public Vector2 GetAxis2D(string strAxisX, string strAxisY)
        {
            return new Vector2(GetAxis(strAxisX), GetAxis(strAxisY));
        }

        float GetAxis(string strAxis)
        {
            string[] keys = dictAxisKeys[strAxis];
            float fValue = 0.0f;
            if (Input.GetKey(keys[0]))
            {
                fValue -= 1.0f;
            }
            if (Input.GetKey(keys[1]))
            {
                fValue += 1.0f;
            }
            return fValue;
        }
    }
}
