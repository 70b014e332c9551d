/*
 * Models one tablix cell and a collection type that keeps parent links in step with membership.
 * TablixCell owns at most one CellContents, sets or clears its Parent when it is replaced, exposes
 * it through Components and validates its data element name. TablixItems<T> does the same
 * bookkeeping on insert, replace, remove and clear, so its members point at the container passed
 * to its constructor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

#pragma warning disable 1591
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the contents of a single cell in a tablix region.
	/// </summary>
	[ToolboxItem(false), DebuggerDisplay("{GetType().FullName,nq}, {CellContents.ReportItem.Name}")]
	public sealed class TablixCell : ReportComponent, IReportComponentContainer, IValidateable
	{
		internal static readonly string CellDataElementNameDefault = "Cell";
		/// <summary>
		/// Creates a new TablixCell.
		/// </summary>
		public TablixCell() :
			base() { }

		/// <summary>
		/// The contents of the cell.
		/// </summary>
		public CellContents CellContents
		{
			get { return _cellContents; }
			// Detaches the old contents before attaching the new one, so a replaced contents no
			// longer points back to this cell; null leaves the cell empty.
			set
			{
				if (_cellContents != null)
				{
					_cellContents.Parent = null;
				}
				_cellContents = value;
				if (_cellContents != null)
				{
					_cellContents.Parent = this;
				}
			}
		}

		// Store the contents of the cell (will normally be a textbox)
		CellContents _cellContents;
		MergePolicy _autoMergeMode;
		string _dataElementName = CellDataElementNameDefault;
		DataElementOutput _dataElementOutput = DataElementOutput.ContentsOnly;

		/// <summary>
		/// Gets or sets the data element name.
		/// </summary>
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

		/// <summary>
		/// Gets or sets the auto merge mode of the cell.
		/// </summary>
		public MergePolicy AutoMergeMode
		{
			get { return _autoMergeMode; }
			set { _autoMergeMode = value; }
		}

		#region IValidate implementation

		/// <summary>
		/// An empty cell yields an empty array; otherwise there is at most one error, raised when
		/// DataElementName (default "Cell") is not a valid CLR identifier.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// Declare a list of ValidationEntry
			ArrayList entries = new ArrayList();

			// Validate the contents
			if (CellContents != null)
			{
				if (!ExpressionValidator.IsValidCLRIdentifier(_dataElementName))
				{
					string msg = Rdl.AssemblyResources.Resources.bcdu;
					entries.Add(new ValidationEntry(
						Severity.Error, msg, this));
				}
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

		#endregion IValidate implementation

		#region IReportComponentContainer members

		public ReportComponentCollection Components
		{
			get
			{
				// Builds a new collection on each call that holds just the contents, or nothing.
				if (_cellContents != null)
				{
					return new ReportComponentCollection(new IReportComponent[] { _cellContents });
				}
				else
				{
					return new ReportComponentCollection(new IReportComponent[0]);
				}
			}
		}

		#endregion IReportComponentContainer members
	}

	public sealed class TablixItems<T> : System.Collections.ObjectModel.Collection<T> where T : ReportComponent
	{
		readonly IReportComponentContainer _parent;

		internal TablixItems(IReportComponentContainer parent)
		{
			_parent = parent;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.Parent = _parent;
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			item.Parent = _parent;
		}

		protected override void RemoveItem(int index)
		{
			// An out-of-range index skips the parent reset and is left for the base call to reject
			// with ArgumentOutOfRangeException.
			if (index >= 0)
			{
				if (index < Count)
				{
					this[index].Parent = null;
				}
			}
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			// Parents are cleared while the items can still be enumerated, before the base call
			// empties the list.
			foreach (T item in this)
			{
				item.Parent = null;
			}
			base.ClearItems();
		}

		public T[] ToArray()
		{
			// Copies the current items into a new array.
			return System.Linq.Enumerable.ToArray(Items);
		}
	}

}
#pragma warning restore 1591
