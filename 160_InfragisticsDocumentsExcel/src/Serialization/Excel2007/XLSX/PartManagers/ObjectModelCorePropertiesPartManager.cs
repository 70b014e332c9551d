/*
 * Reads and writes the package core-properties part for a workbook's DocumentProperties. Loading
 * is driven by callbacks: the constructor registers one callback per qualified element name. The
 * callback for the coreProperties root pushes the workbook's DocumentProperties onto the
 * ContextStack, and each child callback fetches it from there and copies its element's value into
 * it. SaveCore writes the root element, then each non-empty property as a child element that is
 * closed right away, and finally closes the root.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using System;

	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	using ooxml = Infragistics.Documents.OfficeOpenXml.Core;

	internal sealed class ObjectModelCorePropertiesPartManager : ooxml.PartManagers.CorePropertiesPartManager
	{
		/// <summary>
		/// Each key is a namespace URI followed by a local element name. The Dublin Core fields
		/// (creator, description, subject and title) use the purl.org elements namespace, created
		/// and modified use the terms namespace, and the other fields use the core-properties
		/// namespace.
		/// </summary>
		private ObjectModelCorePropertiesPartManager()
		{
			this.RegisterOnElementLoadedCallback("http://schemas.openxmlformats.org/package/2006/metadata/core-properties/category", LoadCategoryElement, true);
			this.RegisterOnElementLoadedCallback("http://schemas.openxmlformats.org/package/2006/metadata/core-properties/contentStatus", LoadContentStatusElement, true);
			this.RegisterOnElementLoadedCallback("http://schemas.openxmlformats.org/package/2006/metadata/core-properties/coreProperties", LoadCorePropertiesElement, true);
			this.RegisterOnElementLoadedCallback("http://schemas.openxmlformats.org/package/2006/metadata/core-properties/keywords", LoadKeywordsElement, true);
			this.RegisterOnElementLoadedCallback("http://schemas.openxmlformats.org/package/2006/metadata/core-properties/lastModifiedBy", LoadLastModifiedByElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/elements/1.1/creator", LoadCreatorElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/elements/1.1/description", LoadDescriptionElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/elements/1.1/subject", LoadSubjectElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/elements/1.1/title", LoadTitleElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/terms/created", LoadCreatedElement, true);
			this.RegisterOnElementLoadedCallback("http://purl.org/dc/terms/modified", LoadModifiedElement, true);
		}

		/// <summary>
		/// Every Write...Element call opens an element that must be matched by exactly one
		/// WriteEndElement, which is why each write is followed by one. The final WriteEndElement
		/// closes the coreProperties root that is opened first. Returns null because all output is
		/// written before the method returns.
		/// </summary>
		protected override WorkItem SaveCore(object context)
		{
			Workbook workbook = this.ExcelDocumentManager.Workbook;

			ooxml.NamespaceDefinitions.CoreProperties.WriteCorePropertiesElement(this);

			// A null or empty text property is left out rather than written as an empty element.
			// The same check applies to subject, keywords, comments, category and status.
			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Title))
			{
				ooxml.NamespaceDefinitions.DcElements.WriteTitleElement(this, workbook.DocumentProperties.Title);
				this.XmlWriteManager.WriteEndElement();
			}

			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Subject))
			{
				ooxml.NamespaceDefinitions.DcElements.WriteSubjectElement(this, workbook.DocumentProperties.Subject);
				this.XmlWriteManager.WriteEndElement();
			}

			// Unlike the other fields, Author is tested with IsNullOrWhiteSpace and then trimmed.
			// An Author of "   " writes neither creator nor lastModifiedBy, while "  ab  " is
			// written as "ab".
			if (!string.IsNullOrWhiteSpace(workbook.DocumentProperties.Author))
			{
				ooxml.NamespaceDefinitions.DcElements.WriteCreatorElement(this, workbook.DocumentProperties.Author.Trim());
				this.XmlWriteManager.WriteEndElement();
			}

			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Keywords))
			{
				// The keyword scheme is passed as null. On load the scheme is read and then
				// dropped, so only the keyword text is carried both ways.
				ooxml.NamespaceDefinitions.CoreProperties.WriteKeywordsElement(this, null, workbook.DocumentProperties.Keywords);
				this.XmlWriteManager.WriteEndElement();
			}

			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Comments))
			{
				ooxml.NamespaceDefinitions.DcElements.WriteDescriptionElement(this, workbook.DocumentProperties.Comments);
				this.XmlWriteManager.WriteEndElement();
			}

			// The same trimmed Author is written again as lastModifiedBy, so a saved file shows
			// the same name for creator and last modifier.
			if (!string.IsNullOrWhiteSpace(workbook.DocumentProperties.Author))
			{
				ooxml.NamespaceDefinitions.CoreProperties.WriteLastModifiedByElement(this, workbook.DocumentProperties.Author.Trim());
				this.XmlWriteManager.WriteEndElement();
			}

			// Created and modified are always written, and both use this single reading of the
			// clock. They therefore carry the same local time of the save, not any timestamp read
			// from a loaded file.
			DateTime now = DateTime.Now;

			ooxml.NamespaceDefinitions.DcTerms.WriteCreatedElement(this, now);
			this.XmlWriteManager.WriteEndElement();

			ooxml.NamespaceDefinitions.DcTerms.WriteModifiedElement(this, now);
			this.XmlWriteManager.WriteEndElement();

			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Category))
			{
				ooxml.NamespaceDefinitions.CoreProperties.WriteCategoryElement(this, workbook.DocumentProperties.Category);
				this.XmlWriteManager.WriteEndElement();
			}

			if (!string.IsNullOrEmpty(workbook.DocumentProperties.Status))
			{
				ooxml.NamespaceDefinitions.CoreProperties.WriteContentStatusElement(this, workbook.DocumentProperties.Status);
				this.XmlWriteManager.WriteEndElement();
			}

			// Closes coreProperties, so it has to follow every child element.
			this.XmlWriteManager.WriteEndElement();

			return null;
		}

		#region OnElementLoaded callbacks

		/// <summary>
		/// Returns without reading when ContextStack.Get yields null for DocumentProperties. The
		/// same guard is used by every callback that copies a value into DocumentProperties.
		/// </summary>
		private static void LoadCategoryElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string category;

			ooxml.NamespaceDefinitions.CoreProperties.ReadCategoryElement(partManager, out category);

			documentProperties.Category = category;
		}

		private static void LoadContentStatusElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string contentStatus;

			ooxml.NamespaceDefinitions.CoreProperties.ReadContentStatusElement(partManager, out contentStatus);

			documentProperties.Status = contentStatus;
		}

		/// <summary>
		/// The child callbacks depend on this push, because it gives them their target object. The
		/// method is static, so it reaches the workbook through the part manager it is passed.
		/// </summary>
		private static void LoadCorePropertiesElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			Workbook workbook = GetExcelDocumentManager(partManager).Workbook;

			partManager.ContextStack.Push(workbook.DocumentProperties);
		}

		private static void LoadCreatedElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DateTime created;

			ooxml.NamespaceDefinitions.DcTerms.ReadCreatedElement(partManager, out created);
		}

		private static void LoadCreatorElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string creator;

			ooxml.NamespaceDefinitions.DcElements.ReadCreatorElement(partManager, out creator);

			documentProperties.Author = creator;
		}

		private static void LoadDescriptionElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string description;

			ooxml.NamespaceDefinitions.DcElements.ReadDescriptionElement(partManager, out description);

			documentProperties.Comments = description;
		}

		private static void LoadKeywordsElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string scheme, keywords;

			// The scheme out parameter is required by the reader's signature, but its value is not
			// kept.
			ooxml.NamespaceDefinitions.CoreProperties.ReadKeywordsElement(partManager, out scheme, out keywords);

			documentProperties.Keywords = keywords;
		}

		private static void LoadLastModifiedByElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			string lastModifiedBy;
			ooxml.NamespaceDefinitions.CoreProperties.ReadLastModifiedByElement(partManager, out lastModifiedBy);
		}

		private static void LoadModifiedElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DateTime modified;

			ooxml.NamespaceDefinitions.DcTerms.ReadModifiedElement(partManager, out modified);
		}

		private static void LoadSubjectElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string subject;

			ooxml.NamespaceDefinitions.DcElements.ReadSubjectElement(partManager, out subject);

			documentProperties.Subject = subject;
		}

		private static void LoadTitleElement(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			DocumentProperties documentProperties = partManager.ContextStack.Get<DocumentProperties>();
			if (documentProperties == null)
				return;

			string title;

			ooxml.NamespaceDefinitions.DcElements.ReadTitleElement(partManager, out title);

			documentProperties.Title = title;
		}

		#endregion OnElementLoaded callbacks

		#region Static

		/// <summary>
		/// This is the single shared instance, so the callback registrations in the private
		/// constructor run only once.
		/// </summary>
		public static readonly ObjectModelCorePropertiesPartManager Instance = new ObjectModelCorePropertiesPartManager();

		#endregion Static

		#region Properties

		public ObjectModelExcelDocumentManager ExcelDocumentManager { get { return GetExcelDocumentManager(this); } }

		#region Static

		/// <summary>
		/// The cast throws InvalidCastException if DocumentManager is a different document manager
		/// type.
		/// </summary>
		private static ObjectModelExcelDocumentManager GetExcelDocumentManager(ooxml.PartManagers.XmlPartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion Static

		#endregion Properties
	}
}
