/*
 * Copies every .resx file found under the project's Res folder into a tempRes folder, renaming
 * each to a dotted name built from base namespace, subfolders below Res, file name and culture, or
 * deletes that folder. Parameters choose project, namespace, culture and action, and RunAction
 * dispatches to the copy or the cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace NameCompleter
{
    class NameCompleter
    {
        /// <summary>
        /// Output folder directly under the project path; both Create and Clean use it, so Clean
        /// deletes whatever Create wrote.
        /// </summary>
        const string _tempDir = "tempRes";

        string _project;
        string _baseNameSpace;
        string _culture;
        string _action;
        List<string> _ignoreFiles = new List<string>();

        public NameCompleter(string[] parameters)
        {
            Console.WriteLine("Parameters:");
            foreach (string param in parameters)
            {
                Console.Write(" " + param);
            }
            Console.WriteLine();

            // Four parameters are project, base namespace, culture and action; with two, namespace
            // and culture stay null.
            if (parameters.Length == 4)
            {
                _project = parameters[0];
                _baseNameSpace = parameters[1];
                _culture = parameters[2];
                _action = parameters[3];
            }
            else if (parameters.Length == 2)
            {
                _project = parameters[0];
                _action = parameters[1];
            }
            else throw new Exception("Parameters mismatch");
        }

        /// <summary>
        /// Records each culture-tagged name with ".culture" removed, e.g. "Main.fr.resx" with
        /// culture "fr" gives "Main.resx", so that neutral file is not copied.
        /// </summary>
        private void GenerateIgnoreList(FileInfo[] fileinfos)
        {
            _ignoreFiles.Clear();
            foreach (FileInfo info in fileinfos)
            {
                if (EndsByCulture(info.Name))
                {
                    string ignore = info.Name.Replace("." + _culture, "");
                    _ignoreFiles.Add(ignore);
                }
            }
        }

        private bool EndsByCulture(string filename)
        {
            return filename.Contains('.' + _culture);
        }

        private void CreateStrongNamedFiles()
        {
            DirectoryInfo tempDir = new DirectoryInfo(_project + @"\Res");
            // The search is recursive, so files in nested subfolders are all copied into one flat
            // output folder.
            FileInfo[] fileinfos = tempDir.GetFiles("*.resx", SearchOption.AllDirectories);
            string destDir = _project + "\\" + _tempDir;
            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            foreach (FileInfo finfo in fileinfos)
            {
                if (!_ignoreFiles.Contains(finfo.Name))
                {
                    string newName = GetFullName(finfo);
                    string fullNewName = destDir + "\\" + newName;
                    FileStream nfs = new FileStream(fullNewName, FileMode.Create, FileAccess.Write);
                    nfs.Close();
                    finfo.CopyTo(fullNewName, true);
                }
            }
        }

        private string GetFullName(FileInfo finfo)
        {
            string fullname = _baseNameSpace + '.';
            string[] folders = finfo.DirectoryName.Split('\\', Path.DirectorySeparatorChar);
            // level ends as the 1-based position of the last "Res" segment, i.e. the 0-based index
            // of the folder after it: "C:\Proj\Res\Forms", namespace "App", culture "fr", file
            // "Main.resx" gives level 3, folders[3] "Forms", result "App.Forms.Main.fr.resx".
            int level = -1, currentLevel = 0;
            foreach (string folder in folders)
            {
                currentLevel++;
                if (folder == "Res")
                {
                    level = currentLevel;
                }
            }

            for (int i = level; i < folders.Length; i++)
            {
                fullname += folders[i] + '.';
            }

            string rightname = finfo.Name.Replace(finfo.Extension, "");
            fullname += rightname;
            // The culture is appended only when missing, so "Main.fr.resx" also yields
            // "App.Forms.Main.fr.resx".
            if (!EndsByCulture(rightname))
            {
                fullname += '.' + _culture;
            }

            fullname += ".resx";

            return fullname;
        }

        private void CleanFiles()
        {
            Directory.Delete(_project + "\\" + _tempDir, true);
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other action does nothing.
        /// </summary>
        public void RunAction()
        {
            if (_action == "Create") CreateStrongNamedFiles();
            if (_action == "Clean") CleanFiles();
        }
    }
}
