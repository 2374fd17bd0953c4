/*
 * Declares option types for a calendar control: change flags, text alignment codes, date view
 * modes, and a Pattern struct holding size percentages, a fill color and text styling.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Color = Xamarin.Forms.Color;
using Rectangle = Xamarin.Forms.Rectangle;

namespace AppPacientes.CustomRenderers.CalendarControl
{
    [Flags]
    public enum CalandarChanges
    {
        MaxMin = 0b000_0001,
        StartDate = 0b000_0010,
        StartDay = 0b000_0100,
        /// <summary>
        /// All is the bitwise OR of the three single-bit flags: 1 | 2 | 4 = 7.
        /// </summary>
        All = 0b000_0111
    }

    /// <summary>
    /// Each value adds a horizontal bit (1 left, 2 center, 4 right) to a vertical bit (8 top, 16
    /// center, 32 bottom), so Middle = 2 + 16 = 18.
    /// </summary>
    public enum TextAlign
    {
        LeftTop = 9, // 00001001
        LeftCenter = 17, // 00010001
        LeftBottom = 33, // 00100001
        CenterTop = 10, // 00001010
        Middle = 18, // 00010010
        CenterBottom = 34, // 00100010
        RightTop = 12, // 00001100
        RightCenter = 20, // 00010100
        RightBottom = 36 // 00100100
    }

    public enum DateTypeEnum
    {
        Normal = 0,
        Month = 1,
        Year = 2
    }

    // ReSharper disable NotAccessedField.Global
    // ReSharper disable UnusedAutoPropertyAccessor.Global
    public struct Pattern
    {
        public float WidthPercent;
        public float HightPercent;
        public Color Color;
        public string Text;
        public Color TextColor;
        public float TextSize;
        public TextAlign TextAlign;
    }
    // ReSharper restore NotAccessedField.Global
    // ReSharper restore UnusedAutoPropertyAccessor.Global
}
