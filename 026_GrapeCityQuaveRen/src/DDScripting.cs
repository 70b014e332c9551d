/*
 * Compiles report script code into a generated class and runs its members by reflection. Callers
 * fill a ScriptData with global code, named items that become public fields, expressions that
 * become parameterless methods, and external references. The first execute call runs Compile.
 * Compile first looks in a static cache shared by all instances, keyed by
 * ScriptData.GetCompareString. On a miss it has ClassBuilder generate source through CodeDom,
 * gathers assembly references, compiles, and appends the assembly to the cache. ClassBuilder
 * records marker line numbers so CheckErrors can map compiler error lines back to the named item,
 * expression or global code that caused them. On a hit or after compiling, named item values are
 * copied into the fields of a new instance of the generated class.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GrapeCity.QuaveRen.Compiler;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// This class should contain all script service implementation.  
	/// </summary>
	internal sealed class DDScripting:IDisposable
	{
		#region Fields
		#region Constants
		/// <summary>
		/// The generated ReportItems class holds one public field per named item, and the generated
		/// ReportScript class derives from it.
		/// </summary>
		private const string ItemsContainerClassName = "ReportItems";
		private const string ScriptNamespace = "Script";
		private const string ControlsNamespace = "GrapeCity.QuaveRen.SectionReportModel";
		private const string DocumentNamespace = "GrapeCity.QuaveRen.Document.Section";
		private const string DataSourcesNamespace = "GrapeCity.QuaveRen.Data";
		private const string ActiveReportNamespace = "GrapeCity.QuaveRen";
		/// <summary>
		/// CheckCachedData creates the instance with the literal "Script.ReportScript", so that
		/// literal must match ScriptNamespace and ScriptClass.
		/// </summary>
		private const string ScriptClass = "ReportScript";
		#endregion

		/// <summary>
		/// Per-instance input to code generation and compilation; Dispose sets it to null.
		/// </summary>
		private ScriptData _scriptData;
		/// <summary>
		/// False until Compile succeeds through the cache or the compiler. Only a Language change
		/// or Clear resets it, so items added after compiling are not compiled in until one of
		/// those happens.
		/// </summary>
		private bool _isCompiled;
		private object _compiledClassInstance;
		private bool _disposed;
		/// <summary>
		/// Maps a compare string to an index in __scriptCache. Both collections are static, so they
		/// are shared by every instance. Each is locked on itself when used, and entries are only
		/// ever appended or overwritten.
		/// </summary>
		private static readonly IDictionary<string, int> __scriptCacheHashtable;
		private static readonly IList<ScriptCacheItem> __scriptCache;
		private bool _enabledebug;
		#endregion

		#region Constructors
		static DDScripting()
		{
			__scriptCacheHashtable = new Dictionary<string, int>();
			__scriptCache = new List<ScriptCacheItem>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DDScripting"/> class.
		/// </summary>
		public DDScripting()
		{
			_isCompiled = false;
			_scriptData = new ScriptData();
		}
		/// <summary>
		/// Releases all unmanaged and managed resources used by this
		/// <see cref="DDScripting"/>.
		/// </summary>
		public void Dispose()
		{
			if (!_disposed)
			{
				_scriptData = null;
			}
			_disposed = true;
			// Since we've done the clean up ourselves, there is no need for the Garbage Collector 
			// to call destructor.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Add reference assemblies.
		/// </summary>
		/// <param name="references">External reference assemblies</param>
		public void AddReferences(IList<string> references)
		{
			// A null list is ignored. Duplicates are kept here but merge in the case-insensitive
			// reference set built by Compile. The count of entries is part of the cache compare
			// string.
			if (references == null) return;
			for (int i = 0; i < references.Count; i++)
			{
				_scriptData.ExternalReferences.Add(references[i]);
			}
		}

		/// <summary>
		/// Add a field with targeted value to compiled report script class.
		/// </summary>
		/// <param name="name">Field name</param>
		/// <param name="type">Field type</param>
		/// <param name="value">field value</param>
		public void AddNamedItem(string name, Type type, object value)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			// The name becomes a public field of the given type on the generated base class; the
			// value is assigned after compiling. Duplicate names are not checked here.
			_scriptData.NamedItems.Add(new NamedItem(name, type, value));
		}

		/// <summary>
		/// Add script code
		/// </summary>
		/// <param name="code">Script code</param>
		public void AddModule(string code)
		{
			// Later modules are appended after a "\n\r" separator; for example, AddModule("a")
			// followed by AddModule("b") gives "a\n\rb".
			if (_scriptData.GlobalCode == null)
			{
				_scriptData.GlobalCode = code;
			}
			else
				_scriptData.GlobalCode += "\n\r" + code;
		}

		/// <summary>
		/// Scripting language
		/// </summary>
		public Language Language
		{
			get => _scriptData.Language;
			set
			{
				// Only an actual change discards the compiled state, so setting the same language
				// keeps the current instance.
				if (_scriptData.Language != value)
				{
					_isCompiled = false;
					_scriptData.Language = value;
				}
			}
		}

		/// <summary>
		/// Specifies root object of report definition
		/// </summary>
		/// <param name="obj">Report object</param>
		public void SetRootComponent(object obj)
		{
			// Compile and ClassBuilder cast this object to SectionReport, and its runtime type
			// name is part of the cache key.
			_scriptData.ThisObject = obj;
		}

		/// <summary>
		/// Sets the compiler ouput options to produce debug information
		/// </summary>
		/// <param name="enable"></param>
		public void SetEnableDebug(bool enable)
		{
			_enabledebug = enable;
		}

		/// <summary>
		/// Adds a method to report script class.
		/// </summary>
		/// <param name="name">method name</param>
		/// <param name="expression">method return expression</param>
		/// <returns>The method serial number added refreshes report script class.</returns>
		public int AddExpression(string name, string expression)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (expression == null)
			{
				throw new ArgumentNullException("expression");
			}
			var item = new Expression(name, expression);
			// Expression overrides Equals, so an item with the same name and value as an earlier
			// one is not added again and returns the earlier index.
			var existingIndex = _scriptData.Expressions.IndexOf(item);
			if (existingIndex >= 0) return existingIndex;
			_scriptData.Expressions.Add(item);
			// No earlier equal item exists at this point, so IndexOf finds the item just appended
			// at Count - 1; with three existing expressions, a new distinct one returns 3.
			return _scriptData.Expressions.IndexOf(item);
		}

		/// <summary>
		/// Executes a method of report script class.
		/// </summary>
		/// <param name="index">method serial number</param>
		/// <returns>return value of executing method</returns>
		public object ExecuteExpression(int index)
		{
			// The index is a list position returned by AddExpression. The method is then found on
			// the generated class by the expression's name. Exceptions thrown inside the script
			// arrive wrapped by reflection's Invoke.
			if (!_isCompiled) Compile();
			string name = _scriptData.Expressions[index].Name;
			return _compiledClassInstance.GetType().GetMethod(name).Invoke(_compiledClassInstance, null);
		}

		/// <summary>
		/// Execute specific method.
		/// </summary>
		/// <param name="methodName">Method name</param>
		public object ExecuteMethod(string methodName)
		{
			return ExecuteMethod(methodName, null);
		}

		/// <summary>
		/// Execute specific method.
		/// </summary>
		/// <param name="methodName">Method name</param>
		/// <param name="parameters">Parameters of method</param>
		public object ExecuteMethod(string methodName, object[] parameters)
		{
			bool result;
			// The success flag is discarded by this overload.
			return ExecuteMethod(methodName, parameters, out result);
		}

		/// <summary>
		/// Execute specific method.
		/// </summary>
		/// <param name="methodName">Method name</param>
		/// <param name="parameters">Parameters of method</param>
		/// <param name="success">success or not</param>
		public object ExecuteMethod(string methodName, object[] parameters, out bool success)
		{
			// When no public method has this name, the call returns null with success false
			// instead of throwing. This lets callers tell a missing method apart from a method
			// that returns null.
			success = false;
			if (!_isCompiled) Compile();
			var methodInfo= _compiledClassInstance.GetType().GetMethod(methodName);
			if (methodInfo == null)
			{
				return null;
			}
			try
			{
				var result=methodInfo.Invoke(_compiledClassInstance, parameters);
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
		/// Clear All items
		/// </summary>
		public void Clear()
		{
			// GlobalCode, ExternalReferences and Language are kept, so a later Compile reuses them
			// with new items.
			if (_isCompiled)
			{
				_compiledClassInstance = null;
			}

			_scriptData.NamedItems.Clear();
			_scriptData.Expressions.Clear();
			_scriptData.ThisObject = null;

			_isCompiled = false;
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Looks up the compare string, then confirms the hit with ScriptCacheItem.Equals. The key
		/// includes only the global code length and the expression values, so two scripts whose
		/// global code has the same length but different text share a key, and the full comparison
		/// rejects the wrong entry. The two locks are taken one after the other and never held
		/// together here.
		/// </summary>
		private static ScriptCacheItem SearchScriptCache(ScriptData data)
		{
			if (__scriptCache == null)
				return null;

			int index;

			bool cacheContainsData;
			lock (__scriptCacheHashtable)
			{
				cacheContainsData = __scriptCacheHashtable.TryGetValue(data.GetCompareString(), out index);
			}
			if (!cacheContainsData) return null;
			lock (__scriptCache)
			{
				var item = __scriptCache[index];
				// Converts the current data into a snapshot with the same code, report type and
				// expression list, so that it can be compared.
				var dataItem = (ScriptCacheItem)data;
				if (!item.Equals(dataItem))
				{
					return null;
				}
				return item;
			}
		}
		/// <summary>
		/// On a cache hit, reuses the cached assembly, creates a fresh instance and assigns the
		/// named item values. It returns false when a field's type differs from the named item's
		/// type, because neither the key nor Equals covers item types, and Compile then recompiles.
		/// Named items with no matching field are skipped.
		/// </summary>
		internal bool CheckCachedData()
		{
			var item = SearchScriptCache(_scriptData);
			if (item != null)
			{
				_scriptData.CompiledAssembly = item.Assembly;
				_compiledClassInstance = _scriptData.CompiledAssembly.CreateInstance("Script.ReportScript");
				foreach (NamedItem namedItem in _scriptData.NamedItems)
				{
					var fi = _compiledClassInstance.GetType().GetField(namedItem.Name);
					if (fi != null)
					{
						if (fi.FieldType != namedItem.SysType) return false;
						fi.SetValue(_compiledClassInstance, namedItem.Value);
					}
				}
				return true;
			}
			return false;
		}
		internal void Compile()
		{
			// The cache is checked before any source generation, so identical scripts are compiled
			// only once per process.
			_isCompiled = CheckCachedData();

			if (_isCompiled)
				return;

			var classBuilder = new ClassBuilder(_scriptData, Language);
			var code = classBuilder.ToString();
			var globalcodeline = classBuilder.GlobalCodeLine;
			var namedItemLine = classBuilder.NamedItemStartLine; 
			var methodLineList = classBuilder.MethodLineList;
			// Case-insensitive, so paths that differ only in letter case count as one reference.
			var references = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			if (_scriptData.ExternalReferences != null)
			{
				references.UnionWith(_scriptData.ExternalReferences);
			}
			
			// When BinPath names an existing directory, every file in it with a .dll extension
			// (any letter case) is referenced. The report's own assembly and its references are
			// then not added.
			var binPath = ((SectionReport)_scriptData.ThisObject).BinPath;
				
			if (!string.IsNullOrEmpty(binPath) && Directory.Exists(binPath))
			{
				var files = Directory.GetFiles(binPath);
				foreach (var file in files)
				{
					var e = Path.GetExtension(file);
					if (e != null && e.ToLowerInvariant() == ".dll")
						references.Add(file);
				}
			}
			else
			{
				// Without a usable BinPath, the report's assembly, the assemblies it references,
				// and the core library assemblies are referenced instead.
				var assembly = _scriptData.ThisObject.GetType().Assembly;
				references.Add(assembly.Location);
				references.UnionWith(GetReferenceAssemblies(assembly));
				references.UnionWith(GetMainArAssemblies());
			}

			// The generated fields are typed by each named item's type, so each type's assembly
			// must be referenced.
			var required = _scriptData.NamedItems.Select(item => item.SysType.Assembly.Location);
			references.UnionWith(required);

			var requiredExternal = ((SectionReport)_scriptData.ThisObject)._externalAssemblyList.Select(asm => asm.Location); 
			references.UnionWith(requiredExternal);

			// Adds the standard framework library names that no reference path already contains.
			var extras = GetExtraAssemblies(references);
			references.UnionWith(extras);

			IEnumerable<CompilationResult> errors;
			GrapeCity.QuaveRen.Compiler.CodeCompiler.TryCompile(Language, code, references.ToArray(), out var result, out errors, _enabledebug);
			// Throws ReportScriptException on compile errors, so the code below runs only after a
			// compile with no reported errors.
			CheckErrors(code, errors, globalcodeline, namedItemLine, methodLineList);
			_scriptData.CompiledAssembly = result;
			_compiledClassInstance = _scriptData.CompiledAssembly.CreateInstance(ScriptNamespace + "." + ScriptClass);
			// The new entry's index is the list count before the add. The key is overwritten when
			// it already exists, so the latest compile wins the lookup while older entries stay in
			// the list. The list lock is held while the dictionary lock is taken;
			// SearchScriptCache never holds both.
			lock (__scriptCache)
			{
				var cacheItem = (ScriptCacheItem)_scriptData;
				cacheItem.Assembly = result;
				int newIndex = __scriptCache.Count;
				__scriptCache.Add(cacheItem);
				lock (__scriptCacheHashtable)
				{
					var key = _scriptData.GetCompareString();
					__scriptCacheHashtable[key] = newIndex;
				}
			}
			// GetField also finds the public fields inherited from ReportItems. Fields are matched
			// by name, and those not found are skipped.
			foreach (var item in _scriptData.NamedItems)
			{
				var fi = _compiledClassInstance.GetType().GetField(item.Name);
				if (fi != null)
				{
					fi.SetValue(_compiledClassInstance, item.Value);
				}
			}
			_isCompiled = true;
		}
		private static IEnumerable<string> GetExtraAssemblies(HashSet<string> assemblies)
		{
			// The match is a case-insensitive substring test on each path; for example, a path
			// ending in "System.Data.dll" contains "system.data.dll", so that name is not added.
			return new[] { "mscorlib.dll", "system.dll", "system.core.dll", "system.drawing.dll", "system.xml.dll", "system.data.dll" }
				.Where(r => !assemblies.Any(e => e.IndexOf(r, StringComparison.OrdinalIgnoreCase) >= 0));
		}
		internal static IEnumerable<string> GetMainArAssemblies()
		{
			// Locations of the assemblies that define SectionDocument and SectionReport. Union
			// drops duplicates among them and the referenced assemblies.
			var myCoreAssemblyList =
				new[] { typeof(SectionDocument), typeof(SectionReport) }
					.Select(t => t.Assembly.Location);
			var referenceAssemblies = GetReferenceAssemblies(typeof(SectionReport).Assembly);
			
			return myCoreAssemblyList.Union(referenceAssemblies);
		}
		static IEnumerable<string> GetReferenceAssemblies(Assembly assembly)
		{
			return assembly.GetReferencedAssemblies()
				.Select(asmName=>
									{
										try
										{
											// Each referenced name is loaded into the current
											// AppDomain only to learn its file path. Names that
											// fail to load give null and are dropped by the
											// filter, together with empty locations.
											return AppDomain.CurrentDomain.Load(asmName).Location;	
										}
										catch
										{
											return null;
										}
									})
				.Where(location=>
								 !string.IsNullOrEmpty(location)
								 );
		}

		private void CheckErrors(string source, IEnumerable<CompilationResult> results, int? globalcodeline,int? namedItemLine, IList<int> expressionLineList)
		{
			// Errors of higher severity also trigger the exception, but the loop below writes only
			// those equal to Error into the message. No exception is thrown when the global code
			// marker line was not found.
			CompilationResult[] errors = results?.Where(r => r.Severity >= Severity.Error).ToArray();
			if (errors != null && errors.Length > 0&&globalcodeline.HasValue)
			{
				var sb = new StringBuilder();
				foreach (var error in errors)
				{
					if (error != null && error.Severity == Severity.Error)
					{
						// The checks treat everything before the global code marker as the named
						// item fields or the generated header, and the expression methods as lying
						// after the global code.
						if (error.LineNumber < globalcodeline.Value)
						{
							if (namedItemLine.HasValue && error.LineNumber >= namedItemLine.Value)
							{
								var index= (error.LineNumber - namedItemLine.Value) / 2;
								if (index < _scriptData.NamedItems.Count)
								{
									var item = _scriptData.NamedItems[index];
									sb.AppendFormat(Resources.ScriptCompileErrorInAddedItemFormat, item.Name, item.Value, Environment.NewLine);
								}
								sb.AppendFormat("\t {0}{1}{1}", error.Message,Environment.NewLine);
							}
							else
							{
								// Errors before the named item fields are reported with the full
								// generated source appended.
								sb.AppendFormat(Resources.ReportScriptCompileErrorDetailedFormat, error.LineNumber, error.Message, source, Environment.NewLine);
							}
						}
						else
						{
							if (expressionLineList == null || expressionLineList.Count == 0 ||
							    error.LineNumber < expressionLineList[0])
							{
								sb.AppendFormat(Resources.ReportScriptCompileErrorFormat, error.LineNumber - globalcodeline.Value,
									error.Message, Environment.NewLine);
							}
							else
							{
								var index = expressionLineList.Count - 1;
								if (error.LineNumber > expressionLineList[index])
								{
									sb.AppendFormat(Resources.ScriptCompileErrorInControlExpressionFormat, _scriptData.Expressions[index].Name,
										_scriptData.Expressions[index].Value, Environment.NewLine); 
								}
								else
									for (int i = 0; i < expressionLineList.Count - 1; i++)
									{
										if (error.LineNumber >= expressionLineList[i] && error.LineNumber < expressionLineList[i + 1])
										{
											sb.AppendFormat(Resources.ScriptCompileErrorInControlExpressionFormat, _scriptData.Expressions[i].Name,
												_scriptData.Expressions[i].Value, Environment.NewLine);
											break;
										}
									}

								sb.AppendFormat("\t {0}{1}", error.Message,Environment.NewLine);
							}
						}
					}
				}
				// ErrorData holds the messages of all results, including those below Error
				// severity.
				throw new ReportScriptException(sb.ToString())
							{
								ErrorCode = ReportProcessingError.ScriptCompilationFailed,
								ErrorData = results.Select(e => e.Message).ToArray()
							};
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Exposes the accumulated script input to other classes in the assembly.
		/// </summary>
		internal ScriptData Data => _scriptData;
		#endregion

		#region Embedded Types

		/// <summary>
		/// An immutable name, type and value triple that becomes a public field of the generated
		/// class.
		/// </summary>
		internal sealed class NamedItem
		{
			private readonly string _name;
			private readonly Type _type;
			private readonly object _value;

			public NamedItem(string name, Type type, object value)
			{
				_name = name;
				_type = type;
				_value = value;
			}

			public string Name => _name;

			public Type SysType => _type;

			public object Value => _value;
		}

		/// <summary>
		/// Accumulates everything needed to generate, compile and cache a script, plus the compiled
		/// assembly.
		/// </summary>
		internal sealed class ScriptData
		{
			private string _globalCode;
			private readonly IList<NamedItem> _namedItems = new List<NamedItem>();
			private readonly IList<Expression> _expressions;
			private object _thisObject;
			private readonly IList<string> _externalReferences;
			private Assembly _compiledAssembly;
			private Language _language;

			public ScriptData()
			{
				_expressions = new List<Expression>();
				_globalCode = null;
				_externalReferences = new List<string>();
				// Scripts default to C#.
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
			/// The runtime type's full name, or null when no root object is set.
			/// </summary>
			public string ReportType => ThisObject?.GetType().ToString();

		  /// <summary>
		  /// Builds a loose cache key with no separators: the global code length, each expression
		  /// value, each named item name, the reference count if any, and the report type. For
		  /// example, global code "abc", expression "1+1", item "x" and type T give "31+1xT".
		  /// Different inputs can collide, which SearchScriptCache resolves with
		  /// ScriptCacheItem.Equals.
		  /// </summary>
		  public string GetCompareString()
			{
				var sb = new StringBuilder();
				if (_globalCode != null)
					sb.Append(_globalCode.Length.ToString());
				foreach (var expression in _expressions)
				{
					sb.Append(expression.Value);
				}
				foreach (var item in _namedItems)
				{
					sb.Append(item.Name);
				}
				if (_externalReferences.Count > 0)
					sb.Append(_externalReferences.Count);
				sb.Append(ReportType);
				return sb.ToString();
			}
		}

		/// <summary>
		/// Two expressions are equal when both name and value match exactly; AddExpression and the
		/// cache comparison rely on this.
		/// </summary>
		internal sealed class Expression
		{
			private readonly string _name;
			private readonly string _value;

			public Expression(string name, string value)
			{
				_name = name;
				_value = value;
			}

			public string Name => _name;

			public string Value => _value;

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				var data = obj as Expression;
				if (data == null) return false;
				if (data.Name != Name) return false;
				if (data.Value != Value) return false;
				return true;
			}
		}

		/// <summary>
		/// A snapshot of the global code, the report type and a copy of the expression list,
		/// together with the compiled assembly. Equality ignores the assembly, named items and
		/// references.
		/// </summary>
		internal sealed class ScriptCacheItem
		{
			private readonly string _code;
			private readonly string _type;
			private Assembly _assembly;
			private readonly IList<Expression> _expressions;

			public ScriptCacheItem(string code, string type)
			{
				_code = code;
				_type = type;
				_assembly = Assembly;
				_expressions = null;
			}

		  public ScriptCacheItem(string code, string type, IEnumerable<Expression> e)
			{
				_code = code;
				_type = type;
				_assembly = Assembly;
				// Copies the sequence, so later changes to the source ScriptData do not alter a
				// cached entry.
				_expressions = new List<Expression>(e);
			}

			public Assembly Assembly
			{
				get => _assembly;
				set => _assembly = value;
			}

			public IList<Expression> Expressions => _expressions;
			

			public string GlobalCode => _code;

			public string ReportType => _type;

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				var data = obj as ScriptCacheItem;
				if (data == null) return false;
				if (data._code != _code) return false;
				if (data._type != _type) return false;
				if (data._expressions != null && _expressions == null)
					return false;
				if (data._expressions == null && _expressions != null)
					return false;
				if (data._expressions != null && _expressions != null)
				{
					// The comparison is order-sensitive, so the same expressions added in a
					// different order do not match.
					if (data._expressions.Count != _expressions.Count) return false;
					for (var i = 0; i < _expressions.Count; i++)
					{
						if (!data._expressions[i].Equals(_expressions[i]))
							return false;
					}
				}
				return true;
			}

			public static explicit operator ScriptCacheItem(ScriptData data)
			{
				if (data == null) return null;
				// The assembly is not carried over here; Compile assigns it after converting.
				return new ScriptCacheItem(data.GlobalCode, data.ReportType, data.Expressions);
			}
		}

		/// <summary>
		/// Generates source text for namespace Script with ReportItems and ReportScript. It records
		/// the line numbers of marker lines that CheckErrors uses to locate errors.
		/// </summary>
		internal sealed class ClassBuilder
		{
			private readonly ScriptData _scriptData;
			private readonly CodeDomProvider _provider;
			private readonly ScriptReferences _refs;
			private readonly string _namespaces;
			private int? _globalCodeStartLine;
			private int? _namedItemStartLine;
			private List<int> _expressionLineList;
			internal ClassBuilder(ScriptData scriptData, Language language)
			{
				if (scriptData == null)
					throw new ArgumentNullException(nameof(scriptData));
				_scriptData = scriptData;
				// Language.CS selects the C# provider, and any other value selects Visual Basic.
				_provider = language == Language.CS ? new CSharpCodeProvider() : (CodeDomProvider)new VBCodeProvider();
				if (!(_scriptData.ThisObject is SectionReport))
					throw new InvalidCastException("_scriptData.ThisObject should be SectionReport type");
				// The report's ScriptReferences supplies the namespace imports and parses the
				// global code.
				_refs = ((SectionReport) _scriptData.ThisObject).ScriptReferences;
			} 

			internal int? GlobalCodeLine =>_globalCodeStartLine;
			internal int? NamedItemStartLine => _namedItemStartLine;
			internal IList<int> MethodLineList => _expressionLineList;

			/// <summary>
			/// Null items are skipped and not counted, so the start marker comment goes on the
			/// first non-null field only.
			/// </summary>
			internal static CodeTypeMember[] GenerateNamedItems(IList<NamedItem> items, string namedItemStartMarker)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				var members = new List<CodeTypeMember>();

				var itemsCount = 0;

				foreach (var item in items)
				{
					if (item != null)
					{
						var field = new CodeMemberField(item.SysType, item.Name);

						if ((itemsCount == 0) && !string.IsNullOrEmpty(namedItemStartMarker))
						{
							field.Comments.Add(new CodeCommentStatement(namedItemStartMarker));
						}

						field.Attributes = MemberAttributes.Public;
						members.Add(field);
						itemsCount++;
					}
				}
				return members.ToArray();

			}
			/// <summary>
			/// Each expression becomes a public, non-virtual method returning object, whose body
			/// returns the expression text inserted verbatim. Every method carries the marker, so
			/// the marker count equals the number of non-null expressions.
			/// </summary>
			internal static CodeTypeMember[] GenerateExpressions(IList<Expression> expressions, string methodStartMarker)
			{
				if (expressions == null)
					throw new ArgumentNullException(nameof(expressions));

				var members = new List<CodeTypeMember>();
				foreach (var exp in expressions)
				{
					if (exp != null)
					{
						var method = new CodeMemberMethod();
						if (!string.IsNullOrEmpty(methodStartMarker))
						{
							method.Comments.Add(new CodeCommentStatement(methodStartMarker));
						}
						method.Attributes = MemberAttributes.Public | MemberAttributes.Final;
						method.Name = exp.Name;
						method.ReturnType = new CodeTypeReference(typeof(object));
						var returnStatement = new CodeMethodReturnStatement(new CodeSnippetExpression(exp.Value));
						method.Statements.Add(returnStatement);
						members.Add(method);
					}
				}
				return members.ToArray();
			}
			/// <summary>
			/// Default namespaces are imported before custom ones.
			/// </summary>
			internal static CodeNamespaceImport[] GenerateNamespaces(ScriptReferences references)
			{
				if (references == null)
					throw new ArgumentNullException(nameof(references));

				var imports = new List<CodeNamespaceImport>();
				foreach (var element in references.DefaultNamespaces)
				{
					imports.Add(new CodeNamespaceImport(element));
				}

				foreach (var ns in references.CustomNamespaces)
				{
					imports.Add(new CodeNamespaceImport(ns));
				}
				return imports.ToArray();
			}
			/// <summary>
			/// The parser separates namespace names from the code; the remaining code is inserted
			/// verbatim as a class member.
			/// </summary>
			internal static CodeTypeMember GenerateGlobalCode(ScriptReferences refs, string code, out CodeNamespaceImport[] namespaces)
			{
				if (refs == null)
					throw new ArgumentNullException(nameof(refs));

				var expression = refs.Parse(code, out var namespaceCollection);
				var imports = new List<CodeNamespaceImport>();
				foreach (string ns in namespaceCollection)
				{
					imports.Add(new CodeNamespaceImport(ns));
				}
				namespaces = imports.ToArray();
				return new CodeSnippetTypeMember(expression);
			}
			public override string ToString()
			{
				// Fresh GUID markers on every call make collisions with user code unlikely, and
				// the line properties reflect only the latest call.
				var startGuid = Guid.NewGuid().ToString();
				var globalCodeMarker = Guid.NewGuid().ToString();
				var expressionMarker = Guid.NewGuid().ToString();
				var sb = new StringBuilder();
				string code;
				using (var sw = new StringWriter(sb))
				{
					using (var tw = new IndentedTextWriter(sw))
					{
						var options = new CodeGeneratorOptions();
						var globalNs = new CodeNamespace(ScriptNamespace);
						globalNs.Imports.Add(new CodeNamespaceImport(ActiveReportNamespace));
						globalNs.Imports.Add(new CodeNamespaceImport(ControlsNamespace));
						globalNs.Imports.Add(new CodeNamespaceImport(DataSourcesNamespace));
						globalNs.Imports.Add(new CodeNamespaceImport(DocumentNamespace));
						globalNs.Imports.Add(new CodeNamespaceImport(typeof(VerticalTextAlignment).Namespace)); 

						var containerClazz = new CodeTypeDeclaration(ItemsContainerClassName);
						containerClazz.Attributes = MemberAttributes.Public;
						containerClazz.IsClass = true;
						containerClazz.TypeAttributes = TypeAttributes.Public;
						containerClazz.Members.AddRange(GenerateNamedItems(_scriptData.NamedItems, startGuid));
					
						globalNs.Types.Add(containerClazz);

						var clazz = new CodeTypeDeclaration(ScriptClass);
						clazz.BaseTypes.Add(ItemsContainerClassName);						
						clazz.IsClass = true;
						clazz.TypeAttributes = TypeAttributes.Public;
						clazz.Members.AddRange(GenerateExpressions(_scriptData.Expressions, expressionMarker));						
						// The global code marker is a raw snippet line, so it is searched for
						// without a comment prefix.
						clazz.Members.Add(new CodeSnippetTypeMember(globalCodeMarker));						
						CodeNamespaceImport[] userNamespaceImports;
						clazz.Members.Add(GenerateGlobalCode(_refs, _scriptData.GlobalCode, out userNamespaceImports));
						// Imports follow the five fixed namespaces: first those parsed from global
						// code, then those from ScriptReferences.
						globalNs.Imports.AddRange(userNamespaceImports);
						globalNs.Imports.AddRange(GenerateNamespaces(_refs));						
						globalNs.Types.Add(clazz);
						_provider.GenerateCodeFromNamespace(globalNs, tw, options);

						// The generator writes comment statements with the language's comment
						// prefix, so the search strings for those markers must include it.
						if (_provider.GetType().Name == "CSharpCodeProvider")
						{
							startGuid = "// " + startGuid;
							expressionMarker = "// " + expressionMarker;
						}
						else
						{
							startGuid = "'" + startGuid;
							expressionMarker = "'" + expressionMarker;
						}
					}
				}
				code = sb.ToString();
				_namedItemStartLine=GetSpecificLineNumber(code, startGuid);
				_globalCodeStartLine = GetSpecificLineNumber(code, globalCodeMarker);
				// Expression markers appear only when expressions exist; otherwise MethodLineList
				// stays null, which CheckErrors handles.
				if (_scriptData.Expressions.Count > 0)
				{
					_expressionLineList = GetExpressionLineList(code, expressionMarker);
					_expressionLineList.Sort();
					// The markers are replaced with empty text but their lines stay, so the
					// recorded line numbers still match the compiled source.
					return code.Replace(startGuid, "").Replace(globalCodeMarker, "").Replace(expressionMarker, "");
				}
				return code.Replace(startGuid, "").Replace(globalCodeMarker, "");
			}

		  /// <summary>
		  /// Returns the 1-based number of the first line whose trimmed text equals the marker, or
		  /// null when no line matches.
		  /// </summary>
		  internal static int? GetSpecificLineNumber(string text,string specificLine)
			{
				if (text == null) throw new ArgumentNullException(nameof(text));
				using (var sr = new StringReader(text))
				{
					var lineNumberDetector = 1;
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						if (line.Trim() == specificLine)
						{
							return lineNumberDetector;
						}
						lineNumberDetector++;   
					}
				}
				return null;
			}

		/// <summary>
		/// Returns the 1-based numbers of every matching line, in text order.
		/// </summary>
		internal static List<int> GetExpressionLineList(string text, string expressionStartMarker)
			{
				List<int> lineNumberList = new List<int>();
				if (text == null) throw new ArgumentNullException(nameof(text));
				using (StringReader sr = new StringReader(text))
				{
					var lineNumberDetector = 1;
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						if (line.Trim() == expressionStartMarker)
						{
							lineNumberList.Add(lineNumberDetector);
						}
						lineNumberDetector++;
					}
				}
				return lineNumberList;
			}
		}
		#endregion
	}
}
