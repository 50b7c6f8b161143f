// Stands in for TextMeshPro's font asset, only named by the game's font settings.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }
}
