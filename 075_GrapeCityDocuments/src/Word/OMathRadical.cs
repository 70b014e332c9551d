using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a radical object in an office math structure. A radical can be a square root, a cube root, and so on, and contains a degree structure and a radicand structure.
    /// </summary>
    public class OMathRadical : OMathStruct
    {
        /// <summary>
        /// Created without children; the caller must call CreateChildren or LoadChildren before
        /// Degree or Radicand is used.
        /// </summary>
        internal OMathRadical(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets or sets a Boolean value that indicates whether to hide the degree of radical structure.
        /// </summary>
        public bool HideDegree
        {
            get
            {
                // An unset flag reads as false; HasHideDegreeValue tells an unset value apart from
                // an explicit false.
                return _hideDegree.GetValueOrDefault();
            }
            set
            {
                _hideDegree = value;
            }
        }
        private bool? _hideDegree;

        /// <summary>
        /// Gets the struct type of this office math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.Radical;

        /// <summary>
        /// Gets the radical structure's degree.
        /// </summary>
        public OMathElement Degree
        {
            get { return _degree; }
            private set
            {
                _degree = value;
            }
        }
        private OMathElement _degree;

        /// <summary>
        /// Gets the radical structure's radicand.
        /// </summary>
        public OMathElement Radicand
        {
            get { return _radicand; }
            private set
            {
                _radicand = value;
            }
        }
        private OMathElement _radicand;



        /// <summary>
        /// Degree and Radicand are removed before the structure itself. Both must have been set by
        /// CreateChildren or LoadChildren, otherwise this throws a NullReferenceException.
        /// </summary>
        internal override void Remove(bool allChildren)
        {
            Degree.Remove(true);
            Radicand.Remove(true);
            base.Remove(allChildren);
        }

        /// <summary>
        /// Appends Degree and then Radicand, so the degree always comes before the radicand among
        /// the children.
        /// </summary>
        internal override void CreateChildren()
        {
            Degree = new OMathElement(ParentBody, OMathElementType.Degree, true, -2);
            Degree.Insert(this, InsertLocation.End, false, false);
            Radicand = new OMathElement(ParentBody, OMathElementType.Base, false, 0);
            Radicand.Insert(this, InsertLocation.End, false, false);
        }
        internal override void LoadChildren()
        {
            Degree = GetDegree();
            // GetRadicand matches the element typed Base, so the radicand is found by the Base
            // type.
            Radicand = GetRadicand();
        }

        /// <summary>
        /// Copies only the HideDegree flag, and only when it was set explicitly. No Degree or
        /// Radicand elements are created here.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var r = new OMathRadical(body);
            if (HasHideDegreeValue)
            {
                r._hideDegree = _hideDegree.Value;
            }
            return r;
        }

        internal bool HasHideDegreeValue => _hideDegree != null;
    }
}
