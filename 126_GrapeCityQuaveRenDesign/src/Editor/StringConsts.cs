/*
 * Holds every user-visible caption, hint, format string and style or item key for the editor and
 * its dialogs as public static string fields. The static constructor fills them with English text
 * before any field or Localize is first used. Localize later overwrites most of them from a
 * resource set chosen by the calling thread's UI culture. Fields that Localize never touches keep
 * their English text for good, so which fields it reloads decides what a culture can translate.
 * Callers read the fields directly, so a value changes for every reader once Localize runs.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;



namespace GrapeCity.QuaveRen.Design.Editor 
{
	/// <summary>
	/// A bag of mutable static strings with no instance state; all reads and writes go through the
	/// static fields declared below.
	/// </summary>
	internal class StringConsts
	{
		/// <summary>
		/// Runs once, before the first access to any static member, including a call to Localize.
		/// Every field therefore already holds its English default when Localize starts
		/// overwriting, and a field Localize skips still has a usable value.
		/// </summary>
		static StringConsts()
		{
			// Same text as EmptyOption further down, but only EmptyOption is reloaded by Localize,
			// so the two can differ after localization.
			EmptyColor = "None";
			ErrorCaption = "Error";
			// {0} takes the link text and <BR> separates it from the instruction. Localize
			// rebuilds this value with a "\r\n" separator instead, so the separator depends on
			// whether Localize has run.
			DefaultHyperTextHint = "{0}<BR>Ctrl + Click to follow link";
			DefaultDragMarginHint = "Ctrl + Click to drag the margin";
			// Two positional slots: formatting with 3 and 10 gives "3 of 10".
			NofMstr = "{0} of {1}";
			// Formatting with 5 and 120 gives "Line <b>5</b> of 120"; the bold tags are part of
			// the text, so whatever displays it must accept that markup.
			LineNofMstr = "Line <b>{0}</b> of {1}";
			LineStr = "Line";
			PageNofMstr = "Page <b>{0}</b> of {1}";
			PageStr = "Page";
			// The ampersand is the Windows Forms mnemonic prefix, shown as an underlined O.
			// PrintOptionsButtonText below starts with the same text, but only that field is
			// reloaded by Localize.
			PrintOptions = "&Options";
			TabCommonText = "Common";
			TabAllText = "All";

			//Errors
			InvalidTypeName = "Invalid Type Name: {0}";
			// Each Invalid* string has one {0} slot for the offending value, so an invalid
			// tab-stop text "4,x" formats to "Invalid Tab Stops: 4,x".
			InvalidPropName = "Invalid Property Name: {0}";
			InvalidTabStop = "Invalid Tab Stops: {0}";
			InvalidMarginColumn = "Invalid Column margins: {0}";
			InvalidReference = "Invalid Object Reference: {0}";
			// Needs two arguments, the start and end of the rejected range; formatting with 10 and
			// 20 gives "Can't create intersecting outline section. Range :10, 20".
			InvalidRange = "Can't create intersecting outline section. Range :{0}, {1}";
			StringNotFound = "The specified text was not found. Text : {0}";
			SearchReachedStartPos = "Find reached the starting point of the search. Text : {0}";
			// Formatting with 2 gives "(+ 2 overloads)". This field and the two snippet strings
			// after it are not reloaded by Localize and stay English.
			MethodOverloads = "(+ {0} overloads)";
			CodeSnippetsEditField = "Insert Snippet: ";
			CodeSnippetTooltipHeader = "Shortcut: {0}";

			//Extended hint
			InsertDelegateHint = "new {0}({0});";
			// {0} appears twice and both use the same argument, so "EventHandler" gives "new
			// EventHandler(EventHandler);". Neither delegate hint is reloaded by Localize.
			InsertDelegateExtendedHint = "<b>new {0}({0});</b> (Press Tab to insert)";

			//Parser ErrorsStrings
			ErrNamespaceDeclaration = "A namespace can only contain types and namespace declarations";
			// The parser error strings in this group are never read from resources in Localize, so
			// they stay in English whatever culture is chosen.
			ErrNamespaceModifiers = "Namespace elements cannot be explicitly declared as private, protected or protected internal";
			ErrNamespaceModifier = "A namespace declaration cannot have modifiers or attributes";
			ErrArglistParameter = "An arglist parameter must be the last parameter in a formal parameter list";
			ErrArrayParamSpecifier = "Array type specifier, [], must appear before parameter name";
			ErrDefaultParamNotPermitted = "Default parameter specifiers are not permitted";
			ErrStackallocExpression = "A stackalloc expression requires [] after type";
			ErrInterfaceDeclaration = "interfaces can contain properties, methods and events only";
			ErrInterfaceMemberDeclaration = "interface members cannot have a definition";
			ErrSyntax = "Syntax error";
			// Unlike the Invalid* strings, this is a single word with no {0} slot, so any
			// expected-token text has to be joined to it outside this class.
			ErrExpected = "expected";
			ErrIdentifierExpected = "Identifier expected";
			ErrInExpected = "in expected";
			ErrCatchOrFinallyExpected = "catch or finally expected";
			ErrFixedPointerDeclaration = "You must provide an initializer in a fixed or using statement declaration";
			ErrNewExpression = "new expression requires () or [] after type";
			ErrWhileExpected = "while expected";
			ErrTypeExpected = "Type expected";
			ErrEndOfFileFound = "End of file found";

			//DlgGoto
			LineNumberCaption = "Line number ({0} - {1}):";
			// LineNumberCaption above takes the valid range, so 1 and 250 give "Line number (1 -
			// 250):"; the remaining Goto dialog captions are plain labels.
			DlgGotoCaption = "Goto Line";
			EnterNewLineCaption = "Line number:";
			OKCaption_GotoDlg = "OK";
			CancelCaption_GotoDlg = "Cancel";

			//DlgPrintOptions
			PrintOptionsButtonText = "&Options";
			// Print dialog captions. PrintOptionsButtonText, set just above, is the copy of
			// "&Options" that Localize reloads.
			DlgPrintOptionsCaption = "Print Settings";
			FileToPrintCaption = "File to Print:";
			OptionsCaption = "Options:";
			FileNameCaption = "File Name:";
			PrintSelectionCaption = "Print selection";
			UseHeaderCaption = "Header";
			UseFooterCaption = "Footer";
			LineNumbersCaption_PrintOptionsDlg = "Line Numbers";
			PageNumbersCaption = "Page Numbers";
			WordWrapCaption_PrintOptionsDlg = "Word Wrap";
			UseSyntaxCaption = "Syntax print";
			UseColorsCaption = "Color print";
			DisplayProgressCaption = "Display progress";
			OkCaption_PrintOptionsDlg = "OK";
			CancelCaption_PrintOptionsDlg = "Cancel";

			//DlgSearchReplace
			DlgSearchCaption = "Find";
			DlgReplaceCaption = "Replace";
			DlgSearchReplaceCaption = "Find and Replace";
			// In these captions the & marks the mnemonic letter: "Fi&nd what:" shows as "Find
			// what:" with the n underlined and reachable by Alt+N.
			FindWhatCaption = "Fi&nd what:";
			ReplaceWithCaption = "Re&place with:";
			MatchCaseCaption = "Match &case";
			MatchWholeWordCaption = "Match &whole word";
			SearchHiddenTextCaption = "Search &hidden text";
			SearchUpCaption = "Search &up";
			UseRegularExpressionsCaption = "Use &regular expressions";
			PromptOnReplaceCaption = "Prompt on replace";
			SearchCaption = "Search";
			FromCursorCaption = "From cursor";
			EntireScopeCaption = "&Entire scope";
			SelectionOnlyCaption = "Selection &Only";
			FindNextCaption = "&Find Next";
			FindOptionsCaption = "Find Options";
			ReplaceCaption = "&Replace";
			ReplaceAllCaption = "Replace &All";
			MarkAllCaption = "&Bookmark All";
			LookInCaption = "Look In:";
			CloseCaption = "Close";
			HelpCaption = "Help";

			//miRegularExpression
			SingleCharCaption = ". Any single character";
			// Captions for the regular-expression helper items. Each starts with the pattern token
			// it stands for, followed by a description.
			ZeroOrMoreCaption = "* Zero or more";
			OneOrMoreCaption = "+ One or more";
			BeginLineCaption = "^ Beginning of line";
			EndLineCaption = "$ End of line";
			// The C# escape "\\n" stores a backslash followed by n, so the menu shows the two
			// characters of the pattern token and not an actual line break.
			LineBreakCaption = "\\n Line break";
			OneCharInSetCaption = "[] Any one character in the set";
			OneCharNotInSetCaption = "[^] Any one character not in the set";
			OrCaption = "| Or";
			// "\\" stores one backslash, so the caption reads as a single backslash followed by
			// the description.
			EscapeCaption = "\\ Escape Special Character";
			TagCaption = "() Tag expression";
			FindWhatTextCaption = "$0 Find What Text";
			TagExpressionCaption = "Tagged Expression";

			//OccurencesReplaced
			ConfirmReplaceText = "Replace this occurrence of {0}";
			// Formatting with 3 gives "3 occurence(s) replaced."; ConfirmReplaceText likewise
			// takes the searched text in {0}.
			OccurencesReplaced = "{0} occurence(s) replaced.";
			ConfirmReplace = "Confirm";

			//Style strings
			IdentStyle = "idents";
			// These style keys are lowercase and match the defaults of several *InternalName
			// fields below. Localize does not reload any of them, while it does reload the
			// internal names.
			NumberStyle = "numbers";
			ReswordStyle = "reswords";
			CommentStyle = "comments";
			XmlCommentStyle = "xmlcomments";
			SymbolStyle = "symbols";
			WhitespaceStyle = "whitespace";
			StringStyle = "strings";
			DirectiveStyle = "directives";
			SyntaxErrorStyle = "syntaxerrors";

			//Items names
			IdentsName = "Identifiers";
			// Display names for syntax items, all reloaded by Localize except IncludesName and
			// IncludeName, which both hold "Includes" and stay English.
			NumbersName = "Numbers";
			ReswordsName = "ResWords";
			CommentsName = "Comments";
			StringsName = "Strings";
			WhiteSpaceName = "WhiteSpace";
			DirectivesName = "Directives";
			IncludesName = "Includes";
			XMLCommentsName = "XML Comments";
			HTMLParamsName = "HTML Params";
			LineNumbersName = "Line Numbers";
			HyperTextName = "HyperText";
			MisspelledWordsName = "Misspelled Words";
			SymbolsName = "Symbols";
			BracesName = "Braces";
			OperatorsName = "Operators";
			FunctionsName = "Functions";
			ObjectsName = "Objects";
			NewObjectsName = "New Objects";
			SyntaxErrorsName = "Syntax Errors";
			CodeSnippetsName = "Code Snippets";
			IncludeName = "Includes";

			//Line modificator changed/saved, line separator names
			LineModificatorChangedName = "Line Modificator Changed";
			// Display names for the line modificator and separator items, reloaded by Localize.
			LineModificatorSavedName = "Line Modificator Saved";
			LineSeparatorName = "Line Separator";

			//Colors names
			WindowColorName = "Window Color";
			// Display names for color entries; the matching lowercase keys are the *InternalName
			// fields further down.
			BraceMatchingName = "Brace Matching";
			GutterPenColorName = "Gutter Pen Color";
			CodeOutlinePenColorName = "Code Outline Pen Color";
			ActiveSelectionName = "Active Selection Color";
			InactiveSelectionName = "Inactive Selection Color";

			//Internal item names
			IdentsInternalName = "idents";
			// Lowercase internal keys paired with the display names above. Localize reloads them
			// from resources too, so after it runs their text comes from the resource set and not
			// from these literals.
			NumbersInternalName = "numbers";
			ReswordsInternalName = "reswords";
			CommentsInternalName = "comments";
			StringsInternalName = "strings";
			WhiteSpaceInternalName = "whitespace";
			DirectivesInternalName = "directives";
			XMLCommentsInternalName = "xmlcomments";
			HTMLParamsInternalName = "htmlparams";
			LineNumbersInternalName = "linenumbers";
			HyperTextInternalName = "hypertext";
			MisspelledWordsInternalName = "spelling";
			SyntaxErrorsInternalName = "syntax errors";
			CodeSnippetsInternalName = "codes nippets";
			// IncludeInternalName is the one internal item key here that Localize does not reload.
			IncludeInternalName = "includes";
			SymbolsInternalName = "symbols";
			LineModificatorChangedInternalName = "linemodificatorchanged";
			LineModificatorSavedInternalName = "linemodificatorsaved";
			LineSeparatorInternalName = "lineseparator";

			//Colors internal names
			WindowColorInternalName = "windowcolor";
			// Lowercase keys for the color entries, also reloaded by Localize.
			BraceMatchingInternalName = "bracematching";
			GutterPenColorInternalName = "gutterpencolor";
			CodeOutlinePenColorInternalName = "codeoutlinepencolor";
			ActiveSelectionInternalName = "activeselectioncolor";
			InactiveSelectionInternalName = "inactiveselectioncolor";

			//DlgSyntaxSettings
			EmptyOption = "None";
			// Captions for the syntax settings dialog. EmptyOption, just above, is reloaded by
			// Localize, unlike EmptyColor.
			DlgSyntaxSettingsCaption = "Syntax Settings";
			PropertiesOptionsCaption = "Options";
			PropertiesGeneralCaption = "General";
			PropertiesFontsColorsCaption = "Fonts and Colors";
			PropertiesAdditionalCaption = "Additional";
			PropertiesKeyboradCaption = "Keyboard";
			GeneralCaption = "General";
			// A doubled ampersand is the Windows Forms escape for a literal &, so this displays as
			// "Fonts&Colors" with no mnemonic; GutterMarginCaption works the same way.
			FontsAndColorsCaption = "Fonts&&Colors";
			AdditionalCaption = "Additional";
			DocumentCaption = "Document";
			GutterMarginCaption = "Gutter&&Margin";
			GroupBoxLineNumbersCaption_SyntaxSettingsDlg = "Line Numbers";
			WordWrapCaption_SyntaxSettingsDlg = "Word Wrap";
			HighlightUrlsCaption = "Highlight Urls";
			DragAndDropCaption = "&Drag and drop text";
			VertScrollBarCaption = "&Vertical scroll bar";
			HorzScrollBarCaption = "&Horizontal scroll bar";
			ForcedCaption = "Forced scroll bars";
			ShowGutterCaption = "Show Gutter";
			ShowMarginCaption = "Show Margin";
			GutterWidthCaption = "Gutter width:";
			MarginPositionCaption = "Margin position:";
			CheckBoxLineNumbersCaption_SyntaxSettingsDlg = "Show Line Numbers";
			LineNumbersOnGutterCaption = "Display on Gutter";
			FontCaption = "Font:";
			SizeCaption = "&Size:";
			DisplayItemsCaption = "&Display items:";
			DescriptionCaption = "Description:";
			ForeColorCaption = "Fore Color:";
			BackColorCaption = "Back Color:";
			FontAttributesCaption = "Attributes:";
			BoldCaption = "Bold";
			ItalicCaption = "Italic";
			UnderlineCaption = "Underline";
			SampleCaption = "Sample:";
			// Fixed sample glyphs shown as the font preview; Localize still reloads this field, so
			// a culture can supply its own sample.
			SampleTextCaption = "AaBbYyZz";
			NavigateOptionsCaption = "Navigate Options";
			OutlineOptionsCaption = "Outline Options";
			TabOptionsCaption = "Tab Options";
			BeyondEolCaption = "Beyond Eol";
			BeyondEofCaption = "Beyond Eof";
			MoveOnRightButtonCaption = "Move on Right Button";
			AllowOutliningCaption = "Allow outlining";
			ShowHintsCaption = "Show Hints";
			TabSizesCaption = "Tab Sizes:";
			InsertSpacesCaption = "Insert s&paces";
			KeepTabsCaption = "&Keep tabs";
			OKCaption_SyntaxSettingsDlg = "OK";
			CancelCaption_SyntaxSettingsDlg = "Cancel";
			AddColorTheme = "Add Color Theme";
			DeleteColorTheme = "Delete Color Theme";
			WhiteSpaceCaption_SyntaxSettingsDlg = "White space";
			LineModificatorCaption_SyntaxSettingsDlg = "Line modificator";
			LineSeparatorCaption_SyntaxSettingsDlg = "Line separator";

			//Keyboard
			KeyboardMappingSchemeCaption = "Keyboard mapping scheme:";
			// Keyboard-mapping captions for the settings dialog, all reloaded by Localize.
			ShowCommandsCaption = "Show commands containing:";
			ShortcutsCaption = "Shortcut(s) for selected command:";
			UseShortcutCaption = "Use new shortcut in:";
			ShortcutKeysCaption = "Press shortcut key(s):";
			ShortcutCurrentlyUsedCaption = "Shortcut currently used by:";
			SaveSchemeAsCaption = "Save As...";
			DeleteSchemeCaption = "Delete";
			RemoveShortcutCaption = "Remove";
			AssignShortcutsCaption = "Assign";

			//Default Menu
			MenuUndoCaption = "Undo";
			// Default context menu captions. Unlike most dialog captions they carry no & mnemonic.
			MenuRedoCaption = "Redo";
			MenuCutCaption = "Cut";
			MenuCopyCaption = "Copy";
			MenuPasteCaption = "Paste";
			MenuDeleteCaption = "Delete";
			MenuSelectAllCaption = "Select All";
		}

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="StringConsts"/> class.
        /// </summary>
		protected StringConsts()
		{
		}


		/// <summary>
		/// Switches the calling thread's UI culture to the argument, then overwrites most caption
		/// fields from the StringConsts resources for that culture. The parameter is named
		/// CultureInfo, the same as its type, and it is the only input. Calling this again for
		/// another culture simply overwrites the same fields.
		/// </summary>
		public static void Localize(CultureInfo CultureInfo)
		{
			// This must come before any lookup, because GetString without an explicit culture uses
			// the thread's CurrentUICulture. It is set outside the try, so the culture change
			// stays in place on this thread even if every lookup later fails.
			Thread.CurrentThread.CurrentUICulture = CultureInfo;
			// Looks up resources with this base name in the assembly that contains this code; for
			// a culture with no specific resources, ResourceManager falls back through parent
			// cultures to the neutral set.
			ResourceManager rm = new ResourceManager("GrapeCity.QuaveRen.Design.Editor.StringConsts",Assembly.GetExecutingAssembly());
			// Any exception from a lookup is swallowed by the empty catch. Fields assigned before
			// the failing call keep their new values and the rest keep what they had. If no
			// resource set can be found at all, the first call throws and every field keeps its
			// previous text. A key missing from an otherwise found set makes GetString return null
			// for that field, not the English default.
			try
			{
				// Keys in this first block match the field names; keys in the dialog blocks
				// further down use control-style names instead.
				LineNumberCaption = rm.GetString("LineNumberCaption");
				NofMstr = rm.GetString("NofMstr");
				LineNofMstr = rm.GetString("LineNofMstr");
				LineStr = rm.GetString("LineStr");
				PageNofMstr = rm.GetString("PageNofMstr");
				PageStr = rm.GetString("PageStr");
				TabCommonText = rm.GetString("TabCommonText");
				TabAllText = rm.GetString("TabAllText");
				// The resource holds only the instruction text; "{0}\r\n" is prepended here, so
				// formatting the result with "docs" gives "docs", a line break, then the
				// translated instruction. This differs from the "<BR>" separator used in the
				// default value.
				DefaultHyperTextHint = "{0}\r\n" + rm.GetString("DefaultHyperTextHint");
				DefaultDragMarginHint = rm.GetString("DefaultDragMarginHint");
				// EmptyOption is reloaded here, while EmptyColor, which has the same default text,
				// is not.
				EmptyOption = rm.GetString("EmptyOption");
				// Only this copy of "&Options" is reloaded; the PrintOptions field keeps its
				// English default.
				PrintOptionsButtonText = rm.GetString("PrintOptionsButtonText");
				
				// The Invalid* strings and the two search messages are reloaded. MethodOverloads,
				// the snippet strings, the delegate hints and every Err* parser string are not,
				// and stay English.
				InvalidTypeName = rm.GetString("InvalidTypeName");
				InvalidPropName = rm.GetString("InvalidPropName");
				InvalidTabStop = rm.GetString("InvalidTabStop");
				InvalidMarginColumn = rm.GetString("InvalidMarginColumn");
				InvalidReference = rm.GetString("InvalidReference");
				InvalidRange = rm.GetString("InvalidRange");
				StringNotFound = rm.GetString("StringNotFound");
				SearchReachedStartPos = rm.GetString("SearchReachedStartPos");
				

				//DlgGoto
				
				DlgGotoCaption = rm.GetString("DlgGoto");
				// From here the lookup key is a control-style name such as "laEnterNewLine_Goto"
				// and not the field name. Renaming a field leaves the lookup unchanged, but
				// changing a key string changes which resource entry is read.
				EnterNewLineCaption = rm.GetString("laEnterNewLine_Goto");
				OKCaption_GotoDlg = rm.GetString("btOK_Goto");
				CancelCaption_GotoDlg = rm.GetString("btCancel_Goto");


				//DlgPrintOptions
				DlgPrintOptionsCaption = rm.GetString("DlgPrintOptions");
				// Print dialog keys share the "_PrintOptions" suffix; the field names use a
				// different pattern, so map each field to its key by this code, not by the name.
				FileToPrintCaption = rm.GetString("gbFileToPrint_PrintOptions");
				OptionsCaption = rm.GetString("gbOptions_PrintOptions");
				FileNameCaption = rm.GetString("laFileName_PrintOptions");


				PrintSelectionCaption = rm.GetString("chbPrintSelection_PrintOptions");
				UseHeaderCaption = rm.GetString("chbUseHeader_PrintOptions");
				UseFooterCaption = rm.GetString("chbUseFooter_PrintOptions");
				LineNumbersCaption_PrintOptionsDlg = rm.GetString("chbLineNumbers_PrintOptions");
				PageNumbersCaption = rm.GetString("chbPageNumbers_PrintOptions");
				WordWrapCaption_PrintOptionsDlg = rm.GetString("chbWordWrap_PrintOptions");
				UseSyntaxCaption = rm.GetString("chbUseSyntax_PrintOptions");
				UseColorsCaption = rm.GetString("chbUseColors_PrintOptions");
				DisplayProgressCaption = rm.GetString("chbDisplayProgress_PrintOptions");

				OkCaption_PrintOptionsDlg = rm.GetString("btOk_PrintOptions");
				CancelCaption_PrintOptionsDlg = rm.GetString("btCancel_PrintOptions");
				
				//DlgSearchReplace
				DlgSearchCaption = rm.GetString("DlgSearch");
				// Search dialog keys end in "_SearchDlg"; DlgSearch, DlgReplace and
				// DlgSearchReplace are the three window titles.
				DlgReplaceCaption = rm.GetString("DlgReplace");
				DlgSearchReplaceCaption = rm.GetString("DlgSearchReplace");
				FindWhatCaption = rm.GetString("laFindWhat_SearchDlg");

				ReplaceWithCaption = rm.GetString("laReplaceWith_SearchDlg");
				MatchCaseCaption = rm.GetString("chbMatchCase_SearchDlg");
				MatchWholeWordCaption = rm.GetString("chbMatchWholeWord_SearchDlg");

				SearchHiddenTextCaption = rm.GetString("chbSearchHiddenText_SearchDlg");
				SearchUpCaption = rm.GetString("chbSearchUp_SearchDlg");
				UseRegularExpressionsCaption = rm.GetString("chbUseRegularExpressions_SearchDlg");
				PromptOnReplaceCaption = rm.GetString("chbPromptOnReplace_SearchDlg");
							
				SearchCaption = rm.GetString("gbSearch_SearchDlg");
				FromCursorCaption = rm.GetString("rbFromCursor_SearchDlg");
				EntireScopeCaption = rm.GetString("rbEntireScope_SearchDlg");
				SelectionOnlyCaption = rm.GetString("chbSelectionOnly_SearchDlg");

				FindNextCaption = rm.GetString("btFindNext_SearchDlg");
				FindOptionsCaption = rm.GetString("gbFindOptions_SearchDlg");
				ReplaceCaption = rm.GetString("btReplace_SearchDlg");
				ReplaceAllCaption = rm.GetString("btReplaceAll_SearchDlg");
				MarkAllCaption = rm.GetString("btMarkAll_SearchDlg");
				LookInCaption = rm.GetString("laLookIn_SearchDlg");
				CloseCaption = rm.GetString("btClose_SearchDlg");
				HelpCaption = rm.GetString("btHelp_SearchDlg");
				
				//miRegularExpression
				SingleCharCaption = rm.GetString("miSingleChar_SearchDlg");
				// The regex helper captions are reloaded from "mi*_SearchDlg" keys, so a resource
				// set has to supply the pattern token and its description together.
				ZeroOrMoreCaption = rm.GetString("miZeroOrMore_SearchDlg");
				OneOrMoreCaption = rm.GetString("miOneOrMore_SearchDlg");
				BeginLineCaption = rm.GetString("miBeginLine_SearchDlg");
				EndLineCaption = rm.GetString("miEndLine_SearchDlg");
				LineBreakCaption = rm.GetString("miLineBreak_SearchDlg");
				OneCharInSetCaption = rm.GetString("miOneCharInSet_SearchDlg");
				OneCharNotInSetCaption = rm.GetString("miOneCharNotInSet_SearchDlg");
				OrCaption = rm.GetString("miOr_SearchDlg");
				EscapeCaption = rm.GetString("miEscape_SearchDlg");
				TagCaption = rm.GetString("miTag_SearchDlg");
				FindWhatTextCaption = rm.GetString("miFindWhatText_SearchDlg");
				TagExpressionCaption = rm.GetString("miTagExpression_SearchDlg");

				//OccurencesReplaced
				ConfirmReplaceText = rm.GetString("ConfirmReplaceText");
				// OccurencesReplaced and ConfirmReplaceText keep their {0} slot only if the
				// resource text includes it.
				OccurencesReplaced = rm.GetString("OccurencesReplaced");
				ConfirmReplace = rm.GetString("ConfirmReplace");

				//Items names
                IdentsName = rm.GetString("IdentsName");
                // Item display names are reloaded by field-named keys. IncludesName and
                // IncludeName are absent from this list and keep "Includes".
                NumbersName = rm.GetString("NumbersName");
                ReswordsName = rm.GetString("ReswordsName");
                CommentsName = rm.GetString("CommentsName");
                StringsName = rm.GetString("StringsName");
                WhiteSpaceName = rm.GetString("WhiteSpaceName");
                DirectivesName = rm.GetString("DirectivesName");
                XMLCommentsName = rm.GetString("XMLCommentsName");
                HTMLParamsName = rm.GetString("HTMLParamsName");
                LineNumbersName = rm.GetString("LineNumbersName");
                HyperTextName = rm.GetString("HyperTextName");
                MisspelledWordsName = rm.GetString("MisspelledWordsName");
				
				// SyntaxErrorsName and CodeSnippetsName are grouped apart from the other item
				// names, but they load the same way, by a key equal to the field name.
				SyntaxErrorsName = rm.GetString("SyntaxErrorsName");
				CodeSnippetsName = rm.GetString("CodeSnippetsName");
                SymbolsName = rm.GetString("SymbolsName");
                BracesName = rm.GetString("BracesName");
                OperatorsName = rm.GetString("OperatorsName");
                FunctionsName = rm.GetString("FunctionsName");
                ObjectsName = rm.GetString("ObjectsName");
                NewObjectsName = rm.GetString("NewObjectsName");

                //Line modificator changed/saved, line separator names
                LineModificatorChangedName = rm.GetString("LineModificatorChangedName");
                // The line modificator and separator names use keys equal to their field names.
                LineModificatorSavedName = rm.GetString("LineModificatorSavedName");
                LineSeparatorName = rm.GetString("LineSeparatorName");

				//Colors names
                WindowColorName = rm.GetString("WindowColorName");
                // Color display names use keys equal to their field names.
                BraceMatchingName = rm.GetString("BraceMatchingName");
                GutterPenColorName = rm.GetString("GutterPenColorName");
                CodeOutlinePenColorName = rm.GetString("CodeOutlinePenColorName");
                ActiveSelectionName = rm.GetString("ActiveSelectionName");
                InactiveSelectionName = rm.GetString("InactiveSelectionName");
				//Internal item names
                IdentsInternalName = rm.GetString("IdentsInternalName");
                // Internal item keys are loaded from resources as well. The Style fields with the
                // same default text are not, so after Localize the two sets of strings can differ.
                NumbersInternalName = rm.GetString("NumbersInternalName");
                ReswordsInternalName = rm.GetString("ReswordsInternalName");
                CommentsInternalName = rm.GetString("CommentsInternalName");
                StringsInternalName = rm.GetString("StringsInternalName");
                WhiteSpaceInternalName = rm.GetString("WhiteSpaceInternalName");
                DirectivesInternalName = rm.GetString("DirectivesInternalName");
                XMLCommentsInternalName = rm.GetString("XMLCommentsInternalName");
                HTMLParamsInternalName = rm.GetString("HTMLParamsInternalName");
                LineNumbersInternalName = rm.GetString("LineNumbersInternalName");
                HyperTextInternalName = rm.GetString("HyperTextInternalName");
                MisspelledWordsInternalName = rm.GetString("MisspelledWordsInternalName");
                
				// SyntaxErrorsInternalName, CodeSnippetsInternalName and SymbolsInternalName are
				// reloaded, while IncludeInternalName has no line here and keeps "includes".
				SyntaxErrorsInternalName = rm.GetString("SyntaxErrorsInternalName");
                CodeSnippetsInternalName = rm.GetString("CodeSnippetsInternalName");
                SymbolsInternalName = rm.GetString("SymbolsInternalName");

                LineModificatorChangedInternalName = rm.GetString("LineModificatorChangedInternalName");
                LineModificatorSavedInternalName = rm.GetString("LineModificatorSavedInternalName");
                LineSeparatorInternalName = rm.GetString("LineSeparatorInternalName");

				//Colors internal names
                WindowColorInternalName = rm.GetString("WindowColorInternalName");
                // Color internal keys are reloaded with keys equal to their field names.
                BraceMatchingInternalName = rm.GetString("BraceMatchingInternalName");
                GutterPenColorInternalName = rm.GetString("GutterPenColorInternalName");
                CodeOutlinePenColorInternalName = rm.GetString("CodeOutlinePenColorInternalName");
                ActiveSelectionInternalName = rm.GetString("ActiveSelectionInternalName");
                InactiveSelectionInternalName = rm.GetString("InactiveSelectionInternalName");
				
				
				//DlgSyntaxSettings
				DlgSyntaxSettingsCaption = rm.GetString("DlgSyntaxSettings");
				// Keys in this block end in "_SyntaxSettingDlg" while the fields end in
				// "_SyntaxSettingsDlg"; the key text as written is what is looked up.
				PropertiesOptionsCaption = rm.GetString("tvProperties_Options_SyntaxSettingDlg");
				PropertiesGeneralCaption = rm.GetString("tvProperties_General_SyntaxSettingDlg");
				PropertiesFontsColorsCaption = rm.GetString("tvProperties_FontsWithColors_SyntaxSettingDlg");
				PropertiesAdditionalCaption = rm.GetString("tvProperties_Additional_SyntaxSettingDlg");
				PropertiesKeyboradCaption = rm.GetString("tvProperties_Keyboard_SyntaxSettingDlg");

				GeneralCaption = rm.GetString("tpGeneral_SyntaxSettingDlg");
				FontsAndColorsCaption = rm.GetString("tpFontsAndColors_SyntaxSettingDlg");
				AdditionalCaption = rm.GetString("tpAdditional_SyntaxSettingDlg");
					
				DocumentCaption = rm.GetString("gbDocument_SyntaxSettingDlg");
				GutterMarginCaption = rm.GetString("gbGutterMargin_SyntaxSettingDlg");
				GroupBoxLineNumbersCaption_SyntaxSettingsDlg = rm.GetString("gbLineNumbers_SyntaxSettingDlg");
				WordWrapCaption_SyntaxSettingsDlg = rm.GetString("chbWordWrap_SyntaxSettingDlg");
				HighlightUrlsCaption = rm.GetString("chbHighlightUrls_SyntaxSettingDlg");
				DragAndDropCaption = rm.GetString("chbDragAndDrop_SyntaxSettingDlg");
				VertScrollBarCaption = rm.GetString("chbVertScrollBar_SyntaxSettingDlg");
				HorzScrollBarCaption = rm.GetString("chbHorzScrollBar_SyntaxSettingDlg");
				ForcedCaption = rm.GetString("chbForced_SyntaxSettingDlg");
				ShowGutterCaption = rm.GetString("chbShowGutter_SyntaxSettingDlg");
				ShowMarginCaption = rm.GetString("chbShowMargin_SyntaxSettingDlg");
				GutterWidthCaption = rm.GetString("laGutterWidth_SyntaxSettingDlg");
				MarginPositionCaption = rm.GetString("laMarginPosition_SyntaxSettingDlg");
				CheckBoxLineNumbersCaption_SyntaxSettingsDlg = rm.GetString("chbLineNumbers_SyntaxSettingDlg");
				LineNumbersOnGutterCaption = rm.GetString("chbLineNumbersOnGutter_SyntaxSettingDlg");

				FontCaption = rm.GetString("laFont_SyntaxSettingDlg");
				SizeCaption = rm.GetString("laSize_SyntaxSettingDlg");
				DisplayItemsCaption = rm.GetString("laDisplayItems_SyntaxSettingDlg");
				DescriptionCaption = rm.GetString("laDescription_SyntaxSettingDlg");
				ForeColorCaption = rm.GetString("laForeColor_SyntaxSettingDlg");
				BackColorCaption = rm.GetString("laBackColor_SyntaxSettingDlg");
				FontAttributesCaption = rm.GetString("gbFontAttributes_SyntaxSettingDlg");
				
				BoldCaption = rm.GetString("chbBold_SyntaxSettingDlg");
				ItalicCaption = rm.GetString("chbItalic_SyntaxSettingDlg");
				UnderlineCaption = rm.GetString("chbUnderline_SyntaxSettingDlg");
				SampleCaption = rm.GetString("laSample_SyntaxSettingDlg");
				SampleTextCaption = rm.GetString("laSampleText_SyntaxSettingDlg");

				NavigateOptionsCaption = rm.GetString("gbNavigateOptions_SyntaxSettingDlg");
				OutlineOptionsCaption = rm.GetString("gbOutlineOptions_SyntaxSettingDlg");
				TabOptionsCaption = rm.GetString("gbTabOptions_SyntaxSettingDlg");
				BeyondEolCaption = rm.GetString("chbBeyondEol_SyntaxSettingDlg");
				BeyondEofCaption = rm.GetString("chbBeyondEof_SyntaxSettingDlg");
				MoveOnRightButtonCaption = rm.GetString("chbMoveOnRightButton_SyntaxSettingDlg");
				AllowOutliningCaption = rm.GetString("chbAllowOutlining_SyntaxSettingDlg");
				ShowHintsCaption = rm.GetString("chbShowHints_SyntaxSettingDlg");
				TabSizesCaption = rm.GetString("laTabSizes_SyntaxSettingDlg");
				InsertSpacesCaption = rm.GetString("rbInsertSpaces_SyntaxSettingDlg");
				KeepTabsCaption = rm.GetString("rbKeepTabs_SyntaxSettingDlg");
				
				OKCaption_SyntaxSettingsDlg = rm.GetString("btOK_SyntaxSettingDlg");
				CancelCaption_SyntaxSettingsDlg = rm.GetString("btCancel_SyntaxSettingDlg");

				AddColorTheme = rm.GetString("btAddColorTheme_SyntaxSettingDlg");
				DeleteColorTheme = rm.GetString("btDeleteColorTheme_SyntaxSettingDlg");

                // These three keys use the "_SyntaxSettingsDlg" suffix and a "Caption" infix, a
                // different pattern from the keys just above.
                WhiteSpaceCaption_SyntaxSettingsDlg = rm.GetString("chbWhiteSpaceCaption_SyntaxSettingsDlg");
                LineModificatorCaption_SyntaxSettingsDlg = rm.GetString("chbLineModificatorCaption_SyntaxSettingsDlg");
                LineSeparatorCaption_SyntaxSettingsDlg = rm.GetString("chbLineSeparatorCaption_SyntaxSettingsDlg");


				//Keyboard
				KeyboardMappingSchemeCaption = rm.GetString("laKeyboardMappingScheme_SyntaxSettingDlg");
				// Keyboard customization captions share the "_SyntaxSettingDlg" key suffix with
				// the settings dialog.
				ShowCommandsCaption  = rm.GetString("laShowCommands_SyntaxSettingDlg");
				ShortcutsCaption  = rm.GetString("laShortcuts_SyntaxSettingDlg");
				UseShortcutCaption  = rm.GetString("laUseShortcut_SyntaxSettingDlg");
				ShortcutKeysCaption = rm.GetString("laShortcutKeys_SyntaxSettingDlg");
				ShortcutCurrentlyUsedCaption  = rm.GetString("laShortcutCurrentlyUsed_SyntaxSettingDlg");
				SaveSchemeAsCaption = rm.GetString("btSaveSchemeAs_SyntaxSettingDlg");
				DeleteSchemeCaption = rm.GetString("btDeleteScheme_SyntaxSettingDlg");
				RemoveShortcutCaption = rm.GetString("btRemoveShortcut_SyntaxSettingDlg");
				AssignShortcutsCaption = rm.GetString("btAssignShortcuts_SyntaxSettingDlg");

				//Default Menu
				MenuUndoCaption = rm.GetString("miUndo_DefaultMenu");
				// Menu captions load from "mi*_DefaultMenu" keys; this is the last group reloaded
				// before the catch.
				MenuRedoCaption = rm.GetString("miRedo_DefaultMenu");
				MenuCutCaption = rm.GetString("miCut_DefaultMenu");
				MenuCopyCaption = rm.GetString("miCopy_DefaultMenu");
				MenuPasteCaption = rm.GetString("miPaste_DefaultMenu");
				MenuDeleteCaption = rm.GetString("miDelete_DefaultMenu");
				MenuSelectAllCaption = rm.GetString("miSelectAll_DefaultMenu");
            }
			catch
			{
			}
		}


		#region StringConsts for Editor

		/// <summary>
		/// Public static and not readonly, so Localize can reassign them and every reader sees the
		/// value current at read time. EmptyColor and ErrorCaption are never reloaded.
		/// </summary>
		public static String EmptyColor;
		public static String ErrorCaption;
		
		public static String DefaultHyperTextHint;
		public static String DefaultDragMarginHint;
		public static String NofMstr;
		public static String LineNofMstr;
		public static String LineStr;
		public static String PageNofMstr;
		public static String PageStr;
		public static String PrintOptions;
		public static String TabCommonText;
		public static String TabAllText;


		//Errors
		public static String InvalidTypeName;  
		/// <summary>
		/// Each Invalid* field is a format string with one {0} slot except InvalidRange, which
		/// takes two; all of them are reloaded by Localize.
		/// </summary>
		public static String InvalidPropName;
		public static String InvalidTabStop;
		public static String InvalidMarginColumn;
		public static String InvalidReference;
		public static String InvalidRange;
		public static String StringNotFound;
		public static String SearchReachedStartPos;
		/// <summary>
		/// These three stay English because Localize does not reload them.
		/// </summary>
		public static String MethodOverloads;
		public static String CodeSnippetsEditField;
		public static String CodeSnippetTooltipHeader;

		//Extended hint
		public static String InsertDelegateHint;
		/// <summary>
		/// Both delegate hints reuse {0} twice; neither is reloaded by Localize.
		/// </summary>
		public static String InsertDelegateExtendedHint;

		//Parser ErrorsStrings
		
		public static String ErrNamespaceDeclaration;
		/// <summary>
		/// Parser error texts. None of them is reloaded, so they stay in English under every
		/// culture.
		/// </summary>
		public static String ErrNamespaceModifiers;
		public static String ErrNamespaceModifier;
		public static String ErrArglistParameter;
		public static String ErrArrayParamSpecifier;
		public static String ErrDefaultParamNotPermitted;
		public static String ErrStackallocExpression;
		public static String ErrInterfaceDeclaration;
		public static String ErrInterfaceMemberDeclaration;
		public static String ErrSyntax;
		public static String ErrExpected;
		public static String ErrIdentifierExpected;
		public static String ErrInExpected;
		public static String ErrCatchOrFinallyExpected;
		public static String ErrFixedPointerDeclaration;
		public static String ErrNewExpression;
		public static String ErrWhileExpected;
		public static String ErrTypeExpected;
		public static String ErrEndOfFileFound;
		#endregion 

			
		#region StringConsts for Dialogs
		/// <summary>
		/// LineNumberCaption takes the lower and upper line numbers in {0} and {1}.
		/// </summary>
		public static String LineNumberCaption;
		public static String DlgGotoCaption;	//Dialog
		public static String EnterNewLineCaption;	//Label
		public static String OKCaption_GotoDlg; //Button
		public static String CancelCaption_GotoDlg; //Button

		/// <summary>
		/// PrintOptionsButtonText is the reloaded counterpart of PrintOptions; the rest of this
		/// group are the print dialog captions.
		/// </summary>
		public static String PrintOptionsButtonText;
		public static String DlgPrintOptionsCaption;
		public static String FileToPrintCaption;
		public static String OptionsCaption;
		public static String FileNameCaption;
		
		public static String PrintSelectionCaption;
		public static String UseHeaderCaption;
		public static String UseFooterCaption;
		public static String LineNumbersCaption_PrintOptionsDlg;
		public static String PageNumbersCaption;
		public static String WordWrapCaption_PrintOptionsDlg;
		public static String UseSyntaxCaption;
		public static String UseColorsCaption;
		public static String DisplayProgressCaption;

		public static String OkCaption_PrintOptionsDlg;
		public static String CancelCaption_PrintOptionsDlg;

		// SearchReplace Dialog Strings
		public static String DlgSearchCaption;		// dialog
		/// <summary>
		/// Three window titles for the find, replace and combined dialogs, followed by label
		/// captions that carry &amp; mnemonics.
		/// </summary>
		public static String DlgReplaceCaption;
		public static String DlgSearchReplaceCaption;
		public static String FindWhatCaption;
		public static String ReplaceWithCaption;
		
		public static String MatchCaseCaption;
		public static String MatchWholeWordCaption;
		public static String SearchHiddenTextCaption;
		public static String SearchUpCaption;
		public static String UseRegularExpressionsCaption;
		public static String PromptOnReplaceCaption;
		
		public static String SearchCaption;
		public static String FromCursorCaption;
		public static String EntireScopeCaption;
		public static String SelectionOnlyCaption;
		
		public static String FindNextCaption;
		public static String FindOptionsCaption;
		public static String ReplaceCaption;
		public static String ReplaceAllCaption;
		public static String MarkAllCaption;
		public static String LookInCaption;
		public static String CloseCaption;
		public static String HelpCaption;
		public static String SingleCharCaption;
		public static String ZeroOrMoreCaption;
		public static String OneOrMoreCaption;
		public static String BeginLineCaption;
		public static String EndLineCaption;
		public static String LineBreakCaption;
		public static String OneCharInSetCaption;
		public static String OneCharNotInSetCaption;
		public static String OrCaption;
		public static String EscapeCaption;
		public static String TagCaption;
		public static String FindWhatTextCaption;
		public static String TagExpressionCaption;

		/// <summary>
		/// ConfirmReplaceText and OccurencesReplaced each take one argument in {0}; ConfirmReplace
		/// is a plain title.
		/// </summary>
		public static String ConfirmReplaceText;
		public static String OccurencesReplaced;
		public static String ConfirmReplace;

		//Syntax Styles
        public static String IdentStyle;
        /// <summary>
        /// Style keys with fixed lowercase text; Localize does not assign them.
        /// </summary>
        public static String NumberStyle;
        public static String ReswordStyle;
        public static String CommentStyle;
        public static String XmlCommentStyle;
        public static String SymbolStyle;
        public static String WhitespaceStyle;
        public static String StringStyle;
        public static String DirectiveStyle;
        public static String SyntaxErrorStyle;
        
        
        //Items names
		public static String IdentsName;
        /// <summary>
        /// Display names for syntax items; IncludesName and IncludeName are the two that Localize
        /// leaves unchanged.
        /// </summary>
        public static String NumbersName ;
        public static String ReswordsName ;
        public static String CommentsName;
        public static String StringsName;
        public static String WhiteSpaceName ;
        public static String DirectivesName;
		public static String IncludesName;
        public static String XMLCommentsName;
        public static String HTMLParamsName;
        public static String LineNumbersName;
        public static String HyperTextName;
        public static String MisspelledWordsName;
		public static String SymbolsName ;
		public static String BracesName;
		public static String OperatorsName;
		public static String FunctionsName;
        public static String ObjectsName;
        public static String NewObjectsName;
        public static String SyntaxErrorsName;
        public static String CodeSnippetsName;
		public static String IncludeName;

        //Line modificator and separator names
        public static String LineModificatorChangedName;
        /// <summary>
        /// Display names for the line modificator and separator entries.
        /// </summary>
        public static String LineModificatorSavedName;
        public static String LineSeparatorName;

		//Colors names
        public static String WindowColorName;
        /// <summary>
        /// Display names for the color entries.
        /// </summary>
        public static String BraceMatchingName;
        public static String GutterPenColorName;
        public static String CodeOutlinePenColorName;
        public static String ActiveSelectionName;
        public static String InactiveSelectionName;

		//Internal item names
        public static String IdentsInternalName;
        /// <summary>
        /// Internal keys reloaded by Localize; IncludeInternalName, declared in this group, is the
        /// one it skips.
        /// </summary>
        public static String NumbersInternalName;
        public static String ReswordsInternalName;
        public static String CommentsInternalName;
        public static String StringsInternalName;
        public static String WhiteSpaceInternalName ;
        public static String DirectivesInternalName;
        public static String XMLCommentsInternalName;
        public static String HTMLParamsInternalName;
        public static String LineNumbersInternalName;
        public static String HyperTextInternalName;
        public static String MisspelledWordsInternalName;

        public static String SyntaxErrorsInternalName;
        public static String CodeSnippetsInternalName;
        public static String IncludeInternalName;
        public static String SymbolsInternalName;

        //Line modificator and his separator names
        public static String LineModificatorChangedInternalName;
        /// <summary>
        /// Internal keys for the line modificator and separator entries.
        /// </summary>
        public static String LineModificatorSavedInternalName;
        public static String LineSeparatorInternalName;

		//Colors internal names
        public static String WindowColorInternalName;
        /// <summary>
        /// Internal keys for the color entries.
        /// </summary>
        public static String BraceMatchingInternalName;
        public static String GutterPenColorInternalName;
        public static String CodeOutlinePenColorInternalName;
        public static String ActiveSelectionInternalName;
        public static String InactiveSelectionInternalName;
				
				
        //DlgSyntaxSetting
		public static String EmptyOption;
		/// <summary>
		/// Syntax settings dialog captions; EmptyOption, just above, is the reloaded "None" string.
		/// </summary>
		public static String DlgSyntaxSettingsCaption;
		public static String PropertiesOptionsCaption;
		public static String PropertiesGeneralCaption;
		public static String PropertiesFontsColorsCaption;
		public static String PropertiesAdditionalCaption;
		public static String PropertiesKeyboradCaption;

		public static String GeneralCaption;
		public static String FontsAndColorsCaption;
		public static String AdditionalCaption;
		
		public static String DocumentCaption;
		public static String GutterMarginCaption;
		public static String GroupBoxLineNumbersCaption_SyntaxSettingsDlg;
		public static String WordWrapCaption_SyntaxSettingsDlg;
		public static String HighlightUrlsCaption;
		public static String DragAndDropCaption;
		public static String VertScrollBarCaption;
		public static String HorzScrollBarCaption;
		public static String ForcedCaption;
		public static String ShowGutterCaption;
		public static String ShowMarginCaption;
		public static String GutterWidthCaption;
		public static String MarginPositionCaption;
		public static String CheckBoxLineNumbersCaption_SyntaxSettingsDlg;
		public static String LineNumbersOnGutterCaption;
		
		public static String FontCaption;
		public static String SizeCaption;
		public static String DisplayItemsCaption;
		public static String DescriptionCaption;
		public static String ForeColorCaption;
		public static String BackColorCaption;
		public static String FontAttributesCaption;
		public static String BoldCaption;
		public static String ItalicCaption;
		public static String UnderlineCaption;
		public static String SampleCaption;

		public static String SampleTextCaption;
		public static String NavigateOptionsCaption;
		public static String OutlineOptionsCaption;
		public static String TabOptionsCaption;
		public static String BeyondEolCaption;
		public static String BeyondEofCaption;
		public static String MoveOnRightButtonCaption;
		public static String AllowOutliningCaption;
		
		public static String ShowHintsCaption;
		public static String TabSizesCaption;
		public static String InsertSpacesCaption;
		public static String KeepTabsCaption;

		public static String OKCaption_SyntaxSettingsDlg;
		public static String CancelCaption_SyntaxSettingsDlg;
		public static String AddColorTheme;
		public static String DeleteColorTheme;

        public static String WhiteSpaceCaption_SyntaxSettingsDlg;
        public static String LineModificatorCaption_SyntaxSettingsDlg;
        public static String LineSeparatorCaption_SyntaxSettingsDlg;


		//KeyboardCustomization
		public static String KeyboardMappingSchemeCaption;
		/// <summary>
		/// Keyboard customization captions, all reloaded by Localize.
		/// </summary>
		public static String ShowCommandsCaption;
		public static String ShortcutsCaption;
		public static String UseShortcutCaption;
		public static String ShortcutKeysCaption;
		public static String ShortcutCurrentlyUsedCaption;
		public static String SaveSchemeAsCaption;
		public static String DeleteSchemeCaption;
		public static String RemoveShortcutCaption;
		public static String AssignShortcutsCaption;

		//DefaultMenu
		public static String MenuUndoCaption;
		/// <summary>
		/// Default menu captions; all seven are reloaded by Localize, with no &amp; mnemonics in
		/// their defaults.
		/// </summary>
		public static String MenuRedoCaption;
		public static String MenuCutCaption;
		public static String MenuCopyCaption;
		public static String MenuPasteCaption;
		public static String MenuDeleteCaption;
		public static String MenuSelectAllCaption;


		
		#endregion //StringConsts for Dialogs

	}
}
