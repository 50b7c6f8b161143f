/// <summary>
/// Attract-screen panel with no behaviour beyond TM_UI_Base's show and hide.
/// </summary>
public class UI_Attract : TM_UI_Base
{
}
