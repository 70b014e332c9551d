/*
 * Describes how a shape or chart part is filled. Fill kinds are chosen by calling methods rather
 * than by setting properties. Type, Pattern, GradientStyle, GradientVariant, GradientDegree,
 * PresetGradientType and PresetTexture are read-only. Solid, Patterned, OneColorGradient,
 * TwoColorGradient, PresetGradient, PresetTextured, UserPicture and UserTextured are the only
 * members that take those values as arguments.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IFillFormat
    {
        IColorFormat PatternColor { get; }
        IColorFormat Color { get; }
        bool Visible { get; set; }
        double GradientAngle { get; set; }
        double GradientDegree { get; }
        IGradientStops GradientStops { get; }
        GradientStyle GradientStyle { get; }
        int GradientVariant { get; }
        PatternType Pattern { get; }
        PresetGradientType PresetGradientType { get; }
        PresetTexture PresetTexture { get; }
        bool RotateWithObject { get; set; }
        TextureAlignment TextureAlignment { get; set; }
        double TextureHorizontalScale { get; set; }
        double TextureOffsetX { get; set; }
        double TextureOffsetY { get; set; }
        double TextureVerticalScale { get; set; }
        PathShapeType GradientPathType { get; set; }
        double Transparency { get; set; }
        FillType Type { get; }
        /// <summary>
        /// OneColorGradient is the only method with a degree argument, matching the read-only
        /// GradientDegree.
        /// </summary>
        void OneColorGradient(GradientStyle style, int variant, double degree);
        void Patterned(PatternType pattern);
        void PresetGradient(GradientStyle style, int variant, PresetGradientType presetGradientType);
        void PresetTextured(PresetTexture presetTexture);
        void Solid();
        void TwoColorGradient(GradientStyle style, int variant);
        /// <summary>
        /// The picture and texture fills each accept either a file name or a stream together with
        /// its ImageType.
        /// </summary>
        void UserPicture(string fileName);
        void UserPicture(Stream stream, ImageType type);
        void UserTextured(string fileName);
        void UserTextured(Stream stream, ImageType type);
    }
}
