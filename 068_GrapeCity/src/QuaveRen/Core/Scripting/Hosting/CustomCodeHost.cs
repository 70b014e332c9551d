/*
 * Turns a CustomCode description into one custom code module. LoadCustomCode first loads the named
 * reference assemblies and creates the named class instances. It then compiles the VB code inside
 * a generated Code class, with the loaded assemblies as references. Instances whose names match
 * writable properties of the compiled object are assigned to those properties, and the pieces are
 * passed to Eval.CreateCustomCodeModule. Compiled objects sit in a static cache keyed by an MD5
 * hash of the code text, and that cache is shared by every host in the domain.
 */
namespace GrapeCity.QuaveRen.Core.Scripting.Hosting
{
	using Expressions.Remote;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Security;
	using System.Text;
	using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

	sealed class CustomCodeHost : MarshalByRefObject
	{
		private IAssemblyLoader assemblyLoader;
		private IInstanceFactory instanceFactory;
		private IAssemblyLoader assemblyLoader_
		{
			get { return assemblyLoader; }
			set { assemblyLoader = value; }
		}

		private IInstanceFactory instanceFactory_
		{
			get { return instanceFactory; }
			set { instanceFactory = value; }
		}

		public CustomCodeHost(IAssemblyLoader assemblyLoader, IInstanceFactory instanceFactory)
		{
			assemblyLoader_ = assemblyLoader;
			instanceFactory_ = instanceFactory;
		}

		/// <summary>
		/// Create an assembly with information from the given assembly name.
		/// </summary>
		/// <param name="assemblyName">
		/// The name of the assembly to be loaded.
		/// </param>
		/// <returns>
		/// The loaded assembly, or <b>null</b> if it could not be loaded.
		/// </returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="assemblyName"/> is <b>null</b> or empty.</exception>
		private Assembly CreateAssemblyByName(string assemblyName)
		{
			// An empty name is rejected the same way as null, so the caller gets
			// ArgumentNullException in both cases.
			if(string.IsNullOrEmpty(assemblyName))
				throw new ArgumentNullException(nameof(assemblyName));

			Assembly assembly = null;
			try
			{
				// Only file-not-found, security and bad-image failures are logged and turned into
				// null here; any other exception reaches the caller.
				assembly = LoadAssemblyByName(assemblyName);
			}
			catch(FileNotFoundException ex)
			{
				Trace.TraceError("Cannot load assembly due to exception: " + ex);
			}
			catch(SecurityException ex)
			{
				Trace.TraceError("Cannot load assembly due to exception: " + ex);
			}
			catch(BadImageFormatException ex)
			{
				Trace.TraceError("Cannot load assembly due to exception: " + ex);
			}

			if(assembly == null)
			{
				Trace.TraceError("Assembly '" + assemblyName + "' was not found.");
				return null;
			}
			else
				return assembly;
		}

		/// <summary>
		/// Create an instance of a class based on its full name.
		/// </summary>
		/// <param name="className">
		/// The full name of the class. Include both the namespace and the class name.
		/// For example, System.Int32.
		/// </param>
		/// <returns>
		/// The instance of the class.
		/// </returns>
		private object CreateInstanceByName(string className)
		{
			// Type.GetType searches only the calling assembly and the core library. Any other type
			// is looked up in the loader's assemblies in enumeration order, and the first match
			// wins.
			var type = Type.GetType(className, false);
			if(type == null)
				foreach(var assembly in assemblyLoader_.GetAssemblies())
				{
					type = assembly.GetType(className, false);
					if(type != null)
						break;
				}
			return CreateInstance(type, true);
		}

		private object CreateInstance(Type type, bool useFactory)
		{
			if(type == null)
				return null;
			// A non-null object from the factory takes priority. If the factory is missing or
			// returns null, the parameterless constructor is used.
			if(useFactory)
			{
				var instanceFactory = instanceFactory_;
				if(instanceFactory != null)
				{
					var instance = instanceFactory.CreateInstance(type);
					if(instance != null)
						return instance;
				}
			}
			var constructor = type.GetConstructor(Type.EmptyTypes);
			// A type without a public parameterless constructor is logged and yields null, so the
			// caller skips it.
			if(constructor == null)
			{
				Trace.TraceError("No default constructor found for '" + type.FullName + "'.");
				return null;
			}

			return constructor.Invoke(new object[0]);
		}

		/// <summary>
		/// Create a code module assembly from the given custom code.
		/// </summary>
		/// <param name="customCode">
		/// Describes the assemblies and instances that will be loaded based on the given code.
		/// </param>
		/// <returns>
		/// Compiled code module object.
		/// </returns>
		internal object LoadCustomCode(CustomCode customCode)
		{
			// Modules are loaded before compiling because CompileCode adds their file locations to
			// the compiler references.
			var modules = GetReferenceModules(customCode);
			var instances = CreateClassInstances(customCode);
			var code = CompileCode(customCode, modules);

			// The instance dictionary is case-insensitive, so a property named Helper receives an
			// instance registered as helper.
			if(code != null && instances.Count > 0)
			{
				var properties = code.GetType().GetProperties();
				foreach(var p in properties)
					if(p.CanWrite && instances.ContainsKey(p.Name))
						p.SetValue(code, instances[p.Name]);
			}

			// Null is returned only when there is no compiled object, no instance and no module.
			if(code != null || instances.Count != 0 || modules.Count != 0)
				return Eval.CreateCustomCodeModule(code, instances, modules, string.Empty);

			return null;
		}

		private Dictionary<string, object> CreateClassInstances(CustomCode customCode)
		{
			var result = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
			var instances = customCode.ClassInstances ?? Enumerable.Empty<CodeClassInstance>();

			foreach(var instance in instances)
			{
				var instanceValue = CreateInstanceByName(instance.ClassName);
				if(instanceValue == null)
					continue;
				// If two entries share an instance name, ignoring case, the first one that
				// produced an object is kept. For example, Helper followed by HELPER keeps only
				// Helper.
				if(result.ContainsKey(instance.InstanceName))
					continue;

				result.Add(instance.InstanceName, instanceValue);
			}

			return result;
		}

		private List<Assembly> GetReferenceModules(CustomCode customCode)
		{
			var result = new List<Assembly>();
			var modules = customCode.CodeModules ?? Enumerable.Empty<string>();

			// Names that fail to load give null and are dropped, so the list holds only loaded
			// assemblies, in request order.
			foreach(var module in modules.Select(name => new { name, assembly = CreateAssemblyByName(name) })
				   .Where(a => a.assembly != null)
				   .Select(a => a.assembly))
				result.Add(module);

			return result;
		}

		private const string IsDbNullFunction = "\nPrivate Function IsDBNull(ByVal expression As Object) As Boolean\n" +
			"    Return System.Convert.IsDBNull(expression)\n" +
			"End Function\n";

		private static readonly object MutexClassProvider = new object();
		private static readonly Dictionary<string, object> CodeClassCache = new Dictionary<string, object>();

		/// <summary>
		/// The cache key is the hash of the code text only. Null and empty code share one key and
		/// cache a null object. The same code with different modules returns the object cached
		/// first.
		/// </summary>
		private object CompileCode(CustomCode customCode, List<Assembly> modules)
		{
			var codeMd5 = CalculateMD5(customCode.Code ?? string.Empty);
			// The lookup and the store take the lock separately, and compiling runs outside it.
			// Two threads can compile the same code, and the second store returns the object
			// already cached.
			lock(MutexClassProvider)
			{
				if(CodeClassCache.ContainsKey(codeMd5))
					return CodeClassCache[codeMd5];
			}
			// A case-insensitive set, so a module path that repeats a fixed reference is passed to
			// the compiler only once.
			var refAssemblies = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
			{
				new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath, // Current assembly
				new Uri(typeof(Parameter).Assembly.EscapedCodeBase).LocalPath,
				new Uri(typeof(ReportProxy).Assembly.EscapedCodeBase).LocalPath
			};

			modules.ForEach(m => refAssemblies.Add(m.Location));
			var instance = !string.IsNullOrEmpty(customCode.Code) ?
							CompileVbClassCode(customCode.Code, refAssemblies.ToArray()) :
							null;

			lock(MutexClassProvider)
			{
				if(CodeClassCache.TryGetValue(codeMd5, out var cached))
					return cached;
				CodeClassCache.Add(codeMd5, instance);
			}
			return instance;
		}

		/// <summary>
		/// Compile VB class and create instance.
		/// </summary>
		/// <param name="code">Code lines of the class.</param>
		/// <param name="refAssemblies">List of assemblies used in code.</param>
		/// <returns>Class instance.</returns>
		private object CompileVbClassCode(string code, string[] refAssemblies)
		{
			// The user code becomes the body of a public class Code that derives from
			// MarshalByRefObject, follows these imports and ends with an IsDBNull helper.
			const string importsCode = "Imports System\r\n";
			var imports = importsCode +
				"Imports System.Math\r\n";
			imports +=
				"Imports System.Convert\r\n";
			imports +=
				"Imports Microsoft.VisualBasic\r\n" +
				"Imports Microsoft.VisualBasic.Conversion\r\n" +
				"Imports Microsoft.VisualBasic.Interaction\r\n" +
				"Imports Microsoft.VisualBasic.Information\r\n" +
				"Imports Microsoft.VisualBasic.Constants\r\n" +
				"Imports Microsoft.VisualBasic.DateAndTime\r\n" +
				"Imports Microsoft.VisualBasic.Strings\r\n" +
				"Imports GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes\r\n ";

			const string codeClass = "Public Class Code\r\n" + "Inherits MarshalByRefObject\r\n";

			const string endClass = IsDbNullFunction + "\r\nEnd Class";
			var sourceCode = imports + codeClass + code + endClass;

			if(CodeCompiler.TryCompile(Language.VB, sourceCode, refAssemblies, this.assemblyLoader_, out var assembly, out var results))
			{
				var type = assembly.GetType("Code");
				if(type == null)
					return null;

				// The factory is bypassed, so the compiled class needs a public parameterless
				// constructor.
				return CreateInstance(type, useFactory: false);
			}

			if(results != null)
			{
				Trace.TraceError("Compile Errors:");
				var importsLinesCount = CommonTools.LinesNumber(imports + codeClass);
				StringBuilder sb = new StringBuilder("Code Compile Errors: ");
				var hasErrors = false;
				var number = 0;
				foreach(var err in results.Where(r => r.Severity >= Severity.Warning))
				{
					sb.Append(
						 $"\r\n\t{(err.Severity == Severity.Warning ? "Warning" : "Error")}" +
						 $": {number++} '{err.Message}' at " +
						 $"line {err.LineNumber - importsLinesCount}, " +
						 $"column {err.CharacterNumber};");
					if(err.Severity == Severity.Error)
						hasErrors = true;
				}
				// Warnings alone are not thrown, and the method then returns null.
				if(hasErrors)
					throw new ReportScriptException(sb.ToString()) { ErrorData = results.Select(e => e.Message).ToArray() };
			}

			return null;
		}

		/// <summary>
		/// Load assembly by name using the assembly loader.
		/// </summary>
		/// <param name="assemblyName">Full name of assembly.</param>
		/// <returns>Loaded assembly instance.</returns>
		private Assembly LoadAssemblyByName(string assemblyName)
		{
			return assemblyLoader_.LoadFromAssemblyName(new AssemblyName(assemblyName));
		}

		private static string CalculateMD5(string code)
		{
			return BitConverter.ToString(HashCalculator.ComputeMD5(Encoding.UTF8.GetBytes(code)));
		}
	}
}
