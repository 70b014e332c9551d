/*
 * Models one cell of a tablix, which holds at most one CellContents child plus its data-output
 * settings. Assigning CellContents clears the Parent of the previous contents and sets this cell
 * as Parent of the new one. Components exposes that single child, or nothing, through a new
 * collection on each read. Validate checks DataElementName only when the cell has contents.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	[ToolboxItem(false)]
	[DebuggerDisplay("{GetType().FullName,nq}, {CellContents.ReportItem.Name}")]
	public sealed class TablixCell : ReportComponent, IReportComponentContainer
	{
		/// <summary>
		/// CellDataElementName Default.
		/// </summary>
		internal static readonly string
			CellDataElementNameDefault = "Cell";

		private CellContents
			_cellContents;

		private MergePolicy
			_autoMergeMode;

		private string
			_dataElementName = CellDataElementNameDefault;

		private DataElementOutput
			_dataElementOutput = DataElementOutput.ContentsOnly;

		public TablixCell()
		{
		}

		public CellContents CellContents
		{
			get { return _cellContents; }
			set
			{
				// Clearing the old contents' Parent first means a replaced CellContents no longer
				// points back at this cell.
				if (_cellContents != null) //workaround; otherwise parent for editors is replaced
					_cellContents.Parent = null;

				_cellContents = value;
				if (_cellContents != null) _cellContents.Parent = this;
			}
		}

		public string DataElementName
		{
			get { return _dataElementName; }
			set { _dataElementName = value; }
		}

		public DataElementOutput DataElementOutput
		{
			get { return _dataElementOutput; }
			set { _dataElementOutput = value; }
		}

		public MergePolicy AutoMergeMode
		{
			get { return _autoMergeMode; }
			set { _autoMergeMode = value; }
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList
				entries = new ArrayList();

			// A cell without contents yields no entries, whatever its DataElementName holds.
			if (CellContents != null)
			{
				if (!ReportComponentChecks.IsValidCLRIdentifier(_dataElementName))
				{
					string
						errMsg = AssemblyResources.Resources.rdlerr_TablixCellInvalidDataElementName;
					entries.Add(new ValidationEntry(Severity.Error, errMsg, this));
				}
			}
			// Returns an empty array, not null, when no problem was found.
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

		#region IReportComponentContainer Members
		public ReportComponentCollection Components
		{
			get
			{
				// A new collection is built on every get: one element when contents exist,
				// otherwise empty.
				if (_cellContents != null)
					return new ReportComponentCollection(new IReportComponent[] {_cellContents});

				return new ReportComponentCollection(new IReportComponent[0]);
			}
		}
		#endregion
	}
}
