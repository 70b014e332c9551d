/*
 * Offers only NoOutput and Output as the choices for a DataElementOutput property, and only when
 * the descriptor context has a container; without a context or a container it returns no standard
 * values.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class DataInstanceElementOutputTypeConverter : EnumConverter
	{
		/// <summary>
		/// The parameterless form fixes the enum type to DataElementOutput, so the converter can be
		/// attached without a type argument.
		/// </summary>
		public DataInstanceElementOutputTypeConverter() : this(typeof(DataElementOutput))
		{
		}

		public DataInstanceElementOutputTypeConverter(Type type) : base(type)
		{
		}

		/// <summary>
		/// Exclusive standard values mean the grid offers a drop-down of the returned values rather
		/// than free text entry.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context is object)
			{
				if (context.Container is object)
				{
					return new StandardValuesCollection(new[]
					{
						DataElementOutput.NoOutput,
						DataElementOutput.Output
					});
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}
	}
}
