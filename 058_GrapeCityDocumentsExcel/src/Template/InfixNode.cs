/*
 * Holds a binary expression's Left and Right operands and a Role of type ExpressionSource. All
 * three are plain get/set with no checks, so either operand may be null.
 */
namespace GrapeCity.Documents.Excel.Template
{
    internal class InfixNode : Expr
    {
        private ExpressionSource role;
        public ExpressionSource Role {
            get {
                return this.role;
            }
            set {
                this.role = value;
            }
        }
        private Expr left;
        public Expr Left {
            get {
                return this.left;
            }
            set {
                this.left = value;
            }
        }
        private Expr right;
        public Expr Right {
            get {
                return this.right;
            }
            set {
                this.right = value;
            }
        }
    }
}
