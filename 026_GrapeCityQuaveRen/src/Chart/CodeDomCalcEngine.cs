/*
 * Compiles chart formulas into a generated code module and evaluates them through reflection. Each
 * formula gets an id and a function name, and its expression is inserted into the function
 * template. All functions go into one module template, which the chosen CodeDom provider compiles.
 * Prepare creates the provider when needed and recompiles only after an expression changes.
 * Evaluate then invokes the matching static method, and Unprepare disposes the provider.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Chart
{
	internal class CodeDomCalcEngine : CalcEngine
	{
		private const string moduleNamePrefix = "GraphFormulaCode";
		private const string moduleTemplateVB = @"		
			Option Strict Off
			Imports System.Math
			Imports System.Collections
			Public Module $moduleName$
				$functions$
			End Module
		";
		/// <summary>
		/// Each function takes the internal provider list and a row index i, matching the
		/// internalProviders(n)(i) calls that BindingUtil writes into expressions.
		/// </summary>
		private const string functionTemplateVB = @"
			Public Function $function$(internalProviders as ArrayList, i as Integer) As Double
				$function$ = $expression$
			End Function
		";
		private const string moduleTemplateJScript = @"
			imp" + @"ort System.Math;
			imp" + @"ort System.Collections;
			pu" + @"blic class $moduleName$ {
				$functions$
			}
		";
		private const string functionTemplateJScript = @"
			st" + @"atic public functi" + @"on $function$(internalProviders: ArrayList, i: int): double {return ($expression$);}
		";
		private CodeDomProvider codeProvider;
		private CompilerParameters compilerParameters;
		private CompilerResults compilerResults;
		private Hashtable formulas = new Hashtable();
		private string customModuleTemplate = string.Empty;
		private string customFunctionTemplate = string.Empty;
		private int lastFormulaId;
		/// <summary>
		/// Static, so module names stay distinct across every engine instance and each compile
		/// looks up its own type.
		/// </summary>
		private static int engineGeneration;
		private bool needRecompile;
		private CalcEngines engineType;
		private Type engineReflType;


		private void createEngine()
		{
			codeProvider = engineReflType.GetConstructor(Type.EmptyTypes).Invoke(null) as CodeDomProvider;
			compilerParameters = new CompilerParameters();
			compilerParameters.GenerateExecutable = false;
			// Compiles into memory only when the AppDomain is fully trusted; otherwise the
			// assembly is written under the OutputAssembly name.
			compilerParameters.GenerateInMemory = AppDomain.CurrentDomain.IsFullyTrusted;
			compilerParameters.OutputAssembly = "DDSharpGraph.dll";
			compilerParameters.TreatWarningsAsErrors = false;
			// The chart assembly is referenced by its on-disk location, alongside System.dll.
			compilerParameters.ReferencedAssemblies.Add(typeof(SeriesCollection).Assembly.Location);
			compilerParameters.ReferencedAssemblies.Add("System.dll");
		}

		private void recompile()
		{
			// generate source
			needRecompile = true;
			engineGeneration++;
			string moduleName = moduleNamePrefix + engineGeneration.ToString();
			StringBuilder functions = new StringBuilder();
			foreach (int formulaId in formulas.Keys)
			{
				engineCodeItem item = (engineCodeItem)formulas[formulaId];
				string funcTemplateText = customFunctionTemplate.
					Replace("$function$", item.functionName).Replace("$expression$", item.expression);
				functions.Append("\n");
				functions.Append(funcTemplateText);

				item.formulaMethod = null;
			}
			string moduleTemplateText = customModuleTemplate.
				Replace("$moduleName$", moduleName).Replace("$functions$", functions.ToString());

			// try to compile it
			try
			{
				ICodeCompiler compiler = codeProvider.CreateCompiler();
				compilerResults = compiler.CompileAssemblyFromSource(compilerParameters, moduleTemplateText);
				if (compilerResults.Errors.Count == 0)
				{
					needRecompile = false;
					// The type is looked up ignoring case and throws when absent; that exception,
					// like any other here, is swallowed, leaving every method null.
					Type t = compilerResults.CompiledAssembly.GetType(moduleName, true, true);
					foreach (int formulaId in formulas.Keys)
					{
						engineCodeItem item = (engineCodeItem)formulas[formulaId];
						item.formulaMethod = t.GetMethod(item.functionName);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public CodeDomCalcEngine(CalcEngines engineType)
		{
			Engine = engineType;
		}

		public CalcEngines Engine
		{
			get { return engineType; }
			// Switching type disposes the current provider so Prepare builds one of the new type;
			// a non-VB type leaves no provider type and empty templates.
			set
			{
				if (engineType == value)
					return;
				if (codeProvider != null)
				{
					codeProvider.Dispose();
					codeProvider = null;
				}

				engineType = value;
				if (engineType == CalcEngines.VB)// compile as vb provider
				{
					SetCustomEngineProps(typeof(Microsoft.VisualBasic.VBCodeProvider), moduleTemplateVB, functionTemplateVB);
				}
				else
				{
					SetCustomEngineProps(null, string.Empty, string.Empty);
				}
			}
		}

		public void SetCustomEngineProps(Type engineType, string customModuleTemplate, string customFunctionTemplate)
		{
			engineReflType = engineType;
			this.customModuleTemplate = customModuleTemplate;
			this.customFunctionTemplate = customFunctionTemplate;
		}

		public override void Prepare()
		{
			if (codeProvider == null)
				createEngine();
			if (needRecompile)
				recompile();
		}

		/// <summary>
		/// Prepare builds a new provider afterwards because it checks for null.
		/// </summary>
		public override void Unprepare()
		{
			codeProvider.Dispose();
			codeProvider = null;
		}

		/// <summary>
		/// Ids start at 1 and are never reused, even after RemoveFormula; adding alone does not
		/// mark a recompile.
		/// </summary>
		public override int AddFormula()
		{
			int formulaId = ++lastFormulaId;
			engineCodeItem item = new engineCodeItem();
			item.functionName = "formula" + formulaId.ToString(CultureInfo.InvariantCulture);
			formulas[formulaId] = item;
			return formulaId;
		}

		public override void RemoveFormula(int formulaId)
		{
			formulas.Remove(formulaId);
		}

		/// <summary>
		/// Any failure, including an unknown id or a formula whose compile failed and so has no
		/// method, yields a null result.
		/// </summary>
		public override void Evaluate(int formulaId, object[] args, out object result)
		{
			engineCodeItem item = formulas[formulaId] as engineCodeItem;
			try
			{
				result = item.formulaMethod.Invoke(null, args);
			}
			catch (Exception)
			{
				result = null;
			}
		}

		public override void SetFormulaExpression(int formulaId, string expression)
		{
			engineCodeItem item = formulas[formulaId] as engineCodeItem;
			item.expression = expression;
			needRecompile = true;
		}

		private sealed class engineCodeItem
		{
			public MethodInfo formulaMethod;
			public string functionName = string.Empty;
			public string expression = string.Empty;
		}
	}
}
