using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace TMPro
{
    /// <summary>
    /// The horizontal alignment options of text in a text container.
    /// </summary>
    public enum _HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }


    /// <summary>
    /// The vertical alignment options of text in a text container.
    /// </summary>
    public enum _VerticalAlignmentOptions
    {
        /// <summary>
        /// These start at 0x100, above every horizontal flag, so one horizontal and one vertical
        /// option can be ORed into a single value without collision.
        /// </summary>
        Top = 0x100, Middle = 0x200, Bottom = 0x400, Baseline = 0x800, Geometry = 0x1000, Capline = 0x2000
    }


    public enum VertexSortingOrder { Normal = 0x0, Reverse = 0x1 };


    public interface ITextElement
    {
        Material sharedMaterial { get; }

        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }
}
