/*
 * Represents a query parameter placeholder identified only by its name, which the analyzer can
 * assign after parsing.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class ParameterExpression : Expression
    {
        public ParameterExpression() : base(ExpressionType.Parameter)
        {
        }

        public ParameterExpression(string name) : base(ExpressionType.Parameter)
        {
            Name = name;
        }

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as ParameterExpression;
            if (casted == null)
                return false;
            // Ordinal, case-sensitive comparison; two parameters whose names are both still null
            // are equal.
            return string.Equals(Name, casted.Name);
        }

        public override int GetHashCode()
        {
            return (NodeType.GetHashCode()*397) ^ (Name != null ? Name.GetHashCode() : 0);
        }
    }
}
