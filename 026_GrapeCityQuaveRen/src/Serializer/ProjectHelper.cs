/*
 * Decides whether a control's serialized code is post-processed and whether the designed item is
 * in a web project.
 */
using System;
using EnvDTE;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Serializer
{
	internal static class ProjectHelper
	{
		private const string ProjectKindWeb = @"{E24C65DC-7377-472B-9ABA-BC803B73C61A}";

		/// <summary>
		/// A sited component is code-based unless its type name, cut at the first comma, is the
		/// SectionReport type.
		/// </summary>
		public static bool IsCodeBased(object value)
		{
			IComponent c = value as IComponent;
			if (c == null || c.Site == null)
			{
				return false;
			}

			return value.GetType().FullName?.Split(',')[0] != "GrapeCity.QuaveRen.SectionReport";
		}

		public static bool IsWebProject(IServiceProvider provider)
		{
			if (provider == null)
			{
				return false;
			}

			ProjectItem item = provider.GetService(typeof(ProjectItem)) as ProjectItem;
			if (item == null)
			{
				return false;
			}

			// The project kind is compared case-insensitively.
			if (item.ContainingProject.Kind.Equals(ProjectKindWeb, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}

			return false;
		}
	}
}
