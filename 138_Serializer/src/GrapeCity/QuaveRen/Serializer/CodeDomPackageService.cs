/*
 * Gives the report designer access to the hosting Visual Studio project: adding assembly
 * references, detecting web projects, building the project, finding its output folder and running
 * code under system-aware DPI. Project-scoped calls look up the ProjectItem service from the
 * designer host and return quietly when it is missing, while BuildProject uses the DTE object
 * passed to the constructor. References are added through late-bound VSLangProj calls made by
 * reflection.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;
using EnvDTE;
using GrapeCity.QuaveRen.Design.ArDesigner;
using Microsoft.VisualStudio.Utilities;

namespace GrapeCity.QuaveRen.Serializer
{
	internal sealed class CodeDomPackageService : ICodeDomPackageService
	{
		/// <summary>
		/// May be null, in which case BuildProject does nothing.
		/// </summary>
		private readonly _DTE _dte;
		public CodeDomPackageService(_DTE dte)
		{
			_dte = dte;
		}
		/// <summary>
		/// Adds the type's own assembly, then each assembly it references, to the containing
		/// project. Every failure is swallowed, so a reference that cannot be added is simply
		/// skipped and the rest are still tried.
		/// </summary>
		void ICodeDomPackageService.AddReference(IDesignerHost host, Type type)
		{
			ProjectItem projectItem = host.GetService(typeof(ProjectItem)) as ProjectItem;
			if (projectItem == null)
				return;
			if (projectItem.ContainingProject == null)
				return;
			object vsProject = projectItem.ContainingProject.Object;
			if (vsProject == null)
				return;
			Assembly assembly = type.Assembly;
			try
			{
				var reference = new Uri(assembly.EscapedCodeBase).LocalPath;
				// Assemblies in the global assembly cache are tried by full name first, falling
				// back to the file path if that is rejected.
				if (assembly.GlobalAssemblyCache)
				{
					try 
					{ 
						AddReference(vsProject, assembly.FullName); 
					}
					catch
					{
						AddReference(vsProject, reference); 
					}
				}
				else
					AddReference(vsProject, reference);
			}
			catch
			{
			}
			foreach (AssemblyName referencedAssembly in assembly.GetReferencedAssemblies())
			{
				Assembly referenced;
				try
				{
					// Referenced assemblies that cannot be loaded are skipped.
					referenced = Assembly.Load(referencedAssembly);
				}
				catch
				{
					continue;
				}
				try
				{
					AddReference(vsProject, referenced.FullName);
				}
				catch
				{
					try
					{
						var reference = new Uri(referenced.EscapedCodeBase).LocalPath;
						AddReference(vsProject, reference);
					}
					catch
					{
					}
				}
			}
		}
		/// <summary>
		/// Resolves VSProject and References from VSLangProj, or from the interop assembly if the
		/// first is not found (that second lookup throws when absent). It then calls
		/// References.Add(string) on the project's reference list.
		/// </summary>
		private static void AddReference(object vsProject, string reference)
		{
			Type typeVSProject = Type.GetType("VSLangProj.VSProject, VSLangProj", false);
			if (typeVSProject == null)
				typeVSProject = Type.GetType("VSLangProj.VSProject, Microsoft.VisualStudio.Interop", true);
			object references = typeVSProject.GetProperty("References").GetValue(vsProject);
			Type typeReferences = Type.GetType("VSLangProj.References, VSLangProj", false);
			if (typeReferences == null)
				typeReferences = Type.GetType("VSLangProj.References, Microsoft.VisualStudio.Interop", true);
			MethodInfo addMethod = typeReferences.GetMethod("Add", new Type[] { typeof(string) });
			addMethod.Invoke(references, new string[] { reference });
		}

		bool ICodeDomPackageService.IsWebProject(IDesignerHost host)
		{
			return ProjectHelper.IsWebProject(host);
		}
		
		void ICodeDomPackageService.BuildProject()
		{
			var dte = _dte;
			if (dte == null) return;
			DTEHelper.BuildProject(dte);
		}

		string ICodeDomPackageService.GetBinPath(IDesignerHost host)
		{
			if(!(host.GetService(typeof(ProjectItem)) is ProjectItem projectItem))
				return null;
			return DTEHelper.GetBinPath(projectItem);
		}

		void ICodeDomPackageService.RunInSystemAwareDpiScope(Action action)
		{
			// The DPI scope ends when the using block exits, even if the action throws.
			using (DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware))
			{
				action.Invoke();
			}
		}
	}
}
