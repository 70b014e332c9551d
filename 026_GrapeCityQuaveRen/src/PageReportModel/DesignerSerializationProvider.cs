/*
 * Chooses a serializer for designer objects by their type. DataSet, DataSource, EmbeddedImage,
 * EmbeddedStyleSheet and ReportParameter get a serializer that writes and reads bare surrogate
 * XML. Any other type gets DesignerSerialization, which wraps a report item or page header/footer
 * in a "Snippet" envelope and, for report items, appends their localized property values.
 * Deserializing a snippet merges those values into the report returned by the callback. Each
 * serializer keeps the type it was made for, and Deserialize reads that type regardless of the XML
 * content.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Surrogates;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Provides serialization and deserialization of subreports and report items for the current report.
	/// </summary>
	public sealed class DesignerSerializationProvider : IComponentSerializationProvider
	{
		/// <summary>
		/// Invoked on each GetSerializer call to fetch the current report. It stays null with the
		/// parameterless constructor, and then localized properties are not merged on deserialize.
		/// </summary>
		private readonly Func<Report> _report;

		/// <summary>
		/// Creates a serialization provider.
		/// </summary>
		public DesignerSerializationProvider()
		{
		}

		/// <summary>
		/// Creates a serialization provider. Specified context is used by localized properties surrogate. It's used to add resources into report.
		/// </summary>
		/// <param name="report">The report to which an object will be serialized or to which an object will be deserialized.</param>
		public DesignerSerializationProvider(Func<Report> report)
		{
			if (report is null) throw new ArgumentNullException(nameof(report));
			_report = report;
		}


		/// <summary>
		/// Returns an object that is capable of serializing a specified object.
		/// </summary>
		/// <param name="objectType">The object type to be serialized.</param>
		/// <returns>
		/// An object of <see cref="IComponentSerializationService">IComponentSerializationService</see> type that is capable of serializing the object of type <paramref name="objectType">objectType</paramref>.
		/// </returns>
		object IComponentSerializationProvider.GetSerializer(Type objectType)
		{
			if (objectType == null)
			{
				throw new ArgumentNullException(nameof(objectType));
			}
			// These five types are serialized without the snippet envelope and without localized
			// properties.
			if (objectType == typeof(DataSet))
			{
				return new CustomTypeSerializer<DataSet>();
			}
			if (objectType == typeof(DataSource))
			{
				return new CustomTypeSerializer<DataSource>();
			}
			if (objectType == typeof(EmbeddedImage))
			{
				return new CustomTypeSerializer<EmbeddedImage>();
			}
			if (objectType == typeof(EmbeddedStyleSheet))
			{
				return new CustomTypeSerializer<EmbeddedStyleSheet>();
			}
			if (objectType == typeof(ReportParameter))
			{
				return new CustomTypeSerializer<ReportParameter>();
			}
            // With no report callback the snippet serializer gets a null report.
            return new DesignerSerialization(this._report?.Invoke(), objectType);
		}

		private sealed class DesignerSerialization : IComponentSerializationService
		{
			/// <summary>
			/// Each serializer owns its own RdlManager, used for surrogates and namespace URIs.
			/// </summary>
			private readonly RdlManager _manager;
			private readonly Type _type;
			private readonly Report _report;
			public DesignerSerialization(Report report, Type type)
			{
				_manager = new RdlManager();
				_type = type;
                _report = report;
            }

			#region Implementation of IComponentSerializationService
			void IComponentSerializationService.Serialize(object sourceObject, Stream toStream)
			{
				// Static flag used by ReportObjectSerializer. It is set for the whole call and
				// reset in finally, so an exception cannot leave it on for later serializations.
				ReportObjectSerializer.SkipCellProcessing = true;
				try
				{
					if (sourceObject == null)
					{
						throw new ArgumentNullException(nameof(sourceObject));
					}
					if (toStream == null)
						throw new ArgumentNullException(nameof(toStream));

					// Dispatch is on the runtime object. Anything that is neither a ReportItem nor
					// a PageHeaderFooter is rejected, whatever type the serializer was created
					// for.
					if (sourceObject is ReportItem item)
					{
						SerializeReportItem(item, toStream);
					}
					else if (sourceObject is PageHeaderFooter header)
					{
						SerializePageHeaderFooter(header, toStream);
					}
					else
					{
						throw new ArgumentException(@"Can serialize only ReportItems and PageHeaders/Footer", nameof(sourceObject));
					}
				}
				finally
				{
					ReportObjectSerializer.SkipCellProcessing = false;
				}
			}

			private void SerializeReportItem(ReportItem reportItem, Stream toStream)
			{
				// The surrogate is looked up from the item instance, so each concrete item type
				// gets its own surrogate.
				var surrogate = _manager.Surrogates.GetSurrogate(reportItem);
				if (surrogate == null)
				{
					throw new InvalidOperationException(@"Failed to obtain surrogate");
				}
				var writer = new XmlTextWriter(toStream, Encoding.UTF8)
				{
					Formatting = Formatting.Indented,
					Indentation = 1,
					IndentChar = '\t'
				};
				writer.WriteStartDocument();
				// Output shape: snp:Snippet containing snp:ReportItems with the item, then an
				// optional snp:LocalizedProperties sibling.
				writer.WriteStartElement("snp", "Snippet", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				writer.WriteStartElement("snp", "ReportItems", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				// Sets the default namespace to the report definition namespace. The elements the
				// surrogate writes fall in it, while the envelope keeps the snippet prefix.
				writer.WriteAttributeString("xmlns", _manager.NamespaceUri);
				surrogate.Write(reportItem, writer);
				writer.WriteEndElement();
				LocalizationResourceCollection locLibs = null;
				// Collects the report's localized values for this item, and the element is written
				// only when there is at least one.
				locLibs = RomUtils.FindLocalizedProperties(reportItem, _report);
				if (locLibs != null && locLibs.Count > 0)
				{
					writer.WriteStartElement("snp", "LocalizedProperties", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
					var locSurr = _manager.Surrogates.GetSurrogate(typeof(LocalizationResourceCollection));
					locSurr.Write(locLibs, writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.Close();

			}

			private void SerializePageHeaderFooter(PageHeaderFooter pageHeaderFooter, Stream toStream)
			{
				// Same envelope as for report items, but with snp:PageHeaderFooter as the
				// container and no localized properties.
				var surrogate = _manager.Surrogates.GetSurrogate(typeof(PageHeaderFooter));
				if (surrogate == null)
				{
					throw new InvalidOperationException(@"Failed to obtain surrogate");
				}
				var writer = new XmlTextWriter(toStream, Encoding.UTF8)
				{
					Formatting = Formatting.Indented,
					Indentation = 1,
					IndentChar = '\t'
				};
				writer.WriteStartDocument();
				writer.WriteStartElement("snp", "Snippet", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				writer.WriteStartElement("snp", "PageHeaderFooter", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				writer.WriteAttributeString("xmlns", _manager.NamespaceUri);
				surrogate.Write(pageHeaderFooter, writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.Close();
			}

			object IComponentSerializationService.Deserialize(Stream fromStream)
			{
				if (fromStream == null)
					throw new ArgumentException(@"Invalid stream to deserialize", nameof(fromStream));
				// The surrogate comes from the type passed to GetSerializer, not from the XML.
				var surrogate = _manager.Surrogates.GetSurrogate(_type);
				if (surrogate == null)
				{
					throw new InvalidOperationException(@"Failed to obtain surrogate");
				}
				var reader = new ReportXmlReader(new XmlTextReader(fromStream), _manager);
				reader.MoveToContent();
				// Skips the Snippet start tag and then the container start tag, so the surrogate
				// starts on the item element.
				reader.ReadStartElement();
				reader.MoveToContent();
				reader.ReadStartElement();
				reader.MoveToContent();
				var data = surrogate.Read(reader);
				// After the item, two end tags are consumed. If another element follows and a
				// report is available, it is read as the localized properties block.
				if (!reader.EOF)
				{
					reader.ReadEndElement();
					reader.MoveToContent();
					reader.ReadEndElement();
					reader.MoveToContent();
					// Without a report the localized block is left unread and its values are
					// dropped.
					if (reader.IsStartElement() && _report != null)
					{
						reader.ReadStartElement();
						reader.MoveToContent();
						var locLibs = _manager.Surrogates.GetSurrogate(typeof(LocalizationResourceCollection)).Read(reader) as LocalizationResourceCollection;
						if (locLibs != null)
						{
							foreach (var locLib in locLibs)
							{
								foreach (var locRes in locLib.Value.Data)
								{
									// Each value is added under the same key in the target
									// report's LocalizationResources, merging the snippet's
									// localized values into that report.
									this._report.LocalizationResources[locLib.Key].AddResourceValue(locRes.Key, locRes.Value);
								}
							}
						}
					}
				}
				reader.Close();
				return data;
			}
			#endregion
		}

        private class CustomTypeSerializer<T> : IComponentSerializationService
        {
            /// <summary>
            /// Surrogate-only serializer: no envelope and no null checks, with T's surrogate used
            /// in both directions.
            /// </summary>
            readonly RdlManager _manager = new RdlManager();

            #region Implementation of IComponentSerializationService

            public void Serialize(object sourceObject, Stream toStream)
            {
                var surrogate = _manager.Surrogates.GetSurrogate(typeof(T));
                using (var writer = new XmlTextWriter(toStream, Encoding.UTF8))
                {
                    surrogate.Write(sourceObject, writer);
                    writer.Close();
                }
            }

            public object Deserialize(Stream fromStream)
            {
                var surrogate = _manager.Surrogates.GetSurrogate(typeof(T));
                using (var reader = new ReportXmlReader(new XmlTextReader(fromStream), _manager))
                {
                    // One Read moves onto the first node, the root that Serialize wrote, before
                    // the surrogate reads it.
                    reader.Read();
                    var data = surrogate.Read(reader);
                    return data;
                }
            }
            #endregion

        }
    }

}
