/*
 * A toolbar separator of kind "Separator" that reports no changed properties; built without a
 * name, it takes a fresh GUID as its name.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Controls
{
	public sealed class ToolSeparator : ToolBase
	{
		internal override System.Collections.Generic.IList<ToolBase.ToolProperties> ChangedProperties
		{
			get
			{
				return new ToolBase.ToolProperties[0];
			}
		}

		internal ToolSeparator() : this(ToolSeparator.GenerateName())
		{
		}

		internal ToolSeparator(string name) : base("Separator", name)
		{
		}

		private static string GenerateName()
		{
			// Format "N" gives 32 hex digits with no hyphens.
			return Guid.NewGuid().ToString("N");
		}
	}
}
