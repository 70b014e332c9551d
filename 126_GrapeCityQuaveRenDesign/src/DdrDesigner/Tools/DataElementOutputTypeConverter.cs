/*
 * Narrows the DataElementOutput choices a property grid offers according to the concrete report
 * item being edited: text items, tablixes, charts and subreports may pick Auto, maps may not.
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
			// An instance that is not a ReportItem becomes null, matches no pattern below and gets
			// every enum value.
			var item = context.Instance as ReportItem;
			if (item is TextItem or Tablix or Chart or Subreport)
			{
				return new StandardValuesCollection(new[]
				{
					DataElementOutput.NoOutput,
					DataElementOutput.Output,
					DataElementOutput.Auto
				});
			}

			if (item is Map)
			{
				return new StandardValuesCollection(new[]
				{
					DataElementOutput.NoOutput,
					DataElementOutput.Output,
				});
			}
				
			return new StandardValuesCollection(Enum.GetValues(typeof(DataElementOutput)));
		}
	}
}
