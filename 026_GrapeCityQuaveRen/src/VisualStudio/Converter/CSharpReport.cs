/*
 * Converts a report layout file into C# code for a code-based report, and rewrites existing report
 * code to use that code. GetInintializedComponentText loads the layout through a designer host and
 * turns the loader's CodeDOM type into C# text with GenerateCode, inside a temporary ARTemp
 * namespace. If asked, it cuts out the field declarations between the class's opening brace and
 * InitializeComponent, then trims the text down to the InitializeComponent body.
 * ReplaceClassNamesInFunctionText renames the base class, drops an inline XmlLayout assignment,
 * and swaps the old InitializeReport body for supplied text that keeps event wiring found by
 * FindEventsInOldCode. ReplaceClassName and FindClassName act on the resource manager construction
 * line, and GenDefaultCodeFile writes a starter .cs file from a template.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using EnvDTE;
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms.Design;
    using DesignerHost = GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;
    using DesignerSerializationManager = GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationManager;

    /// <summary>
    /// C# implementation of Report. Every text step here finds code with plain IndexOf calls and
    /// regular expressions, so it only works on text that contains the exact signatures and
    /// prefixes in the constants below.
    /// </summary>
    internal class CSharpReport : Report
    {
        /// <summary>
        /// Brace characters used by the IndexOf searches that locate method bodies.
        /// </summary>
        private const char StartParenthesis = '{';
        private const char EndParenthesis = '}';
        protected const string ENDREGION = "#endregion";
        /// <summary>
        /// Exact signatures that are searched for. If the code differs in spacing or modifiers, the
        /// search finds nothing and that body is left alone (or comes back empty).
        /// </summary>
        private const string INITIALIZECOMPONENT_CSHARP = "private void InitializeComponent()";
        private const string INITIALIZEREPORT_CSHARP1 = "private void InitializeReport()";
        private const string INITIALIZEREPORT_CSHARP2 = "public void InitializeReport()";
        /// <summary>
        /// Prefix of the resource manager construction in designer code. ReplaceClassName and
        /// FindClassName act only when this text is present.
        /// </summary>
        private const string RESOURCE_CS_2005 = "new System.ComponentModel.ComponentResourceManager(typeof(";

        internal CSharpReport(EnvDTE.ProjectItem rpxItem, bool replaceRpxReports, ServiceContainer serviceContainer, IUIService uiService, System.Text.Encoding encodingToWrite)
            : base(rpxItem, replaceRpxReports, serviceContainer, uiService, encodingToWrite)
        {
        }

        /// <summary>
        /// Returns the brace-enclosed body of the generated InitializeComponent, or null when no C#
        /// generator could be created. The .resx stream and, when getMemberVariables is set, the
        /// raw field declarations come back through the out parameters. Loader errors or a missing
        /// code type raise ApplicationException.
        /// </summary>
        protected override string GetInintializedComponentText(System.Text.Encoding encodingToWrite, string rpxFileName, string codeFileName, bool hasDataSource, string dsTypeName, bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables)
        {
            resxMemoryStream = null;
            memberVariables = String.Empty;

            // The host must load the document before the loader can report errors or generate
            // code.
            ConverterDesignerLoader loader = new ConverterDesignerLoader(rpxFileName);
            DesignerHost host = new DesignerHost(this.ServiceContainer);

            host.LoadDocument(loader);
            // All loader errors are joined into one exception message, one per line. The host is
            // disposed here because this path never reaches the cleanup at the end.
            if (loader.Errors.Count > 0)
            {
                StringBuilder message = new StringBuilder();
                foreach (string error in loader.Errors)
                {
                    message.AppendFormat("{0}\r\n", error);
                }
                host.Dispose();
                throw new ApplicationException(message.ToString());
            }

            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(codeFileName);
            // The loader builds a CodeDOM type from the loaded components and is passed the code
            // file's name without extension, so Invoice.cs gives Invoice.
            CodeTypeDeclaration codeUnit = loader.GenerateInitializeComponent(fileNameWithoutExtension);
            if (codeUnit == null)
            {
                host.Dispose();
                throw new ApplicationException(Resources.CouldNotGenerateInitializeComponent);
            }

            // For a bound report, InitializeComponent gets one more statement, this.ds =
            // (dsTypeName)(this.DataSource), appended after all generated statements. Only methods
            // named exactly InitializeComponent are changed.
            if (hasDataSource)
            {
                foreach (CodeTypeMember member in codeUnit.Members)
                {
                    if (member is CodeMemberMethod)
                    {
                        CodeMemberMethod memberMethodInitComp = member as CodeMemberMethod;
                        if(memberMethodInitComp.Name.CompareTo("InitializeComponent") == 0)
                        {
                            //this.ds = (<Namespace>.<DataSource>)(this.DataSource);
                            CodeFieldReferenceExpression fieldThisDs = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "ds");
                            CodeExpression expDataSource = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "DataSource");
                            CodeExpression expCast = new CodeCastExpression(dsTypeName, expDataSource);
                            CodeAssignStatement stmntAssignDS = new CodeAssignStatement(fieldThisDs, expCast);
                            memberMethodInitComp.Statements.Add(stmntAssignDS);
                        }
                    }
                }
            }

            // Null here means no generator was created, and that null is passed straight back to
            // the caller.
            string initializeComponentText = GenerateCode(codeUnit, encodingToWrite);
            if (initializeComponentText == null)
            {
                host.Dispose();
                return null;
            }

            // The serialization session is ended before GenerateResources is called, keeping that
            // order of calls on the loader.
            DesignerSerializationManager serializationManager = loader.GetService(typeof(System.ComponentModel.Design.Serialization.IDesignerSerializationManager)) as DesignerSerializationManager;
            if (serializationManager != null)
            {
                serializationManager.Terminate(null);
            }
            resxMemoryStream = loader.GenerateResources();

            if (getMemberVariables)
            {
                // The first pattern matches the class header through its opening brace and
                // trailing whitespace, and the second matches the InitializeComponent signature
                // with its leading whitespace. The text between the two is the field block.
                // Example: for "class R : Base {\n\tprivate Label l;\n\tprivate void
                // InitializeComponent()", memberVariables is "private Label l;".
                Regex regEx = new Regex("(class)\\s+(?<ClassName>\\w+)\\s*:\\s*(?<BaseClass>\\S+)\\s*({)\\s*");
                Match m = regEx.Match(initializeComponentText);
                if (m.Success)
                {
                    Regex regEx2 = new Regex("\\s+(private|public)\\s+(void InitializeComponent())");
                    Match m2 = regEx2.Match(initializeComponentText);
                    if (m2.Success)
                    {
                        int startMemberVariablesIndex = m.Index + m.Length;
                        int length = m2.Index - startMemberVariablesIndex;
                        memberVariables = initializeComponentText.Substring(startMemberVariablesIndex, length);
                    }
                }
            }

            // From here on, only the InitializeComponent body is kept, braces included. The
            // namespace, class header and fields are dropped.
            initializeComponentText = GetInintializedComponentInnerText(initializeComponentText);

            // Cleanup destroys the root component before it disposes the host. Any exception
            // raised during cleanup is swallowed, so the text is still returned.
            try
            {
                if (loader != null)
                {
                    loader.Dispose();
                }
                if (host != null)
                {
                    if (host.RootComponent != null)
                    {
                        host.DestroyComponent(host.RootComponent);
                    }
                    host.Dispose();
                }

                if (resxMemoryStream != null)
                {
                    resxMemoryStream.Close();
                }
            }
            catch
            {
            }

            return initializeComponentText;
        }

        /// <summary>
        /// Calls to this method are compiled away unless the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void DumpCode(CodeTypeDeclaration codeUnit, string message)
        {
            System.Text.Encoding utf8WithoutBOM = System.Text.Encoding.ASCII;
            string code = GenerateCode(codeUnit, utf8WithoutBOM);
        }

        /// <summary>
        /// Wraps the type in a throwaway ARTemp namespace so CodeDOM can emit a whole compile unit,
        /// writes it to memory in the given encoding, then reads it back as a string. The options
        /// give C-style braces on their own lines, tab indents and no blank lines between members.
        /// The brace searches in this class run on text in that layout.
        /// </summary>
        private static string GenerateCode(CodeTypeDeclaration codeUnit, System.Text.Encoding encodingToWrite)
        {
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BracingStyle = "C";
            options.ElseOnClosing = false;
            options.IndentString = "\t";
            options.BlankLinesBetweenMembers = false;

            CodeCompileUnit codeGenerator = new CodeCompileUnit();
            System.CodeDom.CodeNamespace aRTempSpace = new System.CodeDom.CodeNamespace("ARTemp");
            codeGenerator.Namespaces.Add(aRTempSpace);
            aRTempSpace.Types.Add(codeUnit);

            // If no generator is returned, the method returns null and no text is produced.
            ICodeGenerator codeGen = new Microsoft.CSharp.CSharpCodeProvider().CreateGenerator();
            if (codeGen == null)
            {
                return null;
            }
            
            string initializeComponentText;
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                using (System.IO.StreamWriter streamWriter = new StreamWriter(memoryStream, encodingToWrite))
                {
                    codeGen.GenerateCodeFromCompileUnit(codeGenerator, streamWriter, options);
                    // Flushing before rewinding is required; otherwise text still held in the
                    // writer's buffer would be missing from the read.
                    streamWriter.Flush();

                    memoryStream.Position = 0;
                    // The reader uses the same encoding and detects a byte order mark, so a
                    // preamble written by the encoding is not returned as text.
                    using (StreamReader textReader = new StreamReader(memoryStream, encodingToWrite, true))
                    {
                        initializeComponentText = textReader.ReadToEnd();
                    }
                }
            }
            if (initializeComponentText == null)
            {
                throw new ApplicationException("Text returned null for initialize component 1");
            }
            return initializeComponentText;
        }

        /// <summary>
        /// Rewrites user report code in three passes: it renames the base class, removes an inline
        /// XmlLayout string, and replaces the InitializeReport body with replaceText. Finally,
        /// every "InitializeReport" in the code becomes "InitializeComponent".
        /// </summary>
        protected override string ReplaceClassNamesInFunctionText(string code, string replaceText, string assemblyAlias)
        {
            // This regex only finds classes deriving from ActiveReport or
            // DataDynamics.QuaveRen.ActiveReport, and the match can span lines because of
            // Singleline.
            Regex findNameSpaceRegEx = new Regex("(namespace)\\s+(?<NamespaceName>\\S+).*{.*(public|private)\\s+(class)\\s+(?<ClassName>\\S+)\\s*(:)\\s*(?<BaseClass>ActiveReport|DataDynamics.QuaveRen.ActiveReport)", RegexOptions.Singleline | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);
            Match MatchRegEx = findNameSpaceRegEx.Match(code);
            string baseClassName = String.Empty;
            int baseNamePos = -1;
            int endRegion = 0;
            if (MatchRegEx.Success && MatchRegEx.Groups["BaseClass"].Success)
            {
                // Stepping back three characters starts the later IndexOf searches just before the
                // matched base class name, so they find that occurrence and not an earlier one.
                baseNamePos = MatchRegEx.Groups["BaseClass"].Index -3;
            }

            StringBuilder resultCode = new StringBuilder(code);
            if (baseNamePos != -1)
            {
                // The short name is tried first, and the fully qualified name is tried when the
                // short name is absent from that point on or is the tail of the qualified name.
                int changePoint = code.IndexOf("ActiveReport", baseNamePos);
                // Example: the base "DataDynamics.QuaveRen.ActiveReport" starts at 100, so the
                // short name is found at 122. The qualified name is found at 100, which is 122
                // minus 22, so the qualified branch runs and the whole name is replaced.
                if (changePoint == -1 || code.IndexOf("DataDynamics.QuaveRen.ActiveReport", baseNamePos) == changePoint - "DataDynamics.QuaveRen.".Length)
                {
                    changePoint = code.IndexOf("DataDynamics.QuaveRen.ActiveReport", baseNamePos);
                    if (changePoint != -1)
                    {
                        int idx = changePoint + "DataDynamics.QuaveRen.ActiveReport".Length;
                        // A following '3' means the name is really ActiveReport3, which is left
                        // unchanged. A name that ends the text is still replaced.
                        if (code.Length <= idx || code[idx] != '3')
                        {
                            // The edit is made at the same index in the StringBuilder, which is
                            // valid because nothing before that index has changed yet.
                            resultCode.Remove(changePoint, "DataDynamics.QuaveRen.ActiveReport".Length);
                            resultCode.Insert(changePoint, "GrapeCity.QuaveRen.SectionReport");
                        }
                    }
                }
                else
                {
                    int idx = changePoint + "ActiveReport".Length;
                    if (code.Length <= idx || code[idx] != '3')
                    {
                        resultCode.Remove(changePoint, "ActiveReport".Length);
                        resultCode.Insert(changePoint, "GrapeCity.QuaveRen.SectionReport");
                    }
                }
            }
            code = resultCode.ToString();

            // Removed from the CS this.XmlLayout = "<?xml version..." - need to replace this with the content
            // of the .cs file typically in the form: InitializeReport
            int startFind3 = code.IndexOf(@"this.XmlLayout = """);

            if (startFind3 != -1)
            {
                // The string is taken to end at the first '>' followed by a quote and semicolon.
                // The whole assignment, through that semicolon, is removed.
                int endXML = code.IndexOf(@">"";", startFind3);
                if (endXML != -1)
                {
                    endXML = endXML + @">"";".Length;
                    code = code.Substring(0, startFind3) + code.Substring(endXML, code.Length - endXML);
                }
            }

            // The old body runs from the first '{' after either signature to the first '}' after
            // that brace. The text includes both braces and is kept in baseClassName.
            int startFindCode = code.IndexOf(INITIALIZEREPORT_CSHARP1);
            if (startFindCode == -1)
            {
                // Try again: 
                startFindCode = code.IndexOf(INITIALIZEREPORT_CSHARP2);
            }
            if (startFindCode != -1)
            {
                startFindCode = code.IndexOf(StartParenthesis, startFindCode);
            }
            if (startFindCode != -1)
            {
                endRegion = code.IndexOf(EndParenthesis, startFindCode);
            }
            // count is only used when both indices are valid and the closing brace comes after the
            // opening one. Otherwise baseClassName stays empty and no body replacement happens.
            int count = (endRegion - startFindCode) + 1;
            if (startFindCode != -1 && endRegion != -1 && endRegion > startFindCode)
            {
                baseClassName = code.Substring(startFindCode, count);
            }

            // Event subscriptions found in the old body are inserted ahead of the last two
            // characters of replaceText.
            string foundEvents = FindEventsInOldCode(baseClassName);
            if (foundEvents != string.Empty)
            {
                replaceText = replaceText.Insert(replaceText.Length - 2, foundEvents);
            }

            if (baseClassName != null && baseClassName != string.Empty)
            {
                // String.Replace swaps every occurrence of the old body text, not just the first
                // one.
                code = code.Replace(baseClassName, replaceText);
            }

            // Replace generated InitializeReport with InitializeComponent
            code = code.Replace("InitializeReport", "InitializeComponent");

            return code;
        }

        /// <summary>
        /// Rewrites the resource manager construction, from its prefix up to the next ';', to use
        /// typeof(className), and replaces every identical occurrence. Without the prefix or a
        /// later ';', the code is returned unchanged. Example:
        /// "...ComponentResourceManager(typeof(Old));" with className New becomes
        /// "...ComponentResourceManager(typeof(New));".
        /// </summary>
        protected override string ReplaceClassName(string code, string className)
        {
            int resName = code.IndexOf(RESOURCE_CS_2005);
            if (resName == -1)
            {
                return code;
            }

            int closeParen = code.IndexOf(";", resName);
            if (closeParen == -1)
            {
                return code;
            }
            if (resName == -1 && closeParen == -1)
            {
                return code;
            }

            string newText = RESOURCE_CS_2005 + className + "));";
            string oldText = code.Substring(resName, (closeParen - resName) + 1);
            if (oldText != string.Empty && oldText != null)
            {
                code = code.Replace(oldText, newText);
            }
            return code;
        }

        /// <summary>
        /// Returns the first name matched as "class Name : Base", but only for code that constructs
        /// a resource manager. Otherwise, or when nothing matches, it returns an empty string.
        /// </summary>
        protected override string FindClassName(string code)
        {
            if (code.IndexOf(RESOURCE_CS_2005) == -1)
            {
                return String.Empty;
            }

            Match MatchRegEx = Regex.Match(code, "(class)\\s+(?<ClassName>\\w+)\\s*:\\s*(?<BaseClass>\\w+)");
            if (MatchRegEx.Success && MatchRegEx.Groups["ClassName"].Success)
            {
                return MatchRegEx.Groups["ClassName"].Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns InitializeComponent from its opening brace through the end brace located by
        /// FindEndOfInitializeComponent, both included. Returns an empty string if the signature or
        /// either brace is not found.
        /// </summary>
        protected override string GetInintializedComponentInnerText(string text)
        {
            int start = text.IndexOf(INITIALIZECOMPONENT_CSHARP);
            if (start != -1)
            {
                start = text.IndexOf(StartParenthesis, start);
            }
            int end = -1;
            if (start != -1)
            {
                // skip to get to first end parenthesis, because start string already had the first start parenthesis
                end = FindEndOfInitializeComponent(text, start);
            }

            string initialize = String.Empty;
            if (start != -1 && end != -1 && end > start)
            {
                initialize = text.Substring(start, (end - start) + 1);
            }
            return initialize;
        }

        /// <summary>
        /// Creates a .cs file next to the layout file, replacing spaces in the name with
        /// underscores. For example, "My Report.rpx" gives My_Report.cs, with My_Report filling the
        /// class placeholder. The template's namespace placeholder gets nameSpace. FileMode.Create
        /// overwrites an existing file. The method returns the new path and passes the code out
        /// through code.
        /// </summary>
        protected override string GenDefaultCodeFile(System.Text.Encoding encoding, string rpxFileName, string nameSpace, out string code)
        {
            string filename = Path.GetFileNameWithoutExtension(rpxFileName);
            filename = filename.Replace(' ', '_');
            string dirName = Path.GetDirectoryName(rpxFileName);
            string newPath = $@"{dirName}\{filename}.cs";
            code = Resources.ActiveReport_cs;
            code = code.Replace("[!output SAFE_NAMESPACE_NAME]", nameSpace);
            code = code.Replace("[!output SAFE_CLASS_NAME]", filename);
            using (FileStream fs = new FileStream(newPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // The code text is written as is, with no length prefix.
                using (StreamWriter bw = new StreamWriter(fs, encoding))
                {
                    bw.Write(code);
                }
            }
            return newPath;
        }

        //Processing of old custom code
        protected override string FindEventsInOldCode(string oldCode)
        {
            string foundEvents = string.Empty;
            int eventHandlerPos = oldCode.IndexOf(@"+=");
            if (eventHandlerPos == -1)
            {
                return foundEvents;
            }

            int locatePos = eventHandlerPos;
            int startFrom = -1;
            do
            {
                // Walking backwards stops at the statement before the handler. Reaching '{' first
                // means the handler is the method's first statement, so the text starts after it.
                char x = oldCode[--locatePos];
                if (x == ';' || x == '{')
                {
                    startFrom = locatePos;
                    break;
                }
            } while (startFrom == -1);

            if (startFrom == -1)
            {
                return foundEvents;
            }

            int stopAt = oldCode.IndexOf(@"}", eventHandlerPos);
            if (stopAt == -1)
            {
                return foundEvents;
            }

            // Moves past the ';' or '{' itself so that it is not copied.
            ++startFrom;
            if (startFrom >= oldCode.Length)
            {
                return foundEvents;
            }
            foundEvents = oldCode.Substring(startFrom, stopAt - startFrom);
            return foundEvents;
        }
    }
}
