using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

#if EXPOSE_EXPRESSION_PROVIDER
		/// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixRow']/*" />
#endif
	[ToolboxItem(false)]
	public sealed class MatrixRow : ReportComponent, IReportComponentContainer
	{
		private Length _height;
		private readonly MatrixCellCollection _matrixCells;
        /// <include file="Documentation/doc.xml" path="doc/MatrixRow()/*" />
		public MatrixRow() : base()
		{
            _matrixCells = new MatrixCellCollection();
            _matrixCells.ItemAdded += new CollectionItemAddedHandler<MatrixCell>(MatrixCellsItemAddedHandler);
        }

        /// <include file="Documentation/doc.xml" path="doc/MatrixRow(System.Collections.Generic.IEnumerable{GrapeCity.QuaveRen.PageReportModel.MatrixCell})/*" />
        public MatrixRow(Length height, IEnumerable<MatrixCell> cells) : this()
        {
            _height = height;
            _matrixCells.AddRange(cells);
        }

        private void MatrixCellsItemAddedHandler(object sender, ItemChangeArgs<MatrixCell> e)
        {
            if (e != null && e.Value != null)
                e.Value.Parent = this;
        }

        /// <include file="Documentation/doc.xml" path="doc/Height/*" />
        public Length Height
		{
			get { return _height; }
			set { ArgumentValidator.ValidateLength(value); _height = value; }
		}

		/// <include file="Documentation/doc.xml" path="doc/MatrixCells/*" />
		public MatrixCellCollection MatrixCells
		{
			get { return _matrixCells; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Components/*" />
		public ReportComponentCollection Components
		{
            get 
            {
                IReportComponent[] reportItems = MatrixCells.ToArray();
                return new ReportComponentCollection(reportItems );
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			if (MatrixCells.Count == 0)
			{
				string Message = AssemblyResources.Resources.enr;
				entries.Add(new ValidationEntry( Severity.Error, Message, new System.InvalidOperationException(Message), this));
			}

			return entries.ToArray();
		}
	}
}
