/*
 * Supplies the localized text of import warnings. Each public method passes a fixed resource key
 * and its own arguments to a private GetString overload, which looks up the text for the current
 * UI culture and, where arguments are given, formats them into it under that same culture. The
 * ResourceManager behind every lookup is created once, on first use, under double-checked locking,
 * and then reused by all later calls. The private constructor leaves the static members as the
 * only way in.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources
{
	using System;
	using System.Resources;
	using System.Globalization;

	internal class Resources 
	{
		/// <summary>
		/// Lock object that makes sure only one thread creates _stringsManager.
		/// </summary>
		private static object synchRoot = new object();

		private Resources() { }

		private static ResourceManager StringsManager 
		{
			get 
			{
				// This first check skips the lock once the manager exists, so later reads cost
				// only a field access.
				if (_stringsManager == null) 
				{
					lock (synchRoot) 
					{
						// The second check, under the lock, stops a thread that waited on the lock
						// from creating a second manager.
						if (_stringsManager == null) 
						{
							// Finds the resources by this type's full name in this type's
							// assembly.
							ResourceManager tempResourceManager = new ResourceManager(typeof(Resources));
							// The barrier makes the fully built manager visible before its
							// reference is published, so a thread passing the unlocked check never
							// sees a half-built object.
							System.Threading.Thread.MemoryBarrier();
							_stringsManager = tempResourceManager;
						}
					}
				}
				return _stringsManager;
			}
		}

		private static string GetString(string resourceName) 
		{
			return StringsManager.GetString(resourceName, System.Globalization.CultureInfo.CurrentUICulture); 
		}

		private static string GetString(string resourceName, params object[] args)
		{
			string resourceFormat = GetString(resourceName);
			// The arguments fill the placeholders by position; for example, SortOrderNotImported
			// passes sortOrderType as index 0 and groupName as index 1.
			return String.Format(System.Globalization.CultureInfo.CurrentUICulture, resourceFormat, args); 
		}

		public static string ControlTypeReplacedWhileImporting(string controlType)
		{
			string str = GetString("controlTypeReplacedWhileimporting", new object[]{ controlType });
			return str;
		}

		public static string ControlTypeNotImported(string controlType)
		{
			string str = GetString("controlTypeNotImported", new object[]{ controlType });
			return str;
		}

		public static string SortOrderNotImported(string sortOrderType, string groupName)
		{
			string str = GetString("sortOrderNotImported", new object[]{ sortOrderType, groupName });
			return str;
		}

		public static string SortOrderNotFound(string groupName)
		{
			string str = GetString("sortOrderNotFound", new object[]{ groupName });
			return str;
		}

		public static string GroupNameFieldWarning(string groupName)
		{
			string str = GetString("groupNameFieldWarning", new object[]{ groupName });
			return str;
		}

		public static string GroupMismatch()
		{
			// This uses the overload without arguments, so String.Format is never applied and any
			// braces in the text come back as they are.
			string str = GetString("groupMismatch");
			return str;
		}

		public static string AreaSectionKindNotSupported(string kind)
		{
			string str = GetString("areaSectionKindNotSupported", new object[]{ kind });
			return str;
		}

		public static string UnderlineAndStrikeout(string name)
		{
			string str = GetString("underlineAndStrikeout", new object[]{ name });
			return str;
		}

		public static string BorderStyleNotRecognized(string name)
		{
			string str = GetString("borderStyleNotRecognized", new object[]{ name });
			return str;
		}

		public static string AlignmentNotSupported(string type, string name)
		{
			string str = GetString("alignmentNotSupported", new object[]{ type, name });
			return str;
		}

		public static string UnexpectedFieldFormat(string expression)
		{
			string str = GetString("unexpectedFieldFormat", new object[]{ expression });
			return str;
		}

		public static string FormulaNotFound(string formula)
		{
			string str = GetString("formulaNotFound", new object[]{ formula });
			return str;
		}

		public static string ReportNameDifference()
		{
			string str = GetString("reportNameDifference");
			return str;
		}

		public static string SpecialExpressionNotSupported(string specialExpression)
		{
			string str = GetString("specialExpressionNotSupported", new object[]{ specialExpression });
			return str;
		}

		public static string DataSourceKindNotSupported(string DataSourceKind, string reportObjectName)
		{
			string str = GetString("dataSourceKindNotSupported", new object[]{ DataSourceKind, reportObjectName });
			return str;
		}

		public static string SummaryOperationNotSupported(string summaryOperation)
		{
			string str = GetString("summaryOperationNotSupported", new object[]{ summaryOperation });
			return str;
		}

		public static string RunningFieldWarning(string expression)
		{
			string str = GetString("runningFieldWarning", new object[]{ expression });
			return str;
		}
		
				/// <summary>
				/// Read without the lock in StringsManager but assigned only inside it.
				/// </summary>
				private static ResourceManager _stringsManager;
		
	}
}
