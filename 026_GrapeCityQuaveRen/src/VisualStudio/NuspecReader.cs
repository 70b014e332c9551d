/*
 * Parses nuspec XML into a PackageInfo that holds the package id, its version and the dependency
 * versions for one target framework.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.VisualStudio.Converter;

namespace GrapeCity.QuaveRen.VisualStudio
{
  internal static class NuspecReader
  {
    /// <summary>
    /// Dependencies come from the group whose targetFramework equals target, or else
    /// fallbackTarget. If neither group exists, the dictionary is empty.
    /// </summary>
    public static PackageInfo GetPackageInfo(string nuspecContent, string target, string fallbackTarget)
    {
      var dependencies = new Dictionary<string, string>();
      var xd = new XmlDocument();
      xd.LoadXml(nuspecContent);

      XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(xd.NameTable);
      // nuspec elements sit in the document's default namespace, which unprefixed XPath cannot
      // match, so that namespace is bound to the prefix x.
      nameSpaceManager.AddNamespace("x", xd.DocumentElement.NamespaceURI);
      string qPrefix = "//x:";
      string qGroup = "//x:group";
      string qDeps = qGroup;

      string id = xd.SelectSingleNode(qPrefix + "id", nameSpaceManager).InnerText;
      string version = xd.SelectSingleNode(qPrefix + "version", nameSpaceManager).InnerText;
      string depTarget = qDeps + "[@targetFramework = '" + target + "']";
      var xNodeList = xd.SelectSingleNode(depTarget, nameSpaceManager)?.ChildNodes ?? xd.SelectSingleNode(qDeps + "[@targetFramework = '" + fallbackTarget + @"']", nameSpaceManager)?.ChildNodes;
      if (xNodeList != null)
      {
        foreach (XmlNode d in xNodeList)
        {
          var depId = d.Attributes["id"].Value;
          // Keeps the lower bound of a version range: "[1.2.0, 2.0)" gives "1.2.0", while a plain
          // version passes through unchanged. For a repeated id, the first version is kept.
          var depVer = d.Attributes["version"].Value.Split(new char[] { ',' })[0].TrimStart(new char[] { '(' }).TrimStart(new char[] { '[' });
          if (!dependencies.ContainsKey(depId))
            dependencies.Add(depId, depVer);
        }
      }
      return new PackageInfo { Name = id, Version = version, Dependencies = dependencies };
    }
  }
}
