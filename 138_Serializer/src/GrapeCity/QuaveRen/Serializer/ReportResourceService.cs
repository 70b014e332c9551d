/*
 * Serves a single .resx file to the designer as its resource reader and writer. Both are created
 * lazily on first request and then reused, and any failure while creating one returns null instead
 * of throwing. The writer is built through the designer's multitargeting service when that is
 * available, so type names pass through its TypeNameConverter; otherwise a plain writer is used.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace GrapeCity.QuaveRen.Serializer
{
	internal class ReportResourceService : IResourceService, IDisposable
	{
		public ReportResourceService(string fileName, IServiceProvider serviceProvider)
		{
			this.fileName = fileName;
			this._serviceProvider = serviceProvider;
		}

		private string fileName;
		private ResXResourceReader resourceReader;
		private ResXResourceWriter resourceWriter;
		private IServiceProvider _serviceProvider;

		/// <summary>
		/// Disposing the writer is what writes its buffered resources out to the file.
		/// </summary>
		public void Dispose()
		{
			if (resourceWriter != null)
			{
				resourceWriter.Dispose();
				resourceWriter = null;
			}
			_serviceProvider = null;
		}

		public IResourceReader GetResourceReader(CultureInfo info)
		{
			try
			{
				if (resourceReader == null)
				{
					resourceReader = new ResXResourceReader(fileName);
				}
				return resourceReader;
			}
			catch
			{
				return null;
			}
		}

		public IResourceWriter GetResourceWriter(CultureInfo info)
		{
			try
			{
				// Caches the writer so repeated requests share one instance.
				return this.resourceWriter ?? (this.resourceWriter = CreateResXResourceWriter(fileName, _serviceProvider));
			}
			catch
			{
				return null;
			}
		}

		private static ResXResourceWriter CreateResXResourceWriter(string fileName, IServiceProvider serviceProvider)
		{
			return CreateResXResourceWriterWithTypeNameConverter(fileName, serviceProvider) ?? new ResXResourceWriter(fileName);
		}

		/// <summary>
		/// Returns null at each missing step so the caller falls back to a plain writer. The
		/// service type is looked up by name, and its TypeNameConverter method is bound as a
		/// Func&lt;Type, string&gt; for the writer constructor that takes one.
		/// </summary>
		private static ResXResourceWriter CreateResXResourceWriterWithTypeNameConverter(string fileName, IServiceProvider serviceProvider)
		{
			if(serviceProvider == null)
			{
				return null;
			}

			Type serviceType = Type.GetType("System.ComponentModel.Design.IMultitargetHelperService, System.Design");
			if(serviceType == null)
			{
				return null;
			}
			object service = serviceProvider.GetService(serviceType);
			if(service == null)
			{
				return null;
			}
			MethodInfo typeNameConverter = service.GetType().GetMethod("TypeNameConverter");
			if(typeNameConverter == null)
			{
				return null;
			}
			Type funcType = typeof(Func<Type, string>);
			var nameConverter = Delegate.CreateDelegate(funcType, service, typeNameConverter);
			// If that constructor is absent the resulting exception reaches GetResourceWriter,
			// which returns null.
			var writer = typeof(ResXResourceWriter).GetConstructor(new Type[] { typeof(string), funcType })
				.Invoke(new object[] { fileName, nameConverter }) as ResXResourceWriter;
			return writer;
		}
	}
}
