/*
 * Limits the DataElementOutput choices by the kind of report item being edited. Text items,
 * tablixes, charts and subreports get NoOutput, Output and Auto, and maps get only NoOutput and
 * Output. Anything else, including an instance that is not a ReportItem, gets every enum value.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class DataElementOutputTypeConverter : EnumConverter
	{
		public DataElementOutputTypeConverter(Type type) : base(type)
		{
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var item = context.Instance as ReportItem;
			if (item is TextItem || item is Tablix || item is GrapeCity.QuaveRen.PageReportModel.Chart || item is Subreport)
				return new StandardValuesCollection(new[] {
					DataElementOutput.NoOutput,
					DataElementOutput.Output,
					DataElementOutput.Auto });
			if (item is Map)
				return new StandardValuesCollection(new[] {
					DataElementOutput.NoOutput,
					DataElementOutput.Output });
			return new StandardValuesCollection(Enum.GetValues(typeof(DataElementOutput)));
		}
	}
}
