using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A column of a worksheet. Its settings are kept by the worksheet's column blocks: a change
	/// splits off a block of this column alone, which joins its neighbours again when they match.
	/// </summary>
	public class WorksheetColumn : RowColumnBase
	{
		internal WorksheetColumn(Worksheet worksheet, short index)
			: base(worksheet, index)
		{
		}

		internal short IndexInternal { get { return (short)this.Index; } }

		/// <summary>The change version of the column collection when the column was last put in it.</summary>
		internal byte CollectionChangeVersion { get; private set; }

		/// <summary>An undo put the column back in the collection at the change version.</summary>
		internal void OnReAddedToCollection(Worksheet worksheet, byte collectionChangeVersion)
		{
			this.OnReAddedToCollection(worksheet);
			this.CollectionChangeVersion = collectionChangeVersion;
		}

		public override bool Hidden
		{
			get { return this.Worksheet.GetColumnBlock(this.IndexInternal).Hidden; }
			set
			{
				if (this.Hidden == value)
					return;

				if (value)
					this.Worksheet.HideColumns(this.Index, 1);
				else
					this.Worksheet.UnhideColumns(this.Index, 1);
			}
		}

		/// <summary>Splits off the block of this column alone, so its settings can change.</summary>
		internal override int OutlineLevelInternal
		{
			get { return this.Worksheet.GetColumnBlock(this.IndexInternal).OutlineLevel; }
			set
			{
				this.OnBeforeColumnChange().OutlineLevel = (byte)value;
				this.OnAfterColumnChange();
			}
		}

		internal WorksheetColumnBlock OnBeforeColumnChange()
		{
			return this.Worksheet.SplitColumnBlock(this.IndexInternal, this.IndexInternal);
		}

		/// <summary>Joins the column's block with neighbours of the same settings; returns the block the column is in.</summary>
		internal WorksheetColumnBlock OnAfterColumnChange()
		{
			return this.Worksheet.TryMergeColumnBlock(this.IndexInternal);
		}

		internal void OnCurrentFormatChanged()
		{
		}
	}
}
