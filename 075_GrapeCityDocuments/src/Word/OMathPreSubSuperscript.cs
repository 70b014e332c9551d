/*
 * Models a pre-subscript-superscript math struct as three child elements held in fields:
 * subscript, superscript and base. Either CreateChildren builds and inserts them, or LoadChildren
 * binds them from content already in the body. The public getters return null until one of the two
 * has run.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// A pre-subscript-superscript structure.
    /// </summary>
    public class OMathPreSubSuperscript : OMathStruct
    {
        OMathElement _subEle;
        OMathElement _supEle;
        OMathElement _ele;

        internal OMathPreSubSuperscript(Body body) : base(body)
        {
        }

        /// <inheritdoc/>
        public override OMathStructType StructType
        {
            get { return OMathStructType.PreSubSuperscript; }
        }

        /// <summary>
        /// Gets the lower limit of this struct.
        /// </summary>
        public OMathElement Subscript
        {
            get => _subEle;
            private set => _subEle = value;
        }

        /// <summary>
        /// Gets the upper limit of this struct.
        /// </summary>
        public OMathElement Superscript
        {
            get => _supEle;
            private set => _supEle = value;
        }

        /// <summary>
        /// Gets the operand of this struct.
        /// </summary>
        public OMathElement Base
        {
            get => _ele;
            private set => _ele = value;
        }

        /// <summary>
        /// The three children are removed with their content before the base removal of the struct
        /// itself, so all three fields must already be set.
        /// </summary>
        internal override void Remove(bool removeContent)
        {
            Subscript.Remove(true);
            Superscript.Remove(true);
            Base.Remove(true);
            base.Remove(removeContent);
        }

        /// <summary>
        /// Each child is appended at the end of this struct, so the order of these calls fixes the
        /// child order: subscript, superscript, then base.
        /// </summary>
        internal override void CreateChildren()
        {
            Subscript = new OMathElement(ParentBody, OMathElementType.Subscript, true, -1);
            Subscript.Insert(this, InsertLocation.End, false, false);
            Superscript = new OMathElement(ParentBody, OMathElementType.Superscript, true, -1);
            Superscript.Insert(this, InsertLocation.End, false, false);
            Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Base.Insert(this, InsertLocation.End, false, false);
        }

        /// <summary>
        /// Reassigns the three fields from existing children, in the same subscript, superscript,
        /// base order that CreateChildren uses.
        /// </summary>
        internal override void LoadChildren()
        {
            Subscript = FindAncestor();
            Superscript = GetSuperscript();
            Base = GetBase();
        }

        /// <summary>
        /// Only a bare struct is made. The copy holds no children, and this struct has no settings
        /// of its own to carry over.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            return new OMathPreSubSuperscript(body);
        }
    }
}
