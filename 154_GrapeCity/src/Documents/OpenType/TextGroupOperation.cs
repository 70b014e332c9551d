using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Represents a group of textItems within a main group.
    /// </summary>
    internal class TextGroupOperation : TextOperation
    {
        /// <summary>
        /// Copies count items starting at startElement; the range must lie inside items or the
        /// indexer throws. Child transforms are left untouched here, unlike the other constructor.
        /// </summary>
        internal TextGroupOperation(List<SvgOperation> items, int startElement, int count)
        {
            var list = new List<SvgOperation>(count);
            this.FontFamily = list;
            for (int i = 0; i < count; i++)
            {
                list.Add(items[startElement + i]);
            }
            // Identity marks a group that adds no transform of its own.
            ((SvgOperation)this).NewTransform = System.Numerics.Matrix3x2.Identity;
        }

        internal TextGroupOperation(List<SvgOperation> items, int startElement, int count, System.Numerics.Matrix3x2 transform, System.Numerics.Matrix3x2 parentTransform)
        {
            var list = new List<SvgOperation>(count);
            this.FontFamily = list;
            for (int i = 0; i < count; i++)
            {
                SvgOperation item = items[startElement + i];

                // The transform is stored here, and removed from the child items.
                // Instead, when rendering a group item, the transform is only applied to
                // the group item itself.
                item.NewTransform = null;
                list.Add(item);
            }
            // The parent transform is kept apart from the group's own transform so both can be
            // applied when the group is drawn.
            ((SvgOperation)this).Transform = parentTransform;
            ((SvgOperation)this).NewTransform = transform;
        }

        internal new List<SvgOperation> FontFamily { get; }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.TextGroup;
    }
}
