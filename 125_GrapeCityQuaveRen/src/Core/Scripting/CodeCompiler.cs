/*
 * Compiles a single source string, in VB or C#, into an in-memory assembly with Roslyn and hands
 * the emitted bytes to an IAssemblyLoader. TryCompile resolves the extra reference names and asks
 * GenerateCode for a language-specific Compilation that already carries the base runtime
 * references. It then emits to a MemoryStream and either loads the result or returns the
 * diagnostics. The System.Runtime and VB runtime paths are resolved once through
 * RuntimePathResolver and kept in static fields for later compilations.
 */
namespace GrapeCity.QuaveRen.Core.Scripting
{
    using global::GrapeCity.QuaveRen.Core.Scripting.I;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.Text;
    using Microsoft.CodeAnalysis.VisualBasic;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public static class CodeCompiler

    {
        static string SystemRuntimeDllLocation;
        static string VBRuntimeLibraryPath;

        /// <summary>
        /// Returns true with a loaded assembly on success. On failure it returns false, and
        /// compilationResults holds a deferred query over the non-hidden diagnostics that is re-run
        /// on each enumeration. The references array must not be null.
        /// </summary>
        public static bool TryCompile(Language language, string sourceCode, string[] references, IAssemblyLoader loader, out Assembly assembly,
            out IEnumerable<CompilationResult> compilationResults, bool enableDebug = false)
        {
            assembly = null;
            compilationResults = null;

            // obtain file location of the assemblies.
            var coreDir = Path.GetDirectoryName(typeof(object).GetTypeInfo().Assembly.Location);
            // Each name is first tried in the core library's directory, so "netstandard.dll"
            // becomes that directory plus the file name when the file exists there. A rooted path
            // passes through Path.Combine unchanged, and a name not found there is kept as given.
            var refList = references.Select(reference =>
            {
                var fullPath = Path.Combine(coreDir, reference);
                return File.Exists(fullPath) ? fullPath : reference;
            });

            using (MemoryStream ms = new MemoryStream())
            {
                // generate and compile code
                var code = GenerateCode(language, sourceCode).AddReferences(refList.Where(File.Exists).Select(r => MetadataReference.CreateFromFile(r)));
                var result = code.Emit(ms);

                // return compilation error information
                if (!result.Success)
                {
                    // Hidden diagnostics are dropped. Severity is mapped by parsing the Roslyn
                    // severity name, so Severity needs members with matching names or Enum.Parse
                    // throws. Line and character are zero-based positions taken from the start of
                    // the location span.
                    compilationResults = result.Diagnostics.Where(d => d.Severity > DiagnosticSeverity.Hidden).Select(d => new CompilationResult
                    {
                        Severity = (Severity)Enum.Parse(typeof(Severity), d.Severity.ToString()),
                        Message = d.GetMessage(),
                        LineNumber = d.Location.GetLineSpan().StartLinePosition.Line,
                        CharacterNumber = d.Location.GetLineSpan().StartLinePosition.Character
                    });
                    return false;
                }

                // Emit leaves the position at the end, so rewinding lets the loader read the whole
                // image; loading stays inside the using block because the stream is disposed
                // afterwards.
                ms.Seek(0, SeekOrigin.Begin);
                assembly = loader.LoadFromStream(ms);
            }

            return true;
        }

        private static Compilation GenerateCode(Language language, string sourceCode)
        {
            if (language == Language.VB)
                return GenerateVBCode(sourceCode);
            else
                return GenerateCSCode(sourceCode);
        }

        private static string GetSystemRuntimePath()
        {
            if (SystemRuntimeDllLocation != null)
                return SystemRuntimeDllLocation;
            return SystemRuntimeDllLocation = global::GrapeCity.QuaveRen.Core.Scripting.I.RuntimePathResolver.GetNetCoreAppAssemblyPath("System.Runtime.dll");
        }

        private static CSharpCompilation GenerateCSCode(string sourceCode)
        {
            var syntaxTree = SourceText.From(sourceCode);
            var options = CSharpParseOptions.Default;

            var parsedSyntaxTree = Microsoft.CodeAnalysis.CSharp.SyntaxFactory.ParseSyntaxTree(syntaxTree, options);
            const string assemblyName = null;

            // The base references are the core library, the Console assembly, System.Runtime, the
            // assembly holding the C# runtime binder used by dynamic, and netstandard loaded by
            // name.
            var references = new[]
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(System.Console).Assembly.Location),
                MetadataReference.CreateFromFile(GetSystemRuntimePath()),
                MetadataReference.CreateFromFile(typeof(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo).Assembly.Location),
                MetadataReference.CreateFromFile(Assembly.Load(new AssemblyName("netstandard")).Location)
            };

            return CSharpCompilation.Create(assemblyName, new[] { parsedSyntaxTree }, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary)
                    .WithOptimizationLevel(OptimizationLevel.Release)
                    .WithAssemblyIdentityComparer(DesktopAssemblyIdentityComparer.Default)
                    .WithNullableContextOptions(NullableContextOptions.Disable));
        }

        private static string GetVBRuntimeLibraryPath()
        {
            if (VBRuntimeLibraryPath != null)
                return VBRuntimeLibraryPath;
            return VBRuntimeLibraryPath = global::GrapeCity.QuaveRen.Core.Scripting.I.RuntimePathResolver.GetNetCoreAppAssemblyPath("Microsoft.VisualBasic.Core.dll");
        }

        private static VisualBasicCompilation GenerateVBCode(string sourceCode)
        {
            var syntaxTree = SourceText.From(sourceCode);
            var options = VisualBasicParseOptions.Default;

            var parsedSyntaxTree = Microsoft.CodeAnalysis.VisualBasic.SyntaxFactory.ParseSyntaxTree(syntaxTree, options);
            const string assemblyName = null;

            // The VB runtime is referenced explicitly because the options below turn off embedding
            // of the VB core runtime.
            var references = new[]
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(System.Console).Assembly.Location),
                MetadataReference.CreateFromFile(GetSystemRuntimePath()),
                MetadataReference.CreateFromFile(GetVBRuntimeLibraryPath()),
                MetadataReference.CreateFromFile(Assembly.Load(new AssemblyName("netstandard")).Location)
            };

            return VisualBasicCompilation.Create(assemblyName, new[] { parsedSyntaxTree }, references,
                new VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary, optionStrict: OptionStrict.Off, checkOverflow: true)
                    .WithOptimizationLevel(OptimizationLevel.Release)
                    .WithConcurrentBuild(true)
                    .WithEmbedVbCoreRuntime(false)
                    .WithAssemblyIdentityComparer(DesktopAssemblyIdentityComparer.Default)
            );
        }
    }
}
