/*
 * Models a math structure with a base element and a subscript element. After
 * OMathStructCollection.Insert places it, CreateChildren appends the two elements, base first. For
 * existing content, LoadChildren finds them by element type among the children. Remove detaches
 * both elements before the structure itself.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a subscript object in an office math structure.
    /// </summary>
    public class OMathSubscript : OMathStruct
    {
        private OMathElement _base;
        private OMathElement _subscript;

        internal OMathSubscript(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the struct type of this office math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.Subscript;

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
        /// Gets the structure's subscript.
        /// </summary>
        public OMathElement Subscript
        {
            get { return _subscript; }
            private set
            {
                _subscript = value;
            }
        }

        internal override void Remove(bool allChildren)
        {
            Base.Remove(true);
            Subscript.Remove(true);
            base.Remove(allChildren);
        }

        internal override void CreateChildren()
        {
            Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Base.Insert(this, InsertLocation.End, false, false);
            Subscript = new OMathElement(ParentBody, OMathElementType.Subscript, true, -1);
            Subscript.Insert(this, InsertLocation.End, false, false);
        }

        internal override void LoadChildren()
        {
            Base = GetBase();
            // FindAncestor looks up the first child element of type Subscript, or gives null if
            // there is none.
            Subscript = FindAncestor();
        }

        internal override ContentObject Clone(Body body)
        {
            // The copy carries no settings or elements, and its Base and Subscript stay null until
            // CreateChildren or LoadChildren runs.
            return new OMathSubscript(body);
        }
    }
}
