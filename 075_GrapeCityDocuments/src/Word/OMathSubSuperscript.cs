/*
 * Models a math structure holding three child elements, a base, a subscript and a superscript,
 * plus an optional script-alignment flag. OMathStructCollection.Insert constructs it, places it in
 * the range and then calls CreateChildren, which builds and appends the three elements. A
 * structure read from existing content instead uses LoadChildren, which looks up its elements by
 * element type among its children. Remove detaches the three elements before the structure itself,
 * and Clone copies only the alignment flag.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a sub-superscript object in an office math structure.
    /// </summary>
    public class OMathSubSuperscript : OMathStruct
    {
        private OMathElement _base;
        private OMathElement _subscript;
        private OMathElement _superscript;

        internal OMathSubSuperscript(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the struct type of this office math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.SubSuperscript;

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

        /// <summary>
        /// Gets or sets a Boolean value that indicates whether to align scripts in the structure.
        /// </summary>
        public bool AlignScripts
        {
            get
            {
                return _alignScripts.GetValueOrDefault();
            }
            set
            {
                _alignScripts = value;
            }
        }
        /// <summary>
        /// Null means unset, and the getter then reports false; HasAlignScriptsValue lets Clone
        /// tell an unset flag apart from an explicit false.
        /// </summary>
        private bool? _alignScripts;

        internal override void Remove(bool allChildren)
        {
            Base.Remove(true);
            Subscript.Remove(true);
            Superscript.Remove(true);
            base.Remove(allChildren);
        }

        internal override void CreateChildren()
        {
            // Each element is appended at the end, so the children end up ordered base, subscript,
            // superscript; Insert in the collection calls this only after placing the structure.
            Base = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Base.Insert(this, InsertLocation.End, false, false);
            Subscript = new OMathElement(ParentBody, OMathElementType.Subscript, true, -1);
            Subscript.Insert(this, InsertLocation.End, false, false);
            Superscript = new OMathElement(ParentBody, OMathElementType.Superscript, true, -1);
            Superscript.Insert(this, InsertLocation.End, false, false);
        }

        internal bool HasAlignScriptsValue => _alignScripts != null;

        internal override void LoadChildren()
        {
            // FindAncestor returns the first child element of type Subscript; each of these
            // lookups yields null when no child of that type exists.
            Subscript = FindAncestor();
            Superscript = GetSuperscript();
            Base = GetBase();
        }

        internal override ContentObject Clone(Body body)
        {
            // Only the alignment flag is copied, so Base, Subscript and Superscript stay null on
            // the copy.
            var r = new OMathSubSuperscript(body);
            if (HasAlignScriptsValue)
            {
                r._alignScripts = _alignScripts.Value;
            }
            return r;
        }
    }
}
