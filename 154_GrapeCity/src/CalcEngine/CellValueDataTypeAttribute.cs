using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Put on a property of a rich value's type: the kind of cell value the property gives, instead of the one
    /// its CLR type would give (RichValue reads it for its default field).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class CellValueDataTypeAttribute : Attribute
    {
        internal readonly PrimitiveValueType _type;

        public CellValueDataTypeAttribute(PrimitiveValueType type)
        {
            _type = type;
        }
    }
}
