/*
 * Turns a report's script (global code, named values and expression snippets) into an in-memory
 * assembly and runs its members by reflection. Callers fill a ScriptData through AddModule,
 * AddNamedItem, AddExpression, AddReferences and SetRootComponent. The first Execute call runs
 * Compile. Compile looks in a process-wide static cache first. On a miss, ClassBuilder uses
 * CodeDom to emit a ReportItems class, with one public field per named item, and a ReportScript
 * class derived from it, with one method per expression plus the global code. GUID marker lines
 * let CheckErrors map compiler errors back to an item, an expression or a global-code line. After
 * compiling, the named-item values are written into the new instance's fields.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Language = GrapeCity.QuaveRen.Core.Scripting.Language;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Holds one report's script inputs and the compiled ReportScript instance. The instance is
    /// reused until Clear or a Language change resets _isCompiled, which makes the next Execute
    /// call compile again.
    /// </summary>
    internal sealed class DDScripting : IDisposable
    {
        /// <summary>
        /// Base class of the generated script class, so the named-item fields it declares are found
        /// by GetField on the ReportScript instance.
        /// </summary>
        private const string ItemsContainerClassName = "ReportItems";
        /// <summary>
        /// CreateInstance looks up "Script.ReportScript", so this and ScriptClass must match the
        /// names given to the generated namespace and class.
        /// </summary>
        private const string ScriptNamespace = "Script";
        /// <summary>
        /// This and the three namespaces below are imported into every generated source, so script
        /// code can name report types without qualification.
        /// </summary>
        private const string ControlsNamespace = "GrapeCity.QuaveRen.SectionReportModel";
        private const string DocumentNamespace = "GrapeCity.QuaveRen.Document.Section";
        private const string DataSourcesNamespace = "GrapeCity.QuaveRen.Data";
        private const string ActiveReportNamespace = "GrapeCity.QuaveRen";
        private const string ScriptClass = "ReportScript";

        #region member variables

        /// <summary>
        /// All script inputs. Dispose sets it to null, after which any member that reads it throws
        /// a NullReferenceException.
        /// </summary>
        private ScriptData _scriptData;
        /// <summary>
        /// True only after a compile or cache hit succeeded. Language changes and Clear reset it,
        /// so the next Execute call recompiles.
        /// </summary>
        private bool _isCompiled;
        /// <summary>
        /// Instance of Script.ReportScript. Expressions and methods are invoked on it by name.
        /// </summary>
        private object _compiledClassInstance;
        private bool _disposed;
        /// <summary>
        /// Passed unchanged as the last argument of TryCompile.
        /// </summary>
        private bool _enabledebug;
        /// <summary>
        /// Does the actual compilation. Compile only prepares the source and the reference list for
        /// it.
        /// </summary>
        private readonly IScriptCompiler _compiler;

        #endregion

        #region constructor/destructor

        public DDScripting(IScriptCompiler compiler)
        {
            _compiler = compiler;
            _isCompiled = false;
            _scriptData = new ScriptData();
        }

        /// <summary>
        /// Only drops the script data. The compiled instance and the static cache are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {

                _scriptData = null;
            }
            _disposed = true;
            GC.SuppressFinalize(this);
        }
        #endregion

        #region public interface

        /// <summary>
        /// A null list is ignored. Duplicate entries are kept here, but Compile merges all
        /// references into a case-insensitive set.
        /// </summary>
        public void AddReferences(IList<string> references)
        {
            if (references == null)
                return;

            for (int i = 0; i < references.Count; i ++)
                _scriptData.ExternalReferences.Add(references[i]);
        }

        /// <summary>
        /// The type becomes the generated field's type and is checked against the cached assembly's
        /// field on a cache hit. The value is assigned to that field after each compile or cache
        /// hit.
        /// </summary>
        public void AddNamedItem(string name, Type type, object value)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            _scriptData.NamedItems.Add(new NamedItem(name, type, value));
        }

        /// <summary>
        /// Concatenates every module into one global-code string. The first call stores the code as
        /// is; later calls append "\n\r" plus the code.
        /// </summary>
        public void AddModule(string code)
        {
            if (_scriptData.GlobalCode == null)
                _scriptData.GlobalCode = code;
            else
                _scriptData.GlobalCode += "\n\r" + code;
        }

        /// <summary>
        /// Setting a different language forces a recompile on the next Execute call; setting the
        /// same value keeps the current instance.
        /// </summary>
        public Core.Scripting.Language Language
        {
            get { return _scriptData.Language; }
            set
            {
                if (_scriptData.Language != value)
                {
                    _isCompiled = false;
                    _scriptData.Language = value;
                }
            }
        }

        /// <summary>
        /// Must be a SectionReport before compiling: Compile and ClassBuilder cast it to read
        /// BinPath, ExternalAssemblyList and ScriptReferences, and its runtime type name is part of
        /// the cache key.
        /// </summary>
        public void SetRootComponent(object obj)
        {
            _scriptData.ThisObject = obj;
        }

        public void SetEnableDebug(bool enable)
        {
            _enabledebug = enable;
        }

        /// <summary>
        /// Returns the index that ExecuteExpression takes. Adding ("A","1+1") twice returns 0 both
        /// times, but ("A","2") gets index 1 even though it has the same name. The name becomes a
        /// generated method name, so it must be a valid identifier in the script language.
        /// </summary>
        public int AddExpression(string name, string expression)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (expression == null)
                throw new ArgumentNullException("expression");

            Expression e = new Expression(name, expression);
            int existingIndex = _scriptData.Expressions.IndexOf(e);
            if (existingIndex >= 0)
                return existingIndex;
            _scriptData.Expressions.Add(e);
            // No equal entry existed before the Add, so IndexOf finds the entry just appended, at
            // the last position.
            return _scriptData.Expressions.IndexOf(e);
        }

        /// <summary>
        /// Compiles on demand and returns null if compiling produced no instance. The index must be
        /// within Expressions. GetMethod is called with the expression's name, and any exception
        /// raised inside the expression reaches the caller wrapped in a TargetInvocationException.
        /// </summary>
        public object ExecuteExpression(int index)
        {
            if (!_isCompiled)
                Compile();
            if (!_isCompiled)
                return null;
            string methodName = _scriptData.Expressions[index].Name;

            return _compiledClassInstance.GetType().GetMethod(methodName).Invoke(_compiledClassInstance, null);
        }

        public object ExecuteMethod(string methodName)
        {
            return ExecuteMethod(methodName, null);
        }

        public object ExecuteMethod(string methodName, object[] parameters)
        {
            bool success;
            return ExecuteMethod(methodName, parameters, out success);
        }

        /// <summary>
        /// success is true only when the method was found and returned. A failed compile or a
        /// missing public method yields null with success false. An exception from the call sets
        /// success false and is rethrown.
        /// </summary>
        public object ExecuteMethod(string methodName, object[] parameters, out bool success)
        {
            success = false;
            if (!_isCompiled)
                Compile();
            if (!_isCompiled)
                return null;
            // GetMethod without binding flags finds public methods only.
            MethodInfo method = _compiledClassInstance.GetType().GetMethod(methodName);
            if (method == null)
                return null;
            try
            {
                var result = method.Invoke(_compiledClassInstance, parameters);
                success = true;
                return result;
            }
            catch (Exception)
            {
                success = false;
                throw;
            }
        }

        /// <summary>
        /// Resets every input except Language and the debug flag. The static cache is left alone,
        /// so compiling the same inputs again can reuse the cached assembly.
        /// </summary>
        public void Clear()
        {
            if (_isCompiled)
            {
                _compiledClassInstance = null;
            }
            _scriptData.NamedItems.Clear();
            _scriptData.Expressions.Clear();
            _scriptData.ExternalReferences.Clear();
            _scriptData.GlobalCode = null;
            _scriptData.ThisObject = null;
            _isCompiled = false;
            _compiledClassInstance = null;
        }
        #endregion

        #region private implementation
        #region script cache
        /// <summary>
        /// Shared by every DDScripting in the process. It maps a compare string to an index in
        /// __scriptCache. No member here removes entries.
        /// </summary>
        private static readonly IDictionary<string, int> __scriptCacheHashtable = new Dictionary<string, int>();
        /// <summary>
        /// Grows by one entry on each full compile. Earlier entries stay even when their key is
        /// later pointed at a newer index.
        /// </summary>
        private static readonly IList<ScriptCacheItem> __scriptCache = new List<ScriptCacheItem>();

        /// <summary>
        /// Two-step lookup. The compare string, which holds only the global code's length, finds a
        /// candidate. ScriptCacheItem.Equals then compares the full global code, report type and
        /// expressions. For example, two global codes of equal length share a key, but Equals
        /// rejects the wrong one.
        /// </summary>
        private static ScriptCacheItem SearchScriptCache(ScriptData data)
        {
            if (__scriptCache == null)
                return null;
            int index;
            lock (__scriptCacheHashtable)
            {
                if (!__scriptCacheHashtable.TryGetValue(data.GetCompareString(), out index))
                    return null;
            }
            lock (__scriptCache)
            {
                // The script data is converted to a ScriptCacheItem through the explicit operator
                // so that both sides compare the same fields.
                if (!__scriptCache[index].Equals((ScriptCacheItem)data))
                    return null;
                return __scriptCache[index];
            }
        }

        #endregion

        /// <summary>
        /// On a cache hit, reuses the cached assembly, creates a new instance and copies named-item
        /// values into it. It returns false when no instance can be created or when a field's type
        /// differs from the item's type, which sends Compile to a full compile. Items with no
        /// matching field are skipped.
        /// </summary>
        internal bool CheckCachedData()
        {
            //attempt to find code in cache
            ScriptCacheItem cachedItem = SearchScriptCache(_scriptData);
            if (cachedItem != null)
            {
                _scriptData.CompiledAssembly = cachedItem.Assembly;

                // A fresh instance on each call, so the field values set below belong to this
                // object only, even when the assembly is shared.
                _compiledClassInstance = _scriptData.CompiledAssembly?.CreateInstance(ScriptNamespace + "." + ScriptClass);
                if (_compiledClassInstance == null)
                    return false;

                foreach (var item in _scriptData.NamedItems)
                {
                    FieldInfo fi = _compiledClassInstance.GetType().GetField(item.Name);
                    if (fi != null)
                    {
                        // Needed because the cache key holds named-item names but not their types.
                        if (fi.FieldType != item.SysType)
                            return false;
                        fi.SetValue(_compiledClassInstance, item.Value);
                    }
                }

                return true;
            }
            return false;
        }

        internal void Compile()
        {
            // split the compilation process into
            //	   - a precheck whether the source has already been compiled (code + references then need to match exactly)
            //	   - the generation of the final source code by 
            //		  a) copying code from native members and
            //		  b) parsing the global code
            _isCompiled = CheckCachedData();
            if (_isCompiled)
                return;

            // The line-number properties are filled only by ToString, so they must be read after
            // it, as done here.
            ClassBuilder cb = new ClassBuilder(_scriptData, Language);
            string source = cb.ToString();
            int? globalcodeline = cb.GlobalCodeLine;
            int? namedItemLine = cb.NamedItemStartLine;
            IList<int> expressionLineList = cb.MethodLineList;

            // generate the final code
            // Get installed assemblies

            HashSet<string> assemblies = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            //global assemblies
            if (_scriptData.ExternalReferences != null)
                assemblies.UnionWith(_scriptData.ExternalReferences);

            // bin path assemblies
            string binPath = ((SectionReport)_scriptData.ThisObject).BinPath;
            // If BinPath names an existing folder, every .dll file in it is referenced instead of
            // the report's own assembly, its references and the core report assemblies.
            if (!string.IsNullOrEmpty(binPath) && System.IO.Directory.Exists(binPath))
            {
                foreach (var file in System.IO.Directory.GetFiles(binPath))
                {
                    string ext = System.IO.Path.GetExtension(file);
                    // The extension check ignores case, so "Foo.DLL" is included and "Foo.exe" is
                    // not.
                    if (ext != null && ext.ToLowerInvariant() == ".dll")
                        assemblies.Add(file);
                }
            }
            else
            {
                // Report assemblies that reference assemblies which cannot be loaded still work:
                // GetReferenceAssemblies drops those names.
                var thisAssembly = _scriptData.ThisObject.GetType().Assembly;

                // link to Report's assembly
                assemblies.Add(thisAssembly.Location);

                assemblies.UnionWith(GetReferenceAssemblies(thisAssembly));
                assemblies.UnionWith(GetMainArAssemblies());
            }

            // link to assemblies of the named items as well
            var namedItemsAssemblies = _scriptData.NamedItems.Select(item => item.SysType.Assembly.Location);
            // The types of the named items are referenced so the generated field declarations
            // compile.
            assemblies.UnionWith(namedItemsAssemblies);

            // finally link any external assemblies that have been loaded when the report was being executed
            var externalAssemblies = ((SectionReport)_scriptData.ThisObject).ExternalAssemblyList.Select(asm => asm.Location);
            // Any assembly the report listed in ExternalAssemblyList during execution is also
            // referenced.
            assemblies.UnionWith(externalAssemblies);

            // Each required framework file name is added only if no collected path contains it,
            // ignoring case. For example, "C:\lib\System.dll" already covers "system.dll".
            var basic = GetExtraAssemblies(assemblies);
            assemblies.UnionWith(basic);

            Assembly compiledAssembly;
            IEnumerable<CompilationResult> results;
            // The compiler's result is held back until errors are checked, the cache is updated
            // and the fields are set.
            var isCompiled = _compiler.TryCompile(Language, source, assemblies.ToArray(), out compiledAssembly, out results, _enabledebug);

            // Throws a ReportScriptException when the results contain errors and the global-code
            // marker line was found, which stops every step below.
            CheckErrors(source, results, globalcodeline, namedItemLine, expressionLineList);
            _scriptData.CompiledAssembly = compiledAssembly;

            // If there is no assembly, the instance stays null, and the code below tolerates that.
            _compiledClassInstance = _scriptData.CompiledAssembly
                ?.CreateInstance(ScriptNamespace + "." + ScriptClass);

            #region add item in compile cache after compile
            // The cache list and the key map are locked in this order. SearchScriptCache takes
            // them one at a time, never nested. The key is pointed at the newest index, replacing
            // any older index for the same key.
            lock (__scriptCache)
            {
                ScriptCacheItem cci = (ScriptCacheItem)_scriptData;
                cci.Assembly = compiledAssembly;
                int newIndex = __scriptCache.Count;
                __scriptCache.Add(cci);
                lock (__scriptCacheHashtable)
                {
                    string sc_mir = _scriptData.GetCompareString();
                    __scriptCacheHashtable[sc_mir] = newIndex;
                }
            }
            #endregion

            // set item value after generate compiled class instance
            foreach (var item in _scriptData.NamedItems)
            {
                // The null-conditional covers a failed compile with no instance.
                FieldInfo fi = _compiledClassInstance?.GetType().GetField(item.Name);
                if (fi != null)
                {
                    fi.SetValue(_compiledClassInstance, item.Value);
                }
            }

            // Execute calls return null while this is false.
            _isCompiled = isCompiled;
        }

        /// <summary>
        /// Returns the required framework file names that are not already contained in any
        /// collected path. The match is a case-insensitive substring match.
        /// </summary>
        private static IEnumerable<string> GetExtraAssemblies(HashSet<string> assemblies)
        {
            var required = new[] { "mscorlib.dll", "system.dll", "system.core.dll", "system.drawing.dll", "system.xml.dll", "system.data.dll" };
            return required.Where(r => !assemblies.Any(e => e.IndexOf(r, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        /// <summary>
        /// Paths of the assemblies defining SectionDocument and SectionReport, plus those
        /// referenced by SectionReport's assembly. Union drops duplicate paths.
        /// </summary>
        internal static IEnumerable<string> GetMainArAssemblies()
        {
            // link to assemblies of the other QuaveRen
            IEnumerable<string> arAssemblies = new[] { typeof(SectionDocument), typeof(SectionReport) }.Select(t => t.Assembly.Location);
            var referenceAssemblies = GetReferenceAssemblies(typeof(SectionReport).Assembly);

            return arAssemblies.Union(referenceAssemblies);
        }

        /// <summary>
        /// Loads each referenced assembly name into the current AppDomain and takes its Location.
        /// Loading happens lazily, when the caller enumerates the result. Names that fail to load
        /// and assemblies with an empty Location are filtered out.
        /// </summary>
        private static IEnumerable<string> GetReferenceAssemblies(Assembly assembly)
        {
            return assembly.GetReferencedAssemblies().Select(
                asmName =>
                {
                    try
                    {
                        return AppDomain.CurrentDomain.Load(asmName).Location;
                    }
                    catch
                    {
                        // 57068, ignore Moq's assemblies
                        if (asmName.Name == "Moq" || asmName.Name == "Rhino.Mocks" || asmName.Name == "nunit.framework")
                            return null;

                        // 69273, ignore XmlDiffPatch's assemblies
                        if (asmName.Name == "XmlDiffPatch")
                            return null;

                        // 69273, ignore itextsharp's assemblies
                        if (asmName.Name.Contains("itextsharp"))
                            return null;

                        // Every failed load ends here with null, whichever name it had.
                        return null;
                    }
                }
                ).Where(location => !String.IsNullOrEmpty(location));
        }

        /// <summary>
        /// Check error after script compiled
        /// </summary>
        /// <param name="source">script text</param>
        /// <param name="results">script compile error</param>
        /// <param name="globalcodeline">start line for GlobalCode</param>
        /// <param name="namedItemLine">start line for Named Item</param>
        /// <param name="expressionLineList">line number collection for each expression</param>
        private void CheckErrors(string source,
                                 IEnumerable<CompilationResult> results, int? globalcodeline, int? namedItemLine,
                                 IList<int> expressionLineList)
        {
            // Collects results at Error severity or above. It returns without throwing when there
            // are none or when the global-code marker line is unknown. Results with a null message
            // add no text, but they still lead to the exception below.
            var errors = results?.Where(r => r.Severity >= Severity.Error).ToArray();
            if (errors == null || errors.Length == 0 || globalcodeline == null)
                return;

            var buf = new StringBuilder();
            foreach (var result in errors)
            {
                if (result.Message == null)
                    continue;
                if (result.Severity == Severity.Error)
                {
                    // Errors before the global-code marker are attributed by position: at or after
                    // the named-item marker they map to a named item; otherwise the whole
                    // generated source is reported along with the line.
                    if (result.LineNumber < globalcodeline)
                    {
                        if (namedItemLine != null && result.LineNumber >= namedItemLine)
                        {
                            var index = (result.LineNumber - namedItemLine) / 2;
                            if (index < _scriptData.NamedItems.Count)
                            {
                                var namedItem = _scriptData.NamedItems[(int)index];
                                buf.AppendFormat(Resources.ScriptCompileErrorInAddedItemFormat, namedItem.Name, namedItem.Value,
                                    Environment.NewLine);
                            }
                            buf.AppendFormat("\t {0}{1}{1}", result.Message, Environment.NewLine);
                        }
                        else
                            buf.AppendFormat(Resources.ReportScriptCompileErrorDetailedFormat,
                                             result.LineNumber, result.Message, source, Environment.NewLine);
                    }
                    else
                    {
                        if (expressionLineList != null && expressionLineList.Count != 0 &&
                            result.LineNumber >= expressionLineList[0])
                        {
                            var lastIndex = expressionLineList.Count - 1;
                            // Past the last marker, the last expression is named. Otherwise the
                            // loop finds i where marker[i] ≤ line < marker[i+1].
                            if (result.LineNumber > expressionLineList[lastIndex])
                            {
                                buf.AppendFormat(Resources.ScriptCompileErrorInControlExpressionFormat, _scriptData.Expressions[lastIndex].Name,
                                                 _scriptData.Expressions[lastIndex].Value, Environment.NewLine);
                            }
                            else
                            {
                                for (var i = 0; i < expressionLineList.Count - 1; i++)
                                {
                                    if (
                                        result.LineNumber >= expressionLineList[i] &&
                                        result.LineNumber < expressionLineList[i + 1]
                                        )
                                    {
                                        buf.AppendFormat(Resources.ScriptCompileErrorInControlExpressionFormat,
                                                         _scriptData.Expressions[i].Name,
                                                         _scriptData.Expressions[i].Value,
                                                         Environment.NewLine);
                                        break;
                                    }
                                }
                            }
                            buf.AppendFormat("\t {0}{1}", result.Message, Environment.NewLine);
                        }
                        else
                            buf.AppendFormat(Resources.ReportScriptCompileErrorFormat,
                                             result.LineNumber - (int)globalcodeline, result.Message,
                                             Environment.NewLine);
                    }
                }
            }

            // ErrorData takes messages from every result, warnings included, because it reads
            // results rather than errors.
            throw new ReportScriptException(buf.ToString())
            {
                ErrorCode = ReportProcessingError.ScriptCompilationFailed,
                ErrorData = results.Select(e => e.Message).ToArray()
            };
        }

        /// <summary>
        /// Exposes the live ScriptData, not a copy, so changes made through it affect the next
        /// compile.
        /// </summary>
        internal ScriptData Data => _scriptData;
        #endregion

        #region helper types

        #region script cache items

        /// <summary>
        /// Cache entry: the compiled assembly plus the inputs that Equals compares. Equality covers
        /// global code, report type and expressions in order, never the assembly.
        /// </summary>
        internal sealed class ScriptCacheItem
        {
            private readonly string _code;
            private readonly string _type;
            private Assembly _assembly;
            private readonly IList<Expression> _expressions;

            public ScriptCacheItem(string code, string type)
            {
                _code = code; _type = type; _assembly = Assembly; _expressions = null;
            }

            public ScriptCacheItem(string code, string type, IEnumerable<Expression> e)
            {
                _code = code; _type = type; _assembly = Assembly; _expressions = new List<Expression>(e);
            }

            public Assembly Assembly { get => _assembly; set => _assembly = value; }

            public IList<Expression> Expressions => _expressions;

            public string GlobalCode => _code;

            public string ReportType => _type;

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                ScriptCacheItem sci = obj as ScriptCacheItem;
                if (sci == null)
                    return false;

                if (sci._code != _code)
                    return false;

                if (sci._type != _type)
                    return false;

                if (sci._expressions != null && _expressions == null)
                    return false;
                if (sci._expressions == null && _expressions != null)
                    return false;

                if (sci._expressions != null && _expressions != null)
                {
                    if (sci._expressions.Count != _expressions.Count)
                        return false;
                    for (int i = 0; i < _expressions.Count; i++)
                        if (!sci._expressions[i].Equals(_expressions[i]))
                            return false;
                }

                return true;
            }

            /// <summary>
            /// Copies the expressions into a new list, so expressions added later do not change the
            /// cached entry. A null ScriptData yields null.
            /// </summary>
            public static explicit operator ScriptCacheItem(ScriptData data)
            {
                if (data == null)
                    return null;
                return new ScriptCacheItem(data.GlobalCode, data.ReportType, data.Expressions);
            }
        }
        #endregion

        /// <summary>
        /// Immutable name, type and value triple. It becomes one public field of the generated
        /// ReportItems class.
        /// </summary>
        internal sealed class NamedItem
        {
            private readonly string _name;
            private readonly Type _type;
            private readonly object _value;

            public NamedItem(string name, Type type, object value)
            {
                _name = name; _type = type; _value = value;
            }

            public string Name => _name;

            public Type SysType => _type;

            public object Value => _value;
        }

        /// <summary>
        /// Mutable inputs for one script, plus the assembly last compiled or taken from the cache.
        /// </summary>
        internal sealed class ScriptData
        {
            private string _globalCode;
            private readonly IList<Expression> _expressions;
            private readonly IList<NamedItem> _namedItems = new List<NamedItem>();
            private object _thisObject;
            private readonly IList<string> _externalReferences;
            private Assembly _compiledAssembly;
            private Language _language;

            public ScriptData()
            {
                _expressions = new List<Expression>();
                _globalCode = null;
                _externalReferences = new List<string>();
                // New script data defaults to C#.
                _language = Language.CS;
                _namedItems = new List<NamedItem>();
            }

            public Assembly CompiledAssembly
            {
                get => _compiledAssembly;
                set => _compiledAssembly = value;
            }

            public IList<Expression> Expressions => _expressions;

            public IList<string> ExternalReferences => _externalReferences;

            public string GlobalCode
            {
                get => _globalCode;
                set => _globalCode = value;
            }

            public Language Language
            {
                get => _language;
                set => _language = value;
            }

            public IList<NamedItem> NamedItems => _namedItems;

            public object ThisObject
            {
                get => _thisObject;
                set => _thisObject = value;
            }

            /// <summary>
            /// Full type name of the root object, or null when none is set. It is part of both the
            /// cache key and ScriptCacheItem equality.
            /// </summary>
            public string ReportType => ThisObject != null ? ThisObject.GetType().ToString() : null;

            /// <summary>
            /// Builds the cache key from the global code's length, every expression value, every
            /// named-item name, the reference count when nonzero, and the report type, with no
            /// separators. For example, 120 chars of code, expressions "1+1" and "x", items "a" and
            /// "b", two references and type "R" give "1201+1xab2R". Reference paths themselves
            /// appear in neither this key nor Equals.
            /// </summary>
            public string GetCompareString()
            {
                var sb = new StringBuilder();
                if (_globalCode != null)
                    sb.Append(_globalCode.Length);
                foreach (var expr in _expressions)
                    sb.Append(expr.Value);
                foreach (var item in _namedItems)
                    sb.Append(item.Name);

                if (_externalReferences.Count > 0)
                    sb.Append(_externalReferences.Count);
                sb.Append(ReportType);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Value object for one expression. Equality compares name and value by ordinal string
        /// comparison; AddExpression's IndexOf and the cache check rely on it.
        /// </summary>
        internal sealed class Expression
        {
            private readonly string _name;
            private readonly string _value;

            public Expression(string name, string value)
            {
                _name = name; _value = value;
            }

            public string Name => _name;

            public string Value => _value;

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                Expression other = obj as Expression;
                if (other == null) return false;

                if (other.Name != Name) return false;
                if (other.Value != Value) return false;

                return true;
            }
        }

        /// <summary>
        /// Produces the script source from a ScriptData and records where its parts start. ToString
        /// must run before the line properties are read.
        /// </summary>
        internal sealed class ClassBuilder
        {
            internal ClassBuilder(ScriptData scriptData, Language language)
            {
                if (scriptData == null)
                    throw new ArgumentNullException(nameof(scriptData));
                _scriptData = scriptData;

                // Any language other than CS gets the Visual Basic provider.
                _provider = language == Language.CS
                    ? (CodeDomProvider)new Microsoft.CSharp.CSharpCodeProvider()
                    : new Microsoft.VisualBasic.VBCodeProvider();

                SectionReport report = _scriptData.ThisObject as SectionReport;
                if (report == null)
                    throw new InvalidCastException("_scriptData.ThisObject should be SectionReport type");

                // Supplies the default and custom namespaces and parses the global code.
                _refs = report.ScriptReferences;
            }

            internal int? GlobalCodeLine => _globalCodeStartLine;

            internal int? NamedItemStartLine => _namedItemStartLine;

            internal IList<int> MethodLineList => _expressionLineList;

            /// <summary>
            /// One public field per non-null item. Only the first field carries the marker comment,
            /// so its line marks where the fields start. Null items are skipped without advancing
            /// the count.
            /// </summary>
            internal static CodeTypeMember[] GenerateNamedItems(IList<NamedItem> items, string namedItemStartMarker)
            {
                if (items == null)
                    throw new ArgumentNullException(nameof(items));
                List<CodeTypeMember> members = new List<CodeTypeMember>();
                int count = 0;
                foreach (NamedItem item in items)
                {
                    if (item == null)
                        continue;
                    CodeMemberField field = new CodeMemberField(item.SysType, item.Name);
                    if (count == 0 && !string.IsNullOrEmpty(namedItemStartMarker))
                    {
                        field.Comments.Add(new CodeCommentStatement(namedItemStartMarker));
                    }
                    field.Attributes = MemberAttributes.Public;
                    members.Add(field);
                    count++;
                }

                return members.ToArray();
            }

            /// <summary>
            /// Each expression becomes a public method that returns object, with the body "return
            /// &lt;value&gt;;" taken verbatim as a snippet. Every method gets the marker comment,
            /// so each method's start line is recorded.
            /// </summary>
            internal static CodeTypeMember[] GenerateExpressions(IList<Expression> expressions,
                                                                 string methodStartMarker)
            {
                if (expressions == null)
                    throw new ArgumentNullException(nameof(expressions));
                var members = new List<CodeTypeMember>();
                foreach (var item in expressions)
                {
                    if (item == null)
                        continue;
                    var method = new CodeMemberMethod();
                    if (!string.IsNullOrEmpty(methodStartMarker))
                    {

                        method.Comments.Add(new CodeCommentStatement(methodStartMarker));
                    }

                    method.Attributes = MemberAttributes.Final | MemberAttributes.Public;
                    method.Name = item.Name;
                    method.ReturnType = new CodeTypeReference(typeof(object));
                    CodeMethodReturnStatement statement = new CodeMethodReturnStatement(
                        new CodeSnippetExpression(item.Value));
                    method.Statements.Add(statement);
                    members.Add(method);
                }

                return members.ToArray();
            }

            /// <summary>
            /// Imports the default namespaces first, then the custom ones, with no deduplication.
            /// </summary>
            internal static CodeNamespaceImport[] GenerateNamespaces(ScriptReferences references)
            {
                if (references == null)
                    throw new ArgumentNullException(nameof(references));

                var defaultNamespaces = references.DefaultNamespaces;
                var customNamespaces = references.CustomNamespaces;
                var namespaceStatements = new List<CodeNamespaceImport>();
                foreach (string ns in defaultNamespaces)
                    namespaceStatements.Add(new CodeNamespaceImport(ns));

                foreach (string ns in customNamespaces)
                    namespaceStatements.Add(new CodeNamespaceImport(ns));
                return namespaceStatements.ToArray();
            }

            /// <summary>
            /// Parse returns the code text and, through the out collection, the namespaces to
            /// import. The text is inserted verbatim as a member of the script class.
            /// </summary>
            internal static CodeTypeMember GenerateGlobalCode(ScriptReferences refs, string code,
                                                              out CodeNamespaceImport[] namespaces)
            {
                if (refs == null)
                    throw new ArgumentNullException(nameof(refs));

                StringCollection namespaceColl;
                var codeText = refs.Parse(code, out namespaceColl);
                List<CodeNamespaceImport> nsList = new List<CodeNamespaceImport>();
                foreach (string ns in namespaceColl)
                {
                    nsList.Add(new CodeNamespaceImport(ns));
                }
                namespaces = nsList.ToArray();
                return new CodeSnippetTypeMember(codeText);
            }

            public override string ToString()
            {

                // Fresh GUIDs on each call act as marker lines unlikely to occur in user code.
                // They are found by exact trimmed-line match and then removed from the source.
                var scriptNamedItemsStartMarker = Guid.NewGuid().ToString();
                var scriptGlobalCodeStartMarker = Guid.NewGuid().ToString();
                var scriptExpressionsStartMarker = Guid.NewGuid().ToString();

                var result = new StringBuilder();

                using (var output = new StringWriter(result))
                {
                    using (var writer = new System.CodeDom.Compiler.IndentedTextWriter(output))
                    {
                        var options = new CodeGeneratorOptions();

                        // Layout: namespace Script holding the fixed imports, a ReportItems class
                        // with the named-item fields, and a ReportScript class deriving from it.
                        var codeNamespace = new CodeNamespace(ScriptNamespace);
                        codeNamespace.Imports.Add(new CodeNamespaceImport(ActiveReportNamespace));
                        codeNamespace.Imports.Add(new CodeNamespaceImport(ControlsNamespace));
                        codeNamespace.Imports.Add(new CodeNamespaceImport(DataSourcesNamespace));
                        codeNamespace.Imports.Add(new CodeNamespaceImport(DocumentNamespace));
                        codeNamespace.Imports.Add(new CodeNamespaceImport(typeof(VerticalTextAlignment).Namespace));

                        // --- create the class declaration
                        CodeTypeDeclaration itemContainerType = new CodeTypeDeclaration(ItemsContainerClassName)
                        {
                            Attributes = MemberAttributes.Public,
                            IsClass = true,
                            TypeAttributes = TypeAttributes.Public
                        };
                        // add the fields
                        itemContainerType.Members.AddRange(GenerateNamedItems(_scriptData.NamedItems, scriptNamedItemsStartMarker));

                        codeNamespace.Types.Add(itemContainerType);

                        // --- create the post processor class declaration
                        CodeTypeDeclaration scriptClassType = new CodeTypeDeclaration(ScriptClass);
                        scriptClassType.BaseTypes.Add(ItemsContainerClassName);
                        scriptClassType.IsClass = true;
                        scriptClassType.TypeAttributes = TypeAttributes.Public;

                        // add the expressions
                        scriptClassType.Members.AddRange(GenerateExpressions(_scriptData.Expressions, scriptExpressionsStartMarker));

                        // add the methods containing the global code
                        // collect all statements whose text includes method bodies from the user's global code 
                        scriptClassType.Members.Add(new CodeSnippetTypeMember(scriptGlobalCodeStartMarker));
                        // The global-code marker was added above as a raw snippet member, so it is
                        // emitted bare on its own line with no comment prefix and is matched as
                        // is.
                        CodeNamespaceImport[] userNs;
                        scriptClassType.Members.Add(
                            GenerateGlobalCode(_refs, _scriptData.GlobalCode, out userNs));
                        // Namespaces taken from the global code are imported ahead of the
                        // reference defaults.
                        codeNamespace.Imports.AddRange(userNs);
                        codeNamespace.Imports.AddRange(GenerateNamespaces(_refs));
                        codeNamespace.Types.Add(scriptClassType);
                        _provider.GenerateCodeFromNamespace(codeNamespace, writer, options);
                        // The named-item and expression markers were emitted as comments, so the
                        // matching comment prefix is prepended. For example, C# writes "//
                        // <guid>", and Trim strips only the indentation.
                        if (_provider.GetType().Name == "CSharpCodeProvider")
                        {
                            scriptNamedItemsStartMarker = "// " + scriptNamedItemsStartMarker;
                            scriptExpressionsStartMarker = "// " + scriptExpressionsStartMarker;
                        }
                        else
                        {
                            scriptNamedItemsStartMarker = "'" + scriptNamedItemsStartMarker;
                            scriptExpressionsStartMarker = "'" + scriptExpressionsStartMarker;
                        }
                    }
                }

                string generatedCode = result.ToString();
                // Line numbers are 1-based and taken before the markers are removed. Replace
                // removes only the marker text and keeps its line, so the numbers still match the
                // returned source.
                _namedItemStartLine = GetSpecificLineNumber(generatedCode, scriptNamedItemsStartMarker);
                _globalCodeStartLine = GetSpecificLineNumber(generatedCode, scriptGlobalCodeStartMarker);

                // With no expressions, the expression line list stays null; CheckErrors accepts
                // null.
                if (_scriptData.Expressions.Count > 0)
                {
                    _expressionLineList = GetExpressionLineList(generatedCode, scriptExpressionsStartMarker);
                    _expressionLineList.Sort();
                    return generatedCode.Replace(scriptNamedItemsStartMarker, "")
                                        .Replace(scriptGlobalCodeStartMarker, "")
                                        .Replace(scriptExpressionsStartMarker, "");
                }

                return generatedCode.Replace(scriptNamedItemsStartMarker, "").Replace(scriptGlobalCodeStartMarker, "");

            }

            /// <summary>
            /// Returns the 1-based number of the first line whose trimmed text equals the marker,
            /// or null if there is none.
            /// </summary>
            internal static int? GetSpecificLineNumber(string text, string specificLine)
            {
                if (text == null)
                    throw new ArgumentNullException("text");
                using (var tr = new StringReader(text))
                {
                    int i = 1;
                    string m_line;
                    while ((m_line = tr.ReadLine()) != null)
                    {
                        if (m_line.Trim() == specificLine)
                        {
                            return i;
                        }

                        ++i;
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the 1-based numbers of all lines whose trimmed text equals the marker, in
            /// text order; an empty list if none match.
            /// </summary>
            internal static List<int> GetExpressionLineList(string text, string expressionStartMarker)
            {
                List<int> expressionLines = new List<int>();

                if (text == null)
                    throw new ArgumentNullException("text");
                using (var reader = new StringReader(text))
                {
                    int i = 1;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim() == expressionStartMarker)
                        {
                            expressionLines.Add(i);
                        }

                        ++i;
                    }
                }

                return expressionLines;
            }

            private readonly ScriptData _scriptData;
            private readonly CodeDomProvider _provider;
            private readonly ScriptReferences _refs;
            private readonly string _namespaces;

            /// <summary>
            /// Set by ToString; null when the marker is not found.
            /// </summary>
            private int? _globalCodeStartLine;
            private int? _namedItemStartLine;
            private List<int> _expressionLineList;
        }
        #endregion
    }
}
