using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the collection of <see cref="FillFormat"/> elements that are used as effects in a shape.
    /// </summary>
    /// <remarks>
    /// When <see cref="FillType.Solid"/> is specified for <see cref="FillFormat.Type"/> of this element,
    /// the color of shape filled by <see cref="FillFormat"/> can be changed dynamically by calling Add()
    /// of the collection of <see cref="Word.FillFormat"/> elements.
    /// </remarks>
    /// <example>
    /// <code lang="cs">
    /// 
    ///
    /// // Before
    /// // The first <see cref="FillFormat.Type"/> of this shape is <see cref="FillType.Solid"/> and 
    /// // the <see cref="SolidColor.RGB"/> is <see cref="Color.Blue"/>.
    /// // The second <see cref="FillFormat.Type"/> of this shape is <see cref="FillType.Gradient"/>.
    /// 
    /// // Before Add()
    /// // (The rectangle is paint by blue.)
    /// 
    /// Shape shape = paragraph.Shapes.AddShape(
    ///     ShapeType.Rectangle, 
    ///     new PointF(0f, 0f), 
    ///     new SizeF(360f, 108f), 
    ///     HorizontalPosition.Page, 
    ///     VerticalPosition.Paragraph);
    ///     
    /// // After Add()
    /// // (The rectangle is paint by RGB(255,133,102).)
    /// 
    /// FillFormat fillFormat = shape.Fill.FillFormatList.Add();
    /// fillFormat.SolidFill.RGB = Color.FromArgb(255, 133, 102);
    /// </code>
    /// </example>
    public class FillFormatList : FormattingBagList<FillFormat>
    {
        /// <summary>
        /// Each new element is Solid, allows every fill type, uses Portrait for both levels and
        /// white, and has the outline flag set.
        /// </summary>
        internal FillFormatList(IFormattingSource2 attachInfo, string rootKey)
            : base(attachInfo, rootKey, (a, b) => new FillFormat(a, b, FillType.Solid,
                ThemeColor2.All, ThemeDefaults.Portrait, ThemeDefaults.Portrait,
                Color.White, true))
        {
        }

        /// <summary>
        /// Appends the new element at the end.
        /// </summary>
        public FillFormat Add() => Insert(Count);

        public override void Remove(int index)
        {
            // Removal is refused at 3 or fewer elements. For example, a list of 4 can lose one and
            // stop at 3.
            if (Count <= 3)
            {
                throw new InvalidOperationException(string.Format(LocalizedMessages.Message169, 3));
            }

            base.Remove(index);
        }
    }

}
