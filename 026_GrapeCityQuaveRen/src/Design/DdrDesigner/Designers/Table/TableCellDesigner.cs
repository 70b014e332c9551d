/*
 * Wraps one table cell model for the designer and exposes its AutoMergeMode as a property
 * descriptor. It appears under Layout with a resource-based name and description, and its default
 * is Never.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	internal sealed class TableCellDesigner : ItemDesignerBase, IItemDesigner<PageReportModel.TableCell>
	{
		public TableCellDesigner(PageReportModel.TableCell tableCell)
		{
			if (tableCell == null)
			{
				throw new System.ArgumentException(nameof(tableCell));
			}

			// AddProperty is given Component, so Component must be assigned first.
			Component = tableCell;
			AutoMergeProperty = this.AddProperty(Component, x => x.AutoMergeMode,
					Categories.Layout,
					new DescriptionAttribute(CommonResources.PropertyAutoMergeModeDescription),
					new DisplayNameAttribute(CommonResources.PropertyAutoMergeMode),
					Attributes.Get<object, DefaultValueAttribute>(PageReportModel.MergePolicy.Never)
				);
		}

		[Browsable(false)]
		public PageReportModel.TableCell Component { get; private set; }

		public PropertyDescriptor AutoMergeProperty { get; private set; }
	}
}
