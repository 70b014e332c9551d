/*
 * Wraps a TableCell for the designer and publishes its AutoMergeMode as a property descriptor with
 * a display name, a description, the Layout category and a default of MergePolicy.None.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	internal sealed class TableCellDesigner : ItemDesignerBase, IItemDesigner<TableCell>
	{
		public TableCellDesigner(TableCell tableCell)
		{
			// A null cell is rejected before Component is assigned, so Component is set once
			// construction succeeds.
			if (tableCell == null)
			{
				throw new ArgumentException(nameof(tableCell));
			}
			Component = tableCell;
			// The returned descriptor is kept in AutoMergeProperty for later use.
			AutoMergeProperty = AddProperty(Component, x => x.AutoMergeMode,
				Categories.Layout,
				new DescriptionAttribute(Resources.CommonResources.PropertyAutoMergeModeDescription),
				new DisplayNameAttribute(Resources.CommonResources.PropertyAutoMergeMode),
				Attributes.Get<object, DefaultValueAttribute>(MergePolicy.None));
		}

		[Browsable(false)]
		public TableCell Component { get; private set; }
		public PropertyDescriptor AutoMergeProperty { get; private set; }
	}
}
