/*
 * Offers field names for an expression property. A selected non-data-region item whose parent is
 * the Body or a page header/footer gets the section root control's fields. Any other selection
 * gets the fields of its parent components' data set. With no context or no designer host, the
 * shared empty collection is returned.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ParentFieldsListStringExpressionInfoConverter : VariantExpressionInfoConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context == null)
				return ExpressionInfoConverterBase.EmptyValuesCollection;
			IDesignerHost designerHost = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			if (designerHost != null)
			{
				IReportComponent selectedComponent = DesignerHelpers.GetSelectedComponent(context);
				if (selectedComponent != null && !(selectedComponent is DataRegion) && selectedComponent.Parent != null && (selectedComponent.Parent is Body || selectedComponent.Parent is PageHeaderFooter))
					return new StandardValuesCollection(DesignerHelpers.GetFieldsForSectionRootControl(designerHost));
				else
					return new StandardValuesCollection(DesignerHelpers.GetFieldsForParentComponentsDataSet(designerHost));
			}
			return ExpressionInfoConverterBase.EmptyValuesCollection;
		}
	}
}
