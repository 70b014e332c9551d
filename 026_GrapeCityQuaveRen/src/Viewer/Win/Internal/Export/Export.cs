using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
	abstract class Export
	{
		public abstract bool IsOneFileExport { get; }
		public abstract IList<string> FilteredProperties { get; }
		public abstract string Filter { get; }
		public abstract string Extension { get; }
		public abstract object ExportOptions { get; }

		public abstract void DoExport(IExportViewer viewer, string fileName);

		protected Export(ExportType exportType)
		{
			ExportType = exportType;
		}

		public override string ToString()
		{
			return DisplayName;
		}

		public ExportType ExportType { get; private set; }

		public string DisplayName { get; protected set; }

		public bool Enabled { get; protected set; }

		/// <summary>
		/// Returns null if neither the specific version nor any other version of the assembly can
		/// be loaded.
		/// </summary>
		protected static Assembly LoadExcelMsAssembly()
		{
			try
			{
				// try to load recent version
				return Assembly.Load("DocumentFormat.OpenXml, Version=2.8.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17");
			}
			catch (Exception)
			{
				try
				{
					// try to load partially
					return Assembly.LoadWithPartialName("DocumentFormat.OpenXml");
				}
				catch (Exception)
				{
				}
			}

			return null;
		}

		/// <summary>
		/// Tries the full assembly name first, then any version with a partial name, then this
		/// assembly (the build joins the export assemblies into it); null if all fail.
		/// </summary>
		protected static Assembly LoadAssembly(string name)
		{
			try
			{
				return Assembly.Load(AssemblyNames2.GetAssemblyFullName(name));
			}
			catch (Exception)
			{
				try
				{
					// try to load partially
					return Assembly.LoadWithPartialName(name) ?? typeof(Export).Assembly;
				}
				catch (Exception)
				{
				}
			}

			return null;
		}
	}

	/// <summary>
	/// The description is looked up from resources each time it is read rather than stored as fixed
	/// text.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	class ExportDescriptionRes : DescriptionAttribute
	{
		readonly string _resourceName;

		internal ExportDescriptionRes(string resourceName)
		{
			_resourceName = resourceName;
		}

		public override string Description
		{
			get { return ExportResources.GetResource(_resourceName); }
		}
	}
}
