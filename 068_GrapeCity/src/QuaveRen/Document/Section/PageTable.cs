/*
 * Presents a table that has been laid out on a page, passing most reads and writes straight
 * through to the wrapped table's attributes, rows and its model's columns. The device info given
 * at construction is kept and used for every layout run on the table's model. Bounds is only
 * stored here; nothing in this class computes it. Calls to SuspendLayout are ended by
 * ResumeLayout, which also lays the table out again.
 */
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represent table layout on a page.
	/// </summary>
	public class PageTable
	{
		#region Private Variables
		RectangleF _bounds;
		Table mTable;
		DeviceInfo m_info;
		#endregion

		#region Constructors

		internal PageTable(DeviceInfo deviceInfo, Table table)
		{
			// The device is set only here, since its setter is private, so every later layout uses
			// this same device.
			Device = deviceInfo;
			mTable = table;
		}
		#endregion

		#region CLIENT Properties
		[Category("Data")]
		public string Summary
		{
			get
			{
				return mTable.Attributes.Summary;
			}
			set
			{
				mTable.Attributes.Summary = value;
			}
		}
		[Category("Data")]
		public float CellPadding
		{
			get
			{
				return mTable.Attributes.CellPadding.Value;
			}
			set
			{
				// -1 switches padding to automatic and leaves the stored value unchanged; any
				// other number is stored as inches, so 0.1 means 0.1 inch.
				if (value == -1)
					mTable.Attributes.CellPadding.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Auto;
				else
				{
					mTable.Attributes.CellPadding.Value = value;
					mTable.Attributes.CellPadding.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Inches;
				}
			}
		}

		[Category("Data")]
		[DefaultValue(-1)]
		public float CellSpacing
		{
			get
			{
				return mTable.Attributes.CellSpacing.Value;
			}
			set
			{
				// Same rule as CellPadding: -1 selects automatic spacing, other values are taken
				// as inches.
				if (value == -1)
					mTable.Attributes.CellSpacing.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Auto;
				else
				{
					mTable.Attributes.CellSpacing.Value = value;
					mTable.Attributes.CellSpacing.Type = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.UnitType.Inches;
				}
			}
		}
		[Category("Appearance")]
		public Border Rules
		{
			get
			{
				return mTable.Attributes.Rules;
			}
			set
			{
				mTable.Attributes.Rules = value;
			}
		}
		[Category("Appearance")]
		public Border Border
		{
			get
			{
				return mTable.Attributes.Border;
			}
			set
			{
				mTable.Attributes.Border = value;
			}
		}
		public TableAttributes Attributes
		{
			get
			{
				return mTable.Attributes;
			}
		}
		public RowCollection Rows
		{
			get
			{
				return mTable.Rows;
			}
		}
		public ColumnCollection Columns
		{
			get
			{
				return mTable.Model.Columns;
			}
		}
		#endregion

		#region Internal Properties
		public RectangleF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}
		/// <summary>
		/// This property is write-only; the list goes straight to the wrapped table.
		/// </summary>
		public ArrayList BorderLines
		{
			set
			{
				mTable.BorderLines = value;
			}
		}
		internal DeviceInfo Device
		{
			get { return m_info; }
			private set { m_info = value; }
		}
		#endregion

		public void SuspendLayout()
		{
			mTable.Model.SuspendLayout();
		}
		public void ResumeLayout()
		{
			// Layout is run right after resuming, so the table is updated without a separate
			// PerformLayout call.
			mTable.Model.ResumeLayout();
			mTable.Model.PerformLayout(Device);
		}
		public void PerformLayout()
		{
			mTable.Model.PerformLayout(Device);
		}

	}
}
