/*
 * A CodeDOM method call expression that also holds a substitute expression through
 * IReplaceableCodeExpression.
 */
using System;
using System.CodeDom;
using System.Runtime.InteropServices;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    internal class ReplaceableCodeMethodInvokeExpression : CodeMethodInvokeExpression, IReplaceableCodeExpression
    {
        private CodeExpression substitution;

        /// <summary>
        /// Target, method name and arguments pass unchanged to CodeMethodInvokeExpression.
        /// </summary>
        public ReplaceableCodeMethodInvokeExpression(
            CodeExpression targetObject,
            string methodName,
            params CodeExpression[] parameters)
            : base(targetObject, methodName, parameters)
        {
        }

        /// <summary>
        /// Stored as given; null until assigned.
        /// </summary>
        public CodeExpression Substitution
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
