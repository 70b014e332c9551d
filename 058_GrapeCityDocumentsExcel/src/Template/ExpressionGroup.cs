/*
 * Pairs an Inner expression with a list of expression lists. Groups is created once and is
 * read-only, so callers fill it in place.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class ExpressionGroup : Expr
    {
        private Expr inner;
        public Expr Inner {
            get {
                return inner;
            }
            set {
                inner = value;
            }
        }
        private readonly List<List<Expr>> groups = new List<List<Expr>>();
        public List<List<Expr>> Groups {
            get {
                return this.groups;
            }
        }
    }
}
