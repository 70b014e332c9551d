using GrapeCity.Documents.Core;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath function.
    /// </summary>
    public class OMathFunction : OMathStruct
    {
        /// <summary>
        /// Gets the type of the math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.Function;

        /// <summary>
        /// Gets or sets the math element containing the function's name.
        /// </summary>
        public OMathElement Name { get; private set; }

        /// <summary>
        /// Gets or sets the math element containing the function's argument.
        /// </summary>
        public OMathElement Argument { get; private set; }

        internal override void Remove(bool inUpdate)
        {
            // The children are removed as in an update so they are deleted instead of merely
            // emptied, and then the function itself is removed.
            Name.Remove(true);
            Argument.Remove(true);
            base.Remove(inUpdate);
        }

        internal override void CreateChildren()
        {
            // The argument is created with the Base type, and LoadChildren finds it through
            // GetBaseElement, so both paths agree on that type.
            Name = new OMathElement(ParentBody, OMathElementType.FunctionName);
            Name.Insert(this, InsertLocation.End, false, false);
            Argument = new OMathElement(ParentBody, OMathElementType.Base);
            Argument.Insert(this, InsertLocation.End, false, false);
        }

        internal override void LoadChildren()
        {
            Name = GetFunctionName();
            Argument = GetBaseElement();
        }

        internal override ContentObject Clone(Body body)
        {
            // The function has no properties of its own, so the clone carries no settings.
            return new OMathFunction(body);
        }

        internal OMathFunction(Body parent) : base(parent) { }
    }
}
