/*
 * Resolves resource names for rendering. Names that ResourceLink.Resolve reports as valid are
 * downloaded from the server by link type, using a client from ArsConnection.Current, and any
 * other name is passed to the wrapped locator. A failed stylesheet or image download yields an
 * empty Resource instead of an exception, while report and theme failures are rethrown.
 */
using System;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Internal.ArsClient;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Page
{
	internal class ServerResourceLocator : ResourceLocator
	{
		private readonly ResourceLocator _baseLocator;

		/// <summary>
		/// These are the link types whose download failure is tolerated; for them the catch block
		/// returns a Resource with a null stream.
		/// </summary>
		private static readonly ResourceLinkType[] NonCriticalResources =
		{
			ResourceLinkType.StyleSheet, ResourceLinkType.Image
		};

		public ServerResourceLocator(ResourceLocator baseLocator)
		{
			_baseLocator = baseLocator;
		}

		public override Resource GetResource(ResourceInfo resourceInfo)
		{
			var name = resourceInfo.Name;

			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("ResourceInfo name is null or empty.");
			}

			var resourceLink = ResourceLink.Resolve(resourceInfo.Name);

			if (resourceLink.IsValid)
			{
				string resId = resourceLink.Id;
				var resType = resourceLink.Type;
				var restClient = ArsConnection.Current.CreateClient();

				try
				{
					Stream ret = null;
					switch (resType)
					{
						case ResourceLinkType.Report:
							ret = restClient.GetDocumentContentStream<ArsReport>(resId);
							break;
						case ResourceLinkType.Theme:
							try
							{
								ret = restClient.GetDocumentContentStream<ArsTheme>(resId);
							}
							catch (ArsRestClientException ex)
							{
								// A missing theme document falls back to the server's default
								// theme, fetched by its Id; any other server error is rethrown
								// unchanged.
								if (ex.ErrorType == "DocumentNotFoundException")
								{
									var theme = restClient.GetDefaultTheme();
									ret = restClient.GetDocumentContentStream<ArsTheme>(theme.Id);
								}
								else
								{
									throw;
								}
							}
							break;
						case ResourceLinkType.StyleSheet:
							ret = restClient.GetDocumentContentStream<ArsStyleSheet>(resId);
							break;
						case ResourceLinkType.Image:
							ret = restClient.GetDocumentContentStream<ArsImage>(resId);
							break;
						case ResourceLinkType.DataSource:
						case ResourceLinkType.DataSet:
							// This exception is also caught below, and since these types are not
							// in NonCriticalResources it is rethrown to the caller.
							throw new InvalidOperationException(
								"Data sources and data sets should not be downloaded during rendering");
					}

					// For a link type that no case matches, ret stays null and a Resource with a
					// null stream is returned.
					return new Resource(ret, null);
				}
				catch (Exception)
				{
					if (NonCriticalResources.Contains(resType))
					{
						return new Resource(null, null);
					}
					throw;
				}
			}
			else
			{
				return _baseLocator.GetResource(resourceInfo);
			}
		}
	}
}
