/*
 * Turns a report's CustomCode description into one dynamic object that expressions can query and
 * call. Build checks its input and gets a LoaderProxy through the assembly loader. The proxy loads
 * the named code modules, creates each declared class instance and compiles the embedded VB code
 * into a class named Code. It then puts the instances into matching properties of that class and
 * passes everything to CustomCodeProxy. Compiled results are cached for the whole process by a
 * hash of the code text.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Text;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Core.Scripting.Remote;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Remote
{
    internal static class CustomCodeService
    {
        /// <summary>
        /// Returns null for empty custom code, or when there is no code instance, no class
        /// instances and no modules. A null loader is traced and raised as
        /// InvalidOperationException.
        /// </summary>
        public static object Build(IAssemblyLoader assemblyLoader, CustomCode customCode, IInstanceFactory instanceFactory)
        {
            if (assemblyLoader == null)
            {
                Trace.TraceError("assemblyLoader is null.");
                throw new InvalidOperationException("IAssemblyLoader is not available");
            }

            if (customCode == null)
                throw new ArgumentNullException(nameof(customCode));

            if (customCode.IsEmpty)
                return null;

            var proxy = CreateLoaderProxy(assemblyLoader, instanceFactory);
            if (!string.IsNullOrEmpty(customCode.Code))
            {
                // A SecurityException is traced before it is rethrown only when there is code text
                // to compile.
                try
                {
                    return proxy.Compile(customCode);
                }
                catch (SecurityException)
                {
                    Trace.TraceError("Security exception while compiling custom code.");
                    throw;
                }
            }

            return proxy.Compile(customCode);
        }

        /// <summary>
        /// The loader's CreateInstanceAndUnwrap gets the loader and factory as constructor
        /// arguments, under a MemberAccess assert. The callback ignores the assert flag, so
        /// creation runs whether or not the assert held.
        /// </summary>
        private static LoaderProxy CreateLoaderProxy(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            LoaderProxy proxy = null;
            AssertionHelper.ExecuteWithMemberAccessAssert(
                access =>
                {
                    proxy = (LoaderProxy)assemblyLoader.CreateInstanceAndUnwrap(
                        typeof(LoaderProxy).Assembly.FullName,
                        typeof(LoaderProxy).FullName, new object[] { assemblyLoader, instanceFactory });
                });
            return proxy;
        }
    }

    /// <summary>
    /// Deriving from MarshalByRefObject lets callers use this object by reference across an
    /// app-domain boundary.
    /// </summary>
    internal sealed class LoaderProxy : MarshalByRefObject
    {
        /// <summary>
        /// Shared by every LoaderProxy in the domain and keyed by the hex MD5 of the code text.
        /// Each value is the first object built from that text, or null.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> customCodeDictionary =
            new ConcurrentDictionary<string, object>();

        private IAssemblyLoader AssemblyLoader { get; set; }
        private IInstanceFactory InstanceFactory { get; set; }

        public LoaderProxy(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            AssemblyLoader = assemblyLoader;
            InstanceFactory = instanceFactory;
        }

        /// <summary>
        /// A missing, forbidden or invalid assembly gives null instead of an exception, so
        /// GetModules drops that name and goes on. An empty name still throws.
        /// </summary>
        private Assembly LoadReferencedAssembly(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
                throw new ArgumentNullException(nameof(assemblyName));

            Assembly assembly = null;
            try
            {
                assembly = LoadAssembly(assemblyName);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Trace.TraceError("Cannot load assembly due to exception: " + ex);
            }
            catch (SecurityException ex)
            {
                Trace.TraceError("Cannot load assembly due to exception: " + ex);
            }
            catch (BadImageFormatException ex)
            {
                Trace.TraceError("Cannot load assembly due to exception: " + ex);
            }

            if (assembly == null)
            {
                Trace.TraceError("Assembly '" + assemblyName + "' was not found.");
                return null;
            }

            return assembly;
        }

        /// <summary>
        /// Tries Type.GetType first, then each assembly the loader reports, and takes the first
        /// match. An unknown name gives null.
        /// </summary>
        private object CreateInstance(string className)
        {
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

            return CreateInstance(type, true);
        }

        /// <summary>
        /// With useFactory set, a non-null result from the factory wins. Otherwise the type needs a
        /// public parameterless constructor; without one it is traced and gives null.
        /// </summary>
        private object CreateInstance(Type type, bool useFactory)
        {
            if (type == null)
                return null;
            if (useFactory)
            {
                object instance = InstanceFactory?.CreateInstance(type);
                if (instance != null)
                    return instance;
            }

            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor == null)
            {
                Trace.TraceError("No default constructor found for '" + type.FullName + "'.");
                return null;
            }

            return ctor.Invoke(new object[0]);
        }

        /// <summary>
        /// Modules load first because the compiler references their locations. Each writable public
        /// property of Code whose name matches a declared instance name, ignoring case, receives
        /// that instance. For example, instance "Helper" goes into a property named helper.
        /// </summary>
        internal object Compile(CustomCode customCode)
        {
            var modules = GetModules(customCode);
            var vars = GetVars(customCode);
            var codeInstance = GetCodeInstance(customCode, modules);
            if (codeInstance != null && vars.Count > 0)
            {
                foreach (var info in codeInstance.GetType().GetProperties())
                    if (info.CanWrite && vars.ContainsKey(info.Name))
                        info.SetValue(codeInstance, vars[info.Name]);
            }

            return (codeInstance != null || vars.Count != 0 || modules.Count != 0) ? CustomCodeProxy.CreateCustomCodeModule(codeInstance, vars, modules) : null;
        }

        /// <summary>
        /// Names compare without case, and the first instance of a name wins, so "helper" after
        /// "Helper" is dropped. Classes that cannot be found or built are skipped.
        /// </summary>
        private Dictionary<string, object> GetVars(CustomCode customCode)
        {
            var result = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var instance in customCode.ClassInstances ?? Enumerable.Empty<CodeClassInstance>())
            {
                var code = CreateInstance(instance.ClassName);
                if (code != null && !result.ContainsKey(instance.InstanceName))
                    result.Add(instance.InstanceName, code);
            }

            return result;
        }

        /// <summary>
        /// Keeps the order of CodeModules and leaves out names that could not be resolved.
        /// </summary>
        private List<Assembly> GetModules(CustomCode customCode)
        {
            var modules = new List<Assembly>();
            foreach (var module in
                     from name in customCode.CodeModules ?? Enumerable.Empty<string>()
                     select new { name, assembly = LoadReferencedAssembly(name) }
                     into e
                     where e.assembly != null
                     select e.assembly)
            {
                modules.Add(module);
            }

            return modules;
        }

        /// <summary>
        /// The cache key depends only on the code text. Null or empty code hashes the empty string
        /// and caches null. Under concurrent callers GetOrAdd may run the delegate more than once,
        /// but it keeps one result. Each call returns a new object of the cached type, built with
        /// its parameterless constructor and not the factory.
        /// </summary>
        private object GetCodeInstance(CustomCode customCode, List<Assembly> modules)
        {
            var hash = ComputeHash(customCode.Code ?? string.Empty);
            Func<object> codeFunc = () =>
            {
                // The set ignores case and drops duplicates, for example when two of these types
                // live in the same file.
                var asmDictionary = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
                {
                    new Uri(Assembly.GetExecutingAssembly().Location).LocalPath,
                    new Uri(typeof(Expressions.Remote.GlobalDataTypes.Parameter).Assembly.Location).LocalPath,
                    new Uri(typeof(Expressions.Remote.GlobalDataTypes.ReportProxy).Assembly.Location).LocalPath
                };
                modules.ForEach(m => { asmDictionary.Add(m.Location); });

                if (string.IsNullOrEmpty(customCode.Code))
                    return null;

                return CompileInternal(customCode.Code, asmDictionary.ToArray());
            };
            var cached = customCodeDictionary.GetOrAdd(hash, _ => codeFunc());
            return cached == null ? null : CreateInstance(cached.GetType(), false);
        }

        /// <summary>
        /// Wraps the user code as the body of a public VB class Code deriving from
        /// MarshalByRefObject. Imports go before it and a private IsDBNull helper after it, so user
        /// functions can call Math, Convert and VB runtime members without qualifying them.
        /// </summary>
        private object CompileInternal(string code, string[] refAssemblies)
        {
            var importCode = "Imports System\r\n";
            importCode += "Imports System.Math\r\n";
            importCode += "Imports System.Convert\r\n";
            importCode += "Imports Microsoft.VisualBasic\r\n";
            importCode += "Imports Microsoft.VisualBasic.Conversion\r\n";
            importCode += "Imports Microsoft.VisualBasic.Interaction\r\n";
            importCode += "Imports Microsoft.VisualBasic.Information\r\n";
            importCode += "Imports Microsoft.VisualBasic.Constants\r\n";
            importCode += "Imports Microsoft.VisualBasic.DateAndTime\r\n";
            importCode += "Imports Microsoft.VisualBasic.Strings\r\n";
            importCode += "Imports GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes\r\n ";
            var classCode = "Public Class Code\r\n";
            classCode += "Inherits MarshalByRefObject\r\n";
            var funcCode = "\nPrivate Function IsDBNull(ByVal expression As Object) As Boolean\n    Return System.Convert.IsDBNull(expression)\nEnd Function\n";
            var endCode = "\r\nEnd Class";
            string source =
              importCode + classCode + code + funcCode + endCode;

            // Unrestricted permissions are asserted only around compilation. The finally block
            // reverts them on every exit, including a thrown ReportScriptException.
            var compilePermissions = new PermissionSet(PermissionState.Unrestricted);
            compilePermissions.Assert();
            try
            {
            if (CodeCompiler.TryCompile(
              Language.VB, source, refAssemblies,
              AssemblyLoader, out var assembly, out var errors, false))
            {
                PermissionSet.RevertAssert();

                var codeType = assembly.GetType("Code");
                if (codeType == null)
                    return null;

                return CreateInstance(codeType, false);
            }

            PermissionSet.RevertAssert();

            if (errors != null)
            {
                Trace.TraceError("Compile Errors:");

                int linesCount = (importCode + classCode).LinesNumber();
                var message = new StringBuilder("Code Compile Errors: ");
                bool fail = false;
                int errorCount = 0;
                // Info diagnostics are left out. Warnings and errors are numbered from 0.
                foreach (CompilationResult result in errors.Where(r => r.Severity > Severity.Info))
                {
                    message.Append(string.Format(
                      "\r\n\t{0}: {1} '{2}' at line {3}, column {4};",
                      result.Severity == Severity.Warning ? "Warning" : "Error",
                      errorCount++,
                      result.Message,
                      result.LineNumber - linesCount,
                      result.CharacterNumber));
                    if (result.Severity == Severity.Error)
                        fail = true;
                }

                // Only errors throw. With warnings alone the message is discarded and null is
                // returned. ErrorData holds every diagnostic's message, Info ones included.
                if (fail)
                    throw new ReportScriptException(message.ToString())
                    {
                        ErrorData = errors.Select(e => e.Message).ToArray()
                    };
            }
            }
            finally
            {
                PermissionSet.RevertAssert();
            }

            return null;
        }

        private Assembly LoadAssembly(string assemblyName)
        {
            AssemblyName name = new AssemblyName(assemblyName);
            return AssemblyLoader.LoadFromAssemblyName(name);
        }

        /// <summary>
        /// Gives uppercase hex byte pairs joined by dashes, computed from the UTF-8 bytes.
        /// </summary>
        private static string ComputeHash(string code)
        {
            return BitConverter.ToString(HashCalculator.ComputeMD5(System.Text.Encoding.UTF8.GetBytes(code)));
        }
    }
}
