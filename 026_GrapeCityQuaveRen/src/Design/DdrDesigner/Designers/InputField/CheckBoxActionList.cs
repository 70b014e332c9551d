/*
 * Builds the smart-tag list for the checkbox input designer. Each shadow property that counts as a
 * designer property of a custom report item becomes a property item, and command items inferred
 * from this list follow.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	internal class CheckBoxActionList : Actions.ColorActionList
	{
		private readonly CheckboxInputDesigner _designer;

		#region Ctor
		
		internal CheckBoxActionList(CheckboxInputDesigner designer) : base(designer.ReportItem)
		{
			_designer = designer;
		}

		#endregion

		public override Actions.DesignerActionItemCollection GetSortedActionItems()
		{
			var actionItems = new Actions.DesignerActionItemCollection();
			foreach (System.ComponentModel.PropertyDescriptor property in _designer.ShadowProperties.PropertyDescriptors)
			{
				if (ReportComponentDesigner.IsDesignerProperty(property, typeof(PageReportModel.CustomReportItem)))
				{
					// A property whose declaring type is CustomReportItemDesigner or one of its
					// bases is edited on the designer itself. Any other property is edited on the
					// report item.
					actionItems.Add(new Actions.DesignerActionPropertyItem(property, property.ComponentType.IsAssignableFrom(typeof(CustomReportItemDesigner)) ? (System.ComponentModel.IComponent)_designer : _designer.ReportItem));
				}
			}

			InferCommandItems(this, actionItems);
			return actionItems;
		}
	}
}
