/*
 * Supplies designer serializers. GetSerializer returns a wrapper-less serializer for six model
 * types, and a DesignerSerialization for every other type. DesignerSerialization writes report
 * items or page headers/footers inside an snp:Snippet wrapper; for report items it adds a
 * LocalizedProperties section. Its Deserialize reads through that wrapper and merges any localized
 * strings into the report. Each serializer creates its own SerializationContext.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Component serialization provider.</summary>
	public sealed class DesignerSerializationProvider : IComponentSerializationProvider
	{
		/// <summary>
		/// The delegate is invoked at every GetSerializer call, so each serializer gets the report
		/// that is current at that moment.
		/// </summary>
		private readonly Func<Report> _report;

		/// <summary>Constructs an instance of the <see cref="DesignerSerializationProvider"/> class.</summary>
		public DesignerSerializationProvider() {
		}

		/// <summary>Constructs an instance of the <see cref="DesignerSerializationProvider"/> class.</summary>
		/// <param name="report">The delegate function to get report.</param>
		public DesignerSerializationProvider(Func<Report> report) {
			// With the parameterless constructor _report stays null, and GetSerializer then passes
			// no report to DesignerSerialization.
			if (report == null) {
				throw new ArgumentNullException(nameof(report));
			}
			_report = report;
		}

		object IComponentSerializationProvider.GetSerializer(Type objectType) {
			if (objectType == null) {
				throw new ArgumentNullException(nameof(objectType));
			}

			// These six types go through CustomTypeSerializer. It writes no snippet wrapper and no
			// localized properties.
			if (objectType == typeof(DataSet)) {
				return new CustomTypeSerializer<DataSet>();
			}
			if (objectType == typeof(DataSource)) {
				return new CustomTypeSerializer<DataSource>();
			}
			if (objectType == typeof(EmbeddedImage)) {
				return new CustomTypeSerializer<EmbeddedImage>();
			}
			if (objectType == typeof(EmbeddedStyleSheet)) {
				return new CustomTypeSerializer<EmbeddedStyleSheet>();
			}
			if (objectType == typeof(ReportParameter)) {
				return new CustomTypeSerializer<ReportParameter>();
			}
			if (objectType == typeof(ReportSection)) {
				return new CustomTypeSerializer<ReportSection>();
			}

			return new DesignerSerialization(_report?.Invoke(), objectType);
		}

		/// <summary>
		/// _type is used only by Deserialize to choose a surrogate. Serialize chooses the surrogate
		/// from the object it is given.
		/// </summary>
		private sealed class DesignerSerialization : IComponentSerializationService
		{
			private readonly SerializationContext _manager;
			private readonly Type _type;
			private readonly Report _report;

			public DesignerSerialization(Report report, Type type) {
				_type = type;
				_manager = new SerializationContext();
				_report = report;
			}

			void IComponentSerializationService.Serialize(object sourceObject, Stream toStream) {
				// The flag is static and shared, and it is reset once serialization finishes,
				// including when an exception is thrown below.
				RdlSerializer.SkipCellProcessing = true;
				try {
					if (sourceObject == null) {
						throw new ArgumentNullException(nameof(sourceObject));
					}
					if (toStream == null) {
						throw new ArgumentNullException(nameof(toStream));
					}
					// Only ReportItem and PageHeaderFooter instances are accepted, and ReportItem
					// is tested first.
					ReportItem reportItem = sourceObject as ReportItem;
					PageHeaderFooter pageHeaderFooter = sourceObject as PageHeaderFooter;
					if (reportItem != null) {
						SerializeReportItem(reportItem, toStream);
					} else if (pageHeaderFooter != null) {
						SerializePageHeaderFooter(pageHeaderFooter, toStream);
					} else {
						throw new ArgumentException("Can serialize only ReportItems and PageHeaders/Footer", nameof(sourceObject));
					}
				} finally {
					RdlSerializer.SkipCellProcessing = false;
				}
			}

			private void SerializeReportItem(ReportItem reportItem, Stream toStream) {
				// The surrogate is looked up from the instance itself, whereas a page
				// header/footer is looked up by its static type.
				RdlSerializer surrogate = _manager.Surrogates.GetSurrogate(reportItem);
				if (surrogate == null) {
					throw new InvalidOperationException("Failed to obtain surrogate");
				}
				XmlTextWriter xmlWriter = new(toStream, System.Text.Encoding.UTF8) {
					Formatting = Formatting.Indented,
					Indentation = 1,
					IndentChar = '\t'
				};
				xmlWriter.WriteStartDocument();
				// The output layout is Snippet > ReportItems > item. An optional
				// LocalizedProperties element follows ReportItems inside Snippet, which is the
				// layout Deserialize expects.
				xmlWriter.WriteStartElement("snp", "Snippet", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				xmlWriter.WriteStartElement("snp", "ReportItems", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				// Declares the report namespace as the default namespace on the ReportItems
				// element.
				xmlWriter.WriteAttributeString("xmlns", _manager.NamespaceUri);
				surrogate.Write(reportItem, xmlWriter);
				xmlWriter.WriteEndElement();
				LocalizationResourceCollection resources = RomUtils.FindLocalizedProperties(reportItem, _report);
				// The LocalizedProperties element is written only when at least one resource was
				// found.
				if (resources != null && resources.Count > 0) {
					xmlWriter.WriteStartElement("snp", "LocalizedProperties", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
					_manager.Surrogates.GetSurrogate(typeof(LocalizationResourceCollection)).Write(resources, xmlWriter);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				// Closing an XmlTextWriter also closes toStream, so the caller cannot write to it
				// afterwards.
				xmlWriter.Close();
			}

			private void SerializePageHeaderFooter(PageHeaderFooter pageHeaderFooter, Stream toStream) {
				RdlSerializer surrogate = _manager.Surrogates.GetSurrogate(typeof(PageHeaderFooter));
				if (surrogate == null) {
					throw new InvalidOperationException("Failed to obtain surrogate");
				}
				XmlTextWriter xmlWriter = new(toStream, System.Text.Encoding.UTF8) {
					Formatting = Formatting.Indented,
					Indentation = 1,
					IndentChar = '\t'
				};
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("snp", "Snippet", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				xmlWriter.WriteStartElement("snp", "PageHeaderFooter", _manager.GetNamespaceUri(NamespaceUriIdentifier.Snippet));
				xmlWriter.WriteAttributeString("xmlns", _manager.NamespaceUri);
				surrogate.Write(pageHeaderFooter, xmlWriter);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.Close();
			}

			object IComponentSerializationService.Deserialize(Stream fromStream) {
				if (fromStream == null) {
					throw new ArgumentException("Invalid stream to deserialize", nameof(fromStream));
				}
				RdlSerializer surrogate = _manager.Surrogates.GetSurrogate(_type);
				if (surrogate == null) {
					throw new InvalidOperationException("Failed to obtain surrogate");
				}
				NamespaceMappingXmlReader xmlReader = new NamespaceMappingXmlReader(new XmlTextReader(fromStream), _manager);
				// Steps past Snippet and then the inner wrapper (ReportItems or PageHeaderFooter),
				// leaving the reader on the item element for the surrogate.
				xmlReader.MoveToContent();
				xmlReader.ReadStartElement();
				xmlReader.MoveToContent();
				xmlReader.ReadStartElement();
				xmlReader.MoveToContent();

				object result = surrogate.Read(xmlReader);
				// After the item, the code leaves both the inner wrapper and Snippet. It then
				// reads a following element as localized properties, but only when a report is
				// available; without a report such an element is skipped.
				if (!xmlReader.EOF) {
					xmlReader.ReadEndElement();
					xmlReader.MoveToContent();
					xmlReader.ReadEndElement();
					xmlReader.MoveToContent();
					if (xmlReader.IsStartElement() && _report != null) {
						xmlReader.ReadStartElement();
						xmlReader.MoveToContent();
						if (_manager.Surrogates.GetSurrogate(typeof(LocalizationResourceCollection)).Read(xmlReader) is LocalizationResourceCollection resources) {
							foreach (System.Collections.Generic.KeyValuePair<string, LocalizationResource> culture in resources) {
								foreach (var data in culture.Value.Data) {
									// The indexer creates a missing culture entry, and
									// AddResourceValue overwrites an existing key, so pasted
									// strings replace the report's values for the same keys.
									_report.LocalizationResources[culture.Key].AddResourceValue(data.Key, data.Value);
								}
							}
						}
					}
				}
				xmlReader.Close();
				return result;
			}
		}

		/// <summary>
		/// Writes T with a plain, unindented XmlTextWriter and no wrapper elements. Deserialize
		/// therefore reads the surrogate's element directly.
		/// </summary>
		private class CustomTypeSerializer<T> : IComponentSerializationService
		{
			private readonly SerializationContext _manager = new();

			public void Serialize(object sourceObject, Stream toStream) {
				RdlSerializer surrogate = _manager.Surrogates.GetSurrogate(typeof(T));
				XmlTextWriter xmlWriter = new(toStream, System.Text.Encoding.UTF8);
				using (xmlWriter) {
					surrogate.Write(sourceObject, xmlWriter);
					xmlWriter.Close();
				}
			}

			public object Deserialize(Stream fromStream) {
				RdlSerializer surrogate = _manager.Surrogates.GetSurrogate(typeof(T));
				using NamespaceMappingXmlReader xmlReader = new NamespaceMappingXmlReader(new XmlTextReader(fromStream), _manager);
				// Moves the reader to its first node before passing it to the surrogate.
				xmlReader.Read();
				return surrogate.Read(xmlReader);
			}
		}
	}
}
