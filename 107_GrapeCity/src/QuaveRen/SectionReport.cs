/*
 * Reads and writes the report's style sheet and layout as XML, sets the script language and builds
 * the list of controls that span two sections. Style loading parses a document and hands its first
 * child to XMLReadStyleSheet, then rebuilds StyleSheet. Saving fills the QUAVERENSTYLES template
 * through WriteXMLStyleSheet. Every LoadLayout overload reaches LoadXmlDoc, which stores the root
 * Version attribute in _xmlPersistVersion. That value chooses between LoadXmlLayout with Validate
 * (below 4) and the SerializationManager path in LoadLayout2 (4 or above). LayoutLoading is raised
 * before the chosen path runs and LayoutLoaded after it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Text;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Imaging;
using GrapeCity.QuaveRen.Interfaces.Rendering;
using GrapeCity.QuaveRen.Interfaces.SectionReport;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Serialization;
using GrapeCity.QuaveRen.Serialization.ActiveReport;
using GrapeCity.QuaveRen.Serialization.ActiveReport.Element;
using GrapeCity.QuaveRen.User;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Scripting;
using GrapeCity.QuaveRen.Serializer;
using GrapeCity.QuaveRen.Toc;
using GrapeCity.QuaveRen.Viewer.Template;
using MivoVia;
using gcef = Gcef.Data.Common;
using System.Xml.Serialization;
using System.CodeDom;
using System.Diagnostics.Tools;
using System.Xml;
using System.Reflection;
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen 
{
  public partial class SectionReport : MarshalByRefObject, IComponent, ISupportInitialize, IStyleSheetProvider, ICloneable
  {
    #region Private Methods

    /// <summary>
    /// Starts from the QUAVERENSTYLES XML text and lets WriteXMLStyleSheet write the current styles
    /// into that document, so saved files always share the template's outer structure.
    /// </summary>
    private XmlDocument GetXMLStyleSheet()
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(QUAVERENSTYLES);
      WriteXMLStyleSheet(doc);
      return doc;
    }

    #endregion Private Methods

    #region Public Methods

    [
    DescriptionResource("Desc_ActiveReport_LoadStyles")
    ]
    public void LoadStyles(string fileName)
    {
      // Setting XmlResolver to null stops the reader from resolving external references such as
      // DTDs while it parses the file.
      using (XmlTextReader reader = new XmlTextReader(fileName) { XmlResolver = null })
        LoadStyles(reader);
    }

    [
    DescriptionResource("Desc_ActiveReport_LoadStyles")
    ]
    public void LoadStyles(Stream inStream)
    {
      // The StreamReader assumes UTF-16 but lets a byte order mark override it, and its last
      // argument keeps the caller's stream open after the reader is disposed.
      using (
        XmlTextReader reader = new XmlTextReader(new StreamReader(inStream, Encoding.Unicode, true, 4096, true)) { XmlResolver = null })
        LoadStyles(reader);
    }
    [
    DescriptionResource("Desc_ActiveReport_LoadStyles")
    ]
    internal void LoadStyles(XmlReader reader)
    {
      XmlDocument doc = new XmlDocument();
      doc.Load(reader);
      XmlElement element = doc.DocumentElement;
      // A root element with no children is rejected; when there are several, only the first child
      // is read as the style sheet.
      if (element.ChildNodes.Count < 1)
        throw new Exception(Resources.Desc_ActiveReport_LoadStyleError);
      XMLReadStyleSheet(element.ChildNodes[0]);
      // StyleSheet is replaced by a new wrapper around the freshly read _styleSheet, so the public
      // property reflects the loaded styles.
      StyleSheet = new SectionReportModel.StyleSheet(_styleSheet);
    }
    [
    DescriptionResource("Desc_ActiveReport_SaveStyles")
    ]
    public void SaveStyles(string fileName)
    {
      // The file is written as UTF-16, matching the encoding LoadStyles(Stream) expects by
      // default.
      using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.Unicode))
        SaveStyles(writer);
    }

    [
    DescriptionResource("Desc_ActiveReport_SaveStyles")
    ]
    internal void SaveStyles(XmlWriter writer)
    {
      if (writer == null)
        throw new ReportException(Resources.Desc_ActiveReport_WriteIsNull);
      XmlDocument doc = GetXMLStyleSheet();
      doc.Save(writer);
    }

    [
    DescriptionResource("Desc_ActiveReport_SaveStyles")
    ]
    public void SaveStyles(Stream outStream)
    {
      if (outStream == null)
        throw new ReportException(Resources.Desc_ActiveReport_StreamIsNull);

      // Wraps the caller's stream in a UTF-16 StreamWriter so the output matches what
      // LoadStyles(Stream) reads.
      XmlTextWriter writer = new XmlTextWriter(
        new StreamWriter(outStream, Encoding.Unicode)
      );

      SaveStyles(writer);
    }

    [
    Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead"),
    DescriptionResource("Desc_ActiveReport_SaveLayout")
    ]
    public void SaveLayout(string fileName)
    {
      SaveLayout(fileName, RpxFormat.Arnet);
    }

    [
    EditorBrowsable(EditorBrowsableState.Never),
    Obsolete("This method has been deprecated.  RpxFormat.Arnet3 format has been deprecated.  Report will be saved to Arnet Format."),
    DescriptionResource("Desc_ActiveReport_SaveLayout")
    ]
    public void SaveLayout(string fileName, RpxFormat rpxFormat)
    {
      if (string.IsNullOrEmpty(fileName))
        throw new ReportException("Can't save report layout. Output file name is not specified");

      // Arnet and Arnet3 produce identical output; any other enum value throws before anything is
      // written.
      switch (rpxFormat)
      {
        case RpxFormat.Arnet:
        case RpxFormat.Arnet3:
          XmlDocument doc = new XmlDocument();
          SaveXmlLayout(doc);
          doc.Save(fileName);
          // After a successful save, the resource locator's base moves to the saved file, so
          // relative resource paths resolve against the new location.
          if (this.ResourceLocator != null && Uri.TryCreate(fileName, UriKind.RelativeOrAbsolute, out var res))
          {
            this.ResourceLocator.BaseUri = res;
          }
          break;
        default:
          throw new InvalidEnumArgumentException("rpxFormat");

      }
    }

    [
    Obsolete("This method has been deprecated. Please, use SaveLayout(XmlWriter) method instead"),
    DescriptionResource("Desc_ActiveReport_SaveLayout")
    ]
    public void SaveLayout(Stream stream)
    {
      SaveLayout(stream, RpxFormat.Arnet);
    }

    [
    EditorBrowsable(EditorBrowsableState.Never),
    Obsolete("This method has been deprecated.  RpxFormat.Arnet3 has been deprecated.  Report will be saved to Arnet Format."),
    DescriptionResource("Desc_ActiveReport_SaveLayout")
    ]
    public void SaveLayout(Stream stream, RpxFormat rpxFormat)
    {
      if (stream == null)
        throw new ReportException("Can't save report layout. Output file stream is null");

      switch (rpxFormat)
      {
        case RpxFormat.Arnet:
        case RpxFormat.Arnet3:
          XmlDocument doc = new XmlDocument();
          SaveXmlLayout(doc);
          // The document is written as UTF-16 through a new XmlTextWriter on the caller's stream.
          doc.Save(
            new XmlTextWriter(
              stream, Encoding.Unicode
            )
          );
          break;
        default:
          throw new InvalidEnumArgumentException("rpxFormat");
      }
    }

    [
    DescriptionResource("Desc_ActiveReport_SaveLayout")
    ]
    public void SaveLayout(XmlWriter writer)
    {
      if (writer == null)
        throw new ReportException("Can't save report layout. Output writer is null");
      // Unlike the stream and file overloads, the encoding and formatting come from the writer the
      // caller supplies.
      XmlDocument doc = new XmlDocument();
      SaveXmlLayout(doc);
      doc.Save(writer);
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DescriptionResource("Desc_ActiveReport_LayoutLoaded")]
    public event EventHandler LayoutLoaded
    {
      // Handlers are stored in the yl delegate, which OnLayoutLoaded invokes after a layout
      // finishes loading.
      add { yl += value; }
      remove { yl -= value; }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DescriptionResource("Desc_ActiveReport_LayoutLoading")]
    public event EventHandler LayoutLoading
    {
      // Handlers are stored in the ym delegate, which OnLayoutLoading invokes before parsing
      // starts.
      add { ym += value; }
      remove { ym -= value; }
    }

    /// <summary>
    /// True for layouts whose Version is below 3.1, including files without a Version attribute,
    /// which LoadXmlDoc records as 0.
    /// </summary>
    private bool NeedsNameCheck
    {
      get
      {
        return _xmlPersistVersion < 3.1m;
      }
    }

    [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
    [DescriptionResource("Desc_ActiveReport_LoadLayout")]
    public void LoadLayout(string fileName)
    {
      ArrayList errors;
      LoadLayout(fileName, out errors);
    }

    [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
    [DescriptionResource("Desc_ActiveReport_LoadLayout")]
    public void LoadLayout(string fileName, out ArrayList errors)
    {
      // The loading event fires before the file is opened, so it is raised even if the file then
      // fails to parse.
      OnLayoutLoading(EventArgs.Empty);
      ISite aSite = ((IComponent)this).Site;
      if (aSite == null)
        ((IComponent)this).Site = null;
      var path = Path.GetDirectoryName(fileName);
      if (!string.IsNullOrEmpty(path) && this.ResourceLocator != null)
      {
        // A trailing backslash makes Uri treat the path as a directory, so relative resources
        // resolve inside it; for example "C:\\Reports" becomes "C:\\Reports\\".
        if (!path.EndsWith("\\"))
          path = path + "\\";

        if (Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out var baseUri))
        {
          this.ResourceLocator.BaseUri = baseUri;
        }
      }
      using (XmlTextReader reader = new XmlTextReader(fileName) { XmlResolver = null })
      {
        XmlDocument xmlDoc = LoadXmlDoc(reader);
        // Version picks the loader: "3.0" goes to LoadXmlLayout with the name check, "3.1" goes
        // there without it, and "4.0" goes to LoadLayout2. errors comes from Validate on the
        // legacy path and from deserialization otherwise.
        if (_xmlPersistVersion < 4m)
        {
          LoadXmlLayout(xmlDoc, NeedsNameCheck);
          errors = Validate();
        }
        else
        {
          errors = LoadLayout2(xmlDoc);
        }
        // LayoutLoaded is raised only when loading completes; an exception from parsing or loading
        // skips it.
        OnLayoutLoaded(EventArgs.Empty);
      }
    }

    [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
    [DescriptionResource("Desc_ActiveReport_LoadLayout")]
    public void LoadLayout(Stream stream)
    {
      ArrayList errors;
      LoadLayout(stream, out errors);
    }

    [Obsolete("This method has been deprecated. Please, use LoadLayout(XmlReader) method instead")]
    [DescriptionResource("Desc_ActiveReport_LoadLayout")]
    public void LoadLayout(Stream stream, out ArrayList errors)
    {
      if (stream == null)
        throw new ReportException("Can't load report layout - IO stream is null.");

      OnLayoutLoading(EventArgs.Empty);

      // As in LoadStyles(Stream), a byte order mark overrides the UTF-16 default and the caller's
      // stream stays open.
      using (XmlTextReader reader = new XmlTextReader(new StreamReader(stream, Encoding.Unicode, true, 4096, true)) { XmlResolver = null })
      {
        XmlDocument xmlDoc = LoadXmlDoc(reader);
        if (_xmlPersistVersion < 4m)
        {
          LoadXmlLayout(xmlDoc, NeedsNameCheck);
          errors = Validate();
        }
        else
        {
          errors = LoadLayout2(xmlDoc);
        }
        OnLayoutLoaded(EventArgs.Empty);
      }
    }

    [
    DescriptionResource("Desc_ActiveReport_LoadLayout")
    ]
    public void LoadLayout(Type type, string resourceName)
    {
      Stream s = null;
      // Lookup order: first the full manifest name when it contains a dot. Next, if the name
      // starts with the type's namespace, that prefix and its dot are removed and the rest is
      // looked up relative to the type. Otherwise the name is tried relative to the type, then
      // again without its first dot-separated segment. For namespace "App.Reports" and name
      // "App.Reports.Invoice.rpx", the second try uses "Invoice.rpx".
      if (resourceName.Split('.').Length > 1)
        s = type.Module.Assembly.GetManifestResourceStream(resourceName);
      if (s == null)
      {
        if (resourceName.StartsWith(type.Namespace))
          s = type.Module.Assembly.GetManifestResourceStream(type, resourceName.Substring(type.Namespace.Length + 1));
        else
        {
          s = type.Module.Assembly.GetManifestResourceStream(type, resourceName);
          if (s == null)
            s = type.Module.Assembly.GetManifestResourceStream(type, resourceName.Substring(resourceName.IndexOf('.') + 1));
        }
      }
      if (s == null)
        throw new ReportException(String.Format("Can't load report layout - resource \"{0}\" is not available (check if renamed, moved, or deleted).", resourceName));
      // The resource stream is disposed once the layout has been read from it.
      using(s)
        LoadLayout(s);
    }

    [
    DescriptionResource("Desc_ActiveReport_LoadLayout")
    ]
    public void LoadLayout(XmlReader reader)
    {
      ArrayList errors;
      LoadLayout(reader, out errors);
    }

    [
    DescriptionResource("Desc_ActiveReport_LoadLayout"),
    EditorBrowsable(EditorBrowsableState.Never)
    ]
    public void LoadLayout(XmlReader reader, out ArrayList errors)
    {
      if (reader == null)
        throw new ReportException("Can't load report layout - IO reader is null.");

      OnLayoutLoading(EventArgs.Empty);

      XmlDocument xmlDoc = LoadXmlDoc(reader);

      // The reader's BaseURI becomes the base for resolving resources; a DefaultResourceLocator is
      // created when none exists yet.
      if (!string.IsNullOrEmpty(reader.BaseURI) && Uri.TryCreate(reader.BaseURI, UriKind.RelativeOrAbsolute, out var baseUri))
      {
        if (this.ResourceLocator == null)
        {
          this.ResourceLocator = new DefaultResourceLocator(baseUri);
        }
        else
        {
          this.ResourceLocator.BaseUri = baseUri;
        }
      }

      if (_xmlPersistVersion < 4m)
      {
        LoadXmlLayout(xmlDoc, NeedsNameCheck);
        errors = Validate();
      }
      else
      {
        errors = LoadLayout2(xmlDoc);
      }

      OnLayoutLoaded(EventArgs.Empty);
    }

    private XmlDocument LoadXmlDoc(XmlReader reader)
    {
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.Load(reader);
      if (((IComponent)this).Site == null)
        ((IComponent)this).Site = null;

      ISite tmp = ((IComponent)this).Site;

      const string AVERSION = "Version";

      XmlAttributeCollection attCol = xmlDoc.DocumentElement.Attributes;
      // Resetting to 0 first means a file without a Version attribute is treated as the oldest
      // format.
      _xmlPersistVersion = 0.0m;

      XmlNode n = attCol.GetNamedItem(AVERSION);
      if (n != null)
        _xmlPersistVersion = decimal.Parse(n.Value, CultureInfo.InvariantCulture);
      return xmlDoc;
    }

    /// <summary>
    /// Exceptions thrown by handlers propagate here and abort the load before any parsing happens.
    /// </summary>
    protected virtual void OnLayoutLoading(EventArgs args)
    {
      EventHandler ev = ym;
      if (ev != null)
        ev(this, args);
    }

    protected virtual void OnLayoutLoaded(EventArgs args)
    {
      // Handler exceptions are swallowed, so a faulty subscriber cannot make an already completed
      // load appear to fail.
      try
      {
        EventHandler ev = yl;
        if (ev != null)
          ev(this, args);
      }
      catch (Exception)
      {
      }
    }

    private ArrayList LoadLayout2(XmlDocument xmlDocument)
    {
      // Without a site, page settings are reset to defaults before deserialization, so values from
      // a previous layout do not carry over.
      if (site == null)
        m_pageSettings = new PageSettings();
      SerializationManager manager = new SerializationManager();
      // The list the serializer returns is handed back unchanged as the caller's errors list.
      ArrayList result = manager.Deserialize(this, xmlDocument);
      // The loaded Script is replaced by the result of ec.FixScript before the collections are
      // notified.
      Script = ec.FixScript(Script);
      // Sections receive a change notification, and parameters and calculated fields receive
      // load-complete notifications, each only when the collection exists.
      if (Sections != null)
        Sections.FireChanged();
      if (Parameters != null)
        Parameters.FireLoadComplete();
      if (CalculatedFields != null)
        CalculatedFields.FireLoadComplete();
      return result;
    }
    #endregion Public Methods

    /// <summary>
    /// Gets or sets the script language for script during rendering.
    /// </summary>
    [Category("Behavior")]
    [lj("DefaultSectionReportScriptLanguage", typeof(string))]
    [DescriptionResource("Desc_ActiveReport_ScriptLanguage")]
    [TypeConverter(typeof(Design.LanguageConverter))]
    public string ScriptLanguage
    {
      get
      {
        return m_scriptLang;
      }
      set
      {
        // Returning early on the same value avoids rebuilding _scriptReferences.
        if (m_scriptLang == value)
        {
          return;
        }
        // "VBScript" is stored as "VB.NET". Any other language besides C# falls back to C# when a
        // site exists; otherwise it throws, so setting "JScript" without a site raises a
        // ReportScriptException marked InvalidReport.
        m_scriptLang = value == "VBScript" ? "VB.NET" : value;
        if (m_scriptLang != "C#" && m_scriptLang != "VB.NET")
        {
          if (site != null)
            m_scriptLang = "C#";
          else
            throw new ReportScriptException(string.Format(Resources.ARException7, m_scriptLang)) { ErrorCode = ReportProcessingError.InvalidReport };
        }
        // The script references are rebuilt for each accepted language change.
        _scriptReferences = ScriptReferences.Create(m_scriptLang);
      }
    }

    /// <summary>
    /// Not used anymore
    /// </summary>
    [Obsolete("Not used anymore")]
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public bool UseEvidence { get; set; }

    /// <summary>
    /// detecting cross section control and fill crossSectionObjectList data
    /// </summary>
    internal void FillCrossSectionControlList(SectionCollection Sections, bool isSubReport)
    {
      // The list is cleared first so repeated calls do not accumulate duplicate entries.
      CrossSectionControls.Clear();
      bool hasColumnLayout = false;
      // hasColumnLayout becomes true as soon as any Detail section has more than one column.
      foreach (SectionReportModel.Section section in Sections)
      {
        if (section is SectionReportModel.Detail details)
        {
          if ((details.ColumnCount > 1))
          {
            hasColumnLayout = true;
            break;
          }
        }
      }
      foreach (SectionReportModel.Section supSec in Sections)
      {
        // In a subreport, controls placed in Detail sections are ignored.
        if (!(isSubReport && supSec.Type == GrapeCity.QuaveRen.Document.Section.SectionType.Detail))
        {
          for (var i = 0; i < supSec.Controls.Count; ++i)
          {
            ARControl supArControl = supSec.Controls[i];
            if (supArControl.Visible)
            {
              if (supArControl is CrossSectionControl)
              {
                SectionReportModel.Section subSec = GetOppositeSection(Sections, supSec);
                // In a multi-column report, a control in a group header is skipped when either
                // that header or its paired section uses column layout.
                if (!(hasColumnLayout && (supSec is GroupHeader) && (supSec.m_bColumnLayout || subSec.m_bColumnLayout)))
                {
                  ml partScope = ml.From(supSec);
                  ml subPartScope = ml.From(subSec);
                  mj listObj;
                  if ((supArControl is CrossSectionLine))
                  {
                    CrossSectionLine csl = (CrossSectionLine)supArControl;
                    listObj = new mo(partScope, subPartScope,
                                                       csl.LineWeight, csl.LineStyle, csl.LineColor);
                  }
                  else
                  {
                    // Cross-section controls that are neither lines nor boxes are skipped.
                    if (!(supArControl is CrossSectionBox)) continue;
                    CrossSectionBox csb = (CrossSectionBox)supArControl;
                    csb.VerifyPositions();
                    // Each radius is divided by 72 and doubled, so a radius of 36 becomes 1; a
                    // null default radius becomes 0.
                    listObj = new mn(partScope, subPartScope,
                      csb.Width, csb.Radius.Default.GetValueOrDefault() / 72f * 2f, csb.Radius.TopLeft / 72f * 2, csb.Radius.TopRight / 72f * 2
                      , csb.Radius.BottomRight / 72f * 2, csb.Radius.BottomLeft / 72f * 2, csb.LineWeight, csb.LineStyle, csb.LineColor, csb.BackColor, csb.CloseBorder);
                  }
                  CrossSectionControls.Add(listObj);
                  // Two marker controls share the entry's Identity. The start marker goes into the
                  // owning section at Start, and the end marker into the paired section at End,
                  // linking both ends to one entry.
                  mm mc = new mm(listObj.Identity);
                  mc.Location = ((CrossSectionControl)supArControl).Start;
                  mm mcP = new mm(listObj.Identity);
                  mcP.Location = ((CrossSectionControl)supArControl).End;

                  supSec.AddVirtualControl(mc);

                  subSec.AddVirtualControl(mcP);
                }
              }
            }
          }
        }
      }
    }

    private static SectionReportModel.Section GetOppositeSection(SectionCollection Sections, SectionReportModel.Section header)
    {
      // The paired section sits at the mirrored index: with 5 sections, index 1 pairs with 3. The
      // middle section of an odd-sized collection pairs with itself.
      int headerIndex = Sections.IndexOf(header);
      int footIndex = Sections.Count - headerIndex - 1;
      return Sections[footIndex];
    }
  }
}
