/*
 * Implements the designer's package service on top of the Visual Studio automation object passed
 * to the constructor. Reference handling finds the project through the designer host's ProjectItem
 * service and the VSLangProj project object. Build requests and bin-path requests go to DTEHelper,
 * and the web-project check goes to ProjectHelper. The only state kept is the DTE reference.
 */
using System;
using GrapeCity.QuaveRen.Design;
using System.ComponentModel.Design;
using System.Reflection;
using VSLangProj;
using Microsoft.VisualStudio.Utilities;
using EnvDTE;

namespace GrapeCity.QuaveRen.Serializer
{
	internal sealed class CodeDomPackageService : ArDesigner.ICodeDomPackageService
	{
		private readonly EnvDTE.DTE _dte;

		public CodeDomPackageService(EnvDTE.DTE dte)
		{
			this._dte = dte;
		}

		/// <summary>
		/// Does nothing when the host has no ProjectItem, when the item has no containing project,
		/// or when that project is not a VSProject. Failures while adding the type's own assembly
		/// are swallowed.
		/// </summary>
		void ArDesigner.ICodeDomPackageService.AddReference(IDesignerHost host, Type type)
		{
			ProjectItem item = host.GetService(typeof(ProjectItem)) as ProjectItem;
			if (null == item)
				return;

			if (null == item.ContainingProject)
				return;

			VSProject project = item.ContainingProject.Object as VSProject;
			if (null == project)
				return;

			// Add a reference to the assembly of the type
			Assembly assembly = type.Assembly;
			// Read before any reference is added. These names drive the second pass, which adds
			// the dependencies that the type's assembly needs and the project lacks.
			var references = assembly.GetReferencedAssemblies();
			{
				try
				{
					// EscapedCodeBase is a file URI, and LocalPath turns it into a file system
					// path. That path is used whenever a reference by name is not possible.
					string path = new System.Uri(assembly.EscapedCodeBase).LocalPath;
					if (assembly.GlobalAssemblyCache)
					{
						try
						{
							// An assembly in the global assembly cache is added by its full name
							// first, falling back to its file path if that throws.
							project.References.Add(assembly.FullName);
						}
						catch
						{
							// Project system is busy
							project.References.Add(path);
						}
					}
					else
					{
						project.References.Add(path);
					}
				}
				catch
				{
					// Skip exception because the report may contain controls that are not supported here
				}
			}

			// A dependency counts as present when its simple name equals the Name of any existing
			// project reference. Only the missing ones are collected.
			var AdditionalReferences = new System.Collections.Generic.List<AssemblyName>();

			foreach (var reference in references)
			{
				bool foundMatching = false;

				foreach (Reference existingReference in project.References)
				{
					if (reference.Name.CompareTo(existingReference.Name) == 0)
					{
						foundMatching = true;
						break;
					}
				}

				if (!foundMatching)
				{
					AdditionalReferences.Add(reference);
				}
			}

			foreach (var reference in AdditionalReferences)
			{
				Assembly loadedAssembly;

				try
				{
					// A dependency that cannot be loaded in this process is skipped, and the rest
					// are still processed.
					loadedAssembly = Assembly.Load(reference);
				}
				catch 
				{
					continue;
				}

				try 
				{
					project.References.Add(loadedAssembly.FullName);
				}
				catch
				{
					string path = new System.Uri(loadedAssembly.EscapedCodeBase).LocalPath;
					project.References.Add(path);
				}
			}
		}

		bool ArDesigner.ICodeDomPackageService.IsWebProject(IDesignerHost host)
		{
			return ProjectHelper.IsWebProject(host);
		}

		void ArDesigner.ICodeDomPackageService.BuildProject()
		{
			var dte = this._dte;
			if (null == dte)
				return;
			DTEHelper.BuildProject(dte);
		}

		string ArDesigner.ICodeDomPackageService.GetBinPath(IDesignerHost host)
		{
			ProjectItem item = host.GetService(typeof(EnvDTE.ProjectItem)) as ProjectItem;
			if (null == item)
				return null;

			return DTEHelper.GetBinPath(item);
		}

		void ArDesigner.ICodeDomPackageService.RunInSystemAwareDpiScope(Action action)
		{
			// The using block leaves the system-aware DPI scope even when the action throws.
			using(DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware))
			{
				action();
			}
		}
	}
}
