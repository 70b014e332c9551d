/*
 * Builds a group operation that owns a list of child SVG operations, optionally with a clip path
 * or custom attributes. The constructors move transforms between the group and its children so
 * that each transform is applied once. They either lift the transform onto the group and clear it
 * on the children, or fold the inverse of an invertible group transform into each child's
 * transform.
 */
using GrapeCity.Documents.Svg;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Represents a group of graphics operations.
    /// </summary>
    internal class GroupOperation : SvgOperation
    {
        private List<SvgCustomAttribute> customAttributes;

        /// <summary>
        /// The child's transform moves onto the group and is cleared on the child, so rendering
        /// applies it once, at group level.
        /// </summary>
        internal GroupOperation(SvgOperation graphicsItem)
        {
            this.NewTransform = graphicsItem.NewTransform;

            this.Operations = new List<SvgOperation>(1) { graphicsItem }; 

            graphicsItem.NewTransform = null;
        }

        internal GroupOperation(SvgClipPathElement clipPath, List<SvgOperation> items, System.Numerics.Matrix3x2 groupTransform)
            : this(items, groupTransform, true)
        {
            this.ClipPath = clipPath;
        }

        internal GroupOperation(SvgClipPathElement clipPath, List<SvgOperation> items, int startItem, int itemCount, System.Numerics.Matrix3x2 groupTransform)
            : this(items, startItem, itemCount, groupTransform)
        {
            this.ClipPath = clipPath;
        }

        /// <summary>
        /// The list is kept as given, not copied, and the group transform is identity.
        /// </summary>
        internal GroupOperation(List<SvgOperation> graphicsItems, List<SvgCustomAttribute> customAttributes)
        {
            this.Operations = graphicsItems;
            this.customAttributes = customAttributes;
            this.NewTransform = System.Numerics.Matrix3x2.Identity;
        }

        internal GroupOperation(List<SvgOperation> items, System.Numerics.Matrix3x2 transform, bool useTransformAsIs)
        {
            this.Operations = items;

            // With useTransformAsIs the given transform replaces every child's own transform
            // outright.
            if (useTransformAsIs)
            {
                this.NewTransform = transform;

                for (int countOfI = items.Count, i = 0; i < countOfI; i++)
                {
                    items[i].NewTransform = null;
                }
            }
            else if (System.Numerics.Matrix3x2.Invert(transform, out var inverseTransform))
            {
                this.NewTransform = transform;

                for (int countOfI = items.Count, i = 0; i < countOfI; i++)
                {
                    var item = items[i];
                    // Each child keeps its net effect, because the child's transform times the
                    // inverse times the group transform equals the child's old transform. With a
                    // scale-2 group, a child translation by (10,0) becomes translate then scale
                    // 0.5, and the group's scale 2 restores it. Every child must have a non-null
                    // NewTransform, or Value throws.
                    item.NewTransform = item.NewTransform.Value * inverseTransform;
                }
            }
            else
            {
                // When the group transform is singular, the children are left untouched and the
                // group adds nothing.
                this.NewTransform = System.Numerics.Matrix3x2.Identity;
            }
        }

        internal GroupOperation(List<SvgOperation> items, int startElement, int count, System.Numerics.Matrix3x2 transform)
        {
            // Only the given range is copied into a new list, but the shared child objects still
            // lose their transforms.
            var list = new List<SvgOperation>(count);
            this.Operations = list;
            for (int i = 0; i < count; i++)
            {
                SvgOperation item = items[startElement + i];

                item.NewTransform = null;
                list.Add(item);
            }

            this.NewTransform = transform;
        }

        internal List<SvgOperation> Operations { get; }

        internal List<SvgCustomAttribute> Attributes
        {
            get { return this.customAttributes; }
            set { this.customAttributes = value; }
        }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Group;
    }
}
