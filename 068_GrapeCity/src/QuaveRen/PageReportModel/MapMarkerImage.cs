using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the image source, MIME type, transparent color, and resize mode properties of the map marker image.
    /// </summary>
    public sealed class MapMarkerImage : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapMarkerImage"/> class.
        /// </summary>
        public MapMarkerImage()
        {
            // Source, ResizeMode and TransparentColor are stored as the text of their enum or
            // color names, matching the DefaultValue attributes so that a fresh instance reads as
            // unchanged; Value and MIMEType stay null.
            Source = ImageSource.Embedded.ToString();
            ResizeMode = ResizeModes.AutoFit.ToString();
            TransparentColor = "White";
        }

        /// <summary>
        /// Gets or sets an expression for the source of the image.
        /// </summary>
        [ExpressionBaseType(typeof(ImageSource))]
        [DefaultValue(ImageSource.Embedded)]
        public ExpressionInfo Source { get; set; }

        /// <summary>
        /// Gets or sets an expression for the value of the image.
        /// </summary>
        public ExpressionInfo Value { get; set; }

        /// <summary>
        /// Gets or sets an expression for the MIME type of the image.
        /// </summary>
        public ExpressionInfo MIMEType { get; set; }

        /// <summary>
        /// Gets or sets an expression for the transparent color of the image.
        /// </summary>
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue("White")]
        public ExpressionInfo TransparentColor { get; set; }

        /// <summary>
        /// Gets or sets an expression for the resize mode of the image.
        /// </summary>
        [ExpressionBaseType(typeof(ImageResizeMode))]
        [DefaultValue(ResizeModes.AutoFit)]
        public ExpressionInfo ResizeMode { get; set; }
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()

        {
            // The clone is shallow: the new marker image shares the same ExpressionInfo instances
            // as this one rather than copying them.
            var properties = this;
            // Every property is copied over the constructor defaults, so a null in the source
            // stays null in the copy.
            return new MapMarkerImage
            {
                Source = properties.Source,
                Value = properties.Value,
                MIMEType = properties.MIMEType,
                TransparentColor = properties.TransparentColor,
                ResizeMode = properties.ResizeMode
            };
        }
        #region Static
        /// <summary>
        /// Yields all five expressions in a fixed order, including any that are null; callers must
        /// tolerate null entries.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Source;
            yield return Value;
            yield return MIMEType;
            yield return TransparentColor;
            yield return ResizeMode;
        }
        #endregion
        /// <summary>
        /// Specifies the default values for all the elements of the <see cref="MapMarkerImage" /> class.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// The default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.MapMarkerImage.Source" /> property.
            /// </summary>
            public const ImageSource Source = ImageSource.Embedded;

            /// <summary>
            /// The default value of the <see cref="GrapeCity.QuaveRen.PageReportModel.MapMarkerImage.ResizeMode" /> property.
            /// </summary>
            public const ResizeModes ResizeMode = ResizeModes.AutoFit;

            /// <summary>
            /// The default value of the <see cref="MapMarkerImage.TransparentColor" /> property.
            /// </summary>
            public const string TransparentColor = "White";
        }
        /// <summary>
        /// Specifies the map marker image resize mode.
        /// </summary>
        public enum ImageResizeMode
        {
            /// <summary>
            /// Resize the image while maintaining its aspect ratio 
            /// </summary>
            AutoFit,
            /// <summary>
            /// Do not resize the image
            /// </summary>
            None
        }
    }
}
