/*
 * Models a math structure with a base element and a superscript element. CreateChildren builds
 * them after OMathStructCollection.Insert places the structure, or LoadChildren finds them by
 * element type when it is read from existing content. Remove detaches both elements before the
 * structure itself.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a superscript object in an office math structure.
    /// </summary>
    public class OMathSuperscript : OMathStruct
    {
        private OMathElement _base;
        private OMathElement _superscript;

        internal OMathSuperscript(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the struct type of this office math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.Superscript;

        /// <summary>
        /// Gets the structure's base.
        /// </summary>
        public OMathElement Base
        {
            get { return _base; }
            private set
            {
                _base = value;
            }
        }

        /// <summary>
        /// Gets the structure's superscript.
        /// </summary>
        public OMathElement Superscript
        {
            get { return _superscript; }
            private set
            {
                _superscript = value;
            }
        }

        internal override void Remove(bool allChildren)
        {
            Base.Remove(true);
            Superscript.Remove(true);
            base.Remove(allChildren);
        }

        internal override void CreateChildren()
        {
            Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Base.Insert(this, InsertLocation.End, false, false);
            // Appended after the base, so the children are ordered base, then superscript.
            Superscript = new OMathElement(ParentBody, OMathElementType.Superscript, true, -1);
            Superscript.Insert(this, InsertLocation.End, false, false);
        }

        internal override void LoadChildren()
        {
            // Each lookup returns the first child of the matching element type, or null if there
            // is none, so the order of the two lookups does not affect the result.
            Superscript = GetSuperscript();
            Base = GetBase();
        }

        internal override ContentObject Clone(Body body)
        {
            // Nothing besides the body passes to the copy, and its Base and Superscript stay null
            // until CreateChildren or LoadChildren runs.
            return new OMathSuperscript(body);
        }
    }
}
