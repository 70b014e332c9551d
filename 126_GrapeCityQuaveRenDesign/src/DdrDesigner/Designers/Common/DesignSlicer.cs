/*
 * Sets up how a Slicer's Name, Type and Value appear in the property grid by giving each a type
 * converter. The Name converter offers a drop-down of the names of all slicers in the report,
 * which it reaches through the designer host taken from the descriptor context.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common
{
	internal class DesignSlicer : ItemDesignerBase<Slicer>
	{
		public DesignSlicer(Slicer component) : base(component)
		{
			ComponentProperty(x => x.Name, new TypeConverterAttribute(typeof(SlicerNameTypeConverter)));
			ComponentProperty(x => x.Type, new TypeConverterAttribute(typeof(EnumConverter)));
			ComponentProperty(x => x.Value, new TypeConverterAttribute(typeof(StringExpressionInfoConverter)));
		}

		private sealed class SlicerNameTypeConverter : StringConverter
		{
			/// <summary>
			/// Returning true makes the property grid show a list of values. Exclusivity is not
			/// overridden, so names not in the list can still be typed.
			/// </summary>
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(DesignerHostHelper.GetReportFromServiceProvider(
					DesignerHostHelper.GetServiceFromTypeDescriptorContext(typeof(System.ComponentModel.Design.IDesignerHost), context) as System.ComponentModel.Design.IDesignerHost)
					.ReportSlicers.Select(x => x.Name).ToArray());
			}
		}
	}
}
