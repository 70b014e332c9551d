using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Design;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	///  Represents one cell in a table
	/// </summary>
	/// <remarks>
	/// [03.3.11]-The TablixCell element contains the definition of a cell in a row in a table.
	/// [03.3.1] In the schema, this element replaces the Cell element.
	/// [03.3.2] The DataElementName element defines the element name for the instance of the 
	/// tablix cell. If omitted, the tablix cell element is “Cell”.
	/// [03.3.3] The DataElementOutput element define the conditions under which the tablix cell
	/// element is displayed in the output. Valid values include those described in [03.1.46].
	/// </remarks>
	[DebuggerDisplay("{GetType().FullName,nq}, {CellContents.ReportItem.Name}")]
	[ToolboxItem(false)]
	public sealed class TablixCell : ReportComponent, IReportComponentContainer
	{
		/// <summary>
		/// Fallback element name for cell instances in the data output; also the initial value of
		/// every new cell's DataElementName.
		/// </summary>
		internal static readonly string CellDataElementNameDefault = "Cell";

		private string _dataElementName = CellDataElementNameDefault;
		/// <summary>
		/// New cells output their contents only unless the definition says otherwise.
		/// </summary>
		private DataElementOutput _dataElementOutput = DataElementOutput.ContentsOnly;
		private CellContents _cellContents;
		private MergePolicy _autoMergeMode;
        /// <summary>
        /// Default constructor
        /// </summary>
        public TablixCell() { }

		/// <summary>
		/// [reportelements-cellcontents] Cell contents.
		/// </summary>
		public CellContents CellContents
		{
			get { return _cellContents; }
			// Detaches the old contents before attaching the new, so a replaced CellContents no
			// longer points back at this cell. Setting null just detaches.
			set
			{
				if (_cellContents != null)
					_cellContents.Parent = null;

				_cellContents = value;
				if (_cellContents != null)
					_cellContents.Parent = this;
			}
		}

		/// <summary>
		/// [03.3.2] Name for the element. If not provided, uses "Cell"
		/// </summary>
		public string DataElementName
		{
			get { return _dataElementName;}
			set { _dataElementName = value;}
		}

		/// <summary>
		/// [03.3.3] Indicates how the instance will be output as part of the data model.
		/// </summary>
		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set { _dataElementOutput = value;}
		}

		/// <summary>
		/// [03.3.4] When this cell is declared to span multiple columns, this element identifies 
		/// whether the value of the cell must be the same before the spanning will occur. Set
		/// to true if Value is the same in all merged cells or No spanning.
		/// </summary>
		public MergePolicy AutoMergeMode
		{
			get { return _autoMergeMode;}
			set { _autoMergeMode = value; }
		}

		/// <summary>
		/// This function is used for structural validation and is syntax based.  It is
		/// separate from Semantic validation such as validating global object
		/// references by Name.
		/// </summary>
		/// <returns>Returns validation entries which include errors, warning, and information.</returns>
		public new ValidationEntry[] Validate(ValidationContext context)
		{
		    // Validation needs the context; a null context fails fast instead of surfacing later
		    // as a null reference.
		    if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var entries = new ArrayList();

            // Optional
			if (CellContents != null)
			{
				// The name has to be a valid CLR identifier even when left at the default "Cell".
				if (!ReportValidationHelpers.IsValidCLRIdentifier(_dataElementName))
					entries.Add(new ValidationEntry(Severity.Error, AssemblyResources.Resources.InvalidDataElementName, this));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

		#region IReportComponentContainer Members
		/// <summary>
		/// Properties containing ReportComponent objects. This is currently
		/// only CellContents.
		/// </summary>
		public ReportComponentCollection Components
		{
			// Builds a new collection on every call, with zero or one item; changes to it do not
			// reach CellContents.
			get
			{
				if (_cellContents != null)
					return new ReportComponentCollection(new IReportComponent[] { _cellContents });

				return new ReportComponentCollection(new IReportComponent[] {});
			}
		}
		#endregion
	}
}
