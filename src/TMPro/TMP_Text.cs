/*
 * Declares TextMesh Pro enums and small structs for text element kinds, masking, texture mapping,
 * render flags, caret side, tag values and units, page layout and parsed tag attributes.
 */
using UnityEngine.Events;


namespace TMPro
{
    public enum TMP_TextElementType { Character, Sprite }
    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
    public enum MaskingOffsetMode { Percentage, Pixel }

    /// <summary>
    /// The mapping type like how would the texture be mapped.
    /// </summary>
    public enum TextureMappingOptions { Character = 0, Line = 1, Paragraph = 2, MatchAspect = 3 }

    /// <summary>
    /// Render sets all eight low bits and DontRender sets none.
    /// </summary>
    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }

    public enum CaretPosition { None = 0, Left = 1, Right = 2 }

    public enum Compute_DistanceTransform_EventTypes { Processing = 0, Completed = 1 }

    /// <summary>
    /// Each non-zero TagType is a distinct bit, so values can be OR-ed together.
    /// </summary>
    public enum TagType { None = 0x0, NumericalValue = 0x1, StringValue = 0x2, ColorValue = 0x4 }

    public enum TagUnits { Pixels = 0, FontUnits = 1, Percentage = 2 }

    /// <summary>
    /// One page's character range with its ascender, baseline and descender.
    /// </summary>
    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }

    /// <summary>
    /// A parsed attribute keeps its name hash and where its value lies, its kind and hash.
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueLength;
        public int valueHashCode;
    }
}
