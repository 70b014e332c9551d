/*
 * Turns a report's custom code settings into a custom code module for expression evaluation. Build
 * checks its inputs, returns null for empty settings, and has the assembly loader create a
 * LoaderProxy from the loader and the instance factory. The proxy loads the named assemblies,
 * creates the named class instances and compiles any inline VB code inside a generated Code class.
 * Compiled results are cached by code text in static state shared by every proxy, and each call
 * gets a fresh instance. Instances whose names match Code's properties are assigned to those
 * properties, and everything is then passed to Eval.CreateCustomCodeModule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Compiler;
using GrapeCity.QuaveRen.Loader;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
    internal static class CustomCodeService
    {
        #region Methods
        /// <summary>
        /// Returns null when the custom code has no code, modules or instances. A SecurityException
        /// while compiling inline code is logged and passed on to the caller.
        /// </summary>
        public static object Build(IAssemblyLoader assemblyLoader, CustomCode customCode, IInstanceFactory instanceFactory)
        {
            // A missing loader is traced and raised as InvalidOperationException, while a missing
            // customCode raises ArgumentNullException.
            if (assemblyLoader == null)
            {
                Trace.TraceError("assemblyLoader is null.");
                throw new InvalidOperationException("IAssemblyLoader is not available");
            }

            if (customCode == null)
            {
                throw new ArgumentNullException("customCode");
            }

            if (customCode.IsEmpty)
            {
                return null;
            }

            var loaderProxy = CreateLoaderProxy(assemblyLoader, instanceFactory);
            if (!string.IsNullOrEmpty(customCode.Code))
            {
                // Inline code goes through the compiler, so that call runs under an asserted
                // unrestricted permission set; the finally block reverts the assert even when
                // Compile throws.
                new PermissionSet(PermissionState.Unrestricted).Assert();
                try
                {
                    return loaderProxy.Compile(customCode);
                }
                catch (SecurityException)
                {
                    Trace.TraceError("Security exception while compiling custom code.");
                    throw;
                }
                finally
                {
                    PermissionSet.RevertAssert();
                }
            }

            // Reached only when there is no inline code but there are modules or class instances;
            // this call runs without the assert.
            return loaderProxy.Compile(customCode);
        }

        private static LoaderProxy CreateLoaderProxy(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            LoaderProxy proxy = null;
            // The loader builds the proxy through CreateInstanceAndUnwrap, with the loader and
            // factory as constructor arguments, inside
            // AssertionHelper.ExecuteWithMemberAccessAssert; the lambda stores the result in the
            // captured local.
            AssertionHelper.ExecuteWithMemberAccessAssert(_ => proxy = (LoaderProxy)assemblyLoader.CreateInstanceAndUnwrap(typeof(LoaderProxy).Assembly.FullName, typeof(LoaderProxy).FullName, new object[] { assemblyLoader, instanceFactory }));
            return proxy;
        }
        #endregion
    }

    [Serializable]
    internal sealed class CustomCode
    {
        #region Properties
        public string Code { get; set; }

        public string[] CodeModules { get; set; }

        public CodeClassInstance[] ClassInstances { get; set; }

        /// <summary>
        /// True only when Code is null or empty and both arrays are null or have length zero. For
        /// example, an empty Code, a CodeModules array of length 0 and a null ClassInstances count
        /// as empty, and Build then returns null.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Code) && (CodeModules == null || CodeModules.Length == 0) && (ClassInstances == null || ClassInstances.Length == 0);
            }
        }
        #endregion
    }

    [Serializable]
    internal struct CodeClassInstance
    {
        #region Constructor
        /// <summary>
        /// Chaining to this() zero-initializes the struct, so the auto-property setters can be
        /// called in the constructor.
        /// </summary>
        internal CodeClassInstance(string className, string instanceName) : this()
        {
            ClassName = className;
            InstanceName = instanceName;
        }
        #endregion

        #region Properties
        public string ClassName { get; set; }

        public string InstanceName { get; set; }
        #endregion
    }

    internal sealed class LoaderProxy : MarshalByRefObject
    {
        #region Constructors
        public LoaderProxy(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
        {
            AssemblyLoader = assemblyLoader;
            InstanceFactory = instanceFactory;
        }
        #endregion

        #region Properties
        private IAssemblyLoader AssemblyLoader { get; set; }

        private IInstanceFactory InstanceFactory { get; set; }
        #endregion

        #region Methods
        #region Public methods

        /// <summary>
        /// Modules load first because their locations become compile references for the inline
        /// code. Class instances are created next so they can be assigned to Code's properties.
        /// </summary>
        internal object Compile(CustomCode customCode)
        {
            var modules = GetModules(customCode);
            var vars = GetVars(customCode);

            var code = GetCodeInstance(customCode, modules);
            // The cached object is shared by every report with this code, so each report fills its own.
            if (code != null)
                code = CreateInstance(code.GetType(), false);
            if (code != null && vars.Count > 0)
            {
                // Only public writable properties are matched, and instance names match them
                // ignoring case because vars uses an ignore-case comparer; an instance named calc
                // fills a property named Calc.
                foreach (var prop in code.GetType().GetProperties().Where(p => p.CanWrite && vars.ContainsKey(p.Name)))
                {
                    prop.SetValue(code, vars[prop.Name]);
                }
            }

            // Null when nothing usable is left, for example when every module fails to load, no
            // class name resolves and there is no inline code.
            if (code != null || vars.Count > 0 || modules.Count > 0)
            {
                return Eval.CreateCustomCodeModule(code, vars, modules, string.Empty);
            }

            return null;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Classes that cannot be resolved are skipped. Of instance names that are equal ignoring
        /// case, only the first is kept, so Calc followed by calc gives one entry, for Calc.
        /// </summary>
        private Dictionary<string, object> GetVars(CustomCode customCode)
        {
            var vars = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var classInfo in customCode.ClassInstances ?? Enumerable.Empty<CodeClassInstance>())
            {
                var instance = CreateInstance(classInfo.ClassName);
                if (instance != null && !vars.ContainsKey(classInfo.InstanceName))
                {
                    vars.Add(classInfo.InstanceName, instance);
                }
            }
            return vars;
        }

        private List<Assembly> GetModules(CustomCode customCode)
        {
            var modules = new List<Assembly>();
            // Failed loads come back as null and are dropped. A null or empty module name throws
            // from LoadReferencedAssembly instead and ends the whole compile.
            foreach (var moduleInfo in (customCode.CodeModules ?? Enumerable.Empty<string>()).Select(name => new {name, module = LoadReferencedAssembly(name)}).Where(b => b.module != null).Select(b => b.module))
            {
                modules.Add(moduleInfo);
            }
            return modules;
        }

        /// <summary>
        /// File-not-found, security and bad-image failures are traced and turned into a null
        /// result; other exception types propagate.
        /// </summary>
        private Assembly LoadReferencedAssembly(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new ArgumentNullException("assemblyName");
            }

            Assembly assembly = null;
            try
            {
                assembly = LoadAssembly(assemblyName);
            }
            catch (FileNotFoundException ex)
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

        private object CreateInstance(string className)
        {
            // Type.GetType handles assembly-qualified names and types in the calling assembly or
            // the core library. Otherwise the loader's assemblies are searched in order, and the
            // first match wins.
            Type type = Type.GetType(className, false);
            if (type == null)
            {
                foreach (var assembly in AssemblyLoader.GetAssemblies())
                {
                    type = assembly.GetType(className, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            return CreateInstance(type, true);
        }

        /// <summary>
        /// With useFactory, the factory is tried first, and a null result or a missing factory
        /// falls back to the public parameterless constructor. The method returns null for a null
        /// type or for a type without that constructor.
        /// </summary>
        private object CreateInstance(Type type, bool useFactory)
        {
            if (type == null)
            {
                return null;
            }

            ConstructorInfo ctor;
            if (useFactory)
            {
                var instance = InstanceFactory?.CreateInstance(type);
                if (instance != null)
                {
                    return instance;
                }
            }
            
            // If instance factory is not used to retrieve instance, or if instance factory 
            // fails to create an instance, then we do an typical instance creation (that is,
            // using the default constructor)
            ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor == null)
            {
                Trace.TraceError("No default constructor found for '" + type.FullName + "'.");
                return null;
            }
            return ctor.Invoke(new object[0]);
        }

        /// <summary>
        /// These fields are static, so the cache and its lock are shared by every LoaderProxy in
        /// the application domain; this class never removes entries.
        /// </summary>
        private readonly static object lockObject = new object();
        private readonly static Dictionary<string, object> customCodeDictionary = new Dictionary<string, object>();
        /// <summary>
        /// The cache key is the MD5 hash of the code text alone, so the same code with a different
        /// module list reuses the first result.
        /// </summary>
        private object GetCodeInstance(CustomCode customCode, List<Assembly> modules)
        {
            var key = ComputeHash(customCode.Code);
            lock (lockObject)
            {
                if (customCodeDictionary.ContainsKey(key))
                {
                    return customCodeDictionary[key];
                }
            }

            // Each path comes from an assembly's escaped code base turned into a local file path.
            // The ignore-case set removes duplicates, for example when the referenced types live
            // in this same assembly.
            var refAssemblies = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
            {
                new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath
            };

            refAssemblies.Add(new Uri(typeof(GlobalDataTypes.Parameter).Assembly.EscapedCodeBase).LocalPath); 
            refAssemblies.Add(new Uri(typeof(GlobalDataTypes.ReportProxy).Assembly.EscapedCodeBase).LocalPath);
            modules.ForEach(m => refAssemblies.Add(m.Location));
            // Compilation happens outside the lock, so two threads may compile the same code; the
            // second one then returns the first one's cached instance. A failed compile caches null.
            var instance = !string.IsNullOrEmpty(customCode.Code)
                ? CompileInternal(customCode.Code, refAssemblies.ToArray())
                : null;
            lock (lockObject)
            {
                // Checked again under the lock so the first stored result wins; Add would reject a
                // duplicate key.
                if (customCodeDictionary.TryGetValue(key, out var cached))
                    return cached;
                customCodeDictionary.Add(key, instance);
            }
            return instance;
        }

        /// <summary>
        /// The user code becomes the body of a Public Class Code that inherits MarshalByRefObject.
        /// The wrapper adds imports for System, Math, Convert, the VB runtime modules and the
        /// report global types, and appends a private IsDBNull helper after the user code. A
        /// successful compile returns a new Code instance made through its parameterless
        /// constructor, not through the factory.
        /// </summary>
        private object CompileInternal(string code, string[] refAssemblies)
        {
            var head = "Imports System\r\n";
            head += "Imports System.Math\r\n";
            head += "Imports System.Convert\r\n";
            head += "Imports Microsoft.VisualBasic\r\n";
            head += "Imports Microsoft.VisualBasic.Conversion\r\n";
            head += "Imports Microsoft.VisualBasic.Interaction\r\n";
            head += "Imports Microsoft.VisualBasic.Information\r\n";
            head += "Imports Microsoft.VisualBasic.Constants\r\n";
            head += "Imports Microsoft.VisualBasic.DateAndTime\r\n";
            head += "Imports Microsoft.VisualBasic.Strings\r\n";
            head += "Imports GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes\r\n ";
            var opening = "Public Class Code\r\n";
            opening += "Inherits MarshalByRefObject\r\n";
            var closing = "\r\n" +
                          "Private Function IsDBNull(ByVal expression As Object) As Boolean\r\n" +
                          "    Return System.Convert.IsDBNull(expression)\r\n" +
                          "End Function\r\n";
            var ending = "\r\nEnd Class";

            var sourceCode = head + opening + code + closing + ending;

            Assembly compiledAssembly;
            IEnumerable<CompilationResult> errors;
            if (CodeCompiler.TryCompile(Language.VB, sourceCode, refAssemblies, out compiledAssembly, out errors, false))
            {
                var type = compiledAssembly.GetType("Code");
                if (type == null)
                {
                    return null;
                }

                return CreateInstance(type, false);
            }
            if (errors != null)
            {
                Trace.TraceError("Compile Errors:");
                // Compiler line numbers include the wrapper lines, so the header's line count is
                // subtracted to give positions inside the user's code.
                var nLines = (head + opening).LinesNumber();
                var errorStringBuilder = new System.Text.StringBuilder("Code Compile Errors: ");
                bool hasErrors = false;
                var index = 0;
                // Only warnings and errors are listed, numbered from 0.
                foreach (var compilationResult in errors.Where(r => r.Severity > Severity.Info))
                {
                    errorStringBuilder.Append($"\r\n\t{(compilationResult.Severity == Severity.Warning ? "Warning" : "Error")}: {index++} '{compilationResult.Message}' at line {compilationResult.LineNumber - nLines}, column {compilationResult.CharacterNumber};");
                    if (compilationResult.Severity == Severity.Error)
                    {
                        hasErrors = true;
                    }
                }

                // An exception is raised only when at least one entry is an error. Warnings alone,
                // or a failed compile with no error list, return null, and GetCodeInstance caches
                // that null.
                if (hasErrors)
                {
                    // ErrorData is built from the unfiltered list, so it also holds info-level
                    // messages.
                    throw new ReportScriptException(errorStringBuilder.ToString()) { ErrorCode = ReportProcessingError.ScriptCompilationFailed, ErrorData = errors.Select(e => e.Message).ToArray() };
                }
            }
            return null;
        }

        private Assembly LoadAssembly(string assemblyName)
        {
            return Assembly.Load(assemblyName);
        }

        private static string ComputeHash(string code)
        {
            // BitConverter renders the 16 MD5 bytes as hyphen-separated hex pairs; null code
            // hashes the same as the empty string.
            return BitConverter.ToString(HashCalculator.ComputeMD5(System.Text.Encoding.UTF8.GetBytes(code ?? string.Empty)));
        }
        #endregion
        #endregion
    }
}
