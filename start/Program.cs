// Plays Unity's part from the console: builds the scene, steps a frame per input frame and prints the UI texts that changed.
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public static class Program
{
    public static int Main()
    {
        Scene.Build();
        GameObject goCanvas = GameObject.Find("Canvas");
        Dictionary<TextMeshProUGUI, string> dictPrinted = new Dictionary<TextMeshProUGUI, string>();
        string strLine;
        while ((strLine = Console.ReadLine()) != null)
        {
            string[] aParts = strLine.Trim().Split(' ', 2);
            if (aParts[0] == "type")
            {
                Engine.Step(new string[0], aParts.Length > 1 ? aParts[1] : "");
            }
            else
            {
                string[] aKeys = aParts[0] == "-" || aParts[0] == "" ? new string[0] : aParts[0].Split(',');
                int iFrames = aParts.Length > 1 ? int.Parse(aParts[1]) : 1;
                for (int i = 0; i < iFrames; i++)
                {
                    Engine.Step(aKeys, "");
                }
            }

            // A text hidden since it was printed counts as unprinted, so it shows again when it comes back.
            Dictionary<TextMeshProUGUI, string> dictShown = new Dictionary<TextMeshProUGUI, string>();
            foreach (TextMeshProUGUI txt in goCanvas.GetComponentsInChildren<TextMeshProUGUI>())
            {
                string strText = txt.text ?? "";
                dictPrinted.TryGetValue(txt, out string strOld);
                if (txt.enabled && strText != (strOld ?? ""))
                {
                    Console.WriteLine(txt.name + ": " + strText.Replace("\n", " / "));
                }
                if (txt.enabled)
                {
                    dictShown[txt] = strText;
                }
            }
            dictPrinted = dictShown;
        }
        return 0;
    }
}
