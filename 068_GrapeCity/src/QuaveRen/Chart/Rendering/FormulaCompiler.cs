/*
 * Compiles user formula expressions into static Visual Basic functions and invokes them by handle.
 * A caller gets a handle from GetCount, stores an expression with SetProperty, and calls Commit.
 * Commit creates the code provider when needed and, if any expression changed, compiles every
 * entry into one new module and resolves each method. CalculateOverXYDimensions then invokes the
 * method for a handle with the caller's arguments. The functions table and the dirty flag link
 * these steps, so Commit must run after the last SetProperty and before evaluation.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.VisualBasic;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class FormulaCompiler: DataSourceBase
	{
		private const string classTemplateVB = 
			"\t\t\n\t\t\tOption Strict Off\n\t\t\tImports System.Math\n\t\t\tImports System.Collections\n\t\t\tPublic Module $moduleName$\n\t\t\t\t$functions$\n\t\t\tEnd Module\n\t\t";
		/// <summary>
		/// Each VB function takes the providers list and an index and returns a Double, matching
		/// the two-element argument array that CalculateOverXYDimensions receives.
		/// </summary>
		private const string funcTemplateVB = 
			"\n\t\t\tPublic Function $function$(internalProviders as ArrayList, i as Integer) As Double\n\t\t\t\t$function$ = $expression$\n\t\t\tEnd Function\n\t\t";

		private const string classTemplateJS = 
			"\n\t\t\timport System.Math;\n\t\t\timport System.Collections;\n\t\t\tpublic class $moduleName$ {\n\t\t\t\t$functions$\n\t\t\t}\n\t\t";
		private const string funcTemplateJS = 
			"\n\t\t\tstatic public function $function$(internalProviders: ArrayList, i: int): double {return ($expression$);}\n\t\t";

		System.CodeDom.Compiler.CodeDomProvider _codeDomProvider;
		System.CodeDom.Compiler.CompilerParameters _cp;
		System.CodeDom.Compiler.CompilerResults _cr;
		private sealed class FormulaEntry
		{
			public MethodInfo method;
			public string functionName = String.Empty;
			public string expression = String.Empty;
		}
		readonly Hashtable functions = new Hashtable();
		int _functionCounter;
		/// <summary>
		/// Static so that every compile, across all instances, gets a new module name.
		/// </summary>
		static int _moduleCounter;
		string classTemplate = String.Empty;
		string funcTemplate = String.Empty;
		bool _dirty;
		private CalcEngines _engine;
		private Type _codeDomProviderType;
		public FormulaCompiler(CalcEngines engines)
		{
			Engine = engines;
		}
		public CalcEngines Engine
		{
			get{return _engine;} 
			set
			{
				// Changing the engine drops the current provider so the next Commit builds one of
				// the new type. Any engine other than VB clears the provider type, so Compile then
				// needs ConfigureProvider to supply one with a parameterless constructor.
				if (_engine == value)
					return;
				if (_codeDomProvider != null)
				{
					_codeDomProvider.Dispose();
					_codeDomProvider = null;
				}
				_engine = value;
				if (_engine == CalcEngines.VB)
					ConfigureProvider(typeof(VBCodeProvider), classTemplateVB, funcTemplateVB);
				else
					ConfigureProvider(null, String.Empty, String.Empty);
			}
		}
		public void ConfigureProvider(Type codeDomProviderType, string classTemplate, string funcTemplate)
		{
			_codeDomProviderType = codeDomProviderType;
			this.classTemplate = classTemplate;
			this.funcTemplate = funcTemplate;
		}
		private void Compile()
		{
			_codeDomProvider = _codeDomProviderType.GetConstructor(Type.EmptyTypes).Invoke(null) as System.CodeDom.Compiler.CodeDomProvider;
			_cp = new CompilerParameters();
			_cp.GenerateExecutable = false;
			// The assembly is kept in memory only when the domain is fully trusted; otherwise
			// output goes to the named file.
			_cp.GenerateInMemory = AppDomain.CurrentDomain.IsFullyTrusted;
			_cp.OutputAssembly = "VBFunctions.dll";
			_cp.TreatWarningsAsErrors = false;
			_cp.ReferencedAssemblies.Add(typeof(SeriesCollection).Assembly.Location);
			_cp.ReferencedAssemblies.Add("System.dll");
		}
		private void AssignFunctions()
		{
			_dirty = true;
			_moduleCounter++;
			string moduleName = "GraphFunctions" + _moduleCounter.ToString();
			StringBuilder sbFunctions=new StringBuilder();
			foreach (int fHandle in functions.Keys)
			{
				FormulaEntry fd = functions[fHandle] as FormulaEntry;
				string sFunc = funcTemplate.Replace("$function$",fd.functionName).Replace("$expression$",fd.expression);
				sbFunctions.Append("\t").Append(sFunc);
				// Methods are cleared first, so after a failed compile every formula evaluates to
				// null through the catch in CalculateOverXYDimensions.
				fd.method = null;
			}
			string classCode = classTemplate.Replace("$moduleName$", moduleName).Replace("$functions$", sbFunctions.ToString());
			try
			{
				ICodeCompiler compiler = _codeDomProvider.CreateCompiler();
				_cr = compiler.CompileAssemblyFromSource(_cp,  classCode);
				// Dirty is cleared only on an error-free compile, so a formula error leaves it set
				// and the next Commit tries again. With handles 1 and 2 and a module counter
				// reaching 3, the code defines f1 and f2 in GraphFunctions3.
				if (_cr.Errors.Count == 0)
				{
					_dirty = false;
					Type modFunctions = _cr.CompiledAssembly.GetType(moduleName, true, true);

					foreach (int fHandle in functions.Keys)
					{
						FormulaEntry fd = functions[fHandle] as FormulaEntry;
						fd.method = modFunctions.GetMethod(fd.functionName);
					}
				}
			}
			catch (Exception)
			{
				//error in formula
			}
		}
		public override void Commit()
		{
			if (_codeDomProvider == null)
				Compile();
			if (_dirty)
				AssignFunctions();
		}
		public override void Reset()
		{
			_codeDomProvider.Dispose();
			_codeDomProvider = null;
		}
		public override int GetCount()
		{
			// Handles start at 1 and are never reused, since SetSize removes an entry without
			// rolling back the counter.
			int functionHandle = _functionCounter + 1;
			_functionCounter = functionHandle;
			FormulaEntry funcData = new FormulaEntry();
			funcData.functionName = "f" + functionHandle.ToString(CultureInfo.InvariantCulture);
			functions[functionHandle] = funcData;
			return functionHandle;
		}
		public override void SetSize(int functionHandle)
		{
			functions.Remove(functionHandle);
		}
		public override void CalculateOverXYDimensions(int _functionHandle, object[] _args, out Object _retVal)
		{
			FormulaEntry fd = functions[_functionHandle] as FormulaEntry;
			try
			{
				_retVal = fd.method.Invoke(null, _args);
			}
			catch (Exception)
			{
				_retVal=null;
				//error in formula result
			}
		}

		public override void SetProperty(int _functionHandle, string _funcExpression)
		{
			FormulaEntry fd = functions[_functionHandle] as FormulaEntry;
			fd.expression = _funcExpression;
			_dirty = true;
		}		
	}
}
