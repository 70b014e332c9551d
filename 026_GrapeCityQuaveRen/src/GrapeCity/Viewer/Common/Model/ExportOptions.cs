/*
 * Holds the chosen export type and optional string settings. The one-argument constructor leaves
 * Settings null rather than empty, so readers must check it for null.
 */
using System.Collections.Generic;
using System.Windows;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.Model
{
	public class ExportOptions
	{
		public readonly ExportType Type;
		public readonly IDictionary<string, string> Settings;

		public ExportOptions(ExportType type)
			:this(type, null)
		{
		}

		public ExportOptions(ExportType type, IDictionary<string, string> settings)
		{
			Type = type;
			Settings = settings;
		}
	}
}
