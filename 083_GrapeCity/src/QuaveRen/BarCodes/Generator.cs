/*
 * Declares barcode building blocks. They are enums for measurement unit and caption position, a
 * change-notification hook, and a render buffer that takes encoded bar patterns, guard bars and
 * caption characters and then exposes them as items. The barcode contract takes a value and
 * check-digit choice in Init, reports its caption and options, sizes itself from a desired size,
 * and draws at a location on a drawing device.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.BarCodes
{
    /// <summary>
    /// Numbering starts at 1, so Inch is 2, Point 3, Twips 4 and Pixel 5; default(Unit) is 0 and
    /// names no member.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum Unit
    {
        MilliMetric = 1,
        Inch,
        Point,
        Twips,
        Pixel
    }
      
    /// <summary>
    /// Default is 0, so an unset caption position reads as Default and not Center.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum MessagePos
    {
        Default,
        Center,
        Left,
        Right,
        Even
    }

    interface INotify
    {
        void ChangeValue(object sender);
    }

    interface IBarcodeRenderBuffer
    {
        bool AppendPattern505(string data505);

        bool AppendPattern93(string data93);

        void GuardBar(bool startEnd);

        bool AppendPatternS2(string dataS2);

        bool AppendPatternS(string dataS);

        bool AppendPatternS4(string dataS4);
        bool AppendPattern412(string data412);
        /// <summary>
        /// Items returns BufferItem values, so the buffer's content can be enumerated after the
        /// Append and GuardBar calls.
        /// </summary>
        IEnumerable<RenderBuffer.BufferItem> Items { get; }
        void AppendLabel(char ch);
        void AppendChecksumLabel(char ch);
    }

    interface IBarCode
    {
        void Init(string value, bool checkDigit);
        string CaptionLabel { get; }
        bool HasFnc1Support { get; }
        Options.BarCodeOptionsBase Options { get; }
        void Render(Extensibility.Rendering.Components.Barcode.IDrawingDevice dc, System.Drawing.PointF location);
        /// <summary>
        /// Takes a desired size and returns a SizeF, so the caller learns the size it will get
        /// before calling Render.
        /// </summary>
        System.Drawing.SizeF CalculateSize(System.Drawing.SizeF desiredSize);
        double FixedModuleSize { get; set; }
        bool IsAutoModuleSize { get; set; }
        Options.GS1CompositeType GS1CompositeType { get; set; }
        BarEngine.EncodingMode Mode { get; set; }
    }

}
