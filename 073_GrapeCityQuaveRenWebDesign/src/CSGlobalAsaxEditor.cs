/*
 * Produces and patches C# Global.asax content so a web application sets up the reporting back end
 * in Application_Start. Code-behind is handled as a list of lines: a template is copied, its
 * namespace placeholder is filled in when a namespace is given, and AddBackEndInit then adds
 * missing using lines and inserts the setup block right after the opening brace of
 * Application_Start. The constructor fixes where the files are looked for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Manager for manupulation of Global.asax file.
	/// </summary>
	internal class CSGlobalAsaxEditor : IGlobalAsaxEditor
	{
		private static readonly string _globalAsaxCodeBehindFileName = "Global.asax.cs";
		/// <summary>
		/// {0} becomes the project namespace, so Inherits names that namespace's Global class.
		/// </summary>
		private static readonly string _newGlobalAsax = "<%@ Application Codebehind=\"Global.asax.cs\"" +
			" Inherits=\"{0}.Global\" Language=\"C#\" %>";

		/// <summary>
		/// Inserted as plain lines; DirectoryInfo needs the System.IO using that InjectUsings adds.
		/// </summary>
		private static readonly string[] _codeForBackendInit =
		{
			@"this.UseReporting(settings => {",
			@"	settings.UseFileStore(new DirectoryInfo(""" + Resources.AsaxEditor_SpecifyPath + @"""));",
			@"	settings.UseCompression = true;",
			@"});"
		};
		private static readonly string[] _usings =
		{
			@"System.IO",
			@"GrapeCity.QuaveRen.Web"
		};

		private static readonly string[] _newGlobalAsaxCodeBehind =
		{
			@"using System;",
			@"using System.Web;",
			@"",
			@"namespace {0}",
			@"{",
			@"	public class Global : HttpApplication",
			@"	{",
			@"		void Application_Start(object sender, EventArgs e)",
			@"		{",
			@"		}",
			@"	}",
			@"}"
		};

		private static readonly string[] _newWebSiteGlobalAsaxCodeBehind =
		{
			@"using System;",
			@"using System.Web;",
			@"",
			@"public class Global : HttpApplication",
			@"{",
			@"	void Application_Start(object sender, EventArgs e)",
			@"	{",
			@"	}",
			@"}"
		};

		private readonly string _projectDir;
		private readonly string _asaxCodeBehindDir;

		public CSGlobalAsaxEditor(string projectDir, bool isWebSite = false)
		{
			_projectDir = projectDir;
			_asaxCodeBehindDir = projectDir;
			// For a web site the code-behind lives under App_Code, while Global.asax stays in the
			// project folder.
			if (isWebSite)
				_asaxCodeBehindDir = Path.Combine(_projectDir, @"App_Code");
		}

		/// <summary>
		/// Adds using directive and back-end init in Application_Start method.
		/// </summary>
		public void AddBackEndInit(List<string> file)
		{
			InjectUsings(file);
			InjectBackendInitCode(file);
		}

		public IEnumerable<string> GetNewGlobalAsaxCodeBehind(string projectNamespace)
		{
			// A null or empty namespace picks the template with no namespace block.
			if (string.IsNullOrEmpty(projectNamespace))
			{
				var codeFile = _newWebSiteGlobalAsaxCodeBehind.ToList();
				AddBackEndInit(codeFile);
				return codeFile;
			}

			{
				var codeFile = _newGlobalAsaxCodeBehind.ToList();
				var nsExprID = codeFile.FindIndex(s => s.Contains("namespace"));
				codeFile[nsExprID] = string.Format(codeFile[nsExprID], projectNamespace);
				AddBackEndInit(codeFile);
				return codeFile;
			}
		}

		/// <summary>
		/// The Global.asax contents, corresponding to C#.
		/// </summary>
		public string GetNewGlobalAsax(string projectNamespace)
		{
			return string.Format(_newGlobalAsax, projectNamespace);
		}

		/// <summary>
		/// Checks if Global.asax exists in the project.
		/// </summary>
		public bool ExistsGlobalAsax =>
			File.Exists(FullPathToGlobalAsax) && File.Exists(FullPathToGlobalAsaxCodeBehind);

		/// <summary>
		/// Gets the path to Global.asax.
		/// </summary>
		public string FullPathToGlobalAsax => Path.Combine(_projectDir, GlobalAsaxEditor.GlobalAsax);

		/// <summary>
		/// Gets the full path to Global.asax.cs file.
		/// </summary>
		public string FullPathToGlobalAsaxCodeBehind => Path.Combine(_asaxCodeBehindDir, _globalAsaxCodeBehindFileName);

		private static void InjectUsings(List<string> file)
		{
			// Blank lines met while scanning the usings are counted here, lazily, as TakeWhile
			// pulls items; e.g. "using System;", "using System.Web;", "", "namespace..." gives 1
			// blank plus 2 - 1 = 2, so the new lines go right after "using System.Web;".
			int newUsingsPos = 0;
			var oldUsings = file
				.Where(s =>
				{
					var ret = string.IsNullOrWhiteSpace(s);
					if (ret) ++newUsingsPos;
					return !ret;
				})
				.TakeWhile(s => s.StartsWith("using "))
				.ToArray();

			if (oldUsings.Length != 0)
			{
				newUsingsPos += oldUsings.Length - 1;
			}

			// Substring test: a using is skipped if any existing using line contains its namespace
			// text.
			var newUsings = _usings
				.Where(u => oldUsings.All(s => !s.Contains(u)))
				.Select(u => "using " + u + ";");

			file.InsertRange(newUsingsPos, newUsings);
		}

		private static void InjectBackendInitCode(List<string> file)
		{
			// Takes the first line at or after Application_Start that contains "{", which is the
			// signature line itself when the brace shares it; if Application_Start is absent,
			// FindIndex with a start of -1 throws ArgumentOutOfRangeException.
			var initInd = file.FindIndex(s => s.Contains("Application_Start"));
			var initBrackBegin = file.FindIndex(initInd, s => s.Contains("{"));
			file.InsertRange(initBrackBegin + 1, _codeForBackendInit);
		}
	}
}
