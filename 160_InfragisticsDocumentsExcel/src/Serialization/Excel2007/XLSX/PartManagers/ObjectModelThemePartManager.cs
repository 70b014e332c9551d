/*
 * Loads the theme part of an XLSX package into the workbook and writes it out again. While the
 * part is read, its raw bytes are cached on the workbook together with the conformance in effect,
 * and element callbacks fill the workbook's theme colors and its major and minor font collections.
 * Color slot elements such as dk1, lt2, accent3 and hlink push a WorkbookThemeColorType onto the
 * context stack; the nested srgbClr or sysClr callback reads that type to choose the slot it
 * stores into. Saving ignores those loaded values and copies the cached bytes, or an embedded
 * default theme when there is no cache, rewriting the DrawingML namespace when conformance
 * differs.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using System.IO;
    using System.Text;
    using System.Xml;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
    using Infragistics.Documents.Excel.Serialization.XLSX.DML;
    using Excel = Infragistics.Documents.Excel;

    /// <summary>
	/// Contains logic necessary to load and save the theme part within the XLSX file format.
	/// </summary>
	internal sealed class ObjectModelThemePartManager : ThemePartManager
	{

		#region Static Members

		#region DocumentInstance

		/// <summary>
		/// The singleton instance of the <see cref="ObjectModelThemePartManager"/> class.
		/// </summary>
		public static readonly ObjectModelThemePartManager DocumentInstance = new ObjectModelThemePartManager(false);

		#endregion // DocumentInstance

		#region ThemeManagerInstance

		/// <summary>
		/// The singleton instance of the <see cref="ObjectModelThemePartManager"/> class.
		/// </summary>
		public static readonly ObjectModelThemePartManager ThemeManagerInstance = new ObjectModelThemePartManager(true);

		#endregion // ThemeManagerInstance

		#endregion // Static Members

		#region Constructors

		/// <summary>
		/// Both singletons register the same callbacks; isForThemeManager is only passed on to the
		/// base class. DocumentInstance uses false, and ThemeManagerInstance, which the theme
		/// manager part manager passes to CreatePart, uses true.
		/// </summary>
		private ObjectModelThemePartManager(bool isForThemeManager)
            : base(isForThemeManager)
		{
            // Each slot callback only pushes its color type. This is what lets LoadSrgbClrElement
            // and LoadSysClrElement know which ThemeColors index to write.
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent1", LoadAccent1Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent2", LoadAccent2Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent3", LoadAccent3Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent4", LoadAccent4Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent5", LoadAccent5Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/accent6", LoadAccent6Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/clrScheme", LoadClrSchemeElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/dk1", LoadDk1Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/dk2", LoadDk2Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/folHlink", LoadFolHlinkElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/font", LoadFontElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/fontScheme", LoadFontSchemeElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/hlink", LoadHlinkElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/latin", LoadLatinElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lt1", LoadLt1Element, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/lt2", LoadLt2Element, true);
            // The majorFont and minorFont callbacks push a font collection, and the nested latin
            // and font callbacks then read that collection from the context stack.
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/majorFont", LoadMajorFontElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/minorFont", LoadMinorFontElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/srgbClr", LoadSrgbClrElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/sysClr", LoadSysClrElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/theme", LoadThemeElement, true);
            this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/themeElements", LoadThemeElementsElement, true);

            // This adds the callbacks for the format scheme elements. The same deserializer is
            // also asked first about every srgbClr and sysClr element in LoadSrgbClrElement and
            // LoadSysClrElement.
            FormatSchemeDeserializer.RegisterElementCallbacks(this);
        }
		#endregion Constructors

		#region Properties

		#region ExcelDocumentManager

		/// <summary>
		/// Returns the <see cref="ExcelWorkbookDocumentManager"/>.
		/// </summary>
		public ExcelWorkbookDocumentManager ExcelDocumentManager
		{
			get { return GetExcelDocumentManager(this); }
		}
		#endregion //ExcelDocumentManager

        #endregion // Properties

        #region Methods

        #region GetExcelDocumentManager

        private static ExcelWorkbookDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
		{
            // This is a direct cast, so a document manager of any other type throws
            // InvalidCastException instead of returning null.
            return (ExcelWorkbookDocumentManager)partManager.DocumentManager;
		}
		#endregion //GetExcelDocumentManager

		#endregion // Methods

		#region Method Overrides

		#region AfterRead_Load

		#region CreateXmlReader

		/// <summary>
		/// The whole part is read into a byte array before base.CreateXmlReader runs, and the
		/// stream is then made readable again so the XML reader still sees every byte.
		/// </summary>
		protected override XmlReader CreateXmlReader()
		{
			// Normally we cannot automatically bring in the loaded theme because they are created when the document
			// is deserialized and there's only 1 per workbook. So, if we load a workbook, modify the theme and then
			// save, we'd lose the modified theme. As such, we cache the original file and when we go to save we'll
			// just write the original file rather than the one from the object model.
			bool hadCanSeek = this.PartStream.CanSeek;
			// Only a seekable stream can be rewound, so the start position is remembered. For
			// example, a stream at position 0 is read to its end and then set back to 0.
			long position = hadCanSeek ? this.PartStream.Position : 0;

				byte[] cache = Utilities.StreamToArray(this.PartStream);

				// A non-seekable stream cannot be moved back after StreamToArray reads it, so it
				// is replaced by a MemoryStream over the same cached bytes.
				if (hadCanSeek)
					this.PartStream.Position = position;
				else
					this.PartStream = new MemoryStream(cache);

				// The cache is stored before any parsing happens. Save later writes these bytes
				// rather than the colors and fonts that the callbacks load into the object model.
				this.ExcelDocumentManager.Workbook.ThemeFileCache = cache;
				// The theme file cache needs to know the conformance as well.
				//
				this.ExcelDocumentManager.Workbook.ThemeFileConformance = (byte)this.DocumentManager.Conformance;

			return base.CreateXmlReader();
		}
		#endregion //CreateXmlReader

		#region GetDefaultTheme

		/// <summary>
		/// Save uses this only when the workbook has no cached theme, and it treats the resource as
		/// Transitional.
		/// </summary>
		private static Stream GetDefaultTheme()
		{
            return XlsxUtilities.GetEmbeddedResourceStream("DefaultTheme.xml");
		}
		#endregion //GetDefaultTheme
		#endregion // AfterRead_Load

		#region BeforeWrite_Save

		#region Save

		public override WorkItem Save(object context)
		{
			// Save returns null, and SaveCore also returns null, so the theme part hands back no
			// further work item.
			Workbook workbook = this.ExcelDocumentManager.Workbook;

			// If we have a cache of the theme, then we should use it since our object model doesn't support all the items that
			// a theme provides. See the AfterRead_Load region for more information.
			//
			if (workbook.ThemeFileCache != null)
			{
				// The cached bytes are paired with the conformance recorded at load. A theme read
				// from a Strict file and saved to a Transitional package therefore has its
				// namespace rewritten in SaveTheme.
				using (MemoryStream stream = new MemoryStream(workbook.ThemeFileCache))
				{
					this.SaveTheme(stream, (ST_ConformanceClass)workbook.ThemeFileConformance);
				}
			}
			else
			{
				using (Stream stream = ObjectModelThemePartManager.GetDefaultTheme())
				{
					// The embedded default is passed as Transitional, so saving it to a Strict
					// package goes through the namespace rewrite.
					this.SaveTheme(stream, ST_ConformanceClass.Transitional);
				}
			}

			return null;
		}

		/// <summary>
		/// There are two paths. When the source conformance matches the document manager's, the
		/// bytes are copied unchanged. Otherwise the whole stream is decoded as text, the source
		/// DrawingML namespace URI is replaced with the target one, and the result is written as
		/// UTF-8.
		/// </summary>
		private void SaveTheme(Stream stream, ST_ConformanceClass sourceConformance)
		{
			if (this.DocumentManager.Conformance != sourceConformance)
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					// The StreamReader decodes the bytes as text (UTF-8 unless a byte order mark
					// says otherwise), so the Replace below works on characters rather than raw
					// bytes.
					string content = reader.ReadToEnd();

					// Here we need to change the namespace used for the theme file
					// if the theme doesn't match the workbook.
					//
					content = content.Replace( DrawingMLMain.Instance.GetNamespaceUri( sourceConformance ), DrawingMLMain.Instance.GetNamespaceUri( this.DocumentManager.Conformance ) );
					// Encoding.UTF8.GetBytes does not emit a byte order mark, so the rewritten
					// part starts straight with the XML text.
					byte[] data = Encoding.UTF8.GetBytes(content);
					this.PartStream.Write(data, 0, data.Length);
				}
			}
			else
			{
                // The copy uses 1024-byte chunks and ends when Read returns 0. A 2500-byte theme,
                // for example, is written as 1024, 1024 and 452 bytes.
                byte[] buffer = new byte[1024];
                int read;
				while ((read = stream.Read(buffer, 0, 1024)) != 0)
				    this.PartStream.Write(buffer, 0, read);

				this.PartStream.Flush();
			}
		}
		#endregion //Save
		#endregion // BeforeWrite_Save

		#region SaveCore

		/// <summary>
		/// This writes nothing and returns null. All output for this part comes from the Save
		/// override above.
		/// </summary>
		protected override WorkItem SaveCore(object context)
		{
			return null;
		}
		#endregion //SaveCore
		#endregion // Method Overrides

        #region Private Static Methods

        #region LoadAccent1Element

        /// <summary>
        /// The slot type is pushed without a matching pop here; the srgbClr or sysClr child reads
        /// it with ContextStack.Get.
        /// </summary>
        private static void LoadAccent1Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent1);
        }
        #endregion // LoadAccent1Element

        #region LoadAccent2Element

        private static void LoadAccent2Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent2);
        }
        #endregion // LoadAccent2Element

        #region LoadAccent3Element

        private static void LoadAccent3Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent3);
        }
        #endregion // LoadAccent3Element

        #region LoadAccent4Element

        private static void LoadAccent4Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent4);
        }
        #endregion // LoadAccent4Element

        #region LoadAccent5Element

        private static void LoadAccent5Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent5);
        }
        #endregion // LoadAccent5Element

        #region LoadAccent6Element

        private static void LoadAccent6Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Accent6);
        }
        #endregion // LoadAccent6Element

        #region LoadClrSchemeElement

        /// <summary>
        /// The scheme name is read but not kept; only the slot elements inside the scheme feed the
        /// workbook.
        /// </summary>
        private static void LoadClrSchemeElement(XmlPartManagerBase partManager)
        {
            string name;
            DrawingMLMain.ReadClrSchemeElement(partManager, out name);
        }
        #endregion // LoadClrSchemeElement

        #region LoadDk1Element

        private static void LoadDk1Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Dark1);
        }
        #endregion // LoadDk1Element

        #region LoadDk2Element

        private static void LoadDk2Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Dark2);
        }
        #endregion // LoadDk2Element

        #region LoadFolHlinkElement

        private static void LoadFolHlinkElement(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.FollowedHyperlink);
        }
        #endregion // LoadFolHlinkElement

		#region LoadFontElement

		/// <summary>
		/// This adds a per-script typeface to the font collection pushed by majorFont or minorFont.
		/// When no collection is on the context stack, Get returns null and the element is skipped.
		/// </summary>
		private static void LoadFontElement(XmlPartManagerBase partManager)
		{
			WorkbookLoadManagerExcel2007.FontCollection fonts = partManager.ContextStack.Get<WorkbookLoadManagerExcel2007.FontCollection>();
			if (fonts == null) return;

			string script;
			string typeface;

			DrawingMLMain.ReadFontElement(partManager, out script, out typeface);

            // Both attributes must be present; if either is null, nothing is added.
            if (script != null && typeface != null)
                fonts.AddFontScript(script, typeface);
        }
        #endregion // LoadFontElement

        #region LoadFontSchemeElement

        private static void LoadFontSchemeElement(XmlPartManagerBase partManager)
        {
			string name;
			// The font scheme name is read but not kept; only the majorFont and minorFont children
			// inside it affect the workbook.
			DrawingMLMain.ReadFontSchemeElement(partManager, out name);
        }
		#endregion // LoadFontSchemeElement

		#region LoadHlinkElement

		private static void LoadHlinkElement(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Hyperlink);
        }
        #endregion // LoadHlinkElement

        #region LoadLatinElement

        private static void LoadLatinElement(XmlPartManagerBase partManager)
        {
            WorkbookLoadManagerExcel2007.FontCollection fonts = partManager.ContextStack.Get<WorkbookLoadManagerExcel2007.FontCollection>();
            if (fonts == null)
                return;

            string typeface;
            ST_Panose panose;
			sbyte? pitchFamily;
			sbyte charSet;
            // Of the values read from the latin element, only the typeface is kept; it becomes the
            // default font name of the current collection.
            DrawingMLMain.ReadLatinElement(partManager, out typeface, out panose, out pitchFamily, out charSet);

            fonts.DefaultFontName = typeface;
        }
        #endregion // LoadLatinElement

        #region LoadLt1Element

        private static void LoadLt1Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Light1);
        }
        #endregion // LoadLt1Element

        #region LoadLt2Element

        private static void LoadLt2Element(XmlPartManagerBase partManager)
        {
            partManager.ContextStack.Push(WorkbookThemeColorType.Light2);
        }
        #endregion // LoadLt2Element

        #region LoadMajorFontElement

        private static void LoadMajorFontElement(XmlPartManagerBase partManager)
        {
            // This pushes the document manager's MajorFonts collection, so latin and font children
            // under majorFont store into it.
            partManager.ContextStack.Push(ObjectModelThemePartManager.GetExcelDocumentManager(partManager).MajorFonts);
        }
        #endregion // LoadMajorFontElement

        #region LoadMinorFontElement

        private static void LoadMinorFontElement(XmlPartManagerBase partManager)
        {
            // This pushes MinorFonts, so latin and font children under minorFont store into it
            // rather than into MajorFonts.
            partManager.ContextStack.Push(ObjectModelThemePartManager.GetExcelDocumentManager(partManager).MinorFonts);
        }
        #endregion // LoadMinorFontElement

        #region LoadSrgbClrElement

        private static void LoadSrgbClrElement(XmlPartManagerBase partManager)
        {
            // FormatSchemeDeserializer is asked first. If it returns true, the color belonged to
            // the format scheme and is not treated as a theme color.
            if (FormatSchemeDeserializer.LoadSrgbClr(partManager))
                return;

            // Get returns null when no slot type is on the context stack, so a color outside any
            // slot element changes no theme color.
            WorkbookThemeColorType? context = partManager.ContextStack.Get<WorkbookThemeColorType?>();
            if (null == context) // this could be a part of <custClr>
                return;

            ST_HexColorRGB hexVal = default(ST_HexColorRGB);
            DrawingMLMain.ReadSrgbClrElement(partManager, ref hexVal);

            // The enum value is used as the array index. For example, the color inside a dk1
            // element is stored at ThemeColors[(int)WorkbookThemeColorType.Dark1].
            GetExcelDocumentManager(partManager).Workbook.ThemeColors[(int)context.Value] = Excel.Utilities.ToStorage(hexVal.Color);
		}
        #endregion // LoadSrgbClrElement

        #region LoadSysClrElement

        private static void LoadSysClrElement(XmlPartManagerBase partManager)
        {
            // As with srgbClr, the format scheme deserializer gets this element first and, if it
            // claims it, nothing else happens.
            if (FormatSchemeDeserializer.LoadSysClr(partManager))
                return;

			WorkbookThemeColorType? context = partManager.ContextStack.Get<WorkbookThemeColorType?>();
			if (null == context) // this could be a part of <custClr>
				return;

			ST_SystemColorVal systemVal = default(ST_SystemColorVal);
			ST_HexColorRGB hexVal = default(ST_HexColorRGB);
			DrawingMLMain.ReadSysClrElement(partManager, ref systemVal, ref hexVal);

			// The stored color comes from converting systemVal with XlsxUtilities.ToColor; hexVal
			// is filled by the read but not stored.
			GetExcelDocumentManager(partManager).Workbook.ThemeColors[(int)context.Value] = Excel.Utilities.ToStorage(XlsxUtilities.ToColor(systemVal));
		}
        #endregion // LoadSysClrElement

        #region LoadThemeElement

        private static void LoadThemeElement(XmlPartManagerBase partManager)
        {
            // The theme element can come before the clr, font and format scheme elements, so its namespace
            // determines whether the strict conformance will be used.
            //
            string name;
            DrawingMLMain.ReadThemeElement(partManager, out name);

            // Conformance only ever moves from Transitional to Strict here. A manager already on
            // Strict is left alone, and a Transitional one switches when the theme root's raw
            // namespace equals the Strict DrawingML URI.
            if (partManager.DocumentManager.Conformance == ST_ConformanceClass.Transitional
                && partManager.XmlReadManager.NamespaceUriRaw == DrawingMLMain.Instance.GetNamespaceUri(ST_ConformanceClass.Strict))
            {
                partManager.DocumentManager.UpdateConformance(ST_ConformanceClass.Strict);
            }
		}
        #endregion // LoadThemeElement

        #region LoadThemeElementsElement

        // Theme elements does not have any attributes.
        //
        private static void LoadThemeElementsElement(XmlPartManagerBase partManager)
        {
        }
        #endregion // LoadThemeElementsElement
        #endregion // Private Static Methods
    }
}
