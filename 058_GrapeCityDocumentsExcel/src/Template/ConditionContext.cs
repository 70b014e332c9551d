/*
 * Holds the state used while a condition is evaluated: a ReportNode scope plus one of two setups.
 * One setup is a result source with its item reader and enabled and strict flags. The other is a
 * current column together with the list of columns.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
    internal class ConditionContext
    {
        private ResultNode source;
        private IChangeItem column;
        private IItemReader range;
        private IList<IChangeItem> columns;
        private ReportNode scope;
        private bool isEnabled;
        private bool isStrict;

        public ResultNode Source
        {
            get
            {
                return this.source;
            }
            private set
            {
                this.source = value;
            }
        }

        public IChangeItem Column
        {
            get { return this.column; }
            set { this.column = value; }
        }

        public IItemReader Range
        {
            get
            {
                return this.range;
            }
            private set
            {
                this.range = value;
            }
        }

        public IList<IChangeItem> Columns
        {
            get
            {
                return this.columns;
            }
            private set
            {
                this.columns = value;
            }
        }

        public ReportNode Scope
        {
            get
            {
                return scope;
            }
            private set
            {
                scope = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            private set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// IsStrict and Column are the only members with a public setter; the rest are set only by
        /// the constructors.
        /// </summary>
        public bool IsStrict { get { return isStrict; } set { isStrict = value; } }

        /// <summary>
        /// Result-based form. Scope is read from source.Node, so source must not be null; Column
        /// and Columns stay null.
        /// </summary>
        public ConditionContext(ResultNode source, IItemReader range, bool isEnabled, bool isStrict)
        {
            this.Source = source;
            this.Scope = source.Node;
            this.Range = range;
            this.IsEnabled = isEnabled;
            this.IsStrict = isStrict;
        }

        /// <summary>
        /// Column-based form. Source and Range stay null, and IsEnabled and IsStrict stay false.
        /// </summary>
        public ConditionContext(ReportNode scope, IChangeItem column, IList<IChangeItem> columns)
        {
            this.Column = column;
            this.Columns = columns;
            this.Scope = scope;
        }
    }
}
