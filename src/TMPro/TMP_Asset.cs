using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Public structure containing pre-packed Sprite Glyph information which can be used to construct text elements.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }


    /// <summary>
    /// Utility functions for Sprite Assets
    /// </summary>
    namespace SpriteAssetUtilities
    {
        /// <summary>
        /// None comes first, so it is this enum's default value.
        /// </summary>
        public enum SpriteAssetImportFormats 
        {
            None,
            TexturePacker,
        }
    }
}
