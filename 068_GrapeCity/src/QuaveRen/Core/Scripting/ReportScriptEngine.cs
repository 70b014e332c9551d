/*
 * Compiles C# or VB source with CodeDOM and returns the assembly or the compiler messages. Any
 * language other than CSharp uses the VB provider. In a fully trusted domain the assembly is built
 * in memory. Otherwise it is written to disk, read back and loaded through the given loader. Debug
 * mode writes the source to a temporary file and builds a temporary DLL with debug information.
 */
namespace GrapeCity.QuaveRen.Core.Scripting
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Security.Permissions;
	using Microsoft.CSharp;
	using Microsoft.VisualBasic;

	public struct CompilationResult
	{
		public Severity Severity { get; set; }
		public string Message { get; set; }
		public int LineNumber { get; set; }
		public int CharacterNumber { get; set; }
	}

	public static class CodeCompiler
	{
		public static bool TryCompile(Core.Scripting.Language language, string sourceCode, string[] references, IAssemblyLoader loader, out Assembly assembly, out IEnumerable<CompilationResult> compilationResults, bool enableDebug = false)
		{
			assembly = null;
			compilationResults = null;

			CodeDomProvider provider = null;
			switch(language)
			{
				case Language.CSharp:
					provider = new CSharpCodeProvider();
					break;
				default:
					provider = new VBCodeProvider();
					break;
			}

			CompilerResults results = null;

			if(enableDebug)
				results = CompileDebuggable(provider, sourceCode, references);
			else
				results = Compile(provider, sourceCode, references);

			// When there are errors, every entry is reported, warnings included, and the method
			// returns false with a null assembly.
			if(results.Errors.HasErrors)
			{
				var list = new List<CompilationResult>();
				foreach(CompilerError err in results.Errors)
				{
					list.Add(new CompilationResult
					{
						Severity = err.IsWarning ? Severity.Warning : Severity.Error,
						Message = err.ErrorText,
						LineNumber = err.Line,
						CharacterNumber = err.Column
					});
				}
				compilationResults = list;
				return false;
			}

			assembly = results.CompiledAssembly;

			// Outside full trust the compiled file is reread as bytes and loaded through the
			// loader, which replaces the returned assembly.
			if(!AppDomain.CurrentDomain.IsFullyTrusted)
			{
				using(var stream = new FileStream(assembly.Location, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					assembly = loader.LoadFromStream(stream);
				}
			}

			return true;
		}

		private static CompilerResults Compile(CodeDomProvider provider, string sourceCode, string[] references)
		{
			var parameters = new CompilerParameters
			{
				GenerateExecutable = false,
				GenerateInMemory = AppDomain.CurrentDomain.IsFullyTrusted,
				IncludeDebugInformation = false
			};

			parameters.ReferencedAssemblies.AddRange(references);
			return provider.CompileAssemblyFromSource(parameters, sourceCode);
		}

		private static CompilerResults CompileDebuggable(CodeDomProvider provider, string sourceCode, string[] references)
		{
			// GetTempFileName creates an empty file, and the appended extension gives the source a
			// different file name that carries the provider's extension.
			var sourceFile = Path.GetTempFileName() + "." + provider.FileExtension;
			using(var sw = new StreamWriter(sourceFile))
			{
				sw.Write(sourceCode);
			}

			var parameters = new CompilerParameters
			{
				GenerateInMemory = false,
				IncludeDebugInformation = true,
				OutputAssembly = Path.GetTempFileName() + ".dll"
			};
			parameters.ReferencedAssemblies.AddRange(references);
			return provider.CompileAssemblyFromFile(parameters, sourceFile);
		}
	}
}
