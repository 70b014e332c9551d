using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		/// <summary>
		/// Checks if an ExpressionInfo object is an Empty Expression
		/// </summary>
		/// <param name="expression">Expression to check for emptiness</param>
		/// <returns>Returns <code>true</code> if the expression is empty; otherwise <code>false</code>.</returns>
		public static bool IsEmptyExpression(ExpressionInfo expression)
		{
			return
				expression == null ||
				expression == ExpressionInfo.FromString(string.Empty) ||
				expression == ExpressionInfo.FromString("\"\"");
		}

		internal static object GetServiceFromTypeDescriptorContext(System.Type serviceType, ITypeDescriptorContext context)
		{
			// Order of lookup: the context itself, then the designer host from the context's
			// container, then the instance's site.
			object service = context.GetService(serviceType);
			if (service == null)
			{
				IDesignerHost host = context.Container as IDesignerHost;
				if (host != null)
				{
					service = host.GetService(serviceType);
				}
			}

			IComponent component = context.Instance as IComponent;
			if (service == null && component != null && component.Site != null)
			{
				service = component.Site.GetService(serviceType);
			}

			return service;
		}
	}
}
