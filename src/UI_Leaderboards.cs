using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UI_Leaderboards : TM_UI_Base
{
    public TextMeshProUGUI txtEntries;

    List<string> listNames = new List<string>();
    List<int> listScores = new List<int>();
    float fTimeShown;

    public override void TurnOn()
    {
        base.TurnOn();
        fTimeShown = 0.0f;

        string strEntries = string.Empty;
        for (int i = 0; i < listNames.Count; i++)
        {
            strEntries += (i + 1) + ". " + listNames[i] + " " + listScores[i] + "\n";
        }
        txtEntries.text = strEntries;
    }

    void Update()
    {
        fTimeShown += Time.deltaTime;

        // The delay keeps the key that closed the last screen from skipping this one.
        if (fTimeShown > 1.0f && Input.anyKey)
        {
            // GameManager's attract state doesn't hide this panel, so it hides itself.
            TurnOff();
            GameManager.GetGame().EndGameOverState();
        }
    }

    public void SubmitHighScore(string strName, int iScore)
    {
        // Kept highest first; a tie goes below the scores already there.
        int iIndex = 0;
        while (iIndex < listScores.Count && listScores[iIndex] >= iScore)
        {
            iIndex++;
        }

        listNames.Insert(iIndex, strName);
        listScores.Insert(iIndex, iScore);
    }
}
