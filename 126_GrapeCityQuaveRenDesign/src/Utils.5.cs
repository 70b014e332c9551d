/*
 * Static helpers used by the report designer, in four groups. The first group checks master-report
 * ownership and whether a tool or item may be placed where it is going, such as content
 * placeholders, header/footer bands and data regions. The second converts expressions between full
 * syntax and a short bracketed display form; it uses a lazily built regex list and a quote-parity
 * check. The third deletes report items: the parent composite designer's Delete must succeed
 * before DestroyRecursively tears down the component tree and removes localized resources and
 * matching report parts. The fourth creates intrinsic or custom report items with default styling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using DesignResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design
{
  internal static partial class Utils
  {
    #region public methods

    /// <summary>
    /// Returns <see langword="true"/> if the specified item is protected, <see langword="false"/> otherwise.
    /// An item is considered protected if it has been inherited from the master report.
    /// </summary>
    /// <param name="masterContentService">Master content service.</param>
    /// <param name="reportComponent">Report component.</param>
    /// <returns><see langword="true"/> if the specified item is protected, <see langword="false"/> otherwise</returns>
    public static bool IsItemProtected(IMasterContentService masterContentService, IReportComponent reportComponent)
    {
      // Null inputs mean no ownership can be resolved, so the item is treated as editable.
      if (masterContentService == null || reportComponent == null)
      {
        return false;
      }

      // Protected means owned by neither the paged report nor the master, so any other owner value
      // counts as inherited.
      var itemOwner = masterContentService.GetOwner(reportComponent);
      return itemOwner != ItemOwners.PagedReport && itemOwner != ItemOwners.Master;
    }

    public static bool IsComponentSupported(IComponent component)
    {
      // A Body is supported only outside FPL reports; every other component must be a Report,
      // ReportItem or PageHeaderFooter.
      if (component is Body)
        return !IsFplReport(component);

      return component is PageReportModel.Report || component is ReportItem || component is PageHeaderFooter;
    }

    public static bool IsProtectedContentPlaceHolder(IMasterContentService masterContentService,
                                                     ReportItem reportItem)
    {
      if (masterContentService == null)
      {
        return false;
      }

      if (reportItem == null)
      {
        return false;
      }

      // Placeholders are editable while designing the master itself, so protection applies only in
      // reports that use a master.
      if (masterContentService.IsMaster)
      {
        return false;
      }

      var customReportItem = reportItem as CustomReportItem;
      if (customReportItem == null)
      {
        return false;
      }

      // The comparison is case-sensitive, so a Type of "contentplaceholder" is not treated as a
      // placeholder.
      return String.Compare(customReportItem.Type, "ContentPlaceHolder", false) == 0;
    }

    public static bool IsMasterReport(PageReport pageReport)
    {
      if (pageReport == null || pageReport.Site == null)
      {
        return false;
      }

      var masterContentService = pageReport.Site.GetService(typeof(IMasterContentService)) as IMasterContentService;
      return masterContentService != null && masterContentService.IsMaster;
    }

    public static bool GetToolSupported(PageReport pageReport, Type type)
    {
      if (pageReport == null || type == null)
      {
        return false;
      }

      // Without the global TypeResolver, or for a type that is not a toolbox item, the tool is
      // disabled.
      var resolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
      if (resolver == null)
        return false;
      if (!resolver.IsToolboxItem(type))
        return false;

      // The content placeholder tool is offered only when the report is a master, and
      // OverflowPlaceHolder only in FPL reports.
      if (type == typeof(ContentPlaceHolderDesigner))
      {
        return IsMasterReport(pageReport);
      }

      if (type == typeof(OverflowPlaceHolder))
      {
        return IsFplReport(pageReport);
      }

      return true;
    }

    public static bool ContainsChildContentPlaceHolder(ReportComponentDesigner designer)
    {
      if (designer == null || designer.MasterContentService == null)
      {
        return false;
      }

      // Depth-first search: the designer matches only if it is a placeholder owned by the master.
      // Children that are not ReportComponentDesigners become null and return false through the
      // guard above.
      if (designer.MasterContentService.GetOwner(designer.Component) == ItemOwners.Master &&
          designer is ContentPlaceHolderDesigner)
      {
        return true;
      }

      foreach (var child in designer.Controls)
      {
        if (ContainsChildContentPlaceHolder(child as ReportComponentDesigner))
        {
          return true;
        }
      }

      return false;
    }

    public static bool IsInMasterReport(IMasterContentService masterContentService)
    {
      // A non-empty MasterReport name means the current report is based on a master.
      return masterContentService != null && !String.IsNullOrEmpty(masterContentService.MasterReport);
    }

    #region Item Containment

    internal static bool CanAcceptRequiresDesigner(Type componentType)
    {
      return componentType == typeof(CustomReportItem);
    }

    public static bool IsItemAllowedInHeaderFooter(Type componentType)
    {
      if (componentType == null)
      {
        return false;
      }

      // Explicitly allowed designer types are accepted first, before the intrinsic-item filter
      // below would reject them.
      if (componentType == typeof(ContentPlaceHolderDesigner))
      {
        return true;
      }

      if (componentType == typeof(FormattedTextDesigner))
      {
        return true;
      }

      if (componentType == typeof(BarcodeDesigner))
      {
        return true;
      }

      if (componentType == typeof(TextInputDesigner) || componentType == typeof(CheckboxInputDesigner))
      {
        return true;
      }

      // Only the direct base type is compared with DataRegion, so a type deriving from DataRegion
      // through an intermediate class passes this test.
      if (!IsIntrinsicReportItem(componentType) ||
          componentType == typeof(CustomReportItem) ||
          componentType.BaseType == typeof(DataRegion) ||
          componentType == typeof(Subreport) ||
          componentType == typeof(TableOfContents))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Drag data can arrive in several forms: the placeholder designer Type itself, a ReportItem
    /// whose designer is a placeholder, a navigator describing a placeholder, or a glyph collection
    /// whose components or designer trees contain one.
    /// </summary>
    public static bool DataContainsContentPlaceHolder(IDesignerHost host, object data)
    {
      if (data == null)
      {
        return false;
      }

      if (ReferenceEquals(data, typeof(ContentPlaceHolderDesigner)))
      {
        return true;
      }

      var reportItem = data as ReportItem;
      if (reportItem != null && host.GetDesigner(reportItem) is ContentPlaceHolderDesigner)
      {
        return true;
      }

      var objectNavigator = data as DataObjectNavigator;
      if (objectNavigator == null)
      {
        return false;
      }

      if (objectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem &&
          objectNavigator.ObjectType == typeof(ContentPlaceHolderDesigner))
      {
        return true;
      }

      // Each glyph is checked both through its component, recursively, and through its designer's
      // control tree.
      var glyphs = objectNavigator.GetObject() as GlyphCollection;
      if (glyphs != null)
      {
        foreach (Glyph glyph in glyphs)
        {
          if (DataContainsContentPlaceHolder(host, glyph.Component) || DesignerContainsContentPlaceHolder(glyph.ComponentDesigner))
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Recursive walk of a designer's Controls; children that are not Controls become null and stop
    /// at the guard.
    /// </summary>
    private static bool DesignerContainsContentPlaceHolder(Control controlDesigner)
    {
      if (controlDesigner == null)
      {
        return false;
      }

      if (controlDesigner is ContentPlaceHolderDesigner)
      {
        return true;
      }

      foreach (var child in controlDesigner.Controls)
      {
        if (DesignerContainsContentPlaceHolder(child as Control))
        {
          return true;
        }
      }

      return false;
    }

    internal static bool CanAcceptContentPlaceHolders(IDesignerHost host, ReportComponentDesigner designer)
    {
      if (host == null || designer == null)
      {
        return false;
      }

      // Section designers always accept placeholders. Other designers must wrap a report item that
      // is itself a container.
      if (designer is SectionDesigner)
      {
        return true;
      }

      var reportItemDesigner = designer as ReportItemDesigner;
      if (reportItemDesigner == null)
      {
        return false;
      }

      var container = reportItemDesigner.ReportItem as IReportComponentContainer;
      if (container == null)
      {
        return false;
      }

      // Walks from the item up through every Parent. Any DataRegion, or any container shown by a
      // BandedListDesigner, on that chain blocks placeholders.
      while (container != null)
      {
        var containerDesigner = host.GetDesigner(container) as ReportItemDesigner;
        if (container is DataRegion ||
            containerDesigner is BandedListDesigner)
        {
          return false;
        }

        container = container.Parent;
      }

      return true;
    }

    #endregion Item Containment

    #region Expression shorteners

    /// <summary>
    /// Only expressions, which start with "=", are shortened. Each regex in RegularExpressions is
    /// applied in turn to the already shortened text.
    /// </summary>
    internal static string ShortenDisplayText(string text)
    {
      if (String.IsNullOrEmpty(text))
        return text;
      var shortenedText = text;
      if (shortenedText.StartsWith("="))
      {
        foreach (var regex in RegularExpressions)
        {
          var match = regex.Match(shortenedText);
          if (match.Success)
          {
            shortenedText = ShortenDisplayText(shortenedText, match);
          }
        }
      }
      return shortenedText;
    }

    /// <summary>
    /// Each match's Expression group is replaced everywhere it occurs with a bracketed token.
    /// Fields get no prefix, parameters get "@", and globals and user values get "&amp;". Field and
    /// parameter names are unescaped and then re-escaped for the short form. An unrecognised
    /// ExpressionType yields "[" + raw Field + "]".
    /// </summary>
    private static string ShortenDisplayText(string shortenedText, Match match)
    {
      while (match.Success)
      {
        var expressionType = match.Groups["ExpressionType"].Value;
        var expression = match.Groups["Expression"].Value;
        var fieldName = match.Groups["Field"].Value;

        var prefix = String.Empty;
        if (String.Equals(_fieldsCollectionName, expressionType, StringComparison.InvariantCultureIgnoreCase))
        {
          prefix = String.Empty;
          fieldName = EscapeShortName(UnescapeFieldOrParameterName(fieldName));
        }
        else if (String.Equals(_parametersCollectionName, expressionType, StringComparison.InvariantCultureIgnoreCase))
        {
          prefix = "@";
          fieldName = EscapeShortName(UnescapeFieldOrParameterName(fieldName));
        }
        else if (String.Equals(_globalsCollectionName, expressionType, StringComparison.InvariantCultureIgnoreCase))
        {
          prefix = "&";
        }
        else if (String.Equals(_userCollectionName, expressionType, StringComparison.InvariantCultureIgnoreCase))
        {
          prefix = "&";
        }

        shortenedText = shortenedText.Replace(expression, "[" + prefix + fieldName + "]");

        // NextMatch continues over the string the match was made on, not over the partly replaced
        // text.
        match = match.NextMatch();
      }

      return shortenedText;
    }


    /// <summary>
    /// Reverses ShortenDisplayText for fields, parameters and globals, in that order. Each later
    /// pattern is matched against the text already expanded by the earlier steps.
    /// </summary>
    internal static string ExpandShortenedText(string text)
    {
      if (text == null)
        return null;
      var expandedText = text;
      if (expandedText.StartsWith("="))
      {
        //fix shortened Fields
        var match = _shortenedFieldsRegularExpression.Match(text);
        if (match.Success)
        {
          expandedText = ExpandShortenedText(expandedText, match, String.Empty, s => GenerateFieldValueExpression(UnescapeShortFieldOrParameterName(s)));
        }

         //fix shortened Parameters
        match = _shortenedParametersRegularExpression.Match(expandedText);
        if (match.Success)
        {
          expandedText = ExpandShortenedText(expandedText, match, "@", s => GenerateParameterValueExpression(UnescapeShortFieldOrParameterName(s)));
         }

        //fix shortened Globals
        match = _shortenedGlobalsRegularExpression.Match(expandedText);
        if (match.Success)
        {
          expandedText = ExpandShortenedText(expandedText, match, "&", GenerateGlobalValueExpression);
        }
      }
      return expandedText;
    }


    /// <summary>
    /// Each matched name is rebuilt into its token and replaced with the full expression from
    /// generateExpression. The replacement happens only when the first occurrence of the token has
    /// an even number of double quotes before it, meaning it lies outside a string literal.
    /// </summary>
    private static string ExpandShortenedText(string expandedText, Match match, string prefix, GenerateExpressionDelegate generateExpression)
    {
      while (match.Success)
      {
        var fieldName = match.Groups["Field"].Value;
        var expression = generateExpression(fieldName);

        var index = expandedText.IndexOf("[" + prefix + fieldName + "]");
        // For example, in ="a" & [x] the text before [x] holds two quotes, so [x] is expanded. In
        // ="[x]" one quote precedes it, so it is left alone.
        if (index >= 0 && CharCountEven('"', expandedText.Substring(0, index)))
        {
          expandedText = expandedText.Replace("[" + prefix + fieldName + "]", expression);
        }

        match = match.NextMatch();
      }

      return expandedText;
    }

    /// <summary>
    /// Returns the Field group of the first pattern in FieldsPatterns that matches, or null when
    /// none does.
    /// </summary>
    public static string GetFieldNameFromExpression(string expression)
    {
      foreach (var fieldsPattern in FieldsPatterns)
      {
        var match = fieldsPattern.Match(expression);
        if (match.Success)
        {
          return match.Groups["Field"].Value;
        }
      }

      return null;
    }

    #region private methods

    /// <summary>
    /// Builds the regex list once and caches it in _regularExpressions. List order decides the
    /// order in which ShortenDisplayText applies the patterns.
    /// </summary>
    private static IEnumerable<Regex> RegularExpressions
    {
      get
      {
        var expressions = _regularExpressions;

        if (expressions != null)
        {
          return expressions;
        }

        expressions = new List<Regex>
        {
          _fieldsAndParametersRegularExpression,
          _globalsShortRegularExpression,
          _globalsBracesRegularExpression,
          _globalsItemRegularExpression,
          _userRegularExpression
        };

        _regularExpressions = expressions;

        return expressions;
      }
    }

    /// <summary>
    /// Toggles a flag on each occurrence of c. For example, "ab" gives true and "a"b" gives false.
    /// </summary>
    private static bool CharCountEven(char c, string text)
    {
      var even = true;
      for (var index = text.IndexOf(c); index != -1; index = text.IndexOf(c, index + 1))
      {
        even = !even;
      }

      return even;
    }
    #endregion

    #endregion

    internal static void CopyLocalizedValues(GrapeCity.QuaveRen.PageReportModel.Report report, string oldItemName, string newItemName)
    {
      // Nothing happens when names are equal under invariant-culture comparison, because the keys
      // would not change.
      if (report == null || String.Equals(oldItemName, newItemName, StringComparison.InvariantCulture))
      {
        return;
      }

      foreach (var localizationResource in report.LocalizationResources)
      {
        var localization = localizationResource.Value;
        // New entries are collected first and added only after the resources for the old name have
        // been fully enumerated. The old entries are not removed here.
        var renamedResources = new Dictionary<string, string>();
        var resources = localization.GetResourcesByItemName(oldItemName);
        foreach (var resourceItem in resources)
        {
          var oldResourceName = resourceItem.Key;
          // The property part is everything after the first '.'; with no dot, IndexOf returns -1
          // and the whole key is used. Duplicate new keys make Dictionary.Add throw.
          var propName = oldResourceName.Substring(oldResourceName.IndexOf('.')+1);
          renamedResources.Add(string.Format(LocalizationResource.KeyFormat, newItemName, propName), resourceItem.Value);
        }

        foreach (var item in renamedResources)
        {
          localization.AddResourceValue(item.Key, item.Value);
        }
      }
    }

    public static bool DeleteReportItem(ReportComponentDesigner designer)
    {
      if (designer == null)
      {
        return false;
      }

      var reportItem = designer.Component as ReportItem;
      if (reportItem == null)
      {
        return false;
      }

      // Deletion is delegated to the parent composite designer, and components are destroyed only
      // if that deletion reports success.
      var compositeDesigner = designer.Parent as IReportItemCompositeDesigner;
      if (compositeDesigner == null || reportItem.Site == null)
      {
        return false;
      }

      var result = compositeDesigner.Delete(reportItem);
      if (result)
      {
        DestroyRecursively(reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost, reportItem);
      }
      return result;
    }

    /// <summary>
    /// The FPL designer is resolved once here and then passed down, so nested calls reuse it.
    /// Localized resources are removed unless an FPL designer exists and its RemoveAllResources is
    /// false.
    /// </summary>
    public static void DestroyRecursively(IDesignerHost host, ReportItem reportItem, FixedPageDesigner fplDesigner = null, bool removeLocalizedResources = true)
    {
      if (host == null || reportItem == null)
      {
        return;
      }

      fplDesigner = fplDesigner ?? GetFplDesigner(RomUtils.GetReportFromComponent(reportItem), host);
      if (removeLocalizedResources)
      {
        if (fplDesigner == null || fplDesigner.RemoveAllResources)
        {
          RemoveLocalizedResources(reportItem);
        }
      }

      // Containers are destroyed by the container overload, which destroys their children first.
      // Leaf items are destroyed directly.
      var container = reportItem as IRdlContainer;
      if (container != null)
      {
        DestroyRecursively(host, container, fplDesigner, removeLocalizedResources);
      }
      else
      {
        host.DestroyComponent(reportItem);
      }
      
      // Runs after destruction and uses the item's Name to drop report parts that refer to it.
      CleanReportParts(reportItem.Name, host);
    }

    /// <summary>
    /// Destroys every child depth-first before destroying the container itself.
    /// </summary>
    public static void DestroyRecursively(IDesignerHost host, IRdlContainer container, FixedPageDesigner fplDesigner = null, bool removeLocalizedResources = true)
    {
      if (host == null || container == null)
      {
        return;
      }

      foreach (var reportItem in container.ReportItems)
      {
        DestroyRecursively(host, reportItem, fplDesigner, removeLocalizedResources);
      }

      host.DestroyComponent(container);
    }

    /// <summary>
    /// Renames a site through reflection: it invokes a public SetName method on the site's runtime
    /// type, then re-keys the host's non-public "sites" Hashtable from the old name to the new one.
    /// If either member is missing, it returns, and the rename may have been applied to the site
    /// only.
    /// </summary>
    public static void HackSiteName(ISite site, string newName)
    {
      if (site == null || newName == null || site.Name == null)
      {
        return;
      }

      var host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
      if (host == null)
      {
        return;
      }

      var oldName = site.Name;
      var methodInfo = site.GetType().GetMethod("SetName");
      if (methodInfo == null)
      {
        return;
      }
      methodInfo.Invoke(site, new object[] { newName });

      FieldInfo fieldInfo = host.GetType().GetField("sites", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
      if (fieldInfo == null)
      {
        return;
      }

      var sites = fieldInfo.GetValue(host) as Hashtable;
      if (sites == null)
      {
        return;
      }

      sites.Remove(oldName);
      sites[newName] = site;
    }

    private static void CleanReportParts(string reportItemName, IDesignerHost host)
    {
      var reportDocument = GetReportFromServiceProvider(host);

      if (reportDocument == null)
      {
        return;
      }

      var designer = host.GetDesigner(reportDocument) as ReportDesigner;

      var propertyDescriptor = TypeDescriptor.GetProperties(reportDocument)["ReportParts"];
      // Scans from the end and removes only the first matching part found, then breaks. Snapshots
      // taken before and after the removal are reported through
      // OnComponentChanging/OnComponentChanged on the ReportParts property, so change listeners
      // see old and new arrays.
      for (int i = designer.DesignerProperties.ReportParts.Count - 1; i >= 0; i--)
      {
        if (designer.DesignerProperties.ReportParts[i].Component.ReportItemName == reportItemName)
        {
          var oldValue = new DesignReportPart[designer.DesignerProperties.ReportParts.Count];
          designer.DesignerProperties.ReportParts.CopyTo(oldValue, 0);

          var changeService = (IComponentChangeService)host;
          changeService.OnComponentChanging(designer.Component, propertyDescriptor);
          designer.DesignerProperties.ReportParts.RemoveAt(i);
          var newValue = new DesignReportPart[designer.DesignerProperties.ReportParts.Count];
          designer.DesignerProperties.ReportParts.CopyTo(newValue, 0);
          changeService.OnComponentChanged(designer.Component, propertyDescriptor, oldValue, newValue);
          break;
        }
      }
    }

    internal static string GetDesignPaperSizeName(IDesignerHost designerHost, GrapeCity.QuaveRen.PageReportModel.Report report)
    {
      if (designerHost == null || report == null)
      {
        // Null inputs, or a report without a ReportDesigner, yield an empty name rather than null.
        return string.Empty;
      }

      var reportDesigner = designerHost.GetDesigner(report) as ReportDesigner;

      return reportDesigner != null ? reportDesigner.DesignPaperSizeName : string.Empty;
    }

    public static ReportItem CreateReportItem(IDesignerHost designerHost, Type reportItemType)
    {
      if (designerHost == null || reportItemType == null)
      {
        return null;
      }

      // Intrinsic types are created through the host, so they are sited on creation. Custom types
      // are built as a CustomReportItem and sited explicitly at the end.
      if (IsIntrinsicReportItem(reportItemType))
      {
        var reportItem = designerHost.CreateComponent(reportItemType) as ReportItem;
        reportItem.Style.FontFamily = DesignResources.DefaultFontFamily;
        return reportItem;
      }

      var customReportItem = new CustomReportItem();
      customReportItem.Type = GetCustomItemTypeName(reportItemType);

      // The type's DisplayNameAttribute, when present and non-empty, is stored as a DisplayName
      // custom property holding a parsed expression.
      var displayedName = ((DisplayNameAttribute)reportItemType.GetCustomAttribute(typeof(DisplayNameAttribute)))?.DisplayName;
      if (!String.IsNullOrEmpty(displayedName))
      {
        customReportItem.CustomProperties.Add(new CustomPropertyDefinition(DisplayName, ExpressionInfo.Parse(displayedName)));
      }

      customReportItem.Style.FontFamily = DesignResources.DefaultFontFamily;

      // Style defaults are applied by property name through TypeDescriptor after the default font
      // is set, so they can override it. Names with no matching descriptor are skipped.
      var defaultProps = GetCustomItemStyleDefaults(reportItemType);
      if (defaultProps != null)
      {
        var properties = customReportItem.Style;
        var typeDescriptorProps = TypeDescriptor.GetProperties(properties);
        foreach (var item in defaultProps)
        {
          var descriptor = typeDescriptorProps[item.Key];
          descriptor?.SetValue(properties, item.Value);
        }
      }

      SiteReportComponent(designerHost, customReportItem);

      return customReportItem;
    }
    #endregion
  }
}
