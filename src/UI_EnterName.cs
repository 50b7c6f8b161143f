/*
 * Builds a name from typed characters each frame: backspace drops the last character, and any
 * other character except Enter is appended. Enter with a non-empty name stores it, submits it with
 * the current score to the leaderboards and switches to the leaderboards state. The text field
 * mirrors the name after each frame.
 */
using UnityEngine;
using TMPro;

public class UI_EnterName : TM_UI_Base
{
    public TextMeshProUGUI txtName;

    string strName = string.Empty;

    void Update()
    {
        foreach (char c in Input.inputString)
        {
            if (c == '\b')
            {
                if (strName.Length > 0)
                {
                    strName = strName.Substring(0, strName.Length - 1);
                }
            }
            else if (c == '\n')
            {
                // Enter on an empty name does nothing.
                if (strName.Length > 0)
                {
                    GameManager theGame = GameManager.GetGame();
                    theGame.SetHighScoreName(strName);
                    theGame.uiLeaderboards.SubmitHighScore(strName, theGame.GetScore());
                    theGame.SetGameState(EGameState.leaderboards);
                    // Characters typed after Enter in the same frame are discarded.
                    break;
                }
            }
            else
            {
                strName += c;
            }
        }

        txtName.text = strName;
    }
}
