/*
 * Game-over panel that only holds a reference to its score text.
 */
using TMPro;

public class UI_GameOver : TM_UI_Base
{
    public TextMeshProUGUI txtScore;
}
