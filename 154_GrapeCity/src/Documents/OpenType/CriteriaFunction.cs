/*
 * Operand keyed PropertyKeys.cl that turns a criteria expression into CriteriaBase objects. A
 * case-insensitive table maps four Defaults strings to comparison objects, and a separate
 * one-element array carries DefaultCriteria for Defaults.br. It derives from FormulaOperand
 * directly, so it has no BindArguments or Evaluate.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal sealed class CriteriaFunction : FormulaOperand
	{
		internal CriteriaFunction() : base(PropertyKeys.cl, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;

        /// <summary>
        /// The criteria types hold no state; only their runtime type tells them apart, so a single
        /// shared instance of each is enough.
        /// </summary>
        private abstract class CriteriaBase
        {
            protected CriteriaBase()
            {

            }
        }
        private sealed class DefaultCriteria : CriteriaBase
        {
            public DefaultCriteria() : base()
            {

            }
        }
        private sealed class EqualCriteria : CriteriaBase
        {
            public EqualCriteria() : base()
            {

            }
        }
        private sealed class GreaterCriteria : CriteriaBase
        {
            public GreaterCriteria() : base()
            {

            }
        }
        private sealed class LessCriteria : CriteriaBase
        {
            public LessCriteria() : base()
            {

            }
        }
        private sealed class NotEqualCriteria : CriteriaBase
        {
            public NotEqualCriteria() : base()
            {

            }
        }
        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so two of Defaults.dj to Defaults.dm that differ
        /// only in case would make Add throw while the static fields initialize. DefaultCriteria is
        /// absent here; it is reached only through defaultCriteria.
        /// </summary>
        private static readonly Dictionary<string, CriteriaBase> criteria = new (StringComparer.OrdinalIgnoreCase) { { Defaults.dj, new EqualCriteria() }, { Defaults.dk, new LessCriteria() }, { Defaults.dl, new GreaterCriteria() }, { Defaults.dm, new NotEqualCriteria() }};
        private static readonly CriteriaBase[] defaultCriteria = new CriteriaBase[] { new DefaultCriteria()};
        /// <summary>
        /// Must come after criteria and defaultCriteria because static initializers run in textual
        /// order; moved above them, it would receive null. The repeated part is passed to pc.d with
        /// 1 and 65535.
        /// </summary>
        private static readonly IShapeFactory parser = pc.q(pc.m(pc.p(qn.a(Defaults.br,defaultCriteria)), pc.d(pc.m(pc.m(pc.m(pc.m(pc.f<CriteriaBase>(criteria), qn.gwt), qn.gwu), qn.aa), qn.ad), 1, 65535)));
	}
}
