/*
 * Builds the runtime object behind a report's custom code. It loads the listed module assemblies,
 * instantiates the named classes, compiles the VB code text wrapped in a Code class, and passes
 * all three to CustomCodeFactory. Module locations become compiler references, which is why
 * modules load before the code compiles. Compiled Code types are cached process-wide by a hash of
 * the code text, while each build gets fresh instances.
 */
namespace GrapeCity.QuaveRen.Core.Scripting.I
{
    using global::GrapeCity.QuaveRen.Core.Rendering.Remote;
    using global::GrapeCity.QuaveRen.Rendering.Tools;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    internal sealed class ScriptHost : MarshalByRefObject
    {
        /// <summary>
        /// Shared across all hosts and keyed by the hash of the code text, so identical report code
        /// compiles once per process and every report gets its own instance of the same compiled Code type.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> customCodeDictionary = new ConcurrentDictionary<string, object>();

        public ScriptHost(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            AssemblyLoader = assemblyLoader;
            InstanceFactory = instanceFactory;
        }

        private IAssemblyLoader AssemblyLoader { get; set; }
        private IInstanceFactory InstanceFactory { get; set; }

        internal object BuildModule(CustomCode customCode)
        {
            var modules = GetModules(customCode);
            var classProps = GetClassInstances(customCode);

            var instanceFromCode = GetInstanceFromCode(customCode, modules);
            // Class instances go into writable public properties of the Code object whose names
            // match an instance name, ignoring case; for example, an instance named "helper" fills
            // a property Helper.
            if (instanceFromCode != null && classProps.Count > 0)
            {
                foreach (var prop in instanceFromCode.GetType().GetProperties())
                {
                    if (prop.CanWrite && classProps.ContainsKey(prop.Name))
                    {
                        prop.SetValue(instanceFromCode, classProps[prop.Name]);
                    }
                }
            }

            // Returns null when there is no compiled code, no resolved class instance and no
            // loaded module.
            if (instanceFromCode != null || classProps.Count != 0 || modules.Count != 0)
                return CustomCodeFactory.CreateCustomCodeModule(instanceFromCode, classProps, modules);
            return null;
        }

        private Dictionary<string, object> GetClassInstances(CustomCode customCode)
        {
            var res = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            // Classes that cannot be resolved or created are skipped, and when two entries share a
            // name (ignoring case) the first one wins.
            foreach (var instance in customCode.ClassInstances ?? Enumerable.Empty<CodeClassInstance>())
            {
                var obj = GetTypeAndCreateInstance(instance.ClassName);
                if (obj != null && !res.ContainsKey(instance.InstanceName))
                    res.Add(instance.InstanceName, obj);
            }
            return res;
        }

        private List<Assembly> GetModules(CustomCode customCode)
        {
            var modules = new List<Assembly>();
            // Input order is kept and names that fail to load are dropped, but a null or empty
            // name throws from TryLoadAssembly.
            foreach (var customCodeModule in (from mod in customCode.CodeModules ?? Enumerable.Empty<string>()
                                              select new { name = mod, asm = TryLoadAssembly(mod) }
                        into m
                                              where m.asm != null
                                              select m.asm))
            {
                modules.Add(customCodeModule);
            }
            return modules;
        }

        private object GetInstanceFromCode(CustomCode customCode, List<Assembly> modules)
        {
            // The set is case-insensitive, so a module that is already among the fixed references
            // is not passed twice.
            var referencedAssemblies = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
            {
                // netstandard
                Path.Combine(Path.GetDirectoryName(typeof(object).GetTypeInfo().Assembly.Location), "netstandard.dll"),
                // System.Uri
                Path.Combine(Path.GetDirectoryName(typeof(object).GetTypeInfo().Assembly.Location), "System.Private.Uri.dll"),
                new Uri(Assembly.GetExecutingAssembly().Location).LocalPath,
                new Uri(typeof(GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameter).Assembly.Location).LocalPath,
                new Uri(typeof(GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.ReportProxy).Assembly.Location).LocalPath
            };
            modules.ForEach(module => referencedAssemblies.Add(module.Location));
            var codeHashKey = CalcCustomCodeHashKey(customCode.Code);
            // The key covers only the code text, so the same text reuses the first compiled type
            // even when the module list differs. Empty code caches null, and so does a failure
            // with only warnings. A compile error throws out of the factory and caches nothing, so
            // the next call compiles again.
            var cachedCode = customCodeDictionary.GetOrAdd(codeHashKey, key => string.IsNullOrEmpty(customCode.Code) ? null :
                CreateInstanceFromCode(referencedAssemblies.ToArray(), customCode.Code));
            // The cached object only supplies its type; each call creates a new instance through
            // the parameterless constructor, bypassing InstanceFactory.
            return cachedCode == null ? null : CreateInstance(cachedCode.GetType(), false);
        }

        private object GetTypeAndCreateInstance(string className)
        {
            // Type.GetType covers assembly-qualified names and types in the core library or this
            // assembly. Otherwise the loader's assemblies are searched in order and the first
            // match wins.
            var type = Type.GetType(className, false);
            if (type == null)
            {
                foreach (var asm in AssemblyLoader.GetAssemblies())
                {
                    type = asm.GetType(className, false);
                    if (type != null)
                        break;
                }
            }
            return CreateInstance(type);
        }

        private object CreateInstance(Type type, bool tryGetFromCache = true)
        {
            if (type == null) return null;

            // When allowed, the instance factory gets the first try; a null factory or a null
            // result falls back to the public parameterless constructor, and a type without one
            // yields null.
            if (tryGetFromCache)
            {
                var ret = InstanceFactory?.CreateInstance(type);
                if (ret != null)
                    return ret;
            }

            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            return ctor?.Invoke(new object[0]);
        }

        private object CreateInstanceFromCode(string[] referencedAssemblies, string sourceCode)
        {
            string vbSource = $@"Imports System
Imports System.Math
Imports System.Convert
Imports Microsoft.VisualBasic
Imports Microsoft.VisualBasic.Conversion
Imports Microsoft.VisualBasic.Interaction
Imports Microsoft.VisualBasic.Information
Imports Microsoft.VisualBasic.Constants
Imports Microsoft.VisualBasic.DateAndTime
Imports Microsoft.VisualBasic.Strings
Imports GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
 ";
            // MarshalByRef - is required to obtain a remoting reference to the Code object between application domains
            //   This will allow compiled assemblies to execute code inside the Code class defined in script

            string codeStart = $@"Public Class Code
Inherits MarshalByRefObject
";

            // fix for #54125: isdbnull has been becoming deprecated (and will be removed in future), present it here for compatibility
            string isdbnullImplementation = @"
Private Function IsDBNull(ByVal expression As Object) As Boolean
    Return System.Convert.IsDBNull(expression)
End Function
";

            string codeEnd = $@"
End Class";

            // The user text sits inside Class Code between the imports and the IsDBNull helper, so
            // it has to consist of class members such as Function and Sub declarations.
            string vbCode = vbSource + codeStart + sourceCode + isdbnullImplementation + codeEnd;
            if (!CodeCompiler.TryCompile(Language.VB, vbCode, referencedAssemblies, AssemblyLoader, out var assembly, out var diags))
            {
                if (diags != null)
                {
                    // Diagnostic lines count from the start of the wrapped source, so the
                    // prelude's line count is subtracted to make reported lines relative to the
                    // user's code.
                    var lineAddition = LineCounter.LinesNumber(vbSource + codeStart);
                    var sb = new StringBuilder("Code Compile Errors: ");
                    var found = false;
                    var j = 0;
                    // Only diagnostics ranked above Info are listed, numbered from 0. The
                    // exception is thrown only when at least one is an error, so warnings alone
                    // end in a null result. ErrorData carries every diagnostic's message.
                    foreach (var diag in diags.Where(d => d.Severity > Severity.Info))
                    {
                        sb.Append($"\r\n\t{(diag.Severity == Severity.Warning ? "Warning" : "Error")}" +
                            $": {j++} '{diag.Message}' at line {diag.LineNumber - lineAddition}, column {diag.CharacterNumber};");
                        if (diag.Severity == Severity.Error)
                            found = true;
                    }

                    if (found)
                        throw new ReportScriptException(sb.ToString()) { ErrorData = diags.Select(d => d.Message).ToArray() };
                }
                return null;
            }

            // The wrapper declares Code with no namespace and no root namespace is set, so the
            // plain name finds it.
            var type = assembly.GetType("Code");
            if (type == null)
                return null;

            return CreateInstance(type, false);
        }

        private Assembly LoadAssembly(string assemblyName) // for 3rd-party assemblies only
        {
            return AssemblyLoader.LoadFromAssemblyName(new AssemblyName(assemblyName));
        }

        private Assembly TryLoadAssembly(string assemblyName) // for 3rd-party assemblies only
        {
            // Null or empty names throw. Missing, security-blocked or malformed assemblies return
            // null, and any other load exception propagates.
            if (string.IsNullOrEmpty(assemblyName)) throw new ArgumentNullException(nameof(assemblyName));

            Assembly asm = null;
            try
            {
                asm = LoadAssembly(assemblyName);
            }
            catch (FileNotFoundException) { }
            catch (System.Security.SecurityException) { }
            catch (BadImageFormatException) { }

            if (asm == null)
                return null;
            return asm;
        }

        private static string CalcCustomCodeHashKey(string code)
        {
            // Null code hashes the same as empty text, and BitConverter.ToString renders the hash
            // bytes as hyphen-separated hex pairs.
            return BitConverter.ToString(HashCalculator.ComputeMD5(Encoding.UTF8.GetBytes(code ?? string.Empty)));
        }
    }
}
