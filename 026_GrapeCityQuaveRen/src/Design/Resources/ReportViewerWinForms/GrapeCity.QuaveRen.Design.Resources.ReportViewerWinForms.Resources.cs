/*
 * Looks up localized user-interface strings by key. GetString turns a StringsKey member into its
 * name and asks a single shared ResourceManager for that name in the calling thread's current UI
 * culture. The manager is created lazily on first use, with double-checked locking, and is then
 * reused by every later caller on any thread. Nothing else is stored, so each call reads the
 * current UI culture at the moment it runs.
 */
using System.Text;
using System.Globalization;
using System.Threading;
using System.Resources;

namespace GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms
{
	internal class Resources
	{
		/// <summary>
		/// Guards only the one-time creation of _stringsManager. Once the field is set, reads never
		/// take this lock.
		/// </summary>
		static private readonly object synchRoot = new object();
		/// <summary>
		/// Null until the first StringsManager access. After that it holds one manager for the
		/// process and is never reassigned.
		/// </summary>
		static private ResourceManager _stringsManager;

		/// <summary>
		/// Builds the manager on first use and returns the cached one afterwards.
		/// </summary>
		static private ResourceManager StringsManager
		{
			get
			{
				// This unlocked check lets every call after initialization return at once without
				// touching the lock.
				if( _stringsManager == null )
				{
					lock( synchRoot ) // synch the setting of it
					{
						// The check is repeated inside the lock because another thread may have
						// created the manager while this one waited. Without it, a second manager
						// would be built and would overwrite the first.
						if( _stringsManager == null )
						{
							// The base name comes from this type's full name,
							// GrapeCity.QuaveRen.Design.Resources.ReportViewerWinForms.Resources,
							// so moving or renaming the class changes which embedded resources are
							// searched.
							ResourceManager rm = new ResourceManager( typeof( Resources ) );
							// barrier;
							Thread.MemoryBarrier();
							// The manager is built in a local and published only after the
							// barrier. A thread passing the unlocked check therefore sees either
							// null or a fully constructed manager.
							_stringsManager = rm;
						}
					}
				}              
				// If the field was already set, this is the only work the getter does.
				return _stringsManager;
			}
		}

		/// <summary>
		/// Maps an enum key to its text in the current UI culture, with ResourceManager's usual
		/// fallback toward neutral and invariant resources. ResourceManager.GetString returns null
		/// when no resource of that name exists.
		/// </summary>
		static public string GetString( StringsKey key )
		{
			// The member name is the lookup key, so StringsKey.WholePage looks up "WholePage". A
			// numeric value with no defined member, such as (StringsKey)999, formats as "999" and
			// finds no matching resource.
			string id = key.ToString();
			// The culture is read on every call, so a thread that changes CurrentUICulture gets
			// strings in the new language on its next call.
			return StringsManager.GetString( id, CultureInfo.CurrentUICulture );
		}

		/// <summary>
		/// Only member names matter here. Reordering members or changing their numeric values has
		/// no effect on lookups, but renaming a member changes the resource it resolves to. Each
		/// name must match an entry in the resources, character for character, exactly as spelled.
		/// </summary>
		internal enum StringsKey
		{
			FancyToolBarPageButtonToolTip,
			FancyToolBarPageButtonUpToolTip,
			FancyToolBarPageButtonDownToolTip,
			FancyToolBarDataRegionsButtonToolTip,
			FancyToolBarDataRegionsButtonUpToolTip,
			FancyToolBarDataRegionsButtonDownToolTip,
			FancyToolBarFindResultsButtonToolTip,
			FancyToolBarFindResultsButtonUpToolTip,
			FancyToolBarFindResultsButtonDownToolTip,
			OpenRDLDialogFilter,
			OpenRDLDialogTitle,
			BooleanParameterControlTrueLabelText,
			BooleanParameterControlFalseLabelText,
			ParameterControlNullLableText,
			ToolBarOpenButtonToolTip,
			ToolBarExportButtonToolTip,
			ToolBarPreviewButtonToolTip,
			ToolBarPageSetupButtonToolTip,
			ToolBarPrintButtonToolTip,
			ToolBarTaskPaneButtonToolTip,
			ToolBarBackToParentReportButtonToolTip,
			ToolBarFirstPageButtonToolTip,
			ToolBarPreviousPageButtonToolTip,
			ToolBarNextPageButtonToolTip,
			ToolBarLastPageButtonToolTip,
			ToolBarCancelPageButtonToolTip,
			ToolBarRefreshPageButtonToolTip,
			ToolBarFindPageButtonToolTip,
			ToolBarCopyButtonToolTip,
			FinishSearchMessageBoxText,
			FinishSearchMessageBoxTitle,
			SidebarFindResultsTitle,
			SidebarDocumentMapTitle,
			SidebarPageThumbnailsTitle,
			SidebarParametersTitle,
			InvalidEntryInDocumentMapMessage,
			InvalidExecutionHistoryMessage,
			InvalidDocumentOrRendererMessage,
			NoDefaultPrinterDetectedMessage,
			InvalidCurrentPageNumberMessage,
			InvalidResultOfAsynchronousLayoutOperationMessage,
			InvalidLayoutTreeMessage,
			BookmarkMapIsInvalidOrNotInitializeMessage,
			InvalidLayoutPageMessage,
			BookmarkLinkIsInvalidOrNotFoundMessage,
			InvalidHyperlinkURLMessage,
			InvalidDrillThroughParametersMessage,
			InvalidActionTypeMessage,
			InvalidReportItemMessage,
			InvalidBookmarkDictionaryMessage,
			InvalidActionMessage,
			InvalidPrintControllerMessage,
			ReportNotFoundMessage,
			SubReportNotFoundMessage,
			SubReportNotFoundTitle,
			RulerPointsMenuItemText,
			RulerPixelsMenuItemText,
			RulerCentimetersMenuItemText,
			RulerInchesMenuItemText,
			BasicSearchTypeLableText,
			AdvancedSearchTypeLableText,
			ToolBarNoneToolButtonToolTip,
			ToolBarHandToolButtonToolTip,
			ToolBarSelectToolButtonToolTip,
			ToolBarSnapshootToolButtonToolTip,
			ToolBarZoomInButtonToolTip,
			ToolBarZoomOutButtonToolTip,
			SnapshootMessageBoxText,
			SnapshootMessageBoxTitle,
			FindPanelReachedEndOfDocumentMessage,
			FindPanelReachedTopOfDocumentMessage,
			FindPanelNotFoundMessage,
			ContextMenuMoveItemTitle,
			ContextMenuMouseModeItemTitle,
			ContextMenuSidebarItemTitle,
			ContextMenuPreviewModeItemTitle,
			ContextMenuPrintPreviewModeItemTitle,
			ContextMenuLayoutPreviewModeItemTitle,
			ContextMenuExportItemTitle,
			ContextMenuPrintSubmenuItemTitle,
			ContextMenuPrintItemTitle,
			ContextMenuPageSetupItemTitle,
			MainMenuFile,
			MainMenuEdit,
			MainMenuView,
			MainMenuFormat,
			MainMenuHelp,
			FileMenuNew,
			FileMenuOpen,
			FileMenuSave,
			FileMenuSaveAs,
			FileMenuExit,
			EditMenuUndo,
			EditMenuRedo,
			EditMenuCut,
			EditMenuCopy,
			EditMenuPaste,
			EditMenuDelete,
			EditMenuSelectAll,
			ViewMenuProperties,
			ViewMenuToolbox,
			FormatMenuAlign,
			FormatAlignMenuLefts,
			FormatAlignMenuCenters,
			FormatAlignMenuRights,
			FormatAlignMenuTops,
			FormatAlignMenuMiddles,
			FormatAlignMenuBottoms,
			FormatAlignMenuToGrid,
			FormatMenuCenter,
			FormatCenterMenuHorizontally,
			FormatCenterMenuVertically,
			FormatMenuMakeSameSize,
			FormatMakeSameSizeMenuControl,
			FormatMakeSameSizeMenuControlWidth,
			FormatMakeSameSizeMenuControlHeight,
			FormatMakeSameSizeMenuGrid,
			FormatMenuOrder,
			FormatOrderMenuBringToFront,
			FormatOrderMenuSendToBack,
			FormatMenuForegroundColor,
			FormatMenuBackgroundColor,
			FormatMenuFont,
			FormatFontMenuBold,
			FormatFontMenuItalic,
			FormatFontMenuUnderline,
			FormatMenuJustify,
			FormatJustifyMenuLeft,
			FormatJustifyMenuCenter,
			FormatJustifyMenuRight,
			FormatMenuHorizontalSpacing,
			FormatSpacingMenuMakeEqual,
			FormatSpacingMenuIncrease,
			FormatSpacingMenuDecrease,
			FormatSpacingMenuRemove,
			FormatMenuVerticalSpacing,
			FormatMenuShowGrid,
			HelpMenuHelpTopics,
			HelpMenuAbout,
			FormatToolbarBold,
			FormatToolbarItalic,
			FormatToolbarUnderline,
			FormatToolbarForeColor,
			FormatToolbarBackColor,
			FormatToolbarJustifyLeft,
			FormatToolbarJustifyCenter,
			FormatToolbarJustifyRight,
			LayoutToolbarAlignBottom,
			LayoutToolbarAlignHorizCenters,
			LayoutToolbarAlignLeft,
			LayoutToolbarAlignRight,
			LayoutToolbarAlignToGrid,
			LayoutToolbarAlignTop,
			LayoutToolbarAlignVertCenters,
			LayoutToolbarSizeToControlHeight,
			LayoutToolbarSizeToControlWidth,
			LayoutToolbarSizeToControl,
			LayoutToolbarSizeToGrid,
			LayoutToolbarHorizSpaceMakeEqual,
			LayoutToolbarHorizSpaceIncrease,
			LayoutToolbarHorizSpaceDecrease,
			LayoutToolbarHorizSpaceConcatenate,
			LayoutToolbarVertSpaceMakeEqual,
			LayoutToolbarVertSpaceIncrease,
			LayoutToolbarVertSpaceDecrease,
			LayoutToolbarVertSpaceConcatenate,
			LayoutToolbarCenterHorizontally,
			LayoutToolbarCenterVerically,
			LayoutToolbarBringToFront,
			LayoutToolbarSendToBack,
			ReportReportProperties,
			ContextMenuProperties,
			ContextMenuExpression,
			WholePage,
			TwoPages,
			FourPages,
			ReportProcessingMessage,
			ReportCancelingMessage,
			ReportCanceledMessage,
			/// <summary>
			/// These short, generic names are lookup keys just like the longer ones, so they must
			/// also match resource entries exactly.
			/// </summary>
			PaperSize,
			Width,
			Height,
			PaperSource,
			Orientation,
			Portrait,
			Landscape,
			Margins,
			Left,
			Top,
			Right,
			Bottom,
			SizeToFit,
			LayoutMode,
			WatermarkText,
			WatermarkFont,
			WatermarkColor,
			WatermarkSize,
			WatermarkAngle,
			PageTabTitle,
			LayoutTabTitle,
			WatermarkTabTitle,
			FontSize,
			PreviewTitle,
			PageSetupDialogTitle,
			MultiplePages,
			NormalLayout,
			TwoUpLayout,
			FourUpLayout,
			EightUpLayout,
			Booklet,
			PageSetupDialogReportNullMessage,
			WaitMessage,
			RendererNullMessage,
			MarginsNullMessage,
			PageSizeNullMessage,
			CredentialsShouldBeEnetered,
			UserNameShouldNotBeEmpty,
			ReportValidationError,
			LabelsWizardFormCaption,
			LabelsWizardGenerate,
			LabelsWizardIncorrectSettingsError,
			LabelsWizardPredefinedSettings,
			LabelsWizardManualSettings,
			LabelsWizardPaperSize,
			LabelsWizardLabelWidth,
			LabelsWizardLabelHeight,
			LabelsWizardHorzNumber,
			LabelsWizardVertNumber,
			LabelsWizardHorzSpace,
			LabelsWizardVertSpace,
			LabelsWizardLeftMargin,
			LabelsWizardTopMargin,
			LabelsWizardTemplate,
			LabelsWizardCustomTemplate,
			DataExplorerAdd,
			DataExplorerAddDataSource,
			DataExplorerAddDataSet,
			DataExplorerAddParameter,
			DataExplorerAddEmbeddedImage,
			DataExplorerEdit,
			DataExplorerRemove,
			DataExplorerShareDataSource,
			DataExplorerEditSharedDataSource,
			PageSetupInacessibleError,
			/// <summary>
			/// Any member added here needs a resource entry of the same name. Without one,
			/// GetString returns null for it.
			/// </summary>
			InvalidViewerState
		}
	}
}
