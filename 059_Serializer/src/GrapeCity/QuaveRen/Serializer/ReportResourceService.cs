/*
 * Serves an IResourceService backed by one .resx path. The reader and writer are created lazily on
 * first request and cached, so later calls return the same objects whatever culture is passed.
 * Writer creation first tries reflection to build a ResXResourceWriter with a type-name converter
 * taken from an IMultitargetHelperService found through the service provider, and falls back to
 * the plain constructor. Dispose disposes the writer and drops the provider, so a writer requested
 * afterward is built by the plain constructor.
 */
namespace GrapeCity.QuaveRen.Serializer
{
	using System;
	using System.ComponentModel.Design;

	internal class ReportResourceService : IResourceService, IDisposable
	{
		string fileName;
		System.Resources.ResXResourceReader resourceReader;
		System.Resources.ResXResourceWriter resourceWriter;
		IServiceProvider _serviceProvider;

		public ReportResourceService(string fileName, IServiceProvider serviceProvider)
		{
			this.fileName = fileName;
			_serviceProvider = serviceProvider;
		}

		public void Dispose()
		{
			if (resourceWriter != null)
			{
				resourceWriter.Dispose();
				resourceWriter = null;
			}

			_serviceProvider = null;
		}

		/// <summary>
		/// The culture argument is ignored; an exception while creating the reader yields null.
		/// </summary>
		public System.Resources.IResourceReader GetResourceReader(System.Globalization.CultureInfo info)
		{
			try
			{
				if (resourceReader == null)
				{
					resourceReader = new System.Resources.ResXResourceReader(fileName);
				}
				return resourceReader;
			}
			catch
			{
				return null;
			}
		}

		public System.Resources.IResourceWriter GetResourceWriter(System.Globalization.CultureInfo info)
		{
			try
			{
				if (resourceWriter != null)
					return resourceWriter;

				resourceWriter = CreateResXResourceWriter(fileName, _serviceProvider);
			}
			catch
			{
				// After a failure the field stays null, so the next call tries again.
				resourceWriter = null;
			}
			return resourceWriter;
		}

		private static System.Resources.ResXResourceWriter CreateResXResourceWriter(string fileName, IServiceProvider serviceProvider)
		{
			// NOTE: ResXResourceWriter only depends on TypeNameConverter defined in the MultiTargeting SDK, 
			// and the type does not contain any dependency on DevDiv packages.
			// However since the type will be loaded in environment where only VS SDK is installed, 
			// we have to use reflection to work it around.
			var writer = CreateResXResourceWriterWithTypeNameConverter(fileName, serviceProvider);
			if (writer != null)
				return writer;

			return new System.Resources.ResXResourceWriter(fileName);
		}

		private static System.Resources.ResXResourceWriter CreateResXResourceWriterWithTypeNameConverter(string fileName, IServiceProvider serviceProvider)
		{
			// Without a provider there is no service to ask, so the caller falls back to the plain
			// writer.
			if (serviceProvider == null)
				return null;

			// MultiTargeting SDK or Microsoft.Build.dll might not presented.
			var multitargetService = Type.GetType("System.ComponentModel.Design.IMultitargetHelperService, System.Design");
			if (multitargetService == null)
				return null;

			var service = serviceProvider.GetService(multitargetService);
			if (service == null)
				return null;

			// Looks for a public method named TypeNameConverter on the service's runtime type.
			var typeNameConverter = service.GetType().GetMethod("TypeNameConverter");
			if (typeNameConverter == null)
				return null;

			var delegateType = typeof(Func<Type, string>);
			// Throws ArgumentException if the method does not match Func<Type, string>;
			// GetResourceWriter catches it and returns null.
			var d = Delegate.CreateDelegate(delegateType, service, typeNameConverter);

			// Selects the (string, Func<Type, string>) constructor; if it is absent the resulting
			// exception is also caught by GetResourceWriter.
			var ctorInfo = typeof(System.Resources.ResXResourceWriter).GetConstructor(new[] { typeof(string), delegateType });
			return (System.Resources.ResXResourceWriter)ctorInfo.Invoke(new object[] { fileName, d });
		}
	}
}
