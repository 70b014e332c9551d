using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an office math structure.
    /// </summary>
    public abstract class OMathStruct : ContentObject, IBrowsable<OMathStruct>
    {
        private AdjustValueCollection _ifmt;

        internal OMathStruct(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous office math structure, or null if this is the first.
        /// </summary>
        public OMathStruct Previous
        {
            get
            {
                return ParentBody.findPreviousContentByDoubleLinkedList<OMathStruct>(Start, null, MarkerType.Start);
            }
        }

        /// <summary>
        /// Gets the next office math structure, or null if this is the last.
        /// </summary>
        public OMathStruct Next
        {
            get
            {
                return ParentBody.findNextContentByDoubleLinkedList<OMathStruct>(Start, null, MarkerType.Start);
            }
        }

        /// <summary>
        /// Gets the struct type of this office math structure.
        /// </summary>
        /// <exception cref="NotSupportedException">This property is not supported for this member.</exception>
        public virtual OMathStructType StructType
        {
            get
            {
                // The base type has no struct type of its own; every concrete structure overrides
                // this.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the parent OMath structure if the structure exists in the OMath structure, otherwise null.
        /// </summary>
        public OMath ParentOMath
        {
            get
            {
                return FindAncestor<OMath>();
            }
        }

        /// <summary>
        /// Gets the parent office math structure if the structure exists in another structure, otherwise null.
        /// </summary>
        public OMathStruct ParentStruct
        {
            get
            {
                return FindAncestorOfKind(ContentKind.Structure) as OMathStruct;
            }
        }

        /// <summary>
        /// Gets the parent OMath element
        /// if the parent element exists, otherwise null.
        /// </summary>
        public OMathElement ParentElement
        {
            get
            {
                return ParentContent as OMathElement;
            }
        }

        /// <summary>
        /// Gets the nesting-level of child structures in the OMath structure.
        /// The structures that doesn't have child structures have a nesting-level of zero;
        /// Instead, the structure have one or more child structures have a nesting-level greater than zero.
        /// For example, the structure A has a child structure A1, and the structure A1 have child structure A2.
        /// property NestingLevel of structure A1 returns 1, and NestingLevel of structure A2 returns 2.
        /// </summary>
        public int NestingLevel => ParentStruct?.NestingLevel + 1 ?? 0;

        internal override ContentKind ContentKind => ContentKind.Structure;

        /// <summary>
        /// A structure may only be placed directly in an OMath or an OMathElement.
        /// </summary>
        internal override Type[] AllowedParentTypes => SupportedFmts;

        private static readonly Type[] SupportedFmts = new[] { typeof(OMath), typeof(OMathElement) };

        /// <summary>
        /// A structure is never split; Split2 returns the same object instead of a second part.
        /// </summary>
        internal override bool IsSplittable => false;

        internal override ContentObject Split2()
        {
            return this;
        }

        internal override ContentCategory ParentRelation => ContentCategory.Container;

        internal abstract void CreateChildren();

        internal abstract void LoadChildren();

        /// <summary>
        /// Returns the first child element of type Subscript, or null when there is none.
        /// </summary>
        internal OMathElement FindAncestor()
        {
            return GetElement(OMathElementType.Subscript);
        }

        internal OMathElement GetSuperscript()
        {
            return GetElement(OMathElementType.Superscript);
        }

        internal OMathElement GetBase()
        {
            return GetElement(OMathElementType.Base);
        }

        internal OMathElement GetNumerator()
        {
            return GetElement(OMathElementType.Numerator);
        }

        internal OMathElement GetDenominator()
        {
            return GetElement(OMathElementType.Denominator);
        }

        internal OMathElement GetFunctionName()
        {
            return GetElement(OMathElementType.FunctionName);
        }

        /// <summary>
        /// Returns the same child as GetBase, because both match the Base type.
        /// </summary>
        internal OMathElement GetBaseElement()
        {
            return GetElement(OMathElementType.Base);
        }

        internal OMathElement GetLimit()
        {
            return GetElement(OMathElementType.Limit);
        }

        internal OMathElement GetDegree()
        {
            return GetElement(OMathElementType.Degree);
        }

        /// <summary>
        /// The radicand uses the Base element type, so this returns the same child as GetBase.
        /// </summary>
        internal OMathElement GetRadicand()
        {
            return GetElement(OMathElementType.Base);
        }

        #region Private Methods
        private OMathElement GetElement(OMathElementType type)
        {
            // Picks the first matching child in child order and ignores any later duplicates.
            // Returns null when no child has that type.
            return (OMathElement)Children.Where(i => i is OMathElement && ((OMathElement)i).ElementType == type).FirstOrDefault();
        }
        #endregion

        internal AdjustValueCollection RunFormat
        {
            get
            {
                return _ifmt;
            }
            set
            {
                _ifmt = value;
            }
        }
    }
}
