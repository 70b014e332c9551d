/*
 * Converts a report layout file into C# designer code and rewrites existing C# report code to
 * match it. GetInintializedComponentText loads the layout through a designer loader and host, and
 * the loader builds a CodeDOM type. GenerateCode prints that type, and
 * GetInintializedComponentInnerText cuts out the InitializeComponent body; field declarations and
 * generated resources are handed back as well. The other overrides work on plain source text with
 * IndexOf and regular expressions. They swap the report base class, drop an inline layout
 * assignment, replace the old InitializeReport body while keeping its event hookups through
 * FindEventsInOldCode, and set the class name in the resource-manager statement.
 * GenDefaultCodeFile writes a new code file from a template.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Windows.Forms.Design;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using EnvDTE;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Summary description for CSharpReport.
	/// </summary>
	internal class CSharpReport : Report
	{
		private const char StartParenthesis = '{';
		private const char EndParenthesis = '}';
		protected const string ENDREGION = "#endregion";
		/// <summary>
		/// These signatures are searched for verbatim and case-sensitively with IndexOf, so a
		/// declaration written with different spacing or modifiers is not found.
		/// </summary>
		private const string INITIALIZECOMPONENT_CSHARP = "private void InitializeComponent()";
		private const string INITIALIZEREPORT_CSHARP1 = "private void InitializeReport()";
		private const string INITIALIZEREPORT_CSHARP2 = "public void InitializeReport()";
		/// <summary>
		/// This is the start of the resource-manager constructor call. ReplaceClassName and
		/// FindClassName both key on it, and text that lacks it is returned unchanged.
		/// </summary>
		private const string RESOURCE_CS_2005 = "new System.ComponentModel.ComponentResourceManager(typeof(";

		internal CSharpReport(ProjectItem rpxItem, bool replaceRpxReports, ServiceContainer serviceContainer, IUIService uiService, Encoding encodingToWrite)
			: base(rpxItem, replaceRpxReports, serviceContainer, uiService, encodingToWrite)
		{
		}


		/// <summary>
		/// Returns the generated InitializeComponent body, from its opening brace through its end.
		/// It returns null when the provider gives no generator. It throws ApplicationException
		/// when loading reports errors or when no type is produced. The loader and host are created
		/// for each call and released before returning.
		/// </summary>
		protected override string GetInintializedComponentText(Encoding encodingToWrite, string rpxFileName, string codeFileName, bool hasDataSource, string dsTypeName, bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables)
		{
			resxMemoryStream = null;
			memberVariables = string.Empty;
			ConverterDesignerLoader loader = new ConverterDesignerLoader(rpxFileName);
			DesignerHost host = new DesignerHost(ServiceContainer);
			host.LoadDocument(loader);

			// All loader errors are joined into a single exception message, one CRLF-terminated
			// line each. The host is disposed first because the exception leaves the method.
			if( loader.Errors.Count > 0 )
			{
				StringBuilder sbuilder = new StringBuilder();
				foreach( string sError in loader.Errors )
				{
					sbuilder.AppendFormat( "{0}\r\n", sError );
				}
				host.Dispose();
				throw new ApplicationException( sbuilder.ToString() );
			}

			CodeTypeDeclaration codeUnit = loader.GenerateInitializeComponent( Path.GetFileNameWithoutExtension( codeFileName ) );
			if( codeUnit == null )
			{
				host.Dispose();
				throw new ApplicationException( Resources.CouldNotGenerateInitializeComponent );
			}

			//we have to change the reference to the data source if it exists
			if( hasDataSource )
			{
				// Appends this.ds = (dsTypeName)this.DataSource as the last statement of the
				// generated InitializeComponent, so the typed field is set after every other
				// generated statement.
				foreach( CodeTypeMember member in codeUnit.Members )
				{
					if( member as CodeMemberMethod != null )
					{
						CodeMemberMethod method = member as CodeMemberMethod;
						if( method.Name.CompareTo( "InitializeComponent" ) == 0 )
						{
							CodeFieldReferenceExpression field = new CodeFieldReferenceExpression( new CodeThisReferenceExpression(), "ds" );
							CodeExpression exp2 = new CodeFieldReferenceExpression( new CodeThisReferenceExpression(), "DataSource" );
							CodeExpression exp1 = new CodeCastExpression( dsTypeName, exp2 );
							CodeAssignStatement assignment = new CodeAssignStatement( field, exp1 );
							method.Statements.Add( assignment );
						}
					}
				}
			}

			string code = GenerateCode(codeUnit, encodingToWrite);
			if( code == null )
			{
				host.Dispose();
				return null;
			}

			DesignerSerializationManager dsm = loader.GetService( typeof( IDesignerSerializationManager) ) as DesignerSerializationManager;
			if( dsm != null )
			{
				dsm.Terminate( null );
			}
			resxMemoryStream = loader.GenerateResources();

			if (getMemberVariables)
			{
				//get the member variables of the designer
				Regex regClass = new Regex(@"(class)\s+(?<ClassName>\w+)\s*:\s*(?<BaseClass>\S+)\s*({)\s*");
				// The class header pattern consumes the opening brace and the whitespace after it,
				// so the extracted field text starts at the first member line.
				Match mClassStart = regClass.Match(code);
				if (mClassStart.Success)
				{
					regClass = new Regex(@"\s+(private|public)\s+(void InitializeComponent())");
					Match mClassEnd = regClass.Match(code);
					if (mClassEnd.Success)
					{
						// memberVariables is the text between the end of the class header match
						// and the whitespace before the InitializeComponent signature. For
						// example, a header match ending at 120 and signature whitespace at 480
						// give a 360-character substring.
						int classStart = mClassStart.Index + mClassStart.Length;
						int classEnd = mClassEnd.Index;
						memberVariables = code.Substring(classStart, classEnd - classStart);
					}
				}
			}

			// From here on, code holds only the method body rather than the whole generated
			// namespace.
			code = GetInintializedComponentInnerText(code);

			// Errors during cleanup are swallowed so the extracted text is still returned.
			try
			{
				if( loader != null )
				{		
					loader.Dispose();
				}

				if( host != null )
				{
					if( host.RootComponent != null )
					{
						host.DestroyComponent( host.RootComponent );
					}
					host.Dispose();
				}
				if( resxMemoryStream != null)
				{
					resxMemoryStream.Close();
				}
			}
			catch
			{

			}
			return code;
		}

		/// <summary>
		/// Calls to this method are compiled only when the DEBUG symbol is defined. It runs
		/// GenerateCode with ASCII encoding.
		/// </summary>
		[Conditional("DEBUG")]
		internal static void DumpCode( CodeTypeDeclaration codeUnit, string message )
		{
			Encoding encoding = Encoding.ASCII;
			GenerateCode( codeUnit, encoding );
		}

		/// <summary>
		/// Prints the type inside a temporary ARTemp namespace, with tab indentation and C-style
		/// braces on their own lines. The output goes through a MemoryStream in the given encoding,
		/// and the reader detects a byte order mark if one was written. Returns null when the
		/// provider yields no generator.
		/// </summary>
		private static string GenerateCode( CodeTypeDeclaration codeUnit, Encoding encodingToWrite )
		{
			CodeGeneratorOptions options = new CodeGeneratorOptions();
			options.BracingStyle = "C";
			options.ElseOnClosing = false;
			options.IndentString = "\t";
			options.BlankLinesBetweenMembers = false;


			CodeCompileUnit compileUnit = new CodeCompileUnit();

			CodeNamespace codeNamespace = new CodeNamespace( "ARTemp" );

			compileUnit.Namespaces.Add( codeNamespace );
			codeNamespace.Types.Add( codeUnit );

			CodeDomProvider provider = new Microsoft.CSharp.CSharpCodeProvider();
			ICodeGenerator codeGenerator = provider.CreateGenerator();
			if( codeGenerator == null )
			{
				return null;
			}
			string text;
			using ( MemoryStream ms = new MemoryStream() )
			{
				using ( StreamWriter sw = new StreamWriter(ms, encodingToWrite) )
				{
					codeGenerator.GenerateCodeFromCompileUnit( compileUnit, sw, options );
					sw.Flush();
					// Rewinds so the reader starts at the first byte the writer produced.
					ms.Position = 0;
					using( StreamReader sr = new StreamReader( ms, encodingToWrite, true) )
					{
						text = sr.ReadToEnd();
					}
				}
			}

			if( text == null )
			{
				throw new ApplicationException ( "Text returned null for initialize component 1" );
			}
			return  text;
		}

		/// <summary>
		/// Rewrites existing report source in four steps. It replaces the base class with the
		/// section report class and strips an inline XmlLayout assignment. It then swaps the
		/// InitializeReport body for replaceText, with event hookups carried over. Last, it renames
		/// InitializeReport to InitializeComponent everywhere.
		/// </summary>
		protected override string ReplaceClassNamesInFunctionText( string code, string replaceText, string assemblyAlias)
		{
			string oldCode = string.Empty;
			int baseClassIndex = -1;
			int brace	  = 0;

			// Singleline lets the match run across newlines from the namespace line to the class
			// header, and IgnoreCase also accepts names in other casing. Only the named groups are
			// captured.
			Regex regHasBaseClass = new Regex(@"(namespace)\s+(?<NamespaceName>\S+).*{.*(public|private)\s+(class)\s+(?<ClassName>\S+)\s*(:)\s*(?<BaseClass>ActiveReport|DataDynamics.QuaveRen.ActiveReport)", (RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace));
			Match mHasBaseClass = regHasBaseClass.Match(code); 
			if (mHasBaseClass.Success)
			{
				// The search starts three characters before the base-class name, which backs over
				// the colon and space; for example, group index 40 gives 37, still at or before
				// the name.
				if(mHasBaseClass.Groups["BaseClass"].Success)
					baseClassIndex = mHasBaseClass.Groups["BaseClass"].Index - 3;
			}
			StringBuilder sb = new StringBuilder(code);
			if(baseClassIndex != -1)			
			{
				// IndexOf for the short name also matches inside the qualified name, so the
				// qualified branch below runs when the short name is absent or is the tail of the
				// qualified name.
				int baseClassIndex2 = code.IndexOf("ActiveReport", baseClassIndex);

				if(baseClassIndex2 == -1 || code.IndexOf("DataDynamics.QuaveRen.ActiveReport", baseClassIndex) == baseClassIndex2 - "DataDynamics.QuaveRen.".Length)
				{
					baseClassIndex2 = code.IndexOf("DataDynamics.QuaveRen.ActiveReport", baseClassIndex);
					if(baseClassIndex2 != -1)
					{
						int chk = baseClassIndex2 + "DataDynamics.QuaveRen.ActiveReport".Length;
						// A name directly followed by the character '3' is left unchanged. The
						// length check also covers a name that ends the text.
						if(chk >= code.Length || code[chk] != '3')
						{
							sb.Remove(baseClassIndex2, "DataDynamics.QuaveRen.ActiveReport".Length);
							sb.Insert(baseClassIndex2, "GrapeCity.QuaveRen.SectionReport");
						}
					}
				}
				else
				{
					int chk = baseClassIndex2 + "ActiveReport".Length;
					if(chk >= code.Length || code[chk] != '3')
					{
						sb.Remove(baseClassIndex2, "ActiveReport".Length);
						sb.Insert(baseClassIndex2, "GrapeCity.QuaveRen.SectionReport");
					}
				}
			}

			code = sb.ToString();
			//resolve layout changes:
			int iIndexOfLayout = code.IndexOf("this.XmlLayout = \"");
			// Removes everything from the XmlLayout assignment through the first >"; after it, and
			// adding 3 skips those three characters. For example, this.XmlLayout = "<a/>"; is cut
			// out entirely.
			if(iIndexOfLayout != -1)
			{
				int iIndexEndOfLayout = code.IndexOf(">\";", iIndexOfLayout);
				if(iIndexEndOfLayout != -1)
				{
					iIndexEndOfLayout += 3;
					code = code.Substring(0,iIndexOfLayout) + code.Substring(iIndexEndOfLayout, code.Length - iIndexEndOfLayout);
				}
			}

			// oldCode runs from the opening brace after the private or public InitializeReport
			// signature through the first '}' after that brace, inclusive. initLen is brace -
			// indexStart + 1; for example, a brace at 210 and indexStart 100 give 111 characters.
			// If either index is missing, oldCode stays empty and no body is replaced.
			int indexStart = code.IndexOf(INITIALIZEREPORT_CSHARP1);
			if (indexStart == -1) indexStart = code.IndexOf(INITIALIZEREPORT_CSHARP2);
			if( indexStart != -1 )
			{
				indexStart = code.IndexOf('{', indexStart );
			}
			if( indexStart != -1 )
			{
				brace = code.IndexOf( '}', indexStart );
			}
		
			int initLen = brace - indexStart + 1;
			if ( indexStart != -1 && brace != -1 && brace > indexStart )
			{
				oldCode = code.Substring( indexStart, initLen );
			}

			//create string containing all event functions from the old code
			string events = FindEventsInOldCode(oldCode);
			if (events != string.Empty)
			{
				// replaceText must be at least two characters long here, or Insert throws.
				replaceText = replaceText.Insert(replaceText.Length - 2, events);
			}

			if(oldCode != null && oldCode != string.Empty)
			{
				// Replace swaps every occurrence of the exact old body text, not only the one
				// located above.
				code = code.Replace( oldCode, replaceText );
			}

			// This is a plain text replace, so every occurrence changes, including calls, comments
			// and longer identifiers that contain the name.
			code = code.Replace( "InitializeReport", "InitializeComponent" );

			return code;
		}

		/// <summary>
		/// Points the resource manager at className by replacing the text from the constructor
		/// prefix through the first ';' after it with prefix + className + "));". For example,
		/// ...(typeof(OldReport)); becomes ...(typeof(NewReport));. Every identical occurrence is
		/// replaced, and text without the prefix or a later ';' is returned unchanged.
		/// </summary>
		protected override string ReplaceClassName(string code, string className)
		{
			int indexStart = code.IndexOf( RESOURCE_CS_2005);
			if (indexStart == -1)
				return code;

			int indexEnd = code.IndexOf(";", indexStart); 
			if (indexEnd == -1)
				return code;

			if( indexStart == -1 && indexEnd == -1 )
			{
				return code;
			}
			string sValue = RESOURCE_CS_2005 + className + "));";
			string replaceText = code.Substring( indexStart, indexEnd - indexStart + 1 );
			if( replaceText != string.Empty && replaceText != null )
			{
				code = code.Replace( replaceText, sValue );
			}

			return code;
		}

		protected override string FindClassName(string code)
		{
			//this only handles our code, any user code will not contain this:
			if (code.IndexOf(RESOURCE_CS_2005) == -1)
				return string.Empty;

			// Returns the name from the first "class X : Y" header, whatever class that is.
			Match mClass = Regex.Match(code, @"(class)\s+(?<ClassName>\w+)\s*:\s*(?<BaseClass>\w+)");
			if (mClass.Success && mClass.Groups["ClassName"].Success)
			{
				return mClass.Groups["ClassName"].Value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the InitializeComponent body from its opening brace through the end index that
		/// FindEndOfInitializeComponent gives, inclusive. It returns an empty string when the
		/// signature, the brace or the end is not found.
		/// </summary>
		protected override string GetInintializedComponentInnerText( string text )
		{
			int indexStart = text.IndexOf( INITIALIZECOMPONENT_CSHARP );
			if( indexStart != -1 )
			{
				indexStart = text.IndexOf( '{', indexStart );
			}
			int indexEnd = -1;
			if ( indexStart != -1)
			{
				indexEnd = FindEndOfInitializeComponent( text, indexStart );
			}

			string currentInitializeComponent = string.Empty;
			if ( indexStart != -1 && indexEnd != -1 && indexEnd > indexStart )
			{
				currentInitializeComponent = text.Substring( indexStart, indexEnd - indexStart + 1 );
			}
			return currentInitializeComponent;
		}

		/// <summary>
		/// Generate a default code file for a newly converted report
		/// </summary>
		protected override string GenDefaultCodeFile(System.Text.Encoding encoding, string rpxFileName, string nameSpace, out string code)
		{
			//create the code path
			string className = Path.GetFileNameWithoutExtension(rpxFileName);
			// Spaces become underscores, so the file name and the class name put into the template
			// are the same text; for example, My Report.rpx gives My_Report and My_Report.cs.
			className = className.Replace(' ', '_');
			string dirPath = Path.GetDirectoryName(rpxFileName);
			// The path is the layout file's directory joined with a backslash. FileMode.Create
			// below overwrites any existing file at that path.
			string path = string.Format("{0}\\{1}.cs", dirPath, className); 

			code = Converter.Resources.ActiveReport_cs;
			code = code.Replace("[!output SAFE_NAMESPACE_NAME]", nameSpace);
			code = code.Replace("[!output SAFE_CLASS_NAME]", className);

			//create file using encoding from the project
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				using (StreamWriter bw = new StreamWriter(fs, encoding))
				{
					// The code text is written as is, with no length prefix.
					bw.Write(code);
				}
			}
			return path;
		}

		/// <summary>
		/// Collects event hookup text from oldCode. From the first "+=" it walks back to the
		/// nearest ';' or '{', then takes the text after it up to the first '}' after the "+=". For
		/// "{ a(); x += h; }" this yields " x += h; ". Statements after the first hookup and before
		/// that '}' are included as well.
		/// </summary>
		protected override string FindEventsInOldCode(string oldCode)
		{
			string events = String.Empty;
			int iIndex = oldCode.IndexOf("+="); // Hook for Event Handler exists only when "+=" exists.
			if(iIndex == -1)
				return events;
			int iEventStart = iIndex;
			int iEventEnd = -1;

			do
			{
				// The pre-decrement tests the character before the current position first, so the
				// '+' itself is never examined.
				if(oldCode[--iEventStart] == ';')
				{
					iEventEnd = iEventStart;
					break;
				}
				else if(oldCode[iEventStart] == '{')
				{
					// Reaching '{' first means the hookup is the first statement, so the captured
					// text starts right after the brace.
					iEventEnd = iEventStart;
					break;
				}
			}
			while(iEventEnd == -1);
			if(iEventEnd == -1)
				return events;
			int iIndexEnd = oldCode.IndexOf('}', iIndex);
			if(iIndexEnd == -1)
				return events;

			// Steps past the ';' or '{' so that it is not part of the result.
			++iEventEnd;
			if(iEventEnd >= oldCode.Length)
				return events;

			events = oldCode.Substring(iEventEnd, iIndexEnd - iEventEnd);
			return events;
		}
	}
}
