using System;
using System.Linq;
using System.Collections.Generic;
using EnvDTE;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.Wizard
{
  /// <summary>
  /// Provides editing ability of 'Licence' files of different formats.
  /// </summary>
  public static class LicxEditor
  {
    /// <summary>
    /// Find full file path of the specified file name in the given project.
    /// </summary>
    /// <param name="project">Project instance to search in.</param>
    /// <param name="fileName">File name to search for.</param>
    /// <returns>File path if file found, or null otherwise.</returns>
    public static string FindFileInProject(Project project, string fileName)
    {
      // Stays null when no non-folder item's path ends with the name; the match is a
      // case-insensitive suffix test, so it is not anchored to a path separator.
      string result = null;
      VisitAllNonFolderProjectItems(project, (item) =>
      {
        string itemFullPath = item.get_FileNames(0);
        if (itemFullPath.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
        {
          result = itemFullPath;
          // Returning false stops the whole traversal, so the first match in enumeration order
          // wins.
          return false;
        }
        return true;
      });
      return result;
    }
    /// <summary>
    /// Return true to keep visiting, false to stop the traversal.
    /// </summary>
    private delegate bool ProjectItemsVisitor(ProjectItem item);
    private static void VisitAllNonFolderProjectItems(Project projectToVisit, ProjectItemsVisitor visitor)
    {
      bool stopTraversal = false;
      VisitAllNonFolderProjectItems(projectToVisit.ProjectItems, visitor, ref stopTraversal);
    }
    /// <summary>
    /// Recursive walk shared through a ref flag so that a stop requested deep inside a folder also
    /// ends the loops of every enclosing level.
    /// </summary>
    private static void VisitAllNonFolderProjectItems(ProjectItems projectItems, ProjectItemsVisitor visitor, ref bool stopTraversal)
    {
      if (projectItems == null)
      {
        return;
      }

      foreach (ProjectItem item in projectItems)
      {
        // Checked before each item so that siblings after a stop are skipped as well.
        if (stopTraversal)
        {
          return;
        }

        //This will prevent the external and undebuggable code from causing the exceptions in VSTO projects
        if (item.Properties == null)
        {
          continue;
        }

        // Folders are never passed to the visitor; only their contents are.
        if (IsFolderKind(item.Kind))
        {
          VisitAllNonFolderProjectItems(item.ProjectItems, visitor, ref stopTraversal);
        }
        else
        {
          if (!visitor(item))
          {
            stopTraversal = true;
          }
        }
      }
    }

    /// <summary>
    /// Both physical and virtual folders count, so either kind is descended into.
    /// </summary>
    private static bool IsFolderKind(string itemKind)
    {
      return itemKind == EnvDTE.Constants.vsProjectItemKindPhysicalFolder ||
          itemKind == EnvDTE.Constants.vsProjectItemKindVirtualFolder;
    }

    /// <summary>
    /// Update the Licx file with specified types (if they found in the file).
    /// If the file does not exist, it will be created and included in the project.
    /// </summary>
    /// <param name="project">Project containing ReportSource file.</param>
    /// <param name="types">Type to add to the file.</param>
    public static void UpdateLicx(EnvDTE.Project project, IDictionary<string, string> types)
    {
      try
      {
        // The search covers the whole project tree, not only the Properties folder.
        string licenseFile = FindFileInProject(project, "licenses.licx");
        if (string.IsNullOrEmpty(licenseFile))
        {
          //  Get the project directory
          string projectDirPath = project.Properties.GetPropertyValueSafe("FullPath");
          var projectDir = new System.IO.DirectoryInfo(projectDirPath);
          if (!projectDir.Exists)
          {
            // Without a project directory on disk there is nowhere to create the file, so nothing
            // is written and no error is reported.
            return;
          }
          //  Find out whether this is a C# or VB project.
          bool isCSharpProj = (project.CodeModel.Language == EnvDTE.CodeModelLanguageConstants.vsCMLanguageCSharp);
          //  Make a path to the "Properties" or "My Project" folder.
          string projectPropertiesDirName = isCSharpProj ? "Properties" : "My Project";
          string projectPropertiesPath = System.IO.Path.Combine(projectDirPath, projectPropertiesDirName);

          licenseFile = System.IO.Path.Combine(projectPropertiesPath, "licenses.licx");
          try
          {
            if (!new System.IO.DirectoryInfo(projectPropertiesPath).Exists)
            {
              System.IO.Directory.CreateDirectory(projectPropertiesPath);
            }
            // Create the new empty .licx file.
            System.IO.File.Create(licenseFile).Dispose();
            project.ProjectItems.AddFromFile(licenseFile);
          }
          catch (Exception exc)
          {
            Extensions.ReportError(project,
              "QuaveRen could not add a new licenses.licx file. Additional Information:\n" + exc.Message);
            return;
          }
        }
        if (string.IsNullOrEmpty(licenseFile)) return;
        var lines = System.IO.File.ReadAllLines(licenseFile).ToList();
        foreach (var type in types)
        {
          // Only the part of the assembly name before the first comma is kept, e.g. "A.B,
          // Version=1.0" gives "TypeName, A.B".
          string licItem = type.Key + ", " + type.Value.Split(',')[0].Trim();
          // A substring check on every line, so an existing line that merely contains the entry
          // also counts as a duplicate.
          if (!lines.Any(s => s.Contains(licItem)))
            lines.Add(licItem);
        }
        // Blank lines are dropped when the file is rewritten, so the file also loses any empty
        // lines that were already in it.
        System.IO.File.WriteAllLines(licenseFile, lines.Where(i => !string.IsNullOrEmpty(i)));

      }
      catch (Exception exception)
      {
        Extensions.ReportError(project,
          "QuaveRen could not edit your licenses.licx file. Additional Information:\n" +
          exception.Message);
      }
    }
  }
}
