namespace GrapeCity.QuaveRen.Design.Editor
{
    using System;
    using System.Globalization;

    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class StringConsts
    {
        protected StringConsts() { }

        public static void Localize(CultureInfo CultureInfo)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo;
            System.Resources.ResourceManager resManager = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Editor.StringConsts",
                System.Reflection.Assembly.GetExecutingAssembly());
            try
            {
                LineNumberCaption = resManager.GetString("LineNumberCaption");
                NofMstr = resManager.GetString("NofMstr");
                LineNofMstr = resManager.GetString("LineNofMstr");
                LineStr = resManager.GetString("LineStr");
                PageNofMstr = resManager.GetString("PageNofMstr");
                PageStr = resManager.GetString("PageStr");
                TabCommonText = resManager.GetString("TabCommonText");
                TabAllText = resManager.GetString("TabAllText");
                DefaultHyperTextHint = "{0}\r\n" + resManager.GetString("DefaultHyperTextHint");
                DefaultDragMarginHint = resManager.GetString("DefaultDragMarginHint");

                // codeeditor.cs
                EmptyOption = resManager.GetString("EmptyOption");
                PrintOptionsButtonText = resManager.GetString("PrintOptionsButtonText");
                InvalidTypeName = resManager.GetString("InvalidTypeName");
                InvalidPropName = resManager.GetString("InvalidPropName");
                InvalidTabStop = resManager.GetString("InvalidTabStop");
                InvalidMarginColumn = resManager.GetString("InvalidMarginColumn");
                InvalidReference = resManager.GetString("InvalidReference");
                InvalidRange = resManager.GetString("InvalidRange");
                StringNotFound = resManager.GetString("StringNotFound");
                SearchReachedStartPos = resManager.GetString("SearchReachedStartPos");

                // gotodlg.cs
                DlgGotoCaption = resManager.GetString("DlgGoto");
                EnterNewLineCaption = resManager.GetString("laEnterNewLine_Goto");
                OKCaption_GotoDlg = resManager.GetString("btOK_Goto");
                CancelCaption_GotoDlg = resManager.GetString("btCancel_Goto");

                // printoptionsdlg.cs
                DlgPrintOptionsCaption = resManager.GetString("DlgPrintOptions");
                FileToPrintCaption = resManager.GetString("gbFileToPrint_PrintOptions");
                OptionsCaption = resManager.GetString("gbOptions_PrintOptions");
                FileNameCaption = resManager.GetString("laFileName_PrintOptions");
                PrintSelectionCaption = resManager.GetString("chbPrintSelection_PrintOptions");
                UseHeaderCaption = resManager.GetString("chbUseHeader_PrintOptions");
                UseFooterCaption = resManager.GetString("chbUseFooter_PrintOptions");
                LineNumbersCaption_PrintOptionsDlg = resManager.GetString("chbLineNumbers_PrintOptions");
                PageNumbersCaption = resManager.GetString("chbPageNumbers_PrintOptions");
                WordWrapCaption_PrintOptionsDlg = resManager.GetString("chbWordWrap_PrintOptions");
                UseSyntaxCaption = resManager.GetString("chbUseSyntax_PrintOptions");
                UseColorsCaption = resManager.GetString("chbUseColors_PrintOptions");
                DisplayProgressCaption = resManager.GetString("chbDisplayProgress_PrintOptions");
                OkCaption_PrintOptionsDlg = resManager.GetString("btOk_PrintOptions");
                CancelCaption_PrintOptionsDlg = resManager.GetString("btCancel_PrintOptions");

                // searchreplacedlg.cs
                DlgSearchCaption = resManager.GetString("DlgSearch");
                DlgReplaceCaption = resManager.GetString("DlgReplace");
                DlgSearchReplaceCaption = resManager.GetString("DlgSearchReplace");
                FindWhatCaption = resManager.GetString("laFindWhat_SearchDlg");
                ReplaceWithCaption = resManager.GetString("laReplaceWith_SearchDlg");
                MatchCaseCaption = resManager.GetString("chbMatchCase_SearchDlg");
                MatchWholeWordCaption = resManager.GetString("chbMatchWholeWord_SearchDlg");
                SearchHiddenTextCaption = resManager.GetString("chbSearchHiddenText_SearchDlg");
                SearchUpCaption = resManager.GetString("chbSearchUp_SearchDlg");
                UseRegularExpressionsCaption = resManager.GetString("chbUseRegularExpressions_SearchDlg");
                PromptOnReplaceCaption = resManager.GetString("chbPromptOnReplace_SearchDlg");
                SearchCaption = resManager.GetString("gbSearch_SearchDlg");
                FromCursorCaption = resManager.GetString("rbFromCursor_SearchDlg");
                EntireScopeCaption = resManager.GetString("rbEntireScope_SearchDlg");
                SelectionOnlyCaption = resManager.GetString("chbSelectionOnly_SearchDlg");
                FindNextCaption = resManager.GetString("btFindNext_SearchDlg");
                FindOptionsCaption = resManager.GetString("gbFindOptions_SearchDlg");
                ReplaceCaption = resManager.GetString("btReplace_SearchDlg");
                ReplaceAllCaption = resManager.GetString("btReplaceAll_SearchDlg");
                MarkAllCaption = resManager.GetString("btMarkAll_SearchDlg");
                LookInCaption = resManager.GetString("laLookIn_SearchDlg");
                CloseCaption = resManager.GetString("btClose_SearchDlg");
                HelpCaption = resManager.GetString("btHelp_SearchDlg");
                SingleCharCaption = resManager.GetString("miSingleChar_SearchDlg");
                ZeroOrMoreCaption = resManager.GetString("miZeroOrMore_SearchDlg");
                OneOrMoreCaption = resManager.GetString("miOneOrMore_SearchDlg");
                BeginLineCaption = resManager.GetString("miBeginLine_SearchDlg");
                EndLineCaption = resManager.GetString("miEndLine_SearchDlg");
                LineBreakCaption = resManager.GetString("miLineBreak_SearchDlg");
                OneCharInSetCaption = resManager.GetString("miOneCharInSet_SearchDlg");
                OneCharNotInSetCaption = resManager.GetString("miOneCharNotInSet_SearchDlg");
                OrCaption = resManager.GetString("miOr_SearchDlg");
                EscapeCaption = resManager.GetString("miEscape_SearchDlg");
                TagCaption = resManager.GetString("miTag_SearchDlg");
                FindWhatTextCaption = resManager.GetString("miFindWhatText_SearchDlg");
                TagExpressionCaption = resManager.GetString("miTagExpression_SearchDlg");
                ConfirmReplaceText = resManager.GetString("ConfirmReplaceText");
                OccurencesReplaced = resManager.GetString("OccurencesReplaced");
                ConfirmReplace = resManager.GetString("ConfirmReplace");

                // syntaxstyles.cs
                IdentsName = resManager.GetString("IdentsName");
                NumbersName = resManager.GetString("NumbersName");
                ReswordsName = resManager.GetString("ReswordsName");
                CommentsName = resManager.GetString("CommentsName");
                StringsName = resManager.GetString("StringsName");
                WhiteSpaceName = resManager.GetString("WhiteSpaceName");
                DirectivesName = resManager.GetString("DirectivesName");
                XMLCommentsName = resManager.GetString("XMLCommentsName");
                HTMLParamsName = resManager.GetString("HTMLParamsName");
                LineNumbersName = resManager.GetString("LineNumbersName");
                HyperTextName = resManager.GetString("HyperTextName");
                MisspelledWordsName = resManager.GetString("MisspelledWordsName");
                SyntaxErrorsName = resManager.GetString("SyntaxErrorsName");
                CodeSnippetsName = resManager.GetString("CodeSnippetsName");
                SymbolsName = resManager.GetString("SymbolsName");
                BracesName = resManager.GetString("BracesName");
                OperatorsName = resManager.GetString("OperatorsName");
                FunctionsName = resManager.GetString("FunctionsName");
                ObjectsName = resManager.GetString("ObjectsName");
                NewObjectsName = resManager.GetString("NewObjectsName");
                LineModificatorChangedName = resManager.GetString("LineModificatorChangedName");
                LineModificatorSavedName = resManager.GetString("LineModificatorSavedName");
                LineSeparatorName = resManager.GetString("LineSeparatorName");
                WindowColorName = resManager.GetString("WindowColorName");
                BraceMatchingName = resManager.GetString("BraceMatchingName");
                GutterPenColorName = resManager.GetString("GutterPenColorName");
                CodeOutlinePenColorName = resManager.GetString("CodeOutlinePenColorName");
                ActiveSelectionName = resManager.GetString("ActiveSelectionName");
                InactiveSelectionName = resManager.GetString("InactiveSelectionName");
                IdentsInternalName = resManager.GetString("IdentsInternalName");
                NumbersInternalName = resManager.GetString("NumbersInternalName");
                ReswordsInternalName = resManager.GetString("ReswordsInternalName");
                CommentsInternalName = resManager.GetString("CommentsInternalName");
                StringsInternalName = resManager.GetString("StringsInternalName");
                WhiteSpaceInternalName = resManager.GetString("WhiteSpaceInternalName");
                DirectivesInternalName = resManager.GetString("DirectivesInternalName");
                XMLCommentsInternalName = resManager.GetString("XMLCommentsInternalName");
                HTMLParamsInternalName = resManager.GetString("HTMLParamsInternalName");
                LineNumbersInternalName = resManager.GetString("LineNumbersInternalName");
                HyperTextInternalName = resManager.GetString("HyperTextInternalName");
                MisspelledWordsInternalName = resManager.GetString("MisspelledWordsInternalName");
                SyntaxErrorsInternalName = resManager.GetString("SyntaxErrorsInternalName");
                CodeSnippetsInternalName = resManager.GetString("CodeSnippetsInternalName");
                SymbolsInternalName = resManager.GetString("SymbolsInternalName");

                LineModificatorChangedInternalName = resManager.GetString("LineModificatorChangedInternalName");
                LineModificatorSavedInternalName = resManager.GetString("LineModificatorSavedInternalName");
                LineSeparatorInternalName = resManager.GetString("LineSeparatorInternalName");
                WindowColorInternalName = resManager.GetString("WindowColorInternalName");
                BraceMatchingInternalName = resManager.GetString("BraceMatchingInternalName");
                GutterPenColorInternalName = resManager.GetString("GutterPenColorInternalName");
                CodeOutlinePenColorInternalName = resManager.GetString("CodeOutlinePenColorInternalName");
                ActiveSelectionInternalName = resManager.GetString("ActiveSelectionInternalName");
                InactiveSelectionInternalName = resManager.GetString("InactiveSelectionInternalName");

                // syntaxsettingsdlg.cs
                DlgSyntaxSettingsCaption = resManager.GetString("DlgSyntaxSettings");
                PropertiesOptionsCaption = resManager.GetString("tvProperties_Options_SyntaxSettingDlg");
                PropertiesGeneralCaption = resManager.GetString("tvProperties_General_SyntaxSettingDlg");
                PropertiesFontsColorsCaption = resManager.GetString("tvProperties_FontsWithColors_SyntaxSettingDlg");
                PropertiesAdditionalCaption = resManager.GetString("tvProperties_Additional_SyntaxSettingDlg");
                PropertiesKeyboradCaption = resManager.GetString("tvProperties_Keyboard_SyntaxSettingDlg");

                GeneralCaption = resManager.GetString("tpGeneral_SyntaxSettingDlg");
                FontsAndColorsCaption = resManager.GetString("tpFontsAndColors_SyntaxSettingDlg");
                AdditionalCaption = resManager.GetString("tpAdditional_SyntaxSettingDlg");

                DocumentCaption = resManager.GetString("gbDocument_SyntaxSettingDlg");
                GutterMarginCaption = resManager.GetString("gbGutterMargin_SyntaxSettingDlg");
                GroupBoxLineNumbersCaption_SyntaxSettingsDlg = resManager.GetString("gbLineNumbers_SyntaxSettingDlg");
                WordWrapCaption_SyntaxSettingsDlg = resManager.GetString("chbWordWrap_SyntaxSettingDlg");
                HighlightUrlsCaption = resManager.GetString("chbHighlightUrls_SyntaxSettingDlg");
                DragAndDropCaption = resManager.GetString("chbDragAndDrop_SyntaxSettingDlg");
                VertScrollBarCaption = resManager.GetString("chbVertScrollBar_SyntaxSettingDlg");
                HorzScrollBarCaption = resManager.GetString("chbHorzScrollBar_SyntaxSettingDlg");
                ForcedCaption = resManager.GetString("chbForced_SyntaxSettingDlg");
                ShowGutterCaption = resManager.GetString("chbShowGutter_SyntaxSettingDlg");
                ShowMarginCaption = resManager.GetString("chbShowMargin_SyntaxSettingDlg");
                GutterWidthCaption = resManager.GetString("laGutterWidth_SyntaxSettingDlg");
                MarginPositionCaption = resManager.GetString("laMarginPosition_SyntaxSettingDlg");
                CheckBoxLineNumbersCaption_SyntaxSettingsDlg = resManager.GetString("chbLineNumbers_SyntaxSettingDlg");
                LineNumbersOnGutterCaption = resManager.GetString("chbLineNumbersOnGutter_SyntaxSettingDlg");
                FontCaption = resManager.GetString("laFont_SyntaxSettingDlg");
                SizeCaption = resManager.GetString("laSize_SyntaxSettingDlg");
                DisplayItemsCaption = resManager.GetString("laDisplayItems_SyntaxSettingDlg");
                DescriptionCaption = resManager.GetString("laDescription_SyntaxSettingDlg");
                ForeColorCaption = resManager.GetString("laForeColor_SyntaxSettingDlg");
                BackColorCaption = resManager.GetString("laBackColor_SyntaxSettingDlg");
                FontAttributesCaption = resManager.GetString("gbFontAttributes_SyntaxSettingDlg");
                BoldCaption = resManager.GetString("chbBold_SyntaxSettingDlg");
                ItalicCaption = resManager.GetString("chbItalic_SyntaxSettingDlg");
                UnderlineCaption = resManager.GetString("chbUnderline_SyntaxSettingDlg");
                SampleCaption = resManager.GetString("laSample_SyntaxSettingDlg");
                SampleTextCaption = resManager.GetString("laSampleText_SyntaxSettingDlg");
                NavigateOptionsCaption = resManager.GetString("gbNavigateOptions_SyntaxSettingDlg");
                OutlineOptionsCaption = resManager.GetString("gbOutlineOptions_SyntaxSettingDlg");
                TabOptionsCaption = resManager.GetString("gbTabOptions_SyntaxSettingDlg");
                BeyondEolCaption = resManager.GetString("chbBeyondEol_SyntaxSettingDlg");
                BeyondEofCaption = resManager.GetString("chbBeyondEof_SyntaxSettingDlg");
                MoveOnRightButtonCaption = resManager.GetString("chbMoveOnRightButton_SyntaxSettingDlg");
                AllowOutliningCaption = resManager.GetString("chbAllowOutlining_SyntaxSettingDlg");
                ShowHintsCaption = resManager.GetString("chbShowHints_SyntaxSettingDlg");
                TabSizesCaption = resManager.GetString("laTabSizes_SyntaxSettingDlg");
                InsertSpacesCaption = resManager.GetString("rbInsertSpaces_SyntaxSettingDlg");
                KeepTabsCaption = resManager.GetString("rbKeepTabs_SyntaxSettingDlg");
                OKCaption_SyntaxSettingsDlg = resManager.GetString("btOK_SyntaxSettingDlg");
                CancelCaption_SyntaxSettingsDlg = resManager.GetString("btCancel_SyntaxSettingDlg");
                AddColorTheme = resManager.GetString("btAddColorTheme_SyntaxSettingDlg");
                DeleteColorTheme = resManager.GetString("btDeleteColorTheme_SyntaxSettingDlg");
                WhiteSpaceCaption_SyntaxSettingsDlg = resManager.GetString("chbWhiteSpaceCaption_SyntaxSettingsDlg");
                LineModificatorCaption_SyntaxSettingsDlg = resManager.GetString("chbLineModificatorCaption_SyntaxSettingsDlg");
                LineSeparatorCaption_SyntaxSettingsDlg = resManager.GetString("chbLineSeparatorCaption_SyntaxSettingsDlg");
                KeyboardMappingSchemeCaption = resManager.GetString("laKeyboardMappingScheme_SyntaxSettingDlg");
                ShowCommandsCaption = resManager.GetString("laShowCommands_SyntaxSettingDlg");
                ShortcutsCaption = resManager.GetString("laShortcuts_SyntaxSettingDlg");
                UseShortcutCaption = resManager.GetString("laUseShortcut_SyntaxSettingDlg");
                ShortcutKeysCaption = resManager.GetString("laShortcutKeys_SyntaxSettingDlg");
                ShortcutCurrentlyUsedCaption = resManager.GetString("laShortcutCurrentlyUsed_SyntaxSettingDlg");
                SaveSchemeAsCaption = resManager.GetString("btSaveSchemeAs_SyntaxSettingDlg");
                DeleteSchemeCaption = resManager.GetString("btDeleteScheme_SyntaxSettingDlg");
                RemoveShortcutCaption = resManager.GetString("btRemoveShortcut_SyntaxSettingDlg");
                AssignShortcutsCaption = resManager.GetString("btAssignShortcuts_SyntaxSettingDlg");

                MenuUndoCaption = resManager.GetString("miUndo_DefaultMenu");
                MenuRedoCaption = resManager.GetString("miRedo_DefaultMenu");
                MenuCutCaption = resManager.GetString("miCut_DefaultMenu");
                MenuCopyCaption = resManager.GetString("miCopy_DefaultMenu");
                MenuPasteCaption = resManager.GetString("miPaste_DefaultMenu");
                MenuDeleteCaption = resManager.GetString("miDelete_DefaultMenu");
                MenuSelectAllCaption = resManager.GetString("miSelectAll_DefaultMenu");
            }
            catch
            {
            }
        }

        public static string EmptyColor = "None";
        public static string ErrorCaption = "Error";
        public static string DefaultHyperTextHint = "{0}<BR>Ctrl + Click to follow link";
        public static string DefaultDragMarginHint = "Ctrl + Click to drag the margin";
        public static string NofMstr = "{0} of {1}";
        public static string LineNofMstr = "Line <b>{0}</b> of {1}";
        public static string LineStr = "Line";
        public static string PageNofMstr = "Page <b>{0}</b> of {1}";
        public static string PageStr = "Page";
        public static string PrintOptions = "&Options";
        public static string TabCommonText = "Common";
        public static string TabAllText = "All";

        public static string InvalidTypeName = "Invalid Type Name: {0}";
        public static string InvalidPropName = "Invalid Property Name: {0}";
        public static string InvalidTabStop = "Invalid Tab Stops: {0}";
        public static string InvalidMarginColumn = "Invalid Column margins: {0}";
        public static string InvalidReference = "Invalid Object Reference: {0}";
        public static string InvalidRange = "Can't create intersecting outline section. Range :{0}, {1}";

        public static string StringNotFound = "The specified text was not found. Text : {0}";
        public static string SearchReachedStartPos = "Find reached the starting point of the search. Text : {0}";

        public static string MethodOverloads = "(+ {0} overloads)";

        public static string CodeSnippetsEditField = "Insert Snippet: ";
        public static string CodeSnippetTooltipHeader = "Shortcut: {0}";

        public static string InsertDelegateHint = "new {0}({0});";
        public static string InsertDelegateExtendedHint = "<b>new {0}({0});</b> (Press Tab to insert)";

        public static string ErrNamespaceDeclaration = "A namespace can only contain types and namespace declarations";
        public static string ErrNamespaceModifiers = "Namespace elements cannot be explicitly declared as private, protected or protected internal";
        public static string ErrNamespaceModifier = "A namespace declaration cannot have modifiers or attributes";
        public static string ErrArglistParameter = "An arglist parameter must be the last parameter in a formal parameter list";
        public static string ErrArrayParamSpecifier = "Array type specifier, [], must appear before parameter name";
        public static string ErrDefaultParamNotPermitted = "Default parameter specifiers are not permitted";
        public static string ErrStackallocExpression = "A stackalloc expression requires [] after type";
        public static string ErrInterfaceDeclaration = "interfaces can contain properties, methods and events only";
        public static string ErrInterfaceMemberDeclaration = "interface members cannot have a definition";
        public static string ErrSyntax = "Syntax error";
        public static string ErrExpected = "expected";
        public static string ErrIdentifierExpected = "Identifier expected";
        public static string ErrInExpected = "in expected";
        public static string ErrCatchOrFinallyExpected = "catch or finally expected";
        public static string ErrFixedPointerDeclaration = "You must provide an initializer in a fixed or using statement declaration";
        public static string ErrNewExpression = "new expression requires () or [] after type";
        public static string ErrWhileExpected = "while expected";
        public static string ErrTypeExpected = "Type expected";
        public static string ErrEndOfFileFound = "End of file found";
        public static string LineNumberCaption = "Line number ({0} - {1}):";

        // gotodlg.cs
        public static string DlgGotoCaption = "Goto Line";
        public static string EnterNewLineCaption = "Line number:";
        public static string OKCaption_GotoDlg = "OK";
        public static string CancelCaption_GotoDlg = "Cancel";

        // codeeditor.cs
        public static string PrintOptionsButtonText = "&Options";

        // printoptionsdlg.cs
        public static string DlgPrintOptionsCaption = "Print Settings";
        public static string FileToPrintCaption = "File to Print:";
        public static string OptionsCaption = "Options:";
        public static string FileNameCaption = "File Name:";
        public static string PrintSelectionCaption = "Print selection";
        public static string UseHeaderCaption = "Header";
        public static string UseFooterCaption = "Footer";
        public static string LineNumbersCaption_PrintOptionsDlg = "Line Numbers";
        public static string PageNumbersCaption = "Page Numbers";
        public static string WordWrapCaption_PrintOptionsDlg = "Word Wrap";
        public static string UseSyntaxCaption = "Syntax print";
        public static string UseColorsCaption = "Color print";
        public static string DisplayProgressCaption = "Display progress";
        public static string OkCaption_PrintOptionsDlg = "OK";
        public static string CancelCaption_PrintOptionsDlg = "Cancel";

        // searchreplacedlg.cs
        public static string DlgSearchCaption = "Find";
        public static string DlgReplaceCaption = "Replace";
        public static string DlgSearchReplaceCaption = "Find and Replace";
        public static string FindWhatCaption = "Fi&nd what:";
        public static string ReplaceWithCaption = "Re&place with:";
        public static string MatchCaseCaption = "Match &case";
        public static string MatchWholeWordCaption = "Match &whole word";
        public static string SearchHiddenTextCaption = "Search &hidden text";
        public static string SearchUpCaption = "Search &up";
        public static string UseRegularExpressionsCaption = "Use &regular expressions";
        public static string PromptOnReplaceCaption = "Prompt on replace";
        public static string SearchCaption = "Search";
        public static string FromCursorCaption = "From cursor";
        public static string EntireScopeCaption = "&Entire scope";
        public static string SelectionOnlyCaption = "Selection &Only";
        public static string FindNextCaption = "&Find Next";
        public static string FindOptionsCaption = "Find Options";
        public static string ReplaceCaption = "&Replace";
        public static string ReplaceAllCaption = "Replace &All";
        public static string MarkAllCaption = "&Bookmark All";
        public static string LookInCaption = "Look In:";
        public static string CloseCaption = "Close";
        public static string HelpCaption = "Help";
        public static string SingleCharCaption = ". Any single character";
        public static string ZeroOrMoreCaption = "* Zero or more";
        public static string OneOrMoreCaption = "+ One or more";
        public static string BeginLineCaption = "^ Beginning of line";
        public static string EndLineCaption = "$ End of line";
        public static string LineBreakCaption = "\\n Line break";
        public static string OneCharInSetCaption = "[] Any one character in the set";
        public static string OneCharNotInSetCaption = "[^] Any one character not in the set";
        public static string OrCaption = "| Or";
        public static string EscapeCaption = "\\ Escape Special Character";
        public static string TagCaption = "() Tag expression";
        public static string FindWhatTextCaption = "$0 Find What Text";
        public static string TagExpressionCaption = "Tagged Expression";

        // textsearch.cs
        public static string ConfirmReplaceText = "Replace this occurrence of {0}";
        public static string OccurencesReplaced = "{0} occurence(s) replaced.";
        public static string ConfirmReplace = "Confirm";

        // syntaxstyles.cs
        public static string IdentStyle = "idents";
        public static string NumberStyle = "numbers";
        public static string ReswordStyle = "reswords";
        public static string CommentStyle = "comments";
        public static string XmlCommentStyle = "xmlcomments";
        public static string SymbolStyle = "symbols";
        public static string WhitespaceStyle = "whitespace";
        public static string StringStyle = "strings";
        public static string DirectiveStyle = "directives";
        public static string SyntaxErrorStyle = "syntaxerrors";

        public static string IdentsName = "Identifiers";
        public static string NumbersName = "Numbers";
        public static string ReswordsName = "ResWords";
        public static string CommentsName = "Comments";
        public static string StringsName = "Strings";
        public static string WhiteSpaceName = "WhiteSpace";
        public static string DirectivesName = "Directives";
        public static string IncludesName = "Includes";
        public static string XMLCommentsName = "XML Comments";
        public static string HTMLParamsName = "HTML Params";
        public static string LineNumbersName = "Line Numbers";
        public static string HyperTextName = "HyperText";
        public static string MisspelledWordsName = "Misspelled Words";
        public static string SymbolsName = "Symbols";
        public static string BracesName = "Braces";
        public static string OperatorsName = "Operators";
        public static string FunctionsName = "Functions";
        public static string ObjectsName = "Objects";
        public static string NewObjectsName = "New Objects";
        public static string SyntaxErrorsName = "Syntax Errors";
        public static string CodeSnippetsName = "Code Snippets";
        public static string IncludeName = "Includes";

        public static string LineModificatorChangedName = "Line Modificator Changed";
        public static string LineModificatorSavedName = "Line Modificator Saved";
        public static string LineSeparatorName = "Line Separator";
        public static string WindowColorName = "Window Color";
        public static string BraceMatchingName = "Brace Matching";
        public static string GutterPenColorName = "Gutter Pen Color";
        public static string CodeOutlinePenColorName = "Code Outline Pen Color";
        public static string ActiveSelectionName = "Active Selection Color";
        public static string InactiveSelectionName = "Inactive Selection Color";

        public static string IdentsInternalName = "idents";
        public static string NumbersInternalName = "numbers";
        public static string ReswordsInternalName = "reswords";
        public static string CommentsInternalName = "comments";
        public static string StringsInternalName = "strings";
        public static string WhiteSpaceInternalName = "whitespace";
        public static string DirectivesInternalName = "directives";
        public static string XMLCommentsInternalName = "xmlcomments";
        public static string HTMLParamsInternalName = "htmlparams";
        public static string LineNumbersInternalName = "linenumbers";
        public static string HyperTextInternalName = "hypertext";
        public static string MisspelledWordsInternalName = "spelling";
        public static string SyntaxErrorsInternalName = "syntax errors";
        public static string CodeSnippetsInternalName = "codes nippets";
        public static string IncludeInternalName = "includes";
        public static string SymbolsInternalName = "symbols";
        public static string LineModificatorChangedInternalName = "linemodificatorchanged";
        public static string LineModificatorSavedInternalName = "linemodificatorsaved";
        public static string LineSeparatorInternalName = "lineseparator";
        public static string WindowColorInternalName = "windowcolor";
        public static string BraceMatchingInternalName = "bracematching";
        public static string GutterPenColorInternalName = "gutterpencolor";
        public static string CodeOutlinePenColorInternalName = "codeoutlinepencolor";
        public static string ActiveSelectionInternalName = "activeselectioncolor";
        public static string InactiveSelectionInternalName = "inactiveselectioncolor";

        // syntaxsettingsdlg.cs
        public static string EmptyOption = "None";

        public static string DlgSyntaxSettingsCaption = "Syntax Settings";
        public static string PropertiesOptionsCaption = "Options";
        public static string PropertiesGeneralCaption = "General";
        public static string PropertiesFontsColorsCaption = "Fonts and Colors";
        public static string PropertiesAdditionalCaption = "Additional";
        public static string PropertiesKeyboradCaption = "Keyboard";

        public static string GeneralCaption = "General";
        public static string FontsAndColorsCaption = "Fonts&&Colors";
        public static string AdditionalCaption = "Additional";

        public static string DocumentCaption = "Document";
        public static string GutterMarginCaption = "Gutter&&Margin";
        public static string GroupBoxLineNumbersCaption_SyntaxSettingsDlg = "Line Numbers";
        public static string WordWrapCaption_SyntaxSettingsDlg = "Word Wrap";
        public static string HighlightUrlsCaption = "Highlight Urls";
        public static string DragAndDropCaption = "&Drag and drop text";
        public static string VertScrollBarCaption = "&Vertical scroll bar";
        public static string HorzScrollBarCaption = "&Horizontal scroll bar";
        public static string ForcedCaption = "Forced scroll bars";
        public static string ShowGutterCaption = "Show Gutter";
        public static string ShowMarginCaption = "Show Margin";
        public static string GutterWidthCaption = "Gutter width:";
        public static string MarginPositionCaption = "Margin position:";
        public static string CheckBoxLineNumbersCaption_SyntaxSettingsDlg = "Show Line Numbers";
        public static string LineNumbersOnGutterCaption = "Display on Gutter";
        public static string FontCaption = "Font:";
        public static string SizeCaption = "&Size:";
        public static string DisplayItemsCaption = "&Display items:";
        public static string DescriptionCaption = "Description:";
        public static string ForeColorCaption = "Fore Color:";
        public static string BackColorCaption = "Back Color:";
        public static string FontAttributesCaption = "Attributes:";
        public static string BoldCaption = "Bold";
        public static string ItalicCaption = "Italic";
        public static string UnderlineCaption = "Underline";
        public static string SampleCaption = "Sample:";
        public static string SampleTextCaption = "AaBbYyZz";
        public static string NavigateOptionsCaption = "Navigate Options";
        public static string OutlineOptionsCaption = "Outline Options";
        public static string TabOptionsCaption = "Tab Options";
        public static string BeyondEolCaption = "Beyond Eol";
        public static string BeyondEofCaption = "Beyond Eof";
        public static string MoveOnRightButtonCaption = "Move on Right Button";
        public static string AllowOutliningCaption = "Allow outlining";
        public static string ShowHintsCaption = "Show Hints";
        public static string TabSizesCaption = "Tab Sizes:";
        public static string InsertSpacesCaption = "Insert s&paces";
        public static string KeepTabsCaption = "&Keep tabs";
        public static string OKCaption_SyntaxSettingsDlg = "OK";
        public static string CancelCaption_SyntaxSettingsDlg = "Cancel";
        public static string AddColorTheme = "Add Color Theme";
        public static string DeleteColorTheme = "Delete Color Theme";
        public static string WhiteSpaceCaption_SyntaxSettingsDlg = "White space";
        public static string LineModificatorCaption_SyntaxSettingsDlg = "Line modificator";
        public static string LineSeparatorCaption_SyntaxSettingsDlg = "Line separator";
        public static string KeyboardMappingSchemeCaption = "Keyboard mapping scheme:";
        public static string ShowCommandsCaption = "Show commands containing:";
        public static string ShortcutsCaption = "Shortcut(s) for selected command:";
        public static string UseShortcutCaption = "Use new shortcut in:";
        public static string ShortcutKeysCaption = "Press shortcut key(s):";
        public static string ShortcutCurrentlyUsedCaption = "Shortcut currently used by:";
        public static string SaveSchemeAsCaption = "Save As...";
        public static string DeleteSchemeCaption = "Delete";
        public static string RemoveShortcutCaption = "Remove";
        public static string AssignShortcutsCaption = "Assign";
        public static string MenuUndoCaption = "Undo";
        public static string MenuRedoCaption = "Redo";
        public static string MenuCutCaption = "Cut";
        public static string MenuCopyCaption = "Copy";
        public static string MenuPasteCaption = "Paste";
        public static string MenuDeleteCaption = "Delete";
        public static string MenuSelectAllCaption = "Select All";
    }
}
