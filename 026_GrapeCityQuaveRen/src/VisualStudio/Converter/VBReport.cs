/*
 * Converts an rpx report's code-behind for Visual Basic projects. GetInintializedComponentText
 * runs a designer over the rpx layout and builds an InitializeComponent type through CodeDom. It
 * emits that type as VB source, produces the resx resources and, on request, the class's member
 * declarations, and returns only the InitializeComponent span. The other overrides edit existing
 * VB text: they swap the report base class, cut an inline layout string, replace the old
 * initialization method with supplied text, repoint the resource manager's GetType argument, find
 * the class name, or write a new code file from a template.
 */
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    using System;
    using EnvDTE;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms.Design;
    using DesignerHost = GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;
    using DesignerSerializationManager = GrapeCity.QuaveRen.Design.DesignerHost.DesignerSerializationManager;
    using ServiceContainer = GrapeCity.QuaveRen.ServiceContainer;

    /// <summary>
    /// Holds no state of its own beyond the base class; every override works on the strings passed
    /// in and the shared VB fragments below.
    /// </summary>
    internal class VBReport : Report
    {
        internal VBReport(ProjectItem rpxItem,
            bool replaceRpxReports,
            ServiceContainer serviceContainer, IUIService uiService, Encoding encodingToWrite)
            : base(rpxItem, replaceRpxReports, serviceContainer, uiService, encodingToWrite)
        {
        }

        /// <summary>
        /// These fragments are found with exact, case-sensitive IndexOf calls, so a header written
        /// with other spacing or casing is not found.
        /// </summary>
        private const string INITIALIZECOMPONENT_VB = "Private Sub InitializeComponent()";
        private const string INITIALIZEREPORT_VB1 = "Private Sub InitializeReport()";
        private const string INITIALIZEREPORT_VB2 = "Public Sub InitializeReport()";
        private const string ENDCOMPONENT_VB = "End Sub";
        /// <summary>
        /// Only the prefix up to GetType( is matched; ReplaceClassName finds the closing
        /// parenthesis after it separately.
        /// </summary>
        private const string RESOURCE_VB_2005 = "New System.ComponentModel.ComponentResourceManager(GetType(";

        /// <summary>
        /// 获取内嵌初始化过程文本。
        /// </summary>
        /// <param name="encodingToWrite">编码格式。</param>
        /// <param name="rpxFileName">文件名源。</param>
        /// <param name="codeFileName">代码文件名。</param>
        /// <param name="hasDataSource">报表是否含有数据源。</param>
        /// <param name="dsTypeName">所用类名。</param>
        /// <param name="getMemberVariables">是否获取成员变量。</param>
        /// <param name="resxMemoryStream">内存资源输入/输入流。</param>
        /// <param name="memberVariables">成员变量。</param>
        /// <returns></returns>
        protected override string GetInintializedComponentText(Encoding encodingToWrite,
            string rpxFileName, string codeFileName,
            bool hasDataSource, string dsTypeName,
            bool getMemberVariables, out MemoryStream resxMemoryStream, out string memberVariables)
        {
            // Both out values get defaults first, so the early null return below still leaves a
            // null stream and empty member text.
            resxMemoryStream = null;
            memberVariables = string.Empty;

            // run the designer
            var designerLoader = new ConverterDesignerLoader(rpxFileName);
            var designerHost = new DesignerHost(ServiceContainer);
            designerHost.LoadDocument(designerLoader);
            // Every loader error is appended with a CRLF and all are raised as one
            // ApplicationException; e.g. errors A and B give the message "A\r\nB\r\n".
            if (designerLoader.Errors.Count > 0)
            {
                var errorsText = new StringBuilder();
                foreach (string err in designerLoader.Errors)
                {
                    errorsText.AppendFormat("{0}\r\n", err);
                }
                throw new ApplicationException(errorsText.ToString());
            }

            // Generate the InitializeComponent function
            var initializeComponent = designerLoader.GenerateInitializeComponent(Path.GetFileNameWithoutExtension(codeFileName));
            // The type is generated for the code file's name without extension, e.g. Invoice.vb
            // gives Invoice; a null type stops the conversion with a resource message.
            if (initializeComponent == null)
            {
                throw new ApplicationException(Resources.CouldNotGenerateInitializeComponent);
            }

            // set .ds
            if (hasDataSource)
            {
                // Only a method named exactly InitializeComponent gets the extra statement,
                // appended after all designer statements: field ds receives this.DataSource cast
                // to dsTypeName.
                foreach (CodeTypeMember member in initializeComponent.Members)
                {
                    if (member is CodeMemberMethod)
                    {
                        var methodMember = member as CodeMemberMethod;
                        if (methodMember.Name.CompareTo("InitializeComponent") == 0)
                        {
                            var leftRef = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "ds");
                            CodeExpression dataSource = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "DataSource");
                            var rightRef = new CodeCastExpression(dsTypeName, dataSource);
                            var assign = new CodeAssignStatement(leftRef, rightRef);
                            methodMember.Statements.Add(assign);
                        }
                    }
                }
            }

            // Setup out code file options so that we can 
            // generate the code for the InitializeComponent function
            var opts = new CodeGeneratorOptions();
            // These options shape the VB text that the regex and IndexOf searches below scan, e.g.
            // four-space indentation and no blank lines between members.
            opts.BracingStyle = "C";
            opts.ElseOnClosing = false;
            opts.IndentString = "    ";
            opts.BlankLinesBetweenMembers = false;

            #pragma warning disable 0618
            var codeCompileUnit = new CodeCompileUnit();
            #pragma warning restore 0618
            // The type is wrapped in a namespace only so CodeDom can emit a full compile unit; the
            // namespace lines are later cut away with everything outside InitializeComponent.
            var nameSpace = new System.CodeDom.CodeNamespace("ARTemp");
            codeCompileUnit.Namespaces.Add(nameSpace);
            nameSpace.Types.Add(initializeComponent);
            // Without a generator the method returns null while the out values keep their
            // defaults.
            var codeGenerator = new Microsoft.VisualBasic.VBCodeProvider().CreateGenerator();
            if (codeGenerator == null)
            {
                return null;
            }

            // The source is written to memory in the target encoding, flushed and rewound before
            // it is read back; the reader honours a byte-order mark if the writer emitted one.
            var text1MemoryStream = new MemoryStream();
            var text1StreamWriter = new StreamWriter(text1MemoryStream, encodingToWrite);
            codeGenerator.GenerateCodeFromCompileUnit(codeCompileUnit, text1StreamWriter, opts);
            text1StreamWriter.Flush();
            text1MemoryStream.Position = 0;
            var text1StreamReader = new StreamReader(text1MemoryStream, encodingToWrite, true);
            var text1 = text1StreamReader.ReadToEnd();
            text1StreamReader.Close();
            text1StreamWriter.Close();

            if (text1 == null)
            {
                throw new ApplicationException("Text returned null for intialize component 1");
            }

            // Generate the resources. again here we can sometimes get null
            // string being returned
            var srv = designerLoader.GetService(typeof(IDesignerSerializationManager)) as DesignerSerializationManager;
            // The serialization manager is terminated before GenerateResources runs; when the
            // service is missing or of another type this step is skipped.
            if (srv != null)
            {
                srv.Terminate(null);
            }

            resxMemoryStream = designerLoader.GenerateResources();

            // Find the member variables
            if (getMemberVariables)
            {
                // Member declarations are the text between the end of the Class ... Inherits
                // header, trailing whitespace included, and the whitespace before the first
                // Private or Public Sub InitializeComponent; e.g. "Class R Inherits Base\r\n
                // Friend X As T\r\n  Private Sub InitializeComponent()" gives "Friend X As T". If
                // either regex fails, the member text stays empty.
                Match typeMatch = Regex.Match(
                    text1, @"(Class)\s+(?<ClassName>\w+)\s*(Inherits)\s*(?<TypeName>\S+)\s+");
                if (typeMatch.Success)
                {
                    var componentMatch = Regex.Match(
                        text1, @"\s+(Private|Public)\s+(Sub InitializeComponent())");
                    if (componentMatch.Success)
                    {
                        var index = typeMatch.Index + typeMatch.Length;
                        var length = componentMatch.Index;
                        memberVariables = text1.Substring(index, length - index);
                    }
                }
            }

            // From here the text holds only the InitializeComponent span; namespace, class header
            // and members are dropped.
            text1 = GetInintializedComponentInnerText(text1);

            // Cleanup
            try
            {
                if (designerLoader != null)
                    designerLoader.Dispose();
                if (designerHost != null)
                {
                    if (designerHost.RootComponent != null)
                        designerHost.DestroyComponent(designerHost.RootComponent);
                    designerHost.Dispose();
                }

                if (text1MemoryStream != null)
                    text1MemoryStream.Close();
                if (resxMemoryStream != null)
                    resxMemoryStream.Close();
            }
            catch
            {
                // Do nothing
            }

            return text1;
        }

        /// <summary>
        /// 替换成员函数中的类名。
        /// </summary>
        /// <param name="code">源文本。</param>
        /// <param name="replaceText">替换文本。</param>
        /// <param name="assemblyAlias">程序集别名。</param>
        /// <returns></returns>
        protected override string ReplaceClassNamesInFunctionText(string code, string replaceText, string assemblyAlias)
        {
            var i = 0;
            var j = 0;
            var index = -1;
            // The pattern needs a Public Class declaration followed anywhere later (Singleline
            // lets .* cross lines) by Inherits and one of the two accepted base names, matched
            // case-insensitively; without a match index stays -1 and no base class is changed.
            var classMatchRegex = new Regex(
                @"(Public)\s+(Class)\s+(?<ClassName>\S+).*(Inherits)\s+(?<BaseClass>ActiveReport|DataDynamics.QuaveRen.ActiveReport)",
                       RegexOptions.IgnoreCase
                       | RegexOptions.ExplicitCapture
                       | RegexOptions.Singleline
                       | RegexOptions.IgnorePatternWhitespace);
            var match = classMatchRegex.Match(code);
            if (match.Success)
            {
                if (match.Groups["BaseClass"].Success)
                {
                    // Backing up three characters starts the search just before the base class
                    // name, so the IndexOf below finds that occurrence. A qualified name is
                    // replaced as a whole.
                    index = match.Groups["BaseClass"].Index - 3;
                }
            }

            // Edits go into a builder while positions are still taken from code, which stays
            // unchanged until the builder is read back.
            var sb = new StringBuilder(code);
            if (index != -1)
            {
                // A qualified base name skips the short-name search (f = -1) so the whole
                // qualified name is replaced; e.g. a base class found at index 40 starts either
                // search at 37. In both branches the name is replaced only when it ends the text
                // or the next character is not '3'.
                var f = match.Groups["BaseClass"].Value.Length > "ActiveReport".Length ? -1 : code.IndexOf("ActiveReport", index);
                if (f == -1)
                {
                    f = code.IndexOf("DataDynamics.QuaveRen.ActiveReport", index);
                    if (f != -1)
                    {
                        var nextChars = f + "DataDynamics.QuaveRen.ActiveReport".Length;
                        if (code.Length <= nextChars || code[nextChars] != '3')
                        {
                            sb.Remove(f, "DataDynamics.QuaveRen.ActiveReport".Length);
                            sb.Insert(f, "GrapeCity.QuaveRen.SectionReport");
                        }
                    }
                }
                else
                {
                    var secondChar = f + "ActiveReport".Length;
                    if (code.Length <= secondChar || code[secondChar] != '3')
                    {
                        sb.Remove(f, "ActiveReport".Length);
                        sb.Insert(f, "GrapeCity.QuaveRen.SectionReport");
                    }
                }
            }

            code = sb.ToString();

            //remove any special characters...
            i = code.IndexOf("Me.XmlLayout = \"");
            // The inline layout assignment is cut from Me.XmlLayout = " through the first >" after
            // it, both delimiters included; it stays when no >" follows or when nothing comes
            // after that closing pair.
            if (i != -1)
            {
                j = code.IndexOf(">\"", i);
                if (j != -1)
                {
                    j += 2;
                    if (j < code.Length)
                    {
                        code = code.Substring(0, i) + code.Substring(j, code.Length - j);
                    }
                }
            }

            // Replace the current initialized component with a new one
            i = code.IndexOf(INITIALIZEREPORT_VB1);
            // The Private header is preferred; the Public one is searched only when no Private
            // header exists.
            if (i == -1)
            {
                i = code.IndexOf(INITIALIZEREPORT_VB2);
            }

            if (i != -1)
            {
                // j is the first End Sub after the header, so the old span runs from the header
                // through the body but excludes End Sub, which stays in place to close the
                // replacement text.
                j = code.IndexOf(ENDCOMPONENT_VB, i);
            }

            var length = j - i;
            var oldComponentText = string.Empty;
            // Without both a header and a later End Sub, oldComponentText stays empty and no
            // method body is replaced.
            if (i != -1 && j != -1 && j > i)
            {
                oldComponentText = code.Substring(i, length);
            }

            var events = string.Empty;
            if (events != string.Empty)
            {
                replaceText = replaceText.Insert(replaceText.Length - 2, events);
            }

            if (oldComponentText != null && oldComponentText != string.Empty)
            {
                // One trailing line break (CRLF, or CRLF plus a tab) is trimmed from the old span
                // so it survives between the replacement and End Sub; e.g. a span ending "x =
                // 1\r\n\t" is searched for as ending "x = 1". Replace changes every identical
                // occurrence.
                if (oldComponentText.EndsWith("\r\n\t") || oldComponentText.EndsWith("\r\n"))
                {
                    if (oldComponentText.EndsWith("\r\n\t"))
                    {
                        oldComponentText = oldComponentText.Substring(0, oldComponentText.Length - 3);
                    }
                    else
                    {
                        oldComponentText = oldComponentText.Substring(0, oldComponentText.Length - 2);
                    }
                }

                code = code.Replace(oldComponentText, replaceText);
            }

            // Replace the current initialized component with a new one
            code = code.Replace("InitializeReport", "InitializeComponent");
            // The rename above is a plain substring replace, so headers, calls and any identifier
            // containing InitializeReport are all changed.
            return code;
        }

        /// <summary>
        /// 替换类名。
        /// </summary>
        /// <param name="code">源文本。</param>
        /// <param name="className">类名。</param>
        /// <returns></returns>
        protected override string ReplaceClassName(string code, string className)
        {
            // The code comes back unchanged when the resource-manager prefix or a ')' after it is
            // missing.
            var i = code.IndexOf(RESOURCE_VB_2005);
            if (i == -1)
            {
                return code;
            }

            var j = code.IndexOf(')', i);
            if (j == -1)
            {
                return code;
            }

            j = code.IndexOf(')', j);
            if (j == -1)
            {
                return code;
            }

            if (i == -1 && j == -1)
            {
                return code;
            }

            var replaceText = RESOURCE_VB_2005 + className + ")";
            // oldText runs through the first ')' after the prefix; e.g.
            // "...ComponentResourceManager(GetType(OldRep))" yields "...GetType(OldRep)", which
            // becomes "...GetType(NewRep)" while the outer ')' stays. Every identical occurrence
            // is replaced.
            var oldText = code.Substring(i, j - i + 1);
            if (oldText != string.Empty && oldText != null)
            {
                code = code.Replace(oldText, replaceText);
            }

            return code;
        }

        /// <summary>
        /// 查找旧的类名。
        /// </summary>
        /// <param name="code">源代码。</param>
        /// <returns></returns>
        protected override string FindClassName(string code)
        {
            // A class name is reported only for code that builds a component resource manager;
            // otherwise the result is empty.
            if (code.IndexOf(RESOURCE_VB_2005) == -1)
            {
                return string.Empty;
            }

            // The first identifier between Class and Inherits is taken, e.g. "Public Class
            // Report1\r\n    Inherits X" gives Report1.
            var match = Regex.Match(code, @"(Class)\s+(?<ClassName>\w+)\s*(Inherits)");
            if (match.Success && match.Groups["ClassName"].Success)
            {
                return match.Groups["ClassName"].Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// 从指定的文本中获取内嵌过程文本。
        /// </summary>
        /// <param name="text">指定的文本。</param>
        /// <returns></returns>
        protected override string GetInintializedComponentInnerText(string text)
        {
            var lastIndex = -1;
            // The End Sub search runs backward from the end of the text down to just after the
            // header start, so it finds the last End Sub after the header; the result runs from
            // the header up to, not including, that End Sub, and is empty when either is missing.
            var firstIndex = text.IndexOf(INITIALIZECOMPONENT_VB);
            if (firstIndex != -1)
            {
                lastIndex = text.LastIndexOf(ENDCOMPONENT_VB, text.Length - 1, text.Length - 1 - firstIndex);
            }

            var sText = string.Empty;
            if (firstIndex != -1 && lastIndex != -1 && lastIndex > firstIndex)
            {
                sText = text.Substring(firstIndex, lastIndex - firstIndex);
            }

            return sText;
        }

        /// <summary>
        /// 生成默认代码文件。
        /// </summary>
        /// <param name="encoding">编码格式。</param>
        /// <param name="rpxFileName">文件名。</param>
        /// <param name="nameSpace">命名空间。</param>
        /// <param name="code">代码。</param>
        /// <returns></returns>
        protected override string GenDefaultCodeFile(Encoding encoding, string rpxFileName, string nameSpace, out string code)
        {
            // The class name comes from the rpx file name and the .vb file is created beside it,
            // replacing any existing file; e.g. reports\Invoice.rpx gives class Invoice in
            // reports\Invoice.vb. The filled template is also handed back through code.
            var className = Path.GetFileNameWithoutExtension(rpxFileName);
            var directory = Path.GetDirectoryName(rpxFileName);
            code = Resources.ActiveReport_vb;
            code = code.Replace("[!output SAFE_NAMESPACE_NAME]", nameSpace);
            code = code.Replace("[!output SAFE_CLASS_NAME]", className);
            var codeFileName = string.Format("{0}\\{1}.vb", directory, className);
            using (var sw = new FileStream(codeFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                using (var writer = new StreamWriter(sw, encoding))
                {
                    writer.Write(code);
                }
            }

            return codeFileName;
        }

        /// <summary>
        /// 查找旧的代码中的事件。
        /// </summary>
        /// <param name="oldCode">旧的代码。</param>
        /// <returns></returns>
        protected override string FindEventsInOldCode(string oldCode)
        {
            // No events are extracted for VB; the result is always an empty string.
            return string.Empty;
        }
    }
}
