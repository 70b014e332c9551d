/*
 * Compiles a CustomCode description through a LoaderProxy. The proxy is created inside the
 * AppDomain of an IAppDomainBuilder when reflection permission allows, and locally otherwise.
 * Inline source text needs compiling permission and is compiled under an asserted unrestricted
 * permission set. Modules and class instances alone compile without that assert.
 */
using System;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	internal static class CustomCodeService
	{
		public static object Build(
			IAppDomainBuilder appDomainBuilder,
			CustomCode customCode,
			IInstanceFactory instanceFactory)
		{
		    if (appDomainBuilder == null)
			{
				Diagnostics.DiagContext.Data.TraceError("appDomainBuilder is null.");
				throw new InvalidOperationException("AppDomainBuilder not available");
			}

			if (customCode == null) 
				throw new ArgumentNullException("customCode");

			// Empty input yields null before any proxy is created.
			if (customCode.IsEmpty)
				return null;

			var proxy = CreateLoaderProxy(appDomainBuilder, instanceFactory);

			if (!string.IsNullOrEmpty(customCode.Code))
			{
				if (!PermissionHelper.HasCodeCompilingPermission())
				{
					Diagnostics.DiagContext.Data.TraceError("Not granted full trust.  Not allowed to compile custom code.");
					throw new CustomCodeException("Unable to compile custom code without full trust.");
				}

				// The assert lasts only for the compile, and the finally block reverts it whether
				// Compile returns or throws.
				var permissionSet = new PermissionSet(PermissionState.Unrestricted);
				permissionSet.Assert();
				try
				{
					return proxy.Compile(customCode);
				}
				catch (SecurityException)
				{
					// A security failure during compilation is logged and passed on to the caller.
					Diagnostics.DiagContext.Data.TraceError("Security exception while compiling custom code.");
					throw;
				}
				finally
				{
					PermissionSet.RevertAssert();
				}
			}

			// Reached when Code is null or empty but modules or class instances exist, so no
			// permission check or assert applies.
			return proxy.Compile(customCode);
		}

		private static LoaderProxy CreateLoaderProxy(IAppDomainBuilder appDomainBuilder, IInstanceFactory instanceFactory)
		{
			if (PermissionHelper.HasReflectionPermission())
			{
				var appDomain = appDomainBuilder.GetAppDomain();
				var o = Activator.CreateInstance(
					appDomain,
					typeof(LoaderProxy).Assembly.FullName,
					typeof(LoaderProxy).FullName);
				// Remote activation by type name uses the parameterless constructor, so the
				// factory is handed over through Init afterwards.
				var loaderProxy = (LoaderProxy)o.Unwrap();
				loaderProxy.Init(instanceFactory);
				return loaderProxy;
			}
			else
			{
				return new LoaderProxy(instanceFactory);
			}
		}
	}

	[Serializable]
	internal sealed class CustomCode : MarshalByRefObject
	{
		public string Code { get; set; }
		public string AdditionalCode { get; set; }
		public string[] CodeModules { get; set; }
		public CodeClassInstance[] ClassInstances { get; set; }
		public string PageReportGuid { get; set; }

		public bool IsEmpty
		{
			get 
			{ 
				if (string.IsNullOrEmpty(Code))
				{
					// True only when Code, CodeModules and ClassInstances are all null or empty.
					// AdditionalCode and PageReportGuid are not consulted, so a CustomCode with
					// only AdditionalCode set still counts as empty.
					return CodeModules == null || CodeModules.Length == 0 ? 
						(ClassInstances == null || ClassInstances.Length == 0) 
						: false;
				}
				else
				{
					return false;
				}
			}
		}
	}

	[Serializable]
	internal struct CodeClassInstance
	{
		internal CodeClassInstance(string className, string instanceName) : this()
		{
			ClassName = className;
			InstanceName = instanceName;
		}

		public string ClassName { get; private set; }
		public string InstanceName { get; private set; }
	}
}
