/*
 * Converts a report layout file into Visual Basic designer code and rewrites existing VB report
 * code to match it. GetInintializedComponentText loads the layout through a designer loader and
 * host and prints the CodeDOM type with the VB provider. It then cuts out InitializeComponent with
 * GetInintializedComponentInnerText and also returns field declarations and generated resources.
 * The other overrides edit plain source text: they swap the report base class, drop an inline
 * layout assignment, replace the old InitializeReport body and set the class name in the
 * resource-manager call. Method ends are found by the End Sub text, and no event hookups are
 * carried over.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Text;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Summary description for VBReport.
	/// </summary>

	internal class VBReport : Report
	{
		/// <summary>
		/// These signatures are matched verbatim and case-sensitively by IndexOf.
		/// </summary>
		private const string INITIALIZECOMPONENT_VB = "Private Sub InitializeComponent()";
		private const string INITIALIZEREPORT_VB1 = "Private Sub InitializeReport()";
		private const string INITIALIZEREPORT_VB2 = "Public Sub InitializeReport()";
		private const string ENDCOMPONENT_VB = "End Sub";
		private const string RESOURCE_VB_2005 = "New System.ComponentModel.ComponentResourceManager(GetType(";


		internal VBReport(EnvDTE.ProjectItem rpxItem, bool replaceRpxReports, System.ComponentModel.Design.ServiceContainer serviceContainer, IUIService uiService, Encoding encodingToWrite)
			: base (rpxItem, replaceRpxReports, serviceContainer, uiService, encodingToWrite)
		{
		}


		/// <summary>
		/// Follows the same flow as the C# variant but emits VB with four-space indentation. It
		/// returns the text from the InitializeComponent signature up to its End Sub, or null when
		/// no generator is available.
		/// </summary>
		protected override string GetInintializedComponentText(Encoding encodingToWrite, string rpxFileName, string codeFileName, bool hasDataSource, string dsTypeName, bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables)
		{
			resxMemoryStream = null;
			memberVariables = string.Empty;
			ConverterDesignerLoader loader = new ConverterDesignerLoader( rpxFileName );
			DesignerHost host = new DesignerHost(ServiceContainer);
			host.LoadDocument(loader);
	
			// Loader errors are joined into one exception message, one CRLF-terminated line each.
			if( loader.Errors.Count > 0 )
			{
				StringBuilder sbuilder = new StringBuilder();
				foreach( string sError in loader.Errors )
				{
					sbuilder.AppendFormat( "{0}\r\n", sError );
				}
				throw new ApplicationException( sbuilder.ToString() );
			}

			CodeTypeDeclaration codeUnit = loader.GenerateInitializeComponent( Path.GetFileNameWithoutExtension( codeFileName ) );
			if( codeUnit == null )
			{
				throw new ApplicationException( Resources.CouldNotGenerateInitializeComponent );
			}

			//we have to change the reference to the data source if it exists
			if( hasDataSource )
			{
				// Appends an assignment of the cast DataSource to the ds field as the last
				// statement of InitializeComponent, after every other generated statement.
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

			CodeGeneratorOptions options = new CodeGeneratorOptions();
			options.BracingStyle = "C";
			options.ElseOnClosing = false;
			options.IndentString = "    ";
			options.BlankLinesBetweenMembers = false;

			CodeCompileUnit compileUnit = new CodeCompileUnit();

			CodeNamespace codeNamespace = new CodeNamespace( "ARTemp" );

			compileUnit.Namespaces.Add( codeNamespace );
			codeNamespace.Types.Add( codeUnit );

			CodeDomProvider provider = new Microsoft.VisualBasic.VBCodeProvider();
			ICodeGenerator codeGenerator = provider.CreateGenerator();
			if (codeGenerator == null)
			{
				return null;
			}

			// The generated text is written to a memory stream and read back from the start. The
			// reader detects a byte order mark if the encoding wrote one.
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter( ms, encodingToWrite );
			codeGenerator.GenerateCodeFromCompileUnit( compileUnit, sw, options );
			sw.Flush();

			ms.Position = 0;
			StreamReader sr = new StreamReader( ms, encodingToWrite, true);

			string text = sr.ReadToEnd();
			sr.Close();
			sw.Close();

			if( text == null )
			{
				throw new ApplicationException ( "Text returned null for intialize component 1" );
			}

			DesignerSerializationManager dsm = loader.GetService( typeof( IDesignerSerializationManager) ) as DesignerSerializationManager;
			if( dsm != null )
			{
				dsm.Terminate( null );
			}
			resxMemoryStream = loader.GenerateResources();

			if ( getMemberVariables )
			{
				//get the member variables of the designer
				Match mClassStart = Regex.Match(text, @"(Class)\s+(?<ClassName>\w+)\s*(Inherits)\s*(?<TypeName>\S+)\s+");
				if (mClassStart.Success)
				{
					Match mClassEnd = Regex.Match(text, @"\s+(Private|Public)\s+(Sub InitializeComponent())");
					if (mClassEnd.Success)
					{
						// memberVariables is the text between the whitespace that ends the
						// Inherits clause match and the whitespace before the InitializeComponent
						// signature.
						int classStart = mClassStart.Index + mClassStart.Length;
						int classEnd = mClassEnd.Index;
						memberVariables = text.Substring(classStart, classEnd - classStart);
					}
				}
			}

			text = GetInintializedComponentInnerText(text);
			
			// Errors during cleanup are ignored so the extracted text is still returned.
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
				if( ms != null )
				{
					ms.Close();
				}
				if( resxMemoryStream != null)
				{
					resxMemoryStream.Close();
				}
			}
			catch
			{

			}

			return text;
		}

		/// <summary>
		/// Rewrites existing VB report source in four steps. It swaps the class after Inherits for
		/// the section report class and strips an inline Me.XmlLayout assignment. It then replaces
		/// the InitializeReport text with replaceText and renames InitializeReport to
		/// InitializeComponent everywhere.
		/// </summary>
		protected override string ReplaceClassNamesInFunctionText( string code, string replaceText, string assemblyAlias )
		{			
			int brace = 0;
			int baseClassIndex = -1;

			// Singleline lets the match run from the class line across newlines to Inherits. Only
			// the named groups are captured.
			Regex regHasBaseClass = new Regex(@"(Public)\s+(Class)\s+(?<ClassName>\S+).*(Inherits)\s+(?<BaseClass>ActiveReport|DataDynamics.QuaveRen.ActiveReport)", (RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace));
			Match mHasBaseClass = regHasBaseClass.Match(code); 
			if (mHasBaseClass.Success)
			{
				if(mHasBaseClass.Groups["BaseClass"].Success)
					baseClassIndex = mHasBaseClass.Groups["BaseClass"].Index - 3;
			}
			StringBuilder sb = new StringBuilder(code);
			if(baseClassIndex != -1)			
			{
				// A BaseClass value longer than the short name means the qualified form matched.
				// In that case the short-name search is skipped by using -1, and the qualified
				// branch below handles the name, so the short name inside the qualified one is
				// never hit.
				int baseClassIndex2 = mHasBaseClass.Groups["BaseClass"].Value.Length > "ActiveReport".Length ? -1 : code.IndexOf("ActiveReport", baseClassIndex);

				if(baseClassIndex2 == -1)
				{
					baseClassIndex2 = code.IndexOf("DataDynamics.QuaveRen.ActiveReport", baseClassIndex);
					if(baseClassIndex2 != -1)
					{
						int chk = baseClassIndex2 + "DataDynamics.QuaveRen.ActiveReport".Length;
						// A name directly followed by the character '3' is left unchanged. The
						// length check also covers a name at the very end of the text.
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
			int iIndexOfLayout = code.IndexOf("Me.XmlLayout = \"");
			if(iIndexOfLayout != -1)
			{
				// The layout assignment is cut through its closing >" only when text follows it.
				// For example, with '>' at 498 in a 900-character text, the end becomes 500 and
				// characters from 500 on are kept.
				int iIndexEndOfLayout = code.IndexOf(">\"", iIndexOfLayout);
				if(iIndexEndOfLayout != -1)
				{
					iIndexEndOfLayout += 2;
					if(iIndexEndOfLayout < code.Length)
					{
						code = code.Substring(0,iIndexOfLayout) + code.Substring(iIndexEndOfLayout, code.Length - iIndexEndOfLayout);
					}
				}
			}

			// oldCode runs from the start of the InitializeReport signature up to, but not
			// including, the next End Sub. The signature line itself is part of the replaced text.
			int indexStart = code.IndexOf(INITIALIZEREPORT_VB1);
			if (indexStart == -1) 
				indexStart = code.IndexOf(INITIALIZEREPORT_VB2);
			if( indexStart != -1 )
			{
				brace = code.IndexOf( ENDCOMPONENT_VB, indexStart );
			}
		
			int initLen = brace - indexStart;
			string oldCode = string.Empty;
			if ( indexStart != -1 && brace != -1 && brace > indexStart )
			{
				oldCode = code.Substring( indexStart, initLen );
			}
		
			string events = string.Empty;
			if (events != string.Empty)
			{
				replaceText = replaceText.Insert(replaceText.Length - 2, events);
			}

			if(oldCode != null && oldCode != string.Empty)
			{
				// A trailing CRLF, or CRLF plus one tab, is dropped from oldCode so the line break
				// and indentation before End Sub survive the replacement.
				if (oldCode.EndsWith("\r\n\t") || oldCode.EndsWith("\r\n"))
				{
					if (oldCode.EndsWith("\r\n\t"))
						oldCode = oldCode.Substring(0, oldCode.Length - 3);
					else 
						oldCode = oldCode.Substring(0, oldCode.Length - 2);
				}					
				code = code.Replace( oldCode, replaceText );
			}

			// This is a plain text rename, so every occurrence changes, including calls and
			// comments.
			code = code.Replace( "InitializeReport", "InitializeComponent" );

			return code;
		}

		/// <summary>
		/// Replaces the text from the resource-manager prefix through the first ')' after it with
		/// prefix + className + ")". For example, ...(GetType(OldReport) becomes
		/// ...(GetType(NewReport). The outer closing parenthesis lies outside the replaced span and
		/// stays in place.
		/// </summary>
		protected override string ReplaceClassName( string code, string className)
		{			
			int indexStart = code.IndexOf( RESOURCE_VB_2005);
			if (indexStart == -1)
				return code;

			int indexEnd = code.IndexOf(')', indexStart); 
			if (indexEnd == -1)
				return code;

			indexEnd = code.IndexOf(')', indexEnd); 
			if (indexEnd == -1)
				return code;

			if( indexStart == -1 && indexEnd == -1 )
			{
				return code;
			}
			string sValue = RESOURCE_VB_2005 + className + ")";
			string replaceText = code.Substring( indexStart, indexEnd - indexStart + 1 );
			if( replaceText != string.Empty && replaceText != null )
			{
				code = code.Replace( replaceText, sValue );
			}

			return code;
		}

		/// <summary>
		/// Returns the first class name that precedes Inherits, but only for text containing the
		/// resource-manager prefix; otherwise it returns an empty string.
		/// </summary>
		protected override string FindClassName( string code )
		{
			//this only handles our code, any user code will not contain this:
			if (code.IndexOf(RESOURCE_VB_2005) == -1)
				return string.Empty;

			Match mClass = Regex.Match(code, @"(Class)\s+(?<ClassName>\w+)\s*(Inherits)");
			if (mClass.Success && mClass.Groups["ClassName"].Success)
			{
				return mClass.Groups["ClassName"].Value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Takes the text from the InitializeComponent signature up to, but not including, the last
		/// End Sub in the text. The backward search from the end stops before reaching the
		/// signature. The result is empty when either is missing.
		/// </summary>
		protected override string GetInintializedComponentInnerText( string text )
		{
			int indexEnd = -1;
			int indexStart = text.IndexOf( INITIALIZECOMPONENT_VB );
			if ( indexStart != -1 )
			{
				indexEnd = text.LastIndexOf(ENDCOMPONENT_VB, text.Length - 1, text.Length - 1 - indexStart);
			}
			string currentInitializeComponent = string.Empty;
			if ( indexStart != -1 && indexEnd != -1 && indexEnd > indexStart )
			{
				currentInitializeComponent = text.Substring( indexStart, indexEnd - indexStart );																
			}
			return currentInitializeComponent;
		}

		#region Default vb code file generation
		/// <summary>
		/// Builds the code file path from the layout file's directory and name with a .vb
		/// extension, using the file name unchanged as the class name. It fills the template's
		/// namespace and class placeholders, overwrites any existing file at that path, and returns
		/// the path.
		/// </summary>
		protected override string GenDefaultCodeFile(System.Text.Encoding encoding, string rpxFileName, string nameSpace, out string code)
		{
			//create the code path
			string className = Path.GetFileNameWithoutExtension(rpxFileName);
			string dirPath = Path.GetDirectoryName(rpxFileName);
			code = Converter.Resources.ActiveReport_vb;
			code = code.Replace("[!output SAFE_NAMESPACE_NAME]", nameSpace);
			code = code.Replace("[!output SAFE_CLASS_NAME]", className);
			string path = string.Format("{0}\\{1}.vb", dirPath, className); 

			//create file using encoding from the project
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				using (StreamWriter bw = new StreamWriter(fs, encoding))
				{
					// The text is written as plain text in the project encoding.
					bw.Write(code);
				}
			}
			return path;
		}
		#endregion

		/// <summary>
		/// VB reports carry no event hookup text over, so the result is always empty.
		/// </summary>
		protected override string FindEventsInOldCode(string oldCode)
		{
			return String.Empty;
		}
	}
}
