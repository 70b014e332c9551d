/*
 * Compiles a source string as C# or VB through CodeDom and returns either the loaded assembly or
 * the compiler diagnostics. TryCompile picks the provider and then calls Compile or
 * CompileDebuggable, depending on enableDebug. Compile works from the string, in memory only when
 * the domain is fully trusted. CompileDebuggable writes the source to a temporary file and emits a
 * DLL with debug information. If the current AppDomain is not fully trusted, the compiled assembly
 * is reloaded from its file location, which needs an assembly that was written to disk.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace GrapeCity.QuaveRen.Compiler
{
    internal static class CodeCompiler
    {
        /// <summary>
        /// Compiles script code and, on success, returns the loaded assembly; on an error returns
        /// false with the list of diagnostics and leaves assembly null.
        /// </summary>
        public static bool TryCompile(Language language, string sourceCode, string[] references, out Assembly assembly, out IEnumerable<CompilationResult> compilationResults, bool enableDebug = false)
        {
            assembly = null;
            // compilationResults is filled only on failure, so a successful compile that produced
            // warnings still returns null here.
            compilationResults = null;

            // Any language other than CS (C#) is compiled as VB.
            CodeDomProvider provider = language == Language.CS
                ? new CSharpCodeProvider() as CodeDomProvider
                : new VBCodeProvider();

            CompilerResults results = enableDebug
                ? CompileDebuggable(provider, sourceCode, references)
                : Compile(provider, sourceCode, references);

            // The diagnostics are collected only when at least one error exists, and warnings from
            // the same run are included in the list with Warning severity.
            if (results.Errors.HasErrors)
            {
                var messages = new List<CompilationResult>(results.Errors.Count);
                foreach (CompilerError error in results.Errors)
                {
                    messages.Add(new CompilationResult
                    {
                        Severity = error.IsWarning ? Severity.Warning : Severity.Error,
                        Message = error.ErrorText,
                        LineNumber = error.Line,
                        CharacterNumber = error.Column
                    });
                }

                compilationResults = messages;
                return false;
            }

            // If the domain is not fully trusted, Compile wrote the assembly to disk, so Location
            // is available for the reload below.
            assembly = results.CompiledAssembly;
            // if security configuration is not fully trused
            // assembly should be loaded separately
            // to having permhissions to execute compiled code
            // from dynamicaly generated assemblies
            if (!AppDomain.CurrentDomain.IsFullyTrusted)
                assembly = Assembly.LoadFile(assembly.Location);

            return true;
        }

        private static CompilerResults Compile(CodeDomProvider provider, string sourceCode, string[] references)
        {
            CompilerParameters compilerParams = new CompilerParameters
            {
                GenerateExecutable = false,
                GenerateInMemory = AppDomain.CurrentDomain.IsFullyTrusted,
                IncludeDebugInformation = false
            };

            compilerParams.ReferencedAssemblies.AddRange(references);
            return provider.CompileAssemblyFromSource(compilerParams, sourceCode);
        }

        private static CompilerResults CompileDebuggable(CodeDomProvider provider, string sourceCode, string[] references)
        {
            // The source is saved to a real file with the provider's extension, such as .cs or
            // .vb, so the debug information can refer to it.
            string sourceFilename = Path.GetTempFileName() + "." + provider.FileExtension;
            using (StreamWriter writer = new StreamWriter(sourceFilename))
            {
                writer.Write(sourceCode);
            }

            CompilerParameters compilerParams = new CompilerParameters
            {
                GenerateInMemory = false,
                IncludeDebugInformation = true,
                OutputAssembly = Path.GetTempFileName() + ".dll"
            };

            compilerParams.ReferencedAssemblies.AddRange(references);
            return provider.CompileAssemblyFromFile(compilerParams, sourceFilename);
        }
    }
}
