using GrapeCity.Documents.Core;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath lower limit.
    /// </summary>
    public class OMathLimitLower : OMathStruct
    {
        /// <summary>
        /// Gets the type of the math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.LimitLower;

        /// <summary>
        /// Gets or sets the math element containing the limit's base.
        /// </summary>
        public OMathElement Base { get; private set; }

        /// <summary>
        /// Gets or sets the math element containing the lower limit.
        /// </summary>
        public OMathElement Limit { get; private set; }

        internal override void Remove(bool inUpdate)
        {
            Base.Remove(true);
            Limit.Remove(true);
            base.Remove(inUpdate);
        }

        internal override void CreateChildren()
        {
            // The base keeps a fixed size while the limit defaults to one half-point smaller and
            // may range from -3 to 1.
            Base = new OMathElement(ParentBody, OMathElementType.Base);
            Base.Insert(this, InsertLocation.End, false, false);
            Limit = new OMathElement(ParentBody, OMathElementType.Limit,true, -1);
            Limit.Insert(this, InsertLocation.End, false, false);
        }

        internal override void LoadChildren()
        {
            Base = GetBase();
            Limit = GetLimit();
        }

        internal override ContentObject Clone(Body body)
        {
            // The lower limit has no properties of its own, so the clone carries no settings.
            return new OMathLimitLower(body);
        }

        internal OMathLimitLower(Body parent) : base(parent) { }
    }
}
