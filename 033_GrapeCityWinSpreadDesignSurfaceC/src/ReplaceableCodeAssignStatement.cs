/*
 * A CodeDOM assignment statement that also carries a substitute statement through
 * IReplaceableCodeCodeStatement. Left and right go straight to CodeAssignStatement, and
 * Substitution is null until assigned.
 */
using System;
using System.CodeDom;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    internal class ReplaceableCodeAssignStatement : CodeAssignStatement, IReplaceableCodeCodeStatement
    {
        private CodeStatement substitution;

        public ReplaceableCodeAssignStatement(CodeExpression left, CodeExpression right)
            : base(left, right)
        {
        }

        public CodeStatement Substitution
        {
            get
            {
                return this.substitution;
            }
            set
            {
                this.substitution = value;
            }
        }
    }
}
