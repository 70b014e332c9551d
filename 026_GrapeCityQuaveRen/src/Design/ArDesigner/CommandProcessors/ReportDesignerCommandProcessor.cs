/*
 * Routes the report designer's menu commands to handlers and supplies the enabled test and current
 * state or value for each registered command. The constructor builds a nudge helper over the
 * designer surface view and a multi-selection adapter over the selection service, then registers
 * the handlers once. Later calls read the selection service and change controls or sections inside
 * designer transactions, bracketed by component-change notifications, and often mark the report
 * dirty afterwards. When the designer exposes an EUDService, layout edits first ask it through
 * OnLayoutChanging, passing a flag by reference that it may clear to refuse the edit, and report
 * completion through OnLayoutChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using Data = GrapeCity.QuaveRen.Data;
using Rsm = GrapeCity.QuaveRen.SectionReportModel;
using SectionType = GrapeCity.QuaveRen.Document.Section.SectionType;
using FontStyle = System.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    /// <summary>
    /// Describes processor for command specific to report designer.
    /// </summary>
	internal sealed class ReportDesignerCommandProcessor : StandardCommandProcessor
    {
		#region Fields
		/// <summary>
		/// Designer whose report, selection service, host and services the handlers read. It is set
		/// once in the constructor and must be non-null there, because InitializeHandlersMap binds
		/// method groups such as CanEditZOrder to this instance.
		/// </summary>
		private readonly ReportDesigner.ReportDesigner _designer;
        /// <summary>
        /// Keeps a surface move open and decorated while arrow keys nudge the selection, and closes
        /// it after a timer delay. It is built over the designer's surface view, so that view must
        /// already exist when the processor is constructed.
        /// </summary>
        private readonly NudgeSelectionHelper _nudgeHelper;
        /// <summary>
        /// Reads and writes font, alignment, colour and class-name values across the current
        /// selection as one unit. The state getters read its values, and the Set* handlers assign
        /// them inside transactions.
        /// </summary>
        private readonly MultiSelectedControlsAdapter _multiSelectedControlsAdapter;
		/// <summary>
		/// Optional mouse behavior supplied later through SetNudgeHelperBehavior. While its group
		/// holds the mouse capture, NudgeSelection ignores arrow keys, and its MouseDown ends any
		/// nudge decoration.
		/// </summary>
		private NudgeSelectionInterceptBehavior _nudgeSelectionInterceptor;
        #endregion Fields
		#region Constructor
        /// <summary>
        /// Stores the designer and creates the two helpers that depend on its surface view and
        /// selection service; the handlers are registered only after that.
        /// </summary>
        public ReportDesignerCommandProcessor(ReportDesigner.ReportDesigner designer)
        {
            _designer = designer;
            _nudgeHelper = new NudgeSelectionHelper(_designer.DesignerSurfaceView);
            _multiSelectedControlsAdapter = new MultiSelectedControlsAdapter(_designer.SelectionSevice);

            // Registration runs last so that _designer, _nudgeHelper and
            // _multiSelectedControlsAdapter are already assigned. The lambdas read these fields
            // when they run, and method groups such as _designer.CanInsertPageHF are bound to the
            // designer at registration time.
            InitializeHandlersMap();
        }
        #endregion Constructor

		/// <summary>
		/// Attaches the behavior that NudgeSelection consults for mouse capture. A null behavior is
		/// rejected before the field changes.
		/// </summary>
		internal void SetNudgeHelperBehavior(NudgeSelectionInterceptBehavior behavior)
		{
			if (behavior == null)
			{
				throw new ArgumentNullException(nameof(behavior));
			}
			_nudgeSelectionInterceptor = behavior;
			// A mouse press stops the nudge timer and ends the open surface move at once, so
			// decoration drawn by an arrow-key nudge is removed as soon as the mouse is pressed.
			// Each call adds one subscription to the behavior it receives.
			_nudgeSelectionInterceptor.MouseDown += (b, j) =>
			{
				_nudgeHelper.Reset();
			};
		}

        #region Private Methods
        /// <summary>
        /// Registers command handlers.
        /// </summary>
        /// <remarks>
        /// Before registering it unregisters all existing handlers.
        /// Handlers for standard commands should be asigned using this method.
        /// This method should not be called with command specific to Visual Studio.
        /// </remarks>
        private void InitializeHandlersMap()
        {
            // Each AddMenuCommandHandler call maps a command ID to an action that receives the
            // command's argument object. Most actions here ignore that argument and call a
            // parameterless handler.
            AddMenuCommandHandler(StandardCommands.BringToFront, b => BringToFront());
            AddMenuCommandHandler(StandardCommands.SendToBack, b => SendToBack());
            AddMenuCommandHandler(StandardCommands.SelectAll, b => SelectAll());
            AddMenuCommandHandler(StandardCommands.Cut, b => EditCut());
            AddMenuCommandHandler(StandardCommands.Copy, b => EditCopy());
            AddMenuCommandHandler(StandardCommands.Paste, b => OnPaste());
            AddMenuCommandHandler(StandardCommands.Delete, b => EditDelete());
            AddMenuCommandHandler(StandardCommands.AlignToGrid, b => RaiseAlignToGrid());
            AddMenuCommandHandler(StandardCommands.SizeToGrid, b => SizeToGrid());
            // The alignment and same-size commands share AlignSizeControls, which moves or resizes
            // every other selected control against the primary selection. AlignHorizontalCenters
            // maps to FormatAlignMiddle, a vertical offset, and AlignVerticalCenters to
            // FormatAlignCenter, a horizontal offset.
            AddMenuCommandHandler(StandardCommands.AlignLeft, b => AlignSizeControls(DesignerAction.FormatAlignLeft));
            AddMenuCommandHandler(StandardCommands.AlignRight, b => AlignSizeControls(DesignerAction.FormatAlignRight));
            AddMenuCommandHandler(StandardCommands.AlignTop, b => AlignSizeControls(DesignerAction.FormatAlignTop));
            AddMenuCommandHandler(StandardCommands.AlignBottom, b => AlignSizeControls(DesignerAction.FormatAlignBottom));
            AddMenuCommandHandler(StandardCommands.AlignHorizontalCenters, b => AlignSizeControls(DesignerAction.FormatAlignMiddle));
            AddMenuCommandHandler(StandardCommands.AlignVerticalCenters, b => AlignSizeControls(DesignerAction.FormatAlignCenter));
            AddMenuCommandHandler(StandardCommands.SizeToControlWidth, b => AlignSizeControls(DesignerAction.FormatSizeSameWidth));
            AddMenuCommandHandler(StandardCommands.SizeToControlHeight, b => AlignSizeControls(DesignerAction.FormatSizeSameHeight));
            AddMenuCommandHandler(StandardCommands.SizeToControl, b => AlignSizeControls(DesignerAction.FormatSizeBoth));
            // The spacing and centering commands share SpaceControls, which branches on the
            // DesignerAction value. Make-equal, increase, decrease and concatenate each come in a
            // horizontal and a vertical variant.
            AddMenuCommandHandler(StandardCommands.HorizSpaceMakeEqual, b => SpaceControls(DesignerAction.FormatSpaceEquallyHorizontal));
            AddMenuCommandHandler(StandardCommands.HorizSpaceIncrease, b => SpaceControls(DesignerAction.FormatSpaceIncreaseHorizontal));
            AddMenuCommandHandler(StandardCommands.HorizSpaceDecrease, b => SpaceControls(DesignerAction.FormatSpaceDecreaseHorizontal));
            AddMenuCommandHandler(StandardCommands.HorizSpaceConcatenate, b => SpaceControls(DesignerAction.FormatSpaceRemoveHorizontal));
            AddMenuCommandHandler(StandardCommands.VertSpaceMakeEqual, b => SpaceControls(DesignerAction.FormatSpaceEquallyVertical));
            AddMenuCommandHandler(StandardCommands.VertSpaceIncrease, b => SpaceControls(DesignerAction.FormatSpaceIncreaseVertical));
            AddMenuCommandHandler(StandardCommands.VertSpaceDecrease, b => SpaceControls(DesignerAction.FormatSpaceDecreaseVertical));
            AddMenuCommandHandler(StandardCommands.VertSpaceConcatenate, b => SpaceControls(DesignerAction.FormatSpaceRemoveVertical));
            AddMenuCommandHandler(StandardCommands.CenterHorizontally, b => SpaceControls(DesignerAction.FormatCenterHorizontally));
            AddMenuCommandHandler(StandardCommands.CenterVertically, b => SpaceControls(DesignerAction.FormatCenterVertically));
            AddMenuCommandHandler(StandardCommands.LockControls, b => LockControls());
            AddMenuCommandHandler(ARMenuCommands.EditOle, b => OnOleEdit());
            AddMenuCommandHandler(ARMenuCommands.FormatBorder, b => FormatBorder());
            AddMenuCommandHandler(ARMenuCommands.ReorderGroups, b => OpenReorderGroupsDlg());
            AddMenuCommandHandler(ARMenuCommands.ReportSaveLayout, b => ReportSaveLayout());
            AddMenuCommandHandler(ARMenuCommands.ReportLoadLayout, b => ReportLoadLayout());
            AddMenuCommandHandler(ARMenuCommands.ReportEditDataSource, b => ReportEditDataSource());
            AddMenuCommandHandler(ARMenuCommands.ReportEditSettings, b => ReportEditSettings());
            AddMenuCommandHandler(ARMenuCommands.ReportWizard, b => ReportEditWizard());
            // Font style and text alignment commands forward a fixed enum value to the
            // adapter-backed setters, and each setter wraps the change in its own transaction.
            AddMenuCommandHandler(ARMenuCommands.Bold, b => SetFontStyle(FontStyle.Bold));
            AddMenuCommandHandler(ARMenuCommands.Italic, b => SetFontStyle(FontStyle.Italic));
            AddMenuCommandHandler(ARMenuCommands.Underline, b => SetFontStyle(FontStyle.Underline));
            AddMenuCommandHandler(ARMenuCommands.LeftJustify, b => SetAlignment(TextAlignment.Left));
            AddMenuCommandHandler(ARMenuCommands.RightJustify, b => SetAlignment(TextAlignment.Right));
            AddMenuCommandHandler(ARMenuCommands.CenterJustify, b => SetAlignment(TextAlignment.Center));
            AddMenuCommandHandler(ARMenuCommands.FullJustify, b => SetAlignment(TextAlignment.Justify));
            AddMenuCommandHandler(ARMenuCommands.TopJustify, b => SetVerticalAlignment(VerticalTextAlignment.Top));
            AddMenuCommandHandler(ARMenuCommands.MiddleJustify, b => SetVerticalAlignment(VerticalTextAlignment.Middle));
            AddMenuCommandHandler(ARMenuCommands.BottomJustify, b => SetVerticalAlignment(VerticalTextAlignment.Bottom));
            // The command argument is passed through unchanged. SetGridMode applies it when it is
            // a GridMode and otherwise toggles between Dots and Lines.
            AddMenuCommandHandler(ARMenuCommands.GridMode, gridMode => SetGridMode(gridMode));
            // View toggles flip global settings directly, outside any designer transaction and
            // without marking the report dirty.
            AddMenuCommandHandler(ARMenuCommands.ToggleViewGrid, b => Globals.DrawGrid = !Globals.DrawGrid);
            // XOR flips only the named LayoutMode bit and keeps the others, so toggling SnapGrid
            // twice restores the original mode.
            AddMenuCommandHandler(ARMenuCommands.ToggleDimensionLines, b => Globals.LayoutMode ^= LayoutMode.DimHelperLines);
            AddMenuCommandHandler(ARMenuCommands.ToggleSnapToGrid, b => Globals.LayoutMode ^= LayoutMode.SnapGrid);
            AddMenuCommandHandler(ARMenuCommands.ToggleSnapToLines, b => Globals.LayoutMode ^= LayoutMode.SnapLines);
            AddMenuCommandHandler(ARMenuCommands.InsertReportHF, b => InsertReportHF());
            AddMenuCommandHandler(ARMenuCommands.InsertGroupHF, b => InsertGroupHF());
            AddMenuCommandHandler(ARMenuCommands.InsertPageHF, b => InsertPageHF());
            AddMenuCommandHandler(ARMenuCommands.ZoomOut, b => OnZoomOut());
            AddMenuCommandHandler(ARMenuCommands.ZoomIn, b => OnZoomIn());
            // The argument is cast to a zoom string and SetScaleFactor parses it into z. The zoom
            // changes only when parsing succeeds, so an entry it cannot parse leaves the current
            // zoom as it is.
            AddMenuCommandHandler(ARMenuCommands.ZoomValue, val =>
                                                            {
                                                                float z = 1f;
                                                                if (ZoomValues.SetScaleFactor((string)val, ref z))
                                                                    _designer.Zoom = z;
                                                            });
            AddMenuCommandHandler(ARMenuCommands.ZoomActual, b => _designer.Zoom = 1f);
            // The 'as' casts turn an argument of any other type into null. SetForeColor and
            // SetBackColor return at once on null, while the string setters compare null against
            // the adapter's current value like any other string.
            AddMenuCommandHandler(ARMenuCommands.FontSize, o => SetFontSize(o as string));
            AddMenuCommandHandler(ARMenuCommands.FontName, o => SetFontName(o as string));
            AddMenuCommandHandler(ARMenuCommands.ForeColor, o => SetForeColor(o as Color?));
            AddMenuCommandHandler(ARMenuCommands.BackColor, o => SetBackColor(o as Color?));
            AddMenuCommandHandler(ARMenuCommands.ClassName, o => SetClassName(o as string));
            // Next and previous selection move among controls within a section, among sections on
            // the surface, or among component-tray items, wrapping at each end.
            AddMenuCommandHandler(MenuCommands.KeySelectNext, b => SelectNext());
            AddMenuCommandHandler(MenuCommands.KeySelectPrevious, b => SelectPrevious());
            AddMenuCommandHandler(ARMenuCommands.MouseModeSelect, b => _designer.MouseMode = MouseMode.Select);
            AddMenuCommandHandler(ARMenuCommands.MouseModePan, b => _designer.MouseMode = MouseMode.Pan);
            // The argument is cast to Keys and may carry modifier flags. Ctrl and Shift change how
            // NudgeSelection moves the selection, and ChangeSelection reacts only to Tab.
            AddMenuCommandHandler(ARMenuCommands.ArrowKey, obj => NudgeSelection((Keys)obj));
            AddMenuCommandHandler(ARMenuCommands.ChangeSelection, obj => ChangeSelection((Keys)obj));
            AddMenuCommandHandler(ARMenuCommands.ToggleEditMode, _ => TryEnterEditMode());

            // Shared enabled test for the align and size commands: it is true when controls are
            // unlocked and more than one ARControl is selected.
            Func<bool> hasMultipleControlsSelected = () => IsMultiControlsSelected(1);
            // True when the designer tab or the RTF editor is active, whatever the selection. It
            // gates the save-layout and load-layout commands.
            Func<bool> hascontrolsSelected = () => _designer.DesignerTabActive || _designer.IsRTFEditorActive;

            // Each AddStateHandler call pairs a command with an enabled getter and a second getter
            // for its current state or value. ConstantGetter wraps a fixed result, as in the
            // always-false second getter used for commands that show no checked state.
            AddStateHandler(StandardCommands.BringToFront, _designer.CanEditZOrder, ConstantGetter(false));
            AddStateHandler(StandardCommands.SendToBack, _designer.CanEditZOrder, ConstantGetter(false));
            AddStateHandler(StandardCommands.Delete, CanEditDelete, ConstantGetter(false));
            AddStateHandler(StandardCommands.Cut, CanEditCopy, ConstantGetter(false));
            AddStateHandler(StandardCommands.Copy, CanEditCopy, ConstantGetter(false));
            AddStateHandler(StandardCommands.Paste, CanEditPaste, ConstantGetter(false));
            AddStateHandler(StandardCommands.SelectAll, CanSelectAll, ConstantGetter(false));

            AddStateHandler(StandardCommands.AlignToGrid, IsSnapToGridActionsAllowed, ConstantGetter(false));
            AddStateHandler(StandardCommands.SizeToGrid, IsSnapToGridActionsAllowed, ConstantGetter(false));

            // IsMultiControlsSelected(n) requires more than n selected ARControls. These commands
            // therefore need at least two: the primary selection plus one control to align or size
            // against it.
            AddStateHandler(StandardCommands.AlignLeft, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.AlignRight, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.AlignTop, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.AlignBottom, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.AlignHorizontalCenters, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.AlignVerticalCenters, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.SizeToControlWidth, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.SizeToControlHeight, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.SizeToControl, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.HorizSpaceDecrease, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.VertSpaceDecrease, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.HorizSpaceIncrease, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.VertSpaceIncrease, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.HorizSpaceConcatenate, hasMultipleControlsSelected, ConstantGetter(false));
            AddStateHandler(StandardCommands.VertSpaceConcatenate, hasMultipleControlsSelected, ConstantGetter(false));

            // Making spacing equal needs at least three controls, which matches the guard in
            // SpaceControls. The outer two controls stay fixed and only the inner ones move.
            AddStateHandler(StandardCommands.HorizSpaceMakeEqual, () => IsMultiControlsSelected(2), ConstantGetter(false));
            AddStateHandler(StandardCommands.VertSpaceMakeEqual, () => IsMultiControlsSelected(2), ConstantGetter(false));

            // Centering across the print width or within a section works on a single control, so
            // one selected ARControl is enough.
            AddStateHandler(StandardCommands.CenterHorizontally, () => IsMultiControlsSelected(0), ConstantGetter(false));
            AddStateHandler(StandardCommands.CenterVertically, () => IsMultiControlsSelected(0), ConstantGetter(false));

            // Lock is always enabled, and its state reflects _designer.LockControls. The nudge,
            // align, size, grid and spacing handlers here check that flag before changing
            // anything.
            AddStateHandler(StandardCommands.LockControls, ConstantGetter(true), () => _designer.LockControls);

            AddStateHandler(ARMenuCommands.EditOle, _designer.CanEditOleObject, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.FormatBorder, IsFormatBorderEnabled, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReorderGroups, IsReorderGroupsEnabled, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReportSaveLayout, hascontrolsSelected, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReportLoadLayout, hascontrolsSelected, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReportEditDataSource, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReportEditSettings, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ReportWizard, ConstantGetter(true), ConstantGetter(false));

            // A font style command is checked when the adapter's combined FontStyle has that flag
            // set. For example, Bold|Italic reports both Bold and Italic as checked.
            AddStateHandler(ARMenuCommands.Bold, IsFontEnabled, () => IsFontStyleEqual(FontStyle.Bold));
            AddStateHandler(ARMenuCommands.Italic, IsFontEnabled, () => IsFontStyleEqual(FontStyle.Italic));
            AddStateHandler(ARMenuCommands.Underline, IsFontEnabled, () => IsFontStyleEqual(FontStyle.Underline));
            AddStateHandler(ARMenuCommands.LeftJustify, IsAlignmentEnabled, () => IsAlignmentEqual(TextAlignment.Left));
            AddStateHandler(ARMenuCommands.RightJustify, IsAlignmentEnabled, () => IsAlignmentEqual(TextAlignment.Right));
            AddStateHandler(ARMenuCommands.CenterJustify, IsAlignmentEnabled, () => IsAlignmentEqual(TextAlignment.Center));
            AddStateHandler(ARMenuCommands.FullJustify, IsAlignmentEnabled, () => IsAlignmentEqual(TextAlignment.Justify));
            AddStateHandler(ARMenuCommands.TopJustify, IsVerticalAlignmentEnabled, () => IsVerticalAlignmentEqual(VerticalTextAlignment.Top));
            AddStateHandler(ARMenuCommands.MiddleJustify, IsVerticalAlignmentEnabled, () => IsVerticalAlignmentEqual(VerticalTextAlignment.Middle));
            AddStateHandler(ARMenuCommands.BottomJustify, IsVerticalAlignmentEnabled, () => IsVerticalAlignmentEqual(VerticalTextAlignment.Bottom));
            // Grid and snap commands are always enabled. Their state comes straight from Globals,
            // from the same settings the toggle handlers above change.
            AddStateHandler(ARMenuCommands.GridMode, ConstantGetter(true), () => Globals.GridMode);
            AddStateHandler(ARMenuCommands.ToggleViewGrid, ConstantGetter(true), () => Globals.DrawGrid);
            AddStateHandler(ARMenuCommands.ToggleDimensionLines, ConstantGetter(true), () => Globals.ShowDimensionLines);
            AddStateHandler(ARMenuCommands.ToggleSnapToGrid, ConstantGetter(true), () => Globals.SnapGrid);
            AddStateHandler(ARMenuCommands.ToggleSnapToLines, ConstantGetter(true), () => Globals.SnapLines);
            AddStateHandler(ARMenuCommands.InsertReportHF, _designer.CanInsertReportHF, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.InsertGroupHF, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.InsertPageHF, _designer.CanInsertPageHF, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ZoomOut, _designer.CanZoomOut, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ZoomIn, _designer.CanZoomIn, ConstantGetter(false));
            AddStateHandler(ARMenuCommands.ZoomActual, _designer.CanZoomActual, ConstantGetter(false));
            // The zoom box is always enabled and shows the designer's zoom through
            // ZoomValues.FloatToPercent. The handler above parses edits back with SetScaleFactor.
            AddStateHandler(ARMenuCommands.ZoomValue, ConstantGetter(true), () => ZoomValues.FloatToPercent(_designer.Zoom));
            // These four commands are registered as disabled and unchecked, with no handler.
            AddStateHandler(ARMenuCommands.InsertField, ConstantGetter(false), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.Bullets, ConstantGetter(false), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.Indent, ConstantGetter(false), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.Outdent, ConstantGetter(false), ConstantGetter(false));
            // Font size and name are enabled when the adapter reports a Font property on the
            // selection, and they show the adapter's current string value.
            AddStateHandler(ARMenuCommands.FontSize, IsFontEnabled, () => _multiSelectedControlsAdapter.FontSize);
            AddStateHandler(ARMenuCommands.FontName, IsFontEnabled, () => _multiSelectedControlsAdapter.FontName);
            // Colour and class-name commands are enabled through EnsureControlsHasProperty with
            // the property name, and they show the adapter's current value.
            AddStateHandler(ARMenuCommands.ForeColor, () => _multiSelectedControlsAdapter.EnsureControlsHasProperty("ForeColor"), () => _multiSelectedControlsAdapter.ForeColor);
            AddStateHandler(ARMenuCommands.BackColor, () => _multiSelectedControlsAdapter.EnsureControlsHasProperty("BackColor"), () => _multiSelectedControlsAdapter.BackColor);
            AddStateHandler(ARMenuCommands.ClassName, () => _multiSelectedControlsAdapter.EnsureControlsHasProperty("ClassName"), () => _multiSelectedControlsAdapter.ClassName);
            AddStateHandler(MenuCommands.KeySelectNext, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(MenuCommands.KeySelectPrevious, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(ARMenuCommands.MouseModeSelect, ConstantGetter(true), () => _designer.MouseMode == MouseMode.Select);
            AddStateHandler(ARMenuCommands.MouseModePan, ConstantGetter(true), () => _designer.MouseMode == MouseMode.Pan);

            // Undo and Redo delegate to the designer's UndoManager. The extra getter tests that
            // the matching count is positive.
            AddMenuCommandHandler(StandardCommands.Undo, b => _designer.UndoManager.Undo(), () => _designer.UndoManager.UndoCount > 0);
            AddMenuCommandHandler(StandardCommands.Redo, b => _designer.UndoManager.Redo(), () => _designer.UndoManager.RedoCount > 0);

            // The enabled state uses the same counts, so these commands are disabled when there is
            // nothing to undo or redo.
            AddStateHandler(StandardCommands.Undo, () => _designer.UndoManager.UndoCount != 0, ConstantGetter(false));
            AddStateHandler(StandardCommands.Redo, () => _designer.UndoManager.RedoCount != 0, ConstantGetter(false));

            // The colour-dialog commands are registered only when the designer is VS-hosted.
            // Otherwise this processor gives those command IDs no handler and no state.
            if (_designer.VSHosted)
            {
                AddMenuCommandHandler(ARMenuCommands.ForeColorDlg, ShowForeColorDlg);
                AddMenuCommandHandler(ARMenuCommands.BackColorDlg, ShowBackColorDlg);

                AddStateHandler(ARMenuCommands.ForeColorDlg, () => _multiSelectedControlsAdapter.EnsureControlsHasProperty("ForeColor"), () => _multiSelectedControlsAdapter.ForeColor);
                AddStateHandler(ARMenuCommands.BackColorDlg, () => _multiSelectedControlsAdapter.EnsureControlsHasProperty("BackColor"), () => _multiSelectedControlsAdapter.BackColor);
            }
        }

        #region Handlers

        /// <summary>
        /// Shows a dialog displaying current colors and allowing to change it.
        /// </summary>
        /// <param name="obj"></param>
        private void ShowForeColorDlg(object obj)
        {
            // Seeds the chooser with the selection's current fore colour and afterwards applies
            // the Color it holds, skipping Color.Empty. SetForeColor also skips a colour whose
            // ARGB value is unchanged.
            ColorChooser colorChooser = new ColorChooser(_designer.Host)
            {
                Color = _multiSelectedControlsAdapter.ForeColor
            };

            if (colorChooser.Color != Color.Empty)
                SetForeColor(colorChooser.Color);
        }

        /// <summary>
        /// Shows a dialog displaying current colors and allowing to change it.
        /// </summary>
        /// <param name="obj"></param>
        private void ShowBackColorDlg(object obj)
        {
            // Same flow as the fore-colour dialog, reading from and writing to the adapter's
            // BackColor.
            ColorChooser colorChooser = new ColorChooser(_designer.Host)
            {
                Color = _multiSelectedControlsAdapter.BackColor
            };

            if (colorChooser.Color != Color.Empty)
                SetBackColor(colorChooser.Color);
        }

        /// <summary>
        /// Returns an array containing all currently selected <see cref="ARControl"/>.
        /// </summary>
        private ARControl[] GetSelectedControls()
        {
            // Filters the selection service's components down to ARControl instances, dropping
            // sections, the report and tray components. The order is the one the selection service
            // returns.
            return _designer.SelectionSevice.GetSelectedComponents().OfType<ARControl>().ToArray();
        }

        /// <summary>
        /// Asks the designer to open edit mode for the selection and returns whether a control
        /// actually entered it.
        /// </summary>
        private bool TryEnterEditMode()
        {
            _designer.OpenEditMode();
            return _designer.HasEditModeControl;
        }

        private void BringToFront()
        {
            // Z-order changes go through ToggleZOrder, which wraps the per-control action in the
            // transaction, the notifications and the EUDService checks.
            ToggleZOrder(control => control.BringToFront());
        }

        private void SendToBack()
        {
            ToggleZOrder(control => control.SendToBack());
        }

        /// <summary>
        /// For each selected ARControl, it scans every section. For the section holding the
        /// control, it asks EUDService (if any), then runs the action in a transaction bracketed by
        /// Changing and Changed notifications on that section's Controls property. Selected
        /// components that are not controls are skipped.
        /// </summary>
        private void ToggleZOrder(ToggleZOrderAction action)
        {
            // Descriptor for Section.Controls used in the notifications. When it or the change
            // service is missing, the action still runs but no change notifications are raised.
            PropertyDescriptor propDescriptorSections = TypeDescriptor.GetProperties(typeof(Section))["Controls"];
            IComponentChangeService componentChangeSvc = _designer.Host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            ICollection selectedComponents = _designer.SelectionSevice.GetSelectedComponents();

            // One flag is shared by reference with EUDService for the whole loop. Its value
            // carries over from one control to the next and also decides whether the final
            // OnLayoutChanged is raised.
            bool layoutChangeAccept = true;
            foreach (object component in selectedComponents)
            {
                ARControl control = component as ARControl;
                if (control != null)
                {
                    foreach (Section section in _designer.Report.Sections)
                    {
                        if (section.Controls.Contains(control))
                        {
                            if (_designer.EUDService != null)
                                _designer.EUDService.OnLayoutChanging(LayoutChangeType.ControlZOrder, SelectionType.Control, control.Name, null, null, null, null, ref layoutChangeAccept);

                            if (layoutChangeAccept)
                            {
                                // Each control gets its own transaction, which the using block
                                // disposes after Commit.
                                DesignerTransaction changeTransaction = _designer.Host.CreateTransaction(CommonResources.BringToFront);

                                using (changeTransaction)
                                {
                                    if ((componentChangeSvc != null) && (propDescriptorSections != null))
                                        componentChangeSvc.OnComponentChanging(section, propDescriptorSections);

                                    action(control);

                                    if ((componentChangeSvc != null) && (propDescriptorSections != null))
                                        componentChangeSvc.OnComponentChanged(section, propDescriptorSections, null, null);

                                    changeTransaction.Commit();
                                }
                            }
                        }
                    }

                    // A cross-section control spans sections, so after an accepted change the
                    // whole surface layout is invalidated.
                    if ((control is CrossSectionControl) && layoutChangeAccept)
                    {
                        _designer.DesignerSurfaceView.InvalidateLayout();
                    }
                }
            }

            // Raised once after all selected controls, and only when the shared flag is still
            // true.
            if (_designer.EUDService != null && layoutChangeAccept)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.ControlZOrder);
        }

        /// <summary>
        /// Handler for on OLE edit activation.
        /// </summary>
        private void OnOleEdit()
        {
            // Acts only when the primary selection is an OLE object that reports CanEdit and a
            // surface view exists to pass to Edit.
            OleObject ole = _designer.SelectionSevice.PrimarySelection as OleObject;
            if (ole != null && ole.CanEdit && _designer.DesignerSurfaceView != null)
                ole.Edit(_designer.DesignerSurfaceView);
        }

        /// <summary>
        /// Selects all controls in section or in section report.
        /// </summary>
        private void SelectAll()
        {
            // Select All needs a section or a control as primary selection. Anything else, such as
            // the report or a tray component, makes the command do nothing.
            if (!(_designer.SelectionSevice.PrimarySelection is ARControl || _designer.SelectionSevice.PrimarySelection is Section))
                return;

            // A selected control resolves to its parent section, so Select All selects its
            // siblings in that section rather than controls across the report.
            Section selectedSection = _designer.SelectionSevice.PrimarySelection as Section;
            if (selectedSection == null)
                selectedSection = ((ARControl)_designer.SelectionSevice.PrimarySelection).Parent as Section;
            if (selectedSection == null || selectedSection.Controls.Count == 0)
                return;

            // Replaces the whole selection with the section's controls. An empty section returned
            // earlier, which keeps the current selection.
            _designer.SelectionSevice.SetSelectedComponents(selectedSection.Controls, SelectionTypes.Replace);
        }

        private void FormatBorder()
        {
            // Without an IUIService nothing is shown. The dialog receives the host, the undo
            // manager and the selected ARControls, and the using block disposes it once ShowDialog
            // returns.
            if (!(_designer.GetService(typeof(IUIService)) is IUIService uiSvc))
                return;

            using (FormatBorderDialog dlg = new FormatBorderDialog(_designer.Host, _designer.UndoManager, GetSelectedControls()))
            {
                uiSvc.ShowDialog(dlg);
            }
        }

        /// <summary>
        /// Varifies when a key is pressed while focus is on a control and arrow key is pressed. Actually do the task of movement.
        /// </summary>
        /// <param name="keyCode"></param>
        private bool NudgeSelection(Keys keyCode)
        {
            // With controls locked it returns true without moving anything. It does the same while
            // the intercept behavior holds the mouse capture.
            if (_designer.LockControls)
                return true;

            if (_nudgeSelectionInterceptor != null && _nudgeSelectionInterceptor.Group.IsCaptured(null))
				return true;

			// Ctrl is read from the modifier bits of keyCode. The NoSnap option is chosen when
			// Ctrl is held or when both snap-to-lines and snap-to-grid are off; otherwise snapping
			// applies.
			bool ctrl = (keyCode & Keys.Control) != 0;
            bool snap = (!Globals.SnapLines && !Globals.SnapGrid) || ctrl;

            // By default the whole item moves. Shift below switches boxes to resizing the right or
            // bottom edge, and lines to moving a single end point.
            HitTestPoints hitTestPoints = HitTestPoints.HitMove;
            HitTestPoints hitTestPointsLine = HitTestPoints.HitMove;
            SizeF delta = SizeF.Empty;

            // Each arrow gives a one-unit step in its direction, which the nudge helper passes to
            // MoveByStep. Any other key leaves delta empty.
            switch (keyCode & Keys.KeyCode)
            {
                case Keys.Right:
                    delta = new SizeF(1, 0);
                    break;
                case Keys.Left:
                    delta = new SizeF(-1, 0);
                    break;
                case Keys.Down:
                    delta = new SizeF(0, 1);
                    break;
                case Keys.Up:
                    delta = new SizeF(0, -1);
                    break;
            }

            if ((keyCode & Keys.Shift) != 0)
            {
                // GetKeyState tells left Shift from right Shift: left Shift moves a line's start
                // point and right Shift its end point. If neither test passes, a line moves as a
                // whole.
                if ((NativeMethods.GetKeyState((int)Keys.LShiftKey) & 0x0100) != 0)
                    hitTestPointsLine = HitTestPoints.HitPointStart;
                else if ((NativeMethods.GetKeyState((int)Keys.RShiftKey) & 0x0100) != 0)
                    hitTestPointsLine = HitTestPoints.HitPointEnd;

                // Under Shift, boxes resize instead of moving: horizontal arrows drag the right
                // edge and vertical arrows drag the bottom edge, both by the same delta.
                switch (keyCode & Keys.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Right:
                        hitTestPoints = HitTestPoints.HitRight;
                        break;
                    case Keys.Up:
                    case Keys.Down:
                        hitTestPoints = HitTestPoints.HitBottom;
                        break;
                }
            }

            // Keys other than the four arrows leave delta empty and report false.
            if (delta.IsEmpty)
                return false;

            //For ordering, we use Host.PrepareSelectionList because it utilizes SelectionService.
            IList<IControlItem> selectedControls = new List<IControlItem>(BehaviorsImpl.PrepareSelectionList(_designer.Host, _designer.DesignerSurfaceView.SelectionService, false));
            // An empty selection list reports false without starting a surface move.
            if (selectedControls.Count == 0)
                return false;

            // Line hit points are used for the whole selection only when its first item is the
            // primary selection and is a line or cross-section line. Otherwise box hit points
            // apply to every item.
            var isPrimaryLine = _designer.DesignerSurfaceView.SelectionService.IsPrimary(selectedControls[0])
                                 && (selectedControls[0] is ILineControlItem ||
                                 selectedControls[0] is ControlItems.CrossSectionLineControlItem);

            // The helper opens a move on the container surface, applies the step with the snap
            // option and draws the decoration. It returns the delta actually applied, and that
            // delta, not the raw one, is written to the items below.
            var appliedDelta = _nudgeHelper.MoveControlsAndHighlight(delta, selectedControls,
                                                          isPrimaryLine ? hitTestPointsLine : hitTestPoints,
                                                          snap ? MoveControlsOptions.NoSnap : MoveControlsOptions.None);
            // Runs inside BehaviorsImpl.DoTransaction. For each item, it asks EUDService about
            // plain moves, invalidates the item and updates its bounds with the applied delta.
            Action<object> action = b =>
                                    {
                                        for (int i = 0; i < selectedControls.Count; i++)
                                        {
                                            IControlItem item = selectedControls[i];

                                            IARDesignerService eudService = _designer.DesignerSurfaceView.EUDService;
                                            if (eudService != null)
                                            {
                                                // Only whole-item moves are offered to EUDService,
                                                // with new bounds made by offsetting the current
                                                // ones. Resize and end-point nudges skip this check.
                                                if ((isPrimaryLine ? hitTestPointsLine : hitTestPoints) == HitTestPoints.HitMove)
                                                {
                                                    RectangleF newBounds = item.ReportItem.Bounds;
                                                    newBounds.Offset(appliedDelta.ToPointF());

                                                    bool layoutChangeAccept = true;
                                                    eudService.OnLayoutChanging(LayoutChangeType.ControlMove,
                                                        SelectionType.Control, item.ReportItem.Name, newBounds,
                                                        item.ReportItem.Bounds,
                                                        item.Section.ReportItem.Name, item.Section.ReportItem.Name,
                                                        ref layoutChangeAccept);

                                                    // A refused move skips only this item. The remaining
                                                    // items are still moved in the same transaction.
                                                    if (!layoutChangeAccept)
                                                        continue;
                                                }
                                            }

                                            // Invalidating before UpdateBounds covers the area the
                                            // item occupies before it changes.
                                            _designer.DesignerSurfaceView.Invalidate(item);

                                            item.UpdateBounds(isPrimaryLine ? hitTestPointsLine : hitTestPoints, appliedDelta);
                                        }
                                    };
            // Returns true once the transaction has run, even if EUDService refused every item.
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.MovingControls, action);
            return true;
        }

        /// <summary>
        /// AlignToGrid selected controls.
        /// </summary>
        private void RaiseAlignToGrid()
        {
            // Moves each selected item so its top-left corner, or a line's start point, reaches
            // the grid line at or before it for non-negative coordinates. Sizes are left
            // unchanged.
            if (_designer.LockControls)
                return;

            //For ordering, we use Host.PrepareSelectionList because it utilizes SelectionService.
            IList<IControlItem> controlItems = new List<IControlItem>(BehaviorsImpl.PrepareSelectionList(_designer.Host, _designer.DesignerSurfaceView.SelectionService, false));
            if (controlItems.Count == 0)
                return;

            Action<object> action = b =>
                                        {
                                            foreach (IControlItem item in controlItems)
                                            {
                                                float left;
                                                float top;
                                                // Lines are anchored by their start point, so the
                                                // whole line shifts by the start point's offset from
                                                // the grid.
                                                if (item is ControlItems.LineControlItem)
                                                {
                                                    ControlItems.LineControlItem li = item as ControlItems.LineControlItem;
                                                    left = li.StartPoint.X;
                                                    top = li.StartPoint.Y;
                                                }
                                                else
                                                {
                                                    left = item.Bounds.Left;
                                                    top = item.Bounds.Top;
                                                }
                                                // Only Left and Top of the returned rectangle are
                                                // used. With GridX 16 the step is 0.0625, so a left
                                                // of 1.1 has remainder 0.0375, giving a delta of
                                                // -0.0375 and a new left of 1.0625.
                                                RectangleF delta = CalculateDelta(left, top, 0, 0);
                                                item.UpdateBounds(HitTestPoints.HitMove, new SizeF(delta.Left, delta.Top));
                                            }
                                        };
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.MovingControls, action);
            // The report is marked dirty after the transaction whenever the selection list was
            // non-empty.
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// SizeToGrid selected controls.
        /// </summary>
        public void SizeToGrid()
        {
            // Snaps the top-left corner down to the grid and the bottom-right corner to the
            // nearest grid line. Line-like items snap their start and end points instead of box
            // corners.
            if (_designer.LockControls)
                return;

            //For ordering, we use Host.PrepareSelectionList because it utilizes SelectionService.
            IList<IControlItem> controlItems = new List<IControlItem>(BehaviorsImpl.PrepareSelectionList(_designer.Host, _designer.DesignerSurfaceView.SelectionService, false));
            if (controlItems.Count == 0)
                return;

            Action<object> action = b =>
                                        {
                                            foreach (IControlItem item in controlItems)
                                            {
                                                // Plain lines snap both end points: the start like a
                                                // top-left corner and the end like a bottom-right
                                                // corner, each through its own hit point.
                                                if (item is ControlItems.LineControlItem)
                                                {
                                                    ControlItems.LineControlItem li = item as ControlItems.LineControlItem;
                                                    RectangleF delta = CalculateDelta(li.StartPoint.X, li.StartPoint.Y, li.EndPoint.X, li.EndPoint.Y);
                                                    item.UpdateBounds(HitTestPoints.HitPointStart, new SizeF(delta.Left, delta.Top));
                                                    item.UpdateBounds(HitTestPoints.HitPointEnd, new SizeF(delta.Right, delta.Bottom));
                                                }
                                                else if (item is ControlItems.CrossSectionLineControlItem)
                                                {
                                                    // Cross-section lines keep their end X: 0 is passed
                                                    // for the right edge, and the end point is moved
                                                    // only vertically.
                                                    var li = ((ControlItems.CrossSectionLineControlItem)item).ReportItem as CrossSectionLine;
                                                    RectangleF delta = CalculateDelta(li.Start.X, li.Start.Y, 0, li.End.Y);
                                                    item.UpdateBounds(HitTestPoints.HitPointStart, new SizeF(delta.Left, delta.Top));
                                                    item.UpdateBounds(HitTestPoints.HitPointEnd, new SizeF(0, delta.Bottom));
                                                }
                                                else if (item is ControlItems.CrossSectionBoxControlItem)
                                                {
                                                    // Cross-section boxes snap the report item's Start
                                                    // and End points rather than item.Bounds.
                                                    var box = ((ControlItems.CrossSectionBoxControlItem)item).ReportItem as CrossSectionBox;
                                                    RectangleF delta = CalculateDelta(box.Start.X, box.Start.Y, box.End.X, box.End.Y);
                                                    item.UpdateBounds(HitTestPoints.HitUpperLeft, new SizeF(delta.Left, delta.Top));
                                                    item.UpdateBounds(HitTestPoints.HitLowerRight, new SizeF(delta.Right, delta.Bottom));
                                                }
                                                else
                                                {
                                                    // Other items use their bounds. With a step of
                                                    // 0.0625, a right edge of 2.1 has remainder 0.0375,
                                                    // which is above half a step, so it grows by 0.025
                                                    // to 2.125.
                                                    RectangleF delta = CalculateDelta(item.Bounds.Left, item.Bounds.Top,
                                                                                      item.Bounds.Right, item.Bounds.Bottom);
                                                    item.UpdateBounds(HitTestPoints.HitUpperLeft, new SizeF(delta.Left, delta.Top));
                                                    item.UpdateBounds(HitTestPoints.HitLowerRight, new SizeF(delta.Right, delta.Bottom));
                                                }
                                            }
                                        };
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.MovingControls, action);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// True when any bit of the requested style is set in the adapter's style, so a combined
        /// Bold|Underline value checks both commands.
        /// </summary>
        private bool IsFontStyleEqual(FontStyle style)
        {
            return (_multiSelectedControlsAdapter.FontStyle & style) != 0;
        }

        /// <summary>
        /// Font commands are enabled when the adapter reports a Font property for the current
        /// selection.
        /// </summary>
        private bool IsFontEnabled()
        {
            return _multiSelectedControlsAdapter.EnsureControlsHasProperty("Font");
        }

        private bool IsAlignmentEnabled()
        {
            bool enabled = _multiSelectedControlsAdapter.EnsureControlsHasProperty("Alignment");

            return enabled;
        }

        /// <summary>
        /// Checked state for horizontal alignment: the adapter's Alignment compared with the
        /// command's value.
        /// </summary>
        private bool IsAlignmentEqual(TextAlignment alignment)
        {
            return _multiSelectedControlsAdapter.Alignment == alignment;
        }

        private void SetAlignment(TextAlignment alignment)
        {
            // The assignment runs inside a transaction named for alignment, and the report is
            // marked dirty after every call.
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_AlignmentChange, b => _multiSelectedControlsAdapter.Alignment = alignment);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        private bool IsVerticalAlignmentEnabled()
        {
            // Vertical alignment is also disabled while a control is in edit mode.
            return _multiSelectedControlsAdapter.EnsureControlsHasProperty("VerticalAlignment") && !_designer.HasEditModeControl;
        }

        private bool IsVerticalAlignmentEqual(VerticalTextAlignment alignment)
        {
            return _multiSelectedControlsAdapter.VerticalAlignment == alignment;
        }

        private void SetVerticalAlignment(VerticalTextAlignment alignment)
        {
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_AlignmentChange, b => _multiSelectedControlsAdapter.VerticalAlignment = alignment);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// Returns early when the size string already matches, so no transaction is opened and the
        /// report is not marked dirty. The same pattern guards the font name and class name
        /// setters.
        /// </summary>
        private void SetFontSize(string size)
        {
            if (_multiSelectedControlsAdapter.FontSize == size)
                return;

            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_FontSizeChange, b => _multiSelectedControlsAdapter.FontSize = size);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        private void SetFontName(string name)
        {
            if (_multiSelectedControlsAdapter.FontName == name)
                return;

            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_FontNameChange, b => _multiSelectedControlsAdapter.FontName = name);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// Style has no equality check, so each call opens a transaction and marks the report
        /// dirty. How the flag combines with the existing style is left to the adapter's FontStyle
        /// setter.
        /// </summary>
        private void SetFontStyle(FontStyle style)
        {
            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_FontStyleChange, b => _multiSelectedControlsAdapter.FontStyle = style);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        private void SetForeColor(Color? c)
        {
            // A null colour comes from an argument that was not a Color, and it is ignored.
            if (!c.HasValue)
                return;

            // Colours are compared with ToArgb, so a named colour and an unnamed one with the same
            // ARGB value count as equal and cause no change.
            if (_multiSelectedControlsAdapter.ForeColor.ToArgb() == c.Value.ToArgb())
                return;

            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_ForeColorChange, b => _multiSelectedControlsAdapter.ForeColor = c.Value);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// Mirrors SetForeColor for the background: null and same-ARGB values return before a
        /// transaction opens.
        /// </summary>
        private void SetBackColor(Color? c)
        {
            if (!c.HasValue)
                return;

            if (_multiSelectedControlsAdapter.BackColor.ToArgb() == c.Value.ToArgb())
                return;

            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_BackColorChange, b => _multiSelectedControlsAdapter.BackColor = c.Value);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        private void SetClassName(string name)
        {
            if (_multiSelectedControlsAdapter.ClassName == name)
                return;

            BehaviorsImpl.DoTransaction(_designer.Host, CommonResources.Transaction_ClassNameChange, b => _multiSelectedControlsAdapter.ClassName = name);
            if (_designer.Report != null) { _designer.Report.IsDirty = true; }
        }

        /// <summary>
        /// Returns four offsets packed into a rectangle. Left and Top say how far to move the left
        /// and top edges down to the grid; Right and Bottom say how far to move the right and
        /// bottom edges to the nearest grid line. Callers read them through the rectangle's Left,
        /// Top, Right and Bottom.
        /// </summary>
        private static RectangleF CalculateDelta(float controlLeft, float controlTop, float controlRight, float controlBottom)
        {
            // The grid step is the reciprocal of the grid density, for example 1/16 = 0.0625 when
            // GridX is 16.
            float stepX = 1f / Globals.GridX;
            float stepY = 1f / Globals.GridY;

            // In metric units the coordinates are scaled by Globals.CmToInch before snapping, and
            // the offsets are divided back afterwards, so the grid step applies in the scaled
            // space.
            if (Globals.DesignUnits == MeasurementUnits.Metric)
            {
                controlLeft *= Globals.CmToInch;
                controlTop *= Globals.CmToInch;
                controlRight *= Globals.CmToInch;
                controlBottom *= Globals.CmToInch;
            }

            // The negated remainder moves the edge to the grid line at or below the coordinate,
            // for non-negative values.
            float left = -CalculateLocationDelta(controlLeft, stepX);
            float top = -CalculateLocationDelta(controlTop, stepY);

            // Right and bottom round to the nearest grid line, so an item may grow or shrink.
            float right = CalculateSizeDelta(controlRight, stepX);
            float bottom = CalculateSizeDelta(controlBottom, stepY);

            if (Globals.DesignUnits == MeasurementUnits.Metric)
            {
                left /= Globals.CmToInch;
                top /= Globals.CmToInch;
                right /= Globals.CmToInch;
                bottom /= Globals.CmToInch;
            }

            // FromLTRB stores right minus left as the width, so reading Right back yields the
            // right offset, up to float rounding.
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        private static float CalculateLocationDelta(float value, float step)
        {
            // Remainder of the value against the step. A remainder within 0.001 of a full step
            // counts as zero, so a coordinate that lies on the grid apart from float error is not
            // pushed a whole step down; 0.06249 with step 0.0625 gives 0.
            float result = value % step;
            if (Math.Abs(result - step) < 0.001f) //floats possible inaccurace
                result = 0;
            return result;
        }

        /// <summary>
        /// Rounds to the nearest grid line. A remainder under half a step returns minus the
        /// remainder, which snaps down; otherwise it returns step minus remainder, which snaps up.
        /// With step 0.0625, a remainder of 0.02 gives -0.02, and 0.05 gives +0.0125.
        /// </summary>
        private static float CalculateSizeDelta(float value, float step)
        {
            int direction = 1;
            float result = value % step;
            if (result < step / 2)
                direction = -1;
            else
                result = step - result;
            return result * direction;
        }

        /// <summary>
        /// Reorders the report's non-inherited group header/footer pairs. EUDService may refuse
        /// first; then the dialog returns a mapping, and the pairs are reinserted in their new
        /// order between change notifications on the Sections property.
        /// </summary>
        private void OpenReorderGroupsDlg()
        {
            if (_designer.EUDService != null)
            {
                bool layoutChangeAccept = true;
                // The refusal check comes before the report null check and before the dialog, so a
                // refusal returns without showing anything.
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.SectionMove, SelectionType.Section, null, null, null, null, null, ref layoutChangeAccept);

                if (!layoutChangeAccept)
                    return;
            }

            if (_designer.Report == null)
                return;

            List<string> group_names = new List<string>();
            int pos_start = -1;
            int nof_groups = 0;
            // Scans in section order and records the index of the first non-inherited group
            // header, plus the count and names of such headers. Inherited headers are neither
            // counted nor named.
            for (int i = 0; i < _designer.Report.Sections.Count; ++i)
            {
                bool isInherited = _designer.InheritanceService != null && _designer.InheritanceService.GetInheritanceAttribute(_designer.Report.Sections[i]).InheritanceLevel != System.ComponentModel.InheritanceLevel.NotInherited;

                if (_designer.Report.Sections[i].Type == SectionType.GroupHeader && !isInherited)
                {
                    if (pos_start == -1)
                        pos_start = i;

                    ++nof_groups;

                    group_names.Add(_designer.Report.Sections[i].Name);
                }
            }

            // The UI service comes from the root component's site. Without it the method returns
            // before the dialog and before OnLayoutChanged.
            IUIService uiSvc = _designer.Host.RootComponent.Site.GetService(typeof(IUIService)) as IUIService;

            if (uiSvc == null)
                return;


            ReOrderDialog dlg = new ReOrderDialog(group_names.ToArray());
            // Cancelling the dialog skips the reordering but still raises OnLayoutChanged and
            // refocuses the designer page.
            if (uiSvc.ShowDialog(dlg) == DialogResult.OK)
            {
                PropertyDescriptor propDescriptorSections = TypeDescriptor.GetProperties(typeof(SectionReport))["Sections"];
                IComponentChangeService componentChangeSvc = _designer.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

                if ((componentChangeSvc != null) && (propDescriptorSections != null))
                    componentChangeSvc.OnComponentChanging(_designer.Report, propDescriptorSections);

                // mapping[i] is the old position, relative to pos_start, of the header that should
                // now sit at position i. Sections are snapshotted first, so reads use the old
                // order while Insert changes the live collection.
                int[] mapping = dlg.GetGroupMapping();
                // Cache old sections
                Rsm.Section[] oldSections = new Rsm.Section[_designer.Report.Sections.Count];
                for (int i = 0; i < oldSections.Length; ++i)
                    oldSections[i] = _designer.Report.Sections[i];

                // EUDService's DestroySection flag is cleared during the reinsertion and set back
                // to true afterwards.
                if (_designer.EUDService != null)
                    _designer.EUDService.DestroySection = false;

                // Headers go to pos_start + i and their footers to the mirrored slot pos_start +
                // 2·nof_groups − i. With sections RH, PH, GH1, GH2, D, GF2, GF1, PF, RF (pos_start
                // 2, two groups) and mapping [1, 0], slot 2 gets GH2 and slot 6 gets GF2; then
                // slot 3 gets GH1 and slot 5 gets GF1.
                for (int i = 0; i < mapping.Length; ++i)
                {
                    if (mapping[i] != i)
                    {
                        Rsm.Section tmp = oldSections[pos_start + mapping[i]];
                        _designer.Report.Sections.Insert(pos_start + i, tmp);
                        tmp = oldSections[pos_start + nof_groups + nof_groups - mapping[i]];
                        _designer.Report.Sections.Insert(pos_start + nof_groups + nof_groups - i, tmp);
                    }
                }

                if (_designer.EUDService != null)
                    _designer.EUDService.DestroySection = true;

                if ((componentChangeSvc != null) && (propDescriptorSections != null))
                    componentChangeSvc.OnComponentChanged(_designer.Report, propDescriptorSections, null, null);
            }

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.SectionMove);

            //This return focus to designer
            _designer.MainView.DesignerPage.Focus();
        }

        /// <summary>
        /// Saves the layout through a file dialog. Only the first filter entry is accepted, and a
        /// report without a Detail section is refused with an error box before anything is written.
        /// </summary>
        private void ReportSaveLayout()
        {
            if (_designer.Report == null) { return; }
            var dlg = new SaveFileDialog { DefaultExt = "*.rpx", FileName = CommonResources.DefaultSaveFilename, Filter = CommonResources.DefaultFilter };
            // Cancelling, or choosing any filter other than the first, returns without saving.
            if (dlg.ShowDialog() != DialogResult.OK || dlg.FilterIndex != 1)
                return;

            bool hasDetail = false;

            foreach (var s in _designer.Report.Sections)
            {
                if (((Section)s).Type != SectionType.Detail) continue;
                hasDetail = true;
                break;
            }

            if (!hasDetail)
            {
                MessageBox.Show(CommonResources.SAVELAYOUTNODETAIL, CommonResources.DesignerCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The dirty state is captured before SaveLayout, and the viewer is invalidated after
            // saving only when the report had been dirty.
            bool wasDirty = _designer.Report.IsDirty;
            _designer.Report.SaveLayout(dlg.FileName);
            if (wasDirty) { _designer.MainView.InvalidateViewer(); }
        }

        /// <summary>
        /// After loading, when there is no EUDService and a main view exists, the script editor is
        /// pointed at the designer's report.
        /// </summary>
        private void ReportLoadLayout()
        {
            EditLoadLayout();

            if (_designer.EUDService == null && _designer.MainView != null)
            {
                _designer.MainView.ScriptEditor.Report = _designer.Report;
            }
        }

        /// <summary>
        /// Needs IUIServiceEx to show the open-file dialog. After OK, it asks EUDService about a
        /// report load and then loads the chosen file.
        /// </summary>
        private void EditLoadLayout()
        {
            if (!(_designer.GetService(typeof(IUIServiceEx)) is IUIServiceEx uiSvc))
                return;

            OpenFileDialog dlg = new OpenFileDialog { DefaultExt = "*.rpx", Filter = CommonResources.DefaultFilter };

            if (uiSvc.ShowDialog(dlg) == DialogResult.OK)
            {
                bool layoutChangeAccept = true;

                if (_designer.EUDService != null)
                    _designer.EUDService.OnLayoutChanging(LayoutChangeType.ReportLoad, SelectionType.Report, null, null, null, null, null, ref layoutChangeAccept);

                if (layoutChangeAccept)
                {
                    // The reader is created from the chosen file and disposed once loading
                    // returns. The load itself runs through
                    // Designer.ExecuteWithRedirectExceptionsToUiService with the host.
                    using (var reader = XmlReader.Create(dlg.FileName))
                    {
                        Designer.ExecuteWithRedirectExceptionsToUiService(_designer.Host,
                            () => { LoadLayoutFromMenuCommand(reader); });
                    }

                    if (_designer.EUDService != null)
                        _designer.EUDService.OnLayoutChanged(LayoutChangeType.ReportLoad);
                }
            }
        }

        /// <summary>
        /// Clears the report and loads the new layout inside one outer transaction that holds two
        /// nested ones, clear first and then load. The tray and the main view are flagged as
        /// loading for the duration.
        /// </summary>
        private void LoadLayoutFromMenuCommand(XmlReader reader)
        {
            if (_designer.Report == null) { return; }

            ReportComponentTray tray = _designer.MainView.DesignerPage.Tray;
            var cursor = Cursor.Current;
            tray.Loading = true;
            _designer.MainView.Loading = true;
            ArrayList errors;
            // DisposeAction restores both loading flags and the saved cursor when the using block
            // ends, including when loading throws.
            using (DisposeAction.Create(() => { _designer.MainView.Loading = false; tray.Loading = false; Cursor.Current = cursor; }))
            using (DesignerTransaction trans = _designer.Host.CreateTransaction(CommonResources.LoadLayoutString))
            {
                using (DesignerTransaction clear = _designer.Host.CreateTransaction(CommonResources.LoadLayoutString1))
                {
                    _designer.ClearReport();
                    clear.Commit();
                }
                using (DesignerTransaction loadLayout = _designer.Host.CreateTransaction(CommonResources.LoadLayoutString2))
                {
                    // Changing is raised for Sections, Parameters, CalculatedFields and
                    // PageSettings before the load and Changed after it, so listeners see the load
                    // as one change to each property.
                    PropertyDescriptor propDescriptorSections = TypeDescriptor.GetProperties(_designer.Component)["Sections"];
                    PropertyDescriptor propDescriptorParameters = TypeDescriptor.GetProperties(_designer.Component)["Parameters"];
                    PropertyDescriptor propDescriptorCalculatedFields = TypeDescriptor.GetProperties(_designer.Component)["CalculatedFields"];
                    PropertyDescriptor propDescriptorPageSettings = TypeDescriptor.GetProperties(_designer.Component)["PageSettings"];

                    if (_designer.ComponentChangeService != null)
                    {
                        _designer.ComponentChangeService.OnComponentChanging(_designer.Component, propDescriptorSections);
                        _designer.ComponentChangeService.OnComponentChanging(_designer.Component, propDescriptorParameters);
                        _designer.ComponentChangeService.OnComponentChanging(_designer.Component, propDescriptorCalculatedFields);
                        _designer.ComponentChangeService.OnComponentChanging(_designer.Component, propDescriptorPageSettings);
                    }

                    // Component defaults are reset before LoadLayout reads the XML. Load errors
                    // come back through the out list.
                    _designer.OnSetComponentDefaults();
                    _designer.Report.LoadLayout(reader, out errors);

                    if (_designer.ComponentChangeService != null)
                    {
                        _designer.ComponentChangeService.OnComponentChanged(_designer.Component, propDescriptorSections, null, null);

                        // Each loaded section gets a Changing/Changed pair on its Controls
                        // property, so listeners are told about the controls that arrived with it.
                        foreach (Section s in _designer.Report.Sections)
                        {
                            PropertyDescriptor pd = TypeDescriptor.GetProperties(s)["Controls"];
                            _designer.ComponentChangeService.OnComponentChanging(s, pd);
                            _designer.ComponentChangeService.OnComponentChanged(s, pd, null, null);
                        }

                        _designer.ComponentChangeService.OnComponentChanged(_designer.Component, propDescriptorParameters, null, null);
                        _designer.ComponentChangeService.OnComponentChanged(_designer.Component, propDescriptorCalculatedFields, null, null);
                        _designer.ComponentChangeService.OnComponentChanged(_designer.Component, propDescriptorPageSettings, null, null);
                    }
                    loadLayout.Commit();
                }
                trans.Commit();
            }

            // Load errors go to the package output window when a package service exists, and
            // otherwise into an ErrorsDialog through IUIService. With neither service available,
            // they are not shown.
            if (errors != null && errors.Count > 0)
            {
                if (_designer.PackageService != null)
                    _designer.PackageService.OutputWindow(errors);
                else
                {
                    if (_designer.GetService(typeof(IUIService)) is IUIService uiSvc)
                    {
                        uiSvc.ShowDialog(new ErrorsDialog {Errors = errors});
                    }
                }
            }
        }

        /// <summary>
        /// EUDService is asked first with a flag that starts false. If the service sets the flag,
        /// the method returns without showing the built-in dialog; otherwise the dialog runs and
        /// its result is passed back through OnDataSourceIconClicked.
        /// </summary>
        private void ReportEditDataSource()
        {
            if (_designer.EUDService != null)
            {
                bool datasourceChangeAccept = false;
                _designer.EUDService.OnDataSourceIconClick(ref datasourceChangeAccept);
                if (datasourceChangeAccept)
                    return;
            }

            // A null result means there was no report or no UI service, and then nothing is
            // reported back.
            DialogResult? dlgResult = OpenDataSourceDialog();

            if (dlgResult != null && _designer.EUDService != null)
                _designer.EUDService.OnDataSourceIconClicked((DialogResult)dlgResult);
        }

        /// <summary>
        /// Shows the data source dialog for the report and returns its result. On OK the choice is
        /// written to the report.
        /// </summary>
        private DialogResult? OpenDataSourceDialog()
        {
            if (_designer.Report == null)
                return null;

            IComponent root = _designer.Host.RootComponent;

            if (!(root.Site.GetService(typeof(IUIService)) is IUIService uiSvc))
                return null;

            IARDesignerService eudSvc = root.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
            // The last constructor argument is true when the root site offers no
            // IARDesignerService.
            using (DatasourceDialog dlg = new DatasourceDialog(_designer.Report, uiSvc, eudSvc == null))
            {
                dlg.Text = CommonResources.REPORTDATASOURCETITLE;
                dlg.DataSource = _designer.Report.DataSource;

                DialogResult dr = uiSvc.ShowDialog(dlg);

                if (dr == DialogResult.OK)
                {
                    // DataMember is cleared before DataSource is set, both through property
                    // descriptors, so each change goes through the component's property machinery
                    // rather than a direct field write.
                    TypeDescriptor.GetProperties(_designer.Report)["DataMember"].SetValue(_designer.Report, null);
                    TypeDescriptor.GetProperties(_designer.Report)["DataSource"].SetValue(_designer.Report, dlg.DataSource);
                }

                return dr;
            }
        }

        private void ReportEditSettings()
        {
            if (_designer.Report == null)
                return;

            // The settings dialog is modal. Styles are refreshed after it closes whatever the
            // outcome, but the report is marked dirty only when the dialog reports a change.
            ReportSettingsDlg dlg = new ReportSettingsDlg(_designer.Report);
            dlg.ShowDialog();
            _designer.RefreshStyles();

            if (dlg.SettingsChanged)
                _designer.Report.IsDirty = true;
        }

        private static void ReportEditWizard()
        {
        }

        /// <summary>
        /// Aligns the size of the selected controls.
        /// </summary>
        /// <param name="alignAction">The align action.</param>
        private void AlignSizeControls(DesignerAction alignAction)
        {
            // Aligns or sizes every other selected control against the primary selection's bounds.
            // It needs unlocked controls, at least two selected components and an ARControl as
            // primary.
            if (_designer.LockControls)
                return;

            ARControl primarySelection = _designer.SelectionSevice.PrimarySelection as ARControl;
            // The count covers every selected component, not just controls, while the loop below
            // acts only on ARControls.
            if (_designer.SelectionSevice.GetSelectedComponents().Count < 2)
                return;

            if (primarySelection == null)
                return;

            RectangleF primaryRect = primarySelection.Bounds;

            foreach (ARControl control in GetSelectedControls())
            {
                if (control != primarySelection)
                {
                    // Each case moves or resizes this control's rect relative to primaryRect;
                    // Offset adds the difference between the target edge and the current one.
                    RectangleF rect = control.GetBounds();
                    switch (alignAction)
                    {
                        case DesignerAction.FormatAlignLeft:
                            rect.Offset(-rect.Left + primaryRect.Left, 0);
                            break;
                        // Centres horizontally on the primary. With primary left 1 and right 3 the
                        // centre is 2, so a control 1 wide gets left 1.5.
                        case DesignerAction.FormatAlignCenter:
                            float centerX = (primaryRect.Left + primaryRect.Right) / 2;
                            rect.Offset(-rect.Left + centerX - rect.Width / 2, 0);
                            break;
                        // Right alignment: with primary right 4 and a control 1.5 wide, the
                        // control's left becomes 2.5.
                        case DesignerAction.FormatAlignRight:
                            rect.Offset(-rect.Left + primaryRect.Right - rect.Width, 0);
                            break;
                        case DesignerAction.FormatAlignTop:
                            rect.Offset(0, -rect.Top + primaryRect.Top);
                            break;
                        case DesignerAction.FormatAlignMiddle:
                            float centerY = (primaryRect.Top + primaryRect.Bottom) / 2;
                            rect.Offset(0, -rect.Top + centerY - rect.Height / 2);
                            break;
                        case DesignerAction.FormatAlignBottom:
                            rect.Offset(0, -rect.Top + primaryRect.Bottom - rect.Height);
                            break;

                        // The size cases keep the control's location and copy the width, the
                        // height or both from the primary.
                        case DesignerAction.FormatSizeBoth:
                            rect.Width = primaryRect.Width;
                            rect.Height = primaryRect.Height;
                            break;
                        case DesignerAction.FormatSizeSameHeight:
                            rect.Height = primaryRect.Height;
                            break;
                        case DesignerAction.FormatSizeSameWidth:
                            rect.Width = primaryRect.Width;
                            break;
                    }

                    // Size is written before Location, each through its property descriptor; a
                    // missing descriptor skips that property.
                    PropertyDescriptor propDescLocation = TypeDescriptor.GetProperties(control)["Location"];
                    PropertyDescriptor propDescSize = TypeDescriptor.GetProperties(control)["Size"];
                    //use SetValue to Report.IsDirty = true;
                    if (propDescSize != null)
                    {
                        propDescSize.SetValue(control, rect.Size);
                    }

                    if (propDescLocation != null)
                    {
                        propDescLocation.SetValue(control, rect.Location);
                    }
                }

            }
        }

        /// <summary>
        /// Handles the centering, equal-spacing, increase/decrease and remove-spacing actions for
        /// the selected ARControls in one transaction, working from the primary control's bounds
        /// and from the controls' order by position.
        /// </summary>
        private void SpaceControls(DesignerAction spaceAction)
        {
            if (_designer.LockControls)
                return;

            // If primary selection is not an ARControl, exit function.
            if (!(_designer.SelectionSevice.PrimarySelection is ARControl))
                return;

            // Get selected components
            ICollection selectedComponents = _designer.SelectionSevice.GetSelectedComponents();

            // Count the selected components
            int countSelected = selectedComponents.Count;

            // Store controls in array
            ARControl[] selArray = new ARControl[countSelected];

            // Store Sections from the report in sectionArray
            List<Section> sectionList = new List<Section>();

            // Only ARControls with a Section parent are kept. Other slots stay empty or are
            // overwritten, and the resize below trims them.
            int selArrayIndex = 0;

            // For every component selected . . .
            foreach (object selectedObject in selectedComponents)
            {
                // If the object is an ARControl . . .
                if (selectedObject is ARControl)
                {
                    // Store it in selArray
                    selArray[selArrayIndex] = selectedObject as ARControl;

                    // Temprorary Section object is the parent of the ARControl
                    Section tempSection = selArray[selArrayIndex].Parent as Section;
                    if (!(tempSection == null))
                    {
                        // If the tempSection is not already in sectionList, and if user wants to distribute controls vertically
                        if (spaceAction == DesignerAction.FormatCenterVertically && !sectionList.Contains(tempSection))
                            //Then add it to sectionList
                            sectionList.Add(tempSection);

                        // Move to the next spot in the array
                        selArrayIndex++;
                    }
                }
            }

            // Shrinks the array and the count to the controls actually gathered, so the later
            // loops and divisions use that number.
            if (selArrayIndex < selArray.Length)
            {
                Array.Resize(ref selArray, selArrayIndex);
                countSelected = selArrayIndex;
            }

            // The check at the top ensures the primary selection is an ARControl.
            ARControl primarycontrol = (ARControl)_designer.SelectionSevice.PrimarySelection;
            RectangleF mainRectangle = primarycontrol.GetBounds();

            // Controls ordered by position
            List<ARControl> oldLocations = new List<ARControl>();

            // Several cases return early inside this block, before Commit, when too few controls
            // are selected.
            using (DesignerTransaction t = _designer.Host.CreateTransaction(CommonResources.SpaceCOntrols))
            {
                ARControl temporaryCs;

                switch (spaceAction)
                {
                    case DesignerAction.FormatCenterHorizontally:
                        // Center components horizontally
                        CenterSelectionHorizontally(selArray);
                        break;

                    case DesignerAction.FormatCenterVertically:
                        // Center components vertically
                        CenterSelectionVertically(selArray);
                        break;

                    // Equal spacing keeps the outermost controls in place and spreads the inner
                    // ones so every gap is the same.
                    case DesignerAction.FormatSpaceEquallyVertical:
                    case DesignerAction.FormatSpaceEquallyHorizontal:
                        // If length of array is less than 3, exit function
                        if (selArray.Length < 3)
                            return;

                        // Totals of widths and heights, plus the overall span, starting from the
                        // primary's bounds, which are also in the array.
                        float totalSpaceUsed = 0;
                        float totalWidthUsed = 0;

                        float smallestLeft = mainRectangle.Left;
                        float largestRight = mainRectangle.Right;
                        float smallestTop = mainRectangle.Top;
                        float largestBottom = mainRectangle.Bottom;

                        RectangleF rectangleF;
                        float equallySpacedComponents;

                        // Loop through array
                        for (int i = 0; i < selArray.Length; i++)
                        {
                            temporaryCs = selArray[i];
                            rectangleF = temporaryCs.GetBounds();

                            if (rectangleF.Top < smallestTop)
                                smallestTop = rectangleF.Top;

                            if (rectangleF.Bottom > largestBottom)
                                largestBottom = rectangleF.Bottom;

                            if (rectangleF.Left < smallestLeft)
                                smallestLeft = rectangleF.Left;

                            if (rectangleF.Right > largestRight)
                                largestRight = rectangleF.Right;

                            totalWidthUsed += rectangleF.Width;
                            totalSpaceUsed += rectangleF.Height;

                            oldLocations.Add(temporaryCs);
                        }

                        if (spaceAction == DesignerAction.FormatSpaceEquallyHorizontal)
                        {
                            // Free space is divided by the number of gaps. Three controls 1 wide
                            // at lefts 0, 1.5 and 4 span 0 to 5 with a width total of 3, so the
                            // gap is (5 − 3) / 2 = 1 and the middle one moves to left 2.
                            equallySpacedComponents = (largestRight - smallestLeft - totalWidthUsed) / (countSelected - 1);

                            // Sort list
                            oldLocations.Sort(new SortControlsByLeftComparer());

                            // Walks the inner controls in left order and places each after the
                            // previous control's right edge plus the gap. The previous control has
                            // already been placed, so positions build up from the leftmost.
                            for (int i = 1; i < selArray.Length - 1; i++)
                            {
                                ARControl ctemp = oldLocations[i - 1];

                                temporaryCs = oldLocations[i];

                                rectangleF = temporaryCs.GetBounds();
                                rectangleF.X = ctemp.Left + ctemp.Width + equallySpacedComponents;

                                // Set new positions .
                                TypeDescriptor.GetProperties(temporaryCs)["Location"].SetValue(temporaryCs, rectangleF.Location);
                            }
                        }
                        else
                        {
                            // Vertical form of the same calculation, using tops, heights and the
                            // top-to-bottom span.
                            equallySpacedComponents = (largestBottom - smallestTop - totalSpaceUsed) / (countSelected - 1);

                            // Sort them based on their location
                            oldLocations.Sort(new SortControlsByTopComparer());

                            for (int i = 1; i < selArray.Length - 1; i++)
                            {
                                ARControl ctemp = oldLocations[i - 1];

                                temporaryCs = oldLocations[i];
                                rectangleF = temporaryCs.GetBounds();

                                rectangleF.Y = ctemp.Top + ctemp.Height + equallySpacedComponents;

                                TypeDescriptor.GetProperties(temporaryCs)["Location"].SetValue(temporaryCs, rectangleF.Location);
                            }
                        }
                        break;

                    //Goes before & after s selected control
                    case DesignerAction.FormatSpaceIncreaseHorizontal:
                    // Increase and decrease shift the controls on each side of the primary outward
                    // or inward by growing steps, leaving the primary in place.
                    case DesignerAction.FormatSpaceDecreaseHorizontal:
                        // Check to see if there is more than 1 control selected to avoid errors. The multiplier
                        // variable is set to below.
                        if (selArray.Length < 2)
                            return;

                        // Add objects to oldLocations list
                        for (int i = 0; i < selArray.Length; i++)
                        {
                            temporaryCs = selArray[i];
                            oldLocations.Add(temporaryCs);
                        }

                        // Sort them based on the control's location
                        oldLocations.Sort(new SortControlsByLeftComparer());

                        // Find index of main control
                        int mainControlIndex = 0;
                        // Finds the primary's position in left order; controls before it lie to
                        // its left and controls after it to its right.
                        for (; mainControlIndex < countSelected; mainControlIndex++)
                        {
                            temporaryCs = oldLocations[mainControlIndex];

                            // If temporaryCs is the same as primaryControl . .
                            if (temporaryCs == primarycontrol)
                                // Then break
                                break;
                        }

                        // The step grows by 0.125 for each control further from the primary. With
                        // the primary at index 1 of four, increase moves index 0 left by 0.125,
                        // index 2 right by 0.125 and index 3 right by 0.25, widening every gap by
                        // 0.125.
                        float spacedEquallyebetweenElements = .125f;

                        // If increasing, go backwards from the main control to the first control
                        // and then multiply by .125.
                        for (int i = mainControlIndex - 1; i >= 0; i--)
                        {
                            temporaryCs = oldLocations[i];

                            PropertyDescriptor pdTemp = TypeDescriptor.GetProperties(temporaryCs)["Location"];

                            // Left of the primary, increase moves controls further left (a
                            // negative step) and decrease moves them right.
                            float normTemp = (spaceAction == DesignerAction.FormatSpaceIncreaseHorizontal) ? -spacedEquallyebetweenElements : spacedEquallyebetweenElements;

                            // Modifies all values.
                            pdTemp.SetValue(temporaryCs, new PointF(temporaryCs.Left + normTemp, temporaryCs.Top));

                            // Increase spaceBetweenEachElement by .125 so the next object is increased at a wider rate.
                            spacedEquallyebetweenElements += .125f;
                        }

                        // Reset spaceBetweenEadhElement
                        spacedEquallyebetweenElements = .125f;

                        // This is done for all items past the current selected control
                        for (int i = mainControlIndex + 1; i < countSelected; i++)
                        {
                            temporaryCs = oldLocations[i];
                            PropertyDescriptor pdTemp = TypeDescriptor.GetProperties(temporaryCs)["Location"];

                            // Right of the primary the signs swap: increase moves controls right
                            // and decrease moves them left.
                            float normTemp = (spaceAction == DesignerAction.FormatSpaceIncreaseHorizontal) ? spacedEquallyebetweenElements : -spacedEquallyebetweenElements;
                            pdTemp.SetValue(temporaryCs, new PointF(temporaryCs.Left + normTemp, temporaryCs.Top));

                            // Increase spaceBetweenEachElement by .125 so the next object is increased at a wider rate.
                            spacedEquallyebetweenElements += .125f;
                        }
                        break;

                    // Vertical form of the case above, sorting by top and moving Top instead of
                    // Left.
                    case DesignerAction.FormatSpaceIncreaseVertical:
                    case DesignerAction.FormatSpaceDecreaseVertical:
                        // Check to see if there is more than 1 control selected to avoid errors. The multiplier
                        // variable is set below.
                        if (selArray.Length < 2)
                            return;

                        // Add objects to oldLocations list
                        for (int i = 0; i < selArray.Length; i++)
                        {
                            temporaryCs = selArray[i];
                            oldLocations.Add(temporaryCs);
                        }

                        // Sort them based on their location
                        oldLocations.Sort(new SortControlsByTopComparer());

                        // Find index of main control
                        mainControlIndex = 0;
                        for (; mainControlIndex < countSelected; mainControlIndex++)
                        {
                            temporaryCs = oldLocations[mainControlIndex];

                            // If temporaryCs is the same as primaryControl . .
                            if (temporaryCs == primarycontrol)
                                // Then break
                                break;
                        }

                        // Distance step between the controls.
                        spacedEquallyebetweenElements = .125f;

                        // If increasing, go backwards from the main control to the first control
                        // and then multiply by .125.
                        for (int i = mainControlIndex - 1; i >= 0; i--)
                        {
                            temporaryCs = oldLocations[i];
                            PropertyDescriptor pdTemp = TypeDescriptor.GetProperties(temporaryCs)["Location"];

                            float normTemp = (spaceAction == DesignerAction.FormatSpaceIncreaseVertical) ? -spacedEquallyebetweenElements : spacedEquallyebetweenElements;

                            // Modifies all values.
                            pdTemp.SetValue(temporaryCs, new PointF(temporaryCs.Left, temporaryCs.Top + normTemp));

                            // Increase spaceBetweenEachElement by .125 so the next object is increased at a wider rate.
                            spacedEquallyebetweenElements += .125f;
                        }

                        // Reset spaceBetweenEadhElement
                        spacedEquallyebetweenElements = .125f;

                        // This is done for all items past the current selected control
                        for (int i = mainControlIndex + 1; i < countSelected; i++)
                        {
                            temporaryCs = oldLocations[i];
                            PropertyDescriptor pdTemp = TypeDescriptor.GetProperties(temporaryCs)["Location"];

                            float normTemp = (spaceAction == DesignerAction.FormatSpaceIncreaseVertical) ? spacedEquallyebetweenElements : -spacedEquallyebetweenElements;
                            pdTemp.SetValue(temporaryCs, new PointF(temporaryCs.Left, temporaryCs.Top + normTemp));

                            // Increase spaceBetweenEachElement by .125 so the next object is increased at a wider rate.
                            spacedEquallyebetweenElements += .125f;
                        }
                        break;

                    // Removes vertical gaps. After sorting by top, the first control stays and
                    // each following one is placed at the running bottom, so the controls stack
                    // edge to edge. With the first at top 1 and height 0.5 and the next 0.25 high,
                    // the next lands at 1.5 and a third at 1.75.
                    case DesignerAction.FormatSpaceRemoveVertical:
                        if (selArray.Length < 2)
                            return;

                        // Add objects to oldLocations list
                        for (int i = 0; i < selArray.Length; i++)
                        {
                            temporaryCs = selArray[i];
                            oldLocations.Add(temporaryCs);
                        }

                        // Sort them based on their location
                        oldLocations.Sort(new SortControlsByTopComparer());

                        // Get one control, then get its location and size. Set Y = top + control.getHeight
                        temporaryCs = oldLocations[0];
                        float topWithHeight = temporaryCs.Top + temporaryCs.Height;

                        for (int i = 1; i < oldLocations.Count; i++)
                        {
                            temporaryCs = oldLocations[i];
                            TypeDescriptor.GetProperties(temporaryCs)["Location"].SetValue(temporaryCs, new PointF(temporaryCs.Left, topWithHeight));
                            topWithHeight += temporaryCs.Height;
                        }

                        break;

                    // Horizontal form: controls are laid side by side, starting from the leftmost
                    // control's right edge.
                    case DesignerAction.FormatSpaceRemoveHorizontal:
                        if (selArray.Length < 2)
                            return;

                        // Add objects to oldLocations list
                        for (int i = 0; i < selArray.Length; i++)
                        {
                            temporaryCs = selArray[i];
                            oldLocations.Add(temporaryCs);
                        }

                        // Sort
                        oldLocations.Sort(new SortControlsByLeftComparer());

                        // Get one control, then get its location and size. Set X = left + control.Width
                        temporaryCs = oldLocations[0];
                        float leftWithWidth = temporaryCs.Left + temporaryCs.Width;

                        for (int i = 1; i < oldLocations.Count; i++)
                        {
                            temporaryCs = oldLocations[i];
                            TypeDescriptor.GetProperties(temporaryCs)["Location"].SetValue(temporaryCs, new PointF(leftWithWidth, temporaryCs.Top));
                            leftWithWidth += temporaryCs.Width;
                        }
                        break;
                }

                // Commit is reached only by cases that did not return early.
                t.Commit();
            }

            oldLocations.Clear();
            sectionList.Clear();
        }

        /// <summary>
        /// Shifts the selection as one block so its horizontal centre sits at half the report's
        /// PrintWidth, keeping the controls' relative positions.
        /// </summary>
        private void CenterSelectionHorizontally(ARControl[] selArray)
        {
            if (_designer.Report == null)
                return;

            if (selArray == null || selArray.Length < 1)
                return;

            // The extremes start from the first control's bounds and widen over the rest.
            RectangleF mainRectangle = selArray[0].Bounds;

            // Get left most side and right most side
            float leftMost = mainRectangle.Left;
            float rightMost = mainRectangle.Right;

            foreach (ARControl temporaryCs in selArray)
            {
                RectangleF rectF = temporaryCs.GetBounds();

                if (rectF.Left < leftMost)
                    leftMost = rectF.Left;

                if (rectF.Right > rightMost)
                    rightMost = rectF.Right;
            }

            // With PrintWidth 6.5 and the block from 1 to 3, the shift is (6.5 − 4) / 2 = 1.25,
            // which moves the block to 2.25–4.25, centred at 3.25.
            float pov = (_designer.Report.PrintWidth - (rightMost + leftMost)) / 2;

            foreach (ARControl temporaryCs in selArray)
            {
                TypeDescriptor.GetProperties(temporaryCs)["Location"].SetValue(temporaryCs, new PointF(temporaryCs.Left + pov, temporaryCs.Top));
            }
        }

        /// <summary>
        /// Centres controls vertically within their own sections. Controls are grouped by parent
        /// section, and each group moves as a block to the middle of that section's height. It
        /// returns early without a designer surface view or with no controls.
        /// </summary>
        internal void CenterSelectionVertically(ARControl[] selArray)
        {
            if (_designer.MainView == null || _designer.MainView.DesignerPage == null ||
                _designer.MainView.DesignerPage.ReportDesignerView == null ||
                _designer.MainView.DesignerPage.ReportDesignerView.DesignSurfaceView == null)
            {
                return;
            }

            if (selArray == null || selArray.Length == 0)
                return;

            // Controls without a Section parent are skipped.
            Dictionary<Section, List<ARControl>> sectionMap = new Dictionary<Section, List<ARControl>>();
            foreach (ARControl control in selArray)
            {
                Section parent = control.Parent as Section;
                if (parent == null)
                    continue;
                List<ARControl> area;
                if (!sectionMap.TryGetValue(parent, out area))
                {
                    area = new List<ARControl>();
                    sectionMap.Add(parent, area);
                }

                area.Add(control);
            }

            foreach (Section section in sectionMap.Keys)
            {
                float smallestTop = float.MaxValue;
                float largestBottom = float.MinValue;

                Section cs = section;
                foreach (ARControl temporaryCs in sectionMap[cs])
                {
                    smallestTop = Math.Min(smallestTop, temporaryCs.Top);
                    largestBottom = Math.Max(largestBottom, temporaryCs.Bounds.Bottom);
                }

                // Same centering formula as the horizontal case, using the section height. In a
                // section 1 high with a block from 0.1 to 0.3, the shift is (1 − 0.4) / 2 = 0.3.
                float centerV = (cs.Height - (largestBottom + smallestTop)) / 2;

                // Set new locations
                foreach (ARControl temporaryCs in sectionMap[cs])
                {
                    BehaviorsImpl.SetProperty(temporaryCs, "Location", new PointF(temporaryCs.Left, temporaryCs.Top + centerV));
                }
            }
        }

        /// <summary>
        /// Lock report controls.
        /// </summary>
        private void LockControls()
        {
            // Toggles the shared lock flag, which the handlers that move or resize controls read
            // before acting.
            _designer.LockControls = !_designer.LockControls;
        }

        /// <summary>
        /// Selects next control or report section in report.
        /// </summary>
        private void SelectNext()
        {
            SwitchSelection(false);
        }

        /// <summary>
        /// Selects previous control or report section in report.
        /// </summary>
        private void SelectPrevious()
        {
            SwitchSelection(true);
        }

        /// <summary>
        /// Switches selection to the next/previous control/section.
        /// </summary>
        /// <param name="backwards">Flag indicating whether selection should proceed to the next or every previous control/section.</param>
        private bool SwitchSelection(bool backwards)
        {
            // Dispatches on the primary selection. A section moves among sections, and any other
            // non-null component among controls or tray items; with nothing selected it returns
            // false.
            bool ret = false;

            if (_designer.SelectionSevice.PrimarySelection is Section)
            {
                ret = SwitchSection(backwards);
            }
            else if (_designer.SelectionSevice.PrimarySelection != null)
            {
                ret = SwitchComponent(backwards);
            }

            return ret;
        }

        /// <summary>
        /// Switches selection to the next/previous section.
        /// </summary>
        /// <param name="backwards">Flag indicating whether selection should proceed to the next or every previous control/section.</param>
        private bool SwitchSection(bool backwards)
        {
            // Walks the surface items in order, using only section title surfaces, to find the
            // sections just before and just after the selected one.
            var view = _designer.DesignerSurfaceView;
            if (!(_designer.SelectionSevice.PrimarySelection is Section))
                return false;

            view.Invalidate();

            Section nextSection = null;
            Section previousSection = null;
            bool selectedFound = false;

            // previousSection keeps updating until the selected section is found, so it ends as
            // the immediate predecessor. The loop stops at the first section after the selected
            // one.
            foreach (IDesignSurfaceItem item in view.Items)
            {
                SectionTitleSurface sts = item as SectionTitleSurface;
                if (sts != null)
                {
                    Section section = sts.Section;
                    if (section == _designer.SelectionSevice.PrimarySelection)
                    {
                        selectedFound = true;
                    }
                    else if (selectedFound)
                    {
                        nextSection = section;
                        break;
                    }
                    else
                        previousSection = section;
                }
            }

            // At either end the selection wraps: backwards from the first goes to the section of
            // the last surface item, and forwards from the last goes to the section of the first.
            Section componentToSelect;
            if (backwards)
            {
                if (previousSection == null)
                {
                    componentToSelect = (view.Items[view.Items.Count - 1] as SurfaceItemBase).Section;
                }
                else
                    componentToSelect = previousSection;
            }
            else
            {
                if (nextSection == null)
                {
                    componentToSelect = (view.Items[0] as SurfaceItemBase).Section;
                }
                else
                    componentToSelect = nextSection;
            }

            _designer.SelectionSevice.SetSelectedComponents(new object[] { componentToSelect }, SelectionTypes.Replace);

            return true;
        }

        /// <summary>
        /// Switches selection to the next/previous control.
        /// </summary>
        /// <param name="backwards">Flag indicating whether selection should proceed to the next or every previous control/section.</param>
        private bool SwitchComponent(bool backwards)
        {
            // Finds the primary component inside a section's Controls and moves to its neighbour
            // there, wrapping. A component not found in any section is looked for among the
            // component tray's items instead.
            var view = _designer.DesignerSurfaceView;
            if (view.Report == null)
                return false;

            bool ret = false;

            if (_designer.SelectionSevice.PrimarySelection == null)
                return false;

            object currentComponent = _designer.SelectionSevice.PrimarySelection;

            Section sectionForComponent = null;
            int selectedComponentIndex = -1;
            // Searches every section for the primary and records the section and the index where
            // it sits.
            foreach (Section section in view.Report.Sections)
            {
                int componentIndex = 0;
                foreach (object component in section.Controls)
                {
                    if (component == currentComponent)
                    {
                        sectionForComponent = section;
                        selectedComponentIndex = componentIndex;
                        break;
                    }

                    componentIndex++;
                }
            }

            // The selection stays within the same section: the index wraps inside that section's
            // Controls rather than crossing into another section.
            if (sectionForComponent != null && selectedComponentIndex != -1)
            {
                ret = true;
                UpdateSelectionIndex(ref selectedComponentIndex, sectionForComponent.Controls.Count, backwards);
                _designer.SelectionSevice.SetSelectedComponents(new object[] { sectionForComponent.Controls[selectedComponentIndex] }, SelectionTypes.Replace);
            }
            else
            {
                // Tray navigation needs exactly one selected tray item. The matching item is
                // deselected, and its neighbour, with wrap-around, is selected directly on the
                // list view.
                ReportComponentTray tray = _designer.MainView.DesignerPage.Tray;
                if (tray.SelectedIndices.Count != 1)
                    return false;

                for (int i = 0; i < tray.Items.Count; i++)
                {
                    ListViewItem item = tray.Items[i];
                    if (item.Tag == currentComponent)
                    {
                        ret = true;
                        item.Selected = false;
                        UpdateSelectionIndex(ref i, tray.Items.Count, backwards);
                        tray.Items[i].Selected = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Modifies given index to indicate next index or previous index in a collection/array.
        /// </summary>
        /// <param name="index">The index to be modified.</param>
        /// <param name="count">Number of elements in the collection.</param>
        /// <param name="backwards">Flag indicating if limit should be in the backwards direction.</param>
        private static void UpdateSelectionIndex(ref int index, int count, bool backwards)
        {
            // Steps one index forward or back and wraps. With count 3, forward from 2 gives 0 and
            // backwards from 0 gives 2.
            index = backwards ? index - 1 : index + 1;

            if (index < 0)
            {
                index = count - 1;
            }

            if (index >= count)
            {
                index = 0;
            }
        }

        private bool ChangeSelection(Keys keyCode)
        {
            // Handles Tab only when neither Ctrl nor Alt is held, and Shift+Tab steps backwards.
            // Other keys return false without changing the selection.
            return (keyCode & (Keys.Control | Keys.Alt)) == 0 &&
                    (keyCode & Keys.KeyCode) == Keys.Tab &&
                    SwitchSelection((keyCode & Keys.Shift) != 0);
        }

        /// <summary>
        /// Deletes selected controls or section.
        /// </summary>
        private void EditDelete()
        {
            EditDelete(false);
        }

        /// <summary>
        /// Deletes selected controls or section.
        /// </summary>
        private void EditDelete(bool suppressPrompt)
        {
            // Dispatches delete. A lone report selection and an empty selection do nothing, a lone
            // section deletes that section with its partner, and anything else deletes controls,
            // calculated fields and parameters.
            ICollection collection = _designer.SelectionSevice.GetSelectedComponents();

            if (collection.Count == 1 && _designer.SelectionSevice.PrimarySelection is SectionReport)
                return;

            if (collection.Count == 0)
                return;

            if (collection.Count == 1 && _designer.SelectionSevice.PrimarySelection is Section)
            {
                DeleteSection(_designer.SelectionSevice.PrimarySelection as Section);
            }
            else
            {
                DeleteNonSectionControls(collection, suppressPrompt);
            }
        }

        /// <summary>
        /// Deletes components to be removed from the designer.
        /// </summary>
        /// <param name="collection">The selection of components.</param>
        private void DeleteNonSectionControls(ICollection collection, bool suppressPrompt)
        {
            // Asks for confirmation with the selected components' site names unless the prompt is
            // suppressed, as EditCut does, and then removes everything inside one transaction.
            if (_designer.Report == null)
                return;

            if (!suppressPrompt)
            {
                if (DeletePrompt.CheckIfUserCancelledDeletion(collection.Cast<IComponent>().Select(c => c.Site.Name).ToArray()))
                    return;
            }

            using (DesignerTransaction t = _designer.Host.CreateTransaction(CommonResources.DeletingControls))
            {
                // Components other than ARControl, Data.Field and Parameter are left untouched.
                foreach (IComponent component in collection)
                {
                    if (component is ARControl)
                    {
                        ARControl controlComponent = (ARControl)component;

                        // loop through all the sections to get each one's controls
                        foreach (Section s in _designer.Report.Sections)
                        {
                            // A control is removed from the first section found containing it.
                            // RemoveControl still skips it if EUDService refuses.
                            if (s.Controls.Contains(controlComponent))
                            {
                                RemoveControl(controlComponent, s);
                                break;
                            }
                        }
                    }
                    else if (component is Data.Field)
                    {
                        Data.Field f = (Data.Field)component;
                        // Calculated fields and parameters are removed from the report's
                        // collections and destroyed between Changing and Changed notifications on
                        // the matching report property.
                        UpdateWithChangeNotification(_designer.Report, "CalculatedFields", (Action)
                                                        delegate
                                                        {
                                                            _designer.Report.CalculatedFields.Remove(f);
													        _designer.Host.DestroyComponent(f);
                                                        });
                    }
                    else if (component is Parameter)
                    {
                        Parameter p = (Parameter)component;
                        UpdateWithChangeNotification(_designer.Report, "Parameters", (Action)
                                                        delegate
                                                        {
                                                            _designer.Report.Parameters.Remove(p);
													        _designer.Host.DestroyComponent(p);
													    });
                    }
                }

                t.Commit();
            }
        }

        /// <summary>
        /// Invokes OnComponentChanging before and OnComponentChange after calling a method.
        /// Does not act on transactions.
        /// </summary>
        /// <param name="component">Component on which OnComponentChanging and OnComponentChange should be invoked.</param>
        /// <param name="propertyName">The property name for OnComponentChanging and OnComponentChange.</param>
        /// <param name="action">The action where the change happens.</param>
        private void UpdateWithChangeNotification(IComponent component, string propertyName, Action action)
        {
            // Without a change service the action is not run at all, so the removal is skipped.
            IComponentChangeService changeService = _designer.Host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService == null)
                return;

            PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];

            // Changing is raised before the action and Changed after it, with no old or new
            // values.
            changeService.OnComponentChanging(component, propertyDescriptor);
            action();
            changeService.OnComponentChanged(component, propertyDescriptor, null, null);
        }

        /// <summary>
        /// Deletes the given section. The table of Section by themselves: Report Header, Page Header, Detail, Page Footer, Report Footer.
        /// Each of these sections may or may not contain HF too.
        /// </summary>
        /// <param name="section">A section to be deleted.</param>
        private void DeleteSection(Section section)
        {
            // Deletes a section together with its partner. Sections are paired as mirror images
            // around the middle of the collection, so the partner of index i is at Count − 1 − i.
            if (section == null)
                throw new ArgumentNullException(nameof(section));

            // Uses the same rules as the Delete command's state, which turns down a lone Detail
            // section.
            if (!CanEditDelete())
                return;

            if (_designer.Report == null)
                return;

            int curSectionIndex = _designer.Report.Sections.IndexOf(section);
            // With sections RH, PH, Detail, PF, RF, deleting PH at index 1 pairs it with index 5 −
            // 1 − 1 = 3, which is PF.
            int hfSectionIndex = _designer.Report.Sections.Count - 1 - curSectionIndex;
            SelectionType selectionType = SelectionType.Section;
            var hfSection = _designer.Report.Sections[hfSectionIndex];
            string sectionForDeciding = hfSection.Name;

            // Chooses the selection type reported to EUDService and the name it receives, which is
            // the header of the pair whichever half is being deleted.
            switch (section.Type)
            {
                case SectionType.ReportHeader:
                case SectionType.ReportFooter:
                    selectionType = SelectionType.ReportSection;

                    if (section is ReportHeader)
                        sectionForDeciding = section.Name;
                    break;

                case SectionType.PageHeader:
                case SectionType.PageFooter:
                    selectionType = SelectionType.PageSection;

                    if (section is Rsm.PageHeader)
                        sectionForDeciding = section.Name;
                    break;

                case SectionType.GroupHeader:
                case SectionType.GroupFooter:
                    selectionType = SelectionType.GroupSection;

                    if (section is GroupHeader)
                        sectionForDeciding = section.Name;
                    break;
            }

            bool layoutChangeAccept = true;

            // Prompts with both section names unless the section is Detail. Cancelling stops
            // before EUDService is asked.
            if (section.Type != SectionType.Detail && DeletePrompt.CheckIfUserCancelledDeletion(new[] { section.Name, hfSection.Name }))
                return;

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.SectionDelete, selectionType, sectionForDeciding, null, null, null, null, ref layoutChangeAccept);

            if (!layoutChangeAccept)
                return;

            using (DesignerTransaction t = _designer.Host.CreateTransaction(CommonResources.DeleteSection))
            {
                // The higher index is removed first so the lower one stays valid. For a header,
                // the partner footer sits after it and goes first; for a footer, the footer itself
                // is the higher index. Each section's controls are disposed before its removal,
                // and both sections are destroyed after the Changed notification.
                switch (section.Type)
                {
                    case SectionType.ReportHeader:
                    case SectionType.PageHeader:
                    case SectionType.GroupHeader:
                        {
                            PropertyDescriptor propDescriptorSection = TypeDescriptor.GetProperties(_designer.Report)["Sections"];
                            _designer.ComponentChangeService.OnComponentChanging(_designer.Report, propDescriptorSection);

                            hfSection.Controls.Dispose();
                            _designer.Report.Sections.Remove(hfSectionIndex);
                            section.Controls.Dispose();
                            _designer.Report.Sections.Remove(curSectionIndex);

                            _designer.ComponentChangeService.OnComponentChanged(_designer.Report, propDescriptorSection, null, null);

                            _designer.Host.DestroyComponent(hfSection);
                            _designer.Host.DestroyComponent(section);
                            break;
                        }
                    case SectionType.GroupFooter:
                    case SectionType.PageFooter:
                    case SectionType.ReportFooter:
                        {
                            PropertyDescriptor propDescriptorSection = TypeDescriptor.GetProperties(_designer.Report)["Sections"];
                            _designer.ComponentChangeService.OnComponentChanging(_designer.Report, propDescriptorSection);

                            section.Controls.Dispose();
                            _designer.Report.Sections.Remove(curSectionIndex);
                            hfSection.Controls.Dispose();
                            _designer.Report.Sections.Remove(hfSectionIndex);

                            _designer.ComponentChangeService.OnComponentChanged(_designer.Report, propDescriptorSection, null, null);

                            _designer.Host.DestroyComponent(section);
                            _designer.Host.DestroyComponent(hfSection);
                            break;
                        }
                }

                t.Commit();
            }

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.SectionDelete);
        }

        /// <summary>
        /// Removes the control from designer.
        /// </summary>
        /// <param name="controlComponent">The component.</param>
        /// <param name="section">Section.</param>
        private void RemoveControl(ARControl controlComponent, Section section)
        {
            // Removes one control from a section, subject to EUDService's refusal, between
            // Changing and Changed notifications on Controls. The component is destroyed only
            // after OnLayoutChanged.
            bool layoutChangeAccept = true;

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.ControlDelete, SelectionType.Control, controlComponent.Name, null, null, null, null, ref layoutChangeAccept);

            if (!layoutChangeAccept)
                return;

            PropertyDescriptor propDescriptorSection = TypeDescriptor.GetProperties(section)["Controls"];

            _designer.ComponentChangeService.OnComponentChanging(section, propDescriptorSection);
            section.Controls.Remove(controlComponent);
            _designer.ComponentChangeService.OnComponentChanged(section, propDescriptorSection, null, null);

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.ControlDelete);

            _designer.Host.DestroyComponent(controlComponent);
        }

        private void EditCopy()
        {
            if (_designer.Report == null)
                return;

            // Orders the copy by section index and then by position inside the section's Controls.
            var selected = GetSelectedControls()
                .OrderBy(c => _designer.Report.Sections.IndexOf(c.Parent as Section))
                .ThenBy(c => (c.Parent as Section).Controls.IndexOf(c));
            ARControl primarySelection = _designer.SelectionSevice.PrimarySelection as ARControl;
            string name = primarySelection != null ? primarySelection.Name : null;
            // Passes the ordered controls to SerializationManager.SetClipboard together with the
            // primary's name, or null when the primary is not a control.
            SerializationManager manager = new SerializationManager(_designer.Host);
            manager.SetClipboard(selected.ToArray(), name);
        }

        internal void EditCut()
        {
            // Cut applies only to controls: with the report or a section as primary it does
            // nothing. Otherwise it copies and then deletes with the confirmation prompt
            // suppressed.
            if (_designer.SelectionSevice.PrimarySelection is SectionReport)
                return;

            if (_designer.SelectionSevice.PrimarySelection is Section)
                return;

            EditCopy();
            EditDelete(true);
        }

        private void OnPaste()
        {
            // Pastes the clipboard controls into the target section inside one transaction,
            // cancelling it when nothing can be pasted or the section turns down an item. After a
            // commit, the pasted controls are selected with the primary first.
            bool committed = false;
            IList<ARControl> clipboardControls;
            ARControl primarySelection;

            using (DesignerTransaction t = _designer.Host.CreateTransaction(CommonResources.EditPaste))
            {
                Section section = GetPasteTargetSection();
                clipboardControls = GetClipboardControls(out primarySelection);
                bool canPaste = section != null && clipboardControls.Count > 0;
                // When the clipboard names no primary, the first clipboard control is used as the
                // primary.
                if (canPaste)
                    primarySelection = primarySelection ?? clipboardControls.First();

                if (canPaste && EditPaste(section, clipboardControls, primarySelection))
				{
                    t.Commit();
                    committed = true;
                }
                else
                {
                    // The transaction is cancelled when there is no target section, no clipboard
                    // control, or EditPaste returns false.
                    t.Cancel();
                }
            }

            if (committed)
			{
                _designer.SelectionSevice.SetSelectedComponents(ConstructSelectedComponents(clipboardControls, primarySelection), SelectionTypes.Replace);
                // With an EUDService present, the primary is selected again with the MouseDown
                // selection type after the replace.
                if (primarySelection != null && _designer.EUDService != null)
                    _designer.SelectionSevice.SetSelectedComponents(new[] { primarySelection }, SelectionTypes.MouseDown);
            }
        }

        /// <summary>
        /// Adds the clipboard controls to the section, shifting their locations by an offset from
        /// Paster, and returns whether any control was added.
        /// </summary>
        private bool EditPaste(Section section, IEnumerable<ARControl> clipboardControls, ARControl primarySelection)
        {
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }
            if (clipboardControls == null)
            {
                throw new ArgumentNullException(nameof(clipboardControls));
            }
            // Every control must be accepted by the section; otherwise nothing is added and false
            // is returned.
            foreach (ARControl item in clipboardControls)
            {
                if (!BehaviorsImpl.AcceptItemByPaste(section, item))
                {
                    return false;
                }
            }
            // The EUDService flag is shared by reference across the loop, so its value carries
            // from one control to the next and also gates OnLayoutChanged.
            bool layoutChangeAccept = true;
            GetControlOffSet();
            var activeReport = _designer.Host.RootComponent as SectionReport;
            List<ARControl> sectionControls = new List<ARControl>();
            foreach (ARControl control in clipboardControls)
            {
                // ReportInfo controls pasted into a group section are bound to that group: a
                // header names itself, and a footer looks up its mirrored header.
                ReportInfo ri = control as ReportInfo;
                if (ri != null)
                {
                    if (section is GroupHeader)
                    {
                        ri.SummaryGroup = section.Name;
                        ri.SummaryRunning = SummaryRunning.Group;
                    }
                    else if (section is GroupFooter)
                    {
                        // The mirror index of the footer gives its header. With seven sections, a
                        // footer at 4 maps to 7 − 4 − 1 = 2; if that section is not a GroupHeader,
                        // the summary group is left null.
                        int idx = activeReport.Sections.IndexOf(section);
                        int max = activeReport.Sections.Count;
                        string sumGroup = null;
                        if (idx != -1)
                        {
                            idx = max - idx - 1;
                            if (idx != -1)
                            {
                                var groupHeader = activeReport.Sections[idx] as GroupHeader;
                                if (groupHeader != null)
                                {
                                    sumGroup = groupHeader.Name;
                                }
                            }
                        }
                        ri.SummaryGroup = sumGroup;
                        ri.SummaryRunning = SummaryRunning.Group;
                    }
                }
                if (_designer.EUDService != null)
                {
                    _designer.EUDService.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control, control.Name, control, null, null, section.Name, ref layoutChangeAccept);
                }
                if (layoutChangeAccept)
                {
                    sectionControls.Add(control);
                }
            }
            int selCount = sectionControls.Count;
            if (selCount != 0)
            {
                // Paster.Paste takes the pasted bounds, the primary's index among them, the
                // section area (print width by section height), the bounds already occupied in the
                // section and the grid step. It returns one offset that is added to every pasted
                // control's location.
                IEnumerable<RectangleF> selectionLocations = sectionControls.Select(ctrl => ctrl.Bounds);
                int primaryIndex = sectionControls.IndexOf(primarySelection);
                SizeF sectionRectangle = new SizeF(activeReport.PrintWidth, section.Height);
                IEnumerable<RectangleF> sectionOccupation = section.Controls.Cast<ARControl>().Select(ctrl => ctrl.Bounds);
                SizeF gridSize = new SizeF(1f / Globals.GridX, 1f / Globals.GridY);
                SizeF deltaLocation = Paster.Paste(selectionLocations, primaryIndex, sectionRectangle, sectionOccupation, gridSize, 0.0f);
                foreach (ARControl control in sectionControls)
                {
                    control.Location += deltaLocation;
                }
                // The controls are added in one AddRange between Changing and Changed on Controls.
                // EndInit runs on those that implement ISupportInitialize after they are in the
                // section.
                IComponentChangeService changeService = (IComponentChangeService)_designer.Host.GetService(typeof(IComponentChangeService));
                PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(section)["Controls"];
                changeService.OnComponentChanging(section, propDescriptor);
                section.Controls.AddRange(sectionControls.ToArray());
                foreach (ISupportInitialize initializable in sectionControls.OfType<ISupportInitialize>())
                {
                    initializable.EndInit();
                }
                changeService.OnComponentChanged(section, propDescriptor, null, null);
                // The section grows through its Height descriptor when the lowest pasted control
                // reaches below it, and then SizeToFit(false) runs.
                float bottom = sectionControls.Max(ctrl => ctrl.Top + ctrl.Height);
                if (section.Height < bottom && section.Height != bottom)
                {
                    propDescriptor = TypeDescriptor.GetProperties(section)["Height"];
                    if (propDescriptor != null)
                    {
                        propDescriptor.SetValue(section, bottom);
                    }
                }
                if (_designer.EUDService != null && layoutChangeAccept)
                {
                    _designer.EUDService.OnLayoutChanged(LayoutChangeType.ControlAdd);
                }
                section.SizeToFit(false);

                // The selection is replaced here inside the transaction, and again by OnPaste
                // after the commit.
                _designer.SelectionSevice.SetSelectedComponents(ConstructSelectedComponents(sectionControls, primarySelection), SelectionTypes.Replace);
            }

            return selCount != 0;
        }

        /// <summary>
        /// The new selection will contain de-serialized controls and the primary selection will be preserved
        /// regardless it is de-serialized or not.
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="primarySelection">The primary selection.</param>
        /// <returns>The new selection.</returns>
        private List<ARControl> ConstructSelectedComponents(IList<ARControl> controls, ARControl primarySelection)
        {
            // Puts the primary first, followed by the other controls in their order without the
            // primary: controls [A, B, C] with primary B give [B, A, C]. A primary that is not in
            // the list is still included.
            List<ARControl> retval = new List<ARControl>();
            if (primarySelection != null)
                retval.Add(primarySelection);
            retval.AddRange(controls.Where(c => c != primarySelection));
            return retval;
        }

        /// <summary>
        /// Gets the control off set.
        /// </summary>
        /// <returns></returns>
        private PointF GetControlOffSet()
        {
            // Computes an offset below the selected controls: X is the smallest left and Y is the
            // largest bottom plus one grid step.
            PointF offset = PointF.Empty;
            RectangleF min = Rectangle.Empty;
            // -1 marks the minimum as unset, so the first control's left and top are taken as they
            // are.
            min.X = min.Y = -1;
            RectangleF smallest = RectangleF.Empty;
            float bottom = 0;
            float right = 0;

            ICollection selectedComponents = _designer.SelectionSevice.GetSelectedComponents();
            if (_designer.GetSelectedControlCount() == 0)
                return offset;

            foreach (object obj in selectedComponents)
            {
                ARControl control = (IComponent)obj as ARControl;

                if (control != null)
                {
                    smallest = control.GetBounds();

                    if (smallest.X < min.X || min.X == -1)
                        min.X = smallest.X;

                    if (smallest.Y < min.Y || min.Y == -1)
                        min.Y = smallest.Y;

                    if (smallest.Right > right)
                        right = smallest.Right;

                    if (smallest.Bottom > bottom)
                        bottom = smallest.Bottom;
                }
            }

            min.Height = bottom - smallest.Top;
            min.Width = right - smallest.Right;

            offset.X = min.X;
            // With GridY 16 and a lowest bottom of 2, the offset Y is 2.0625.
            offset.Y = bottom + 1f / Globals.GridY;

            return offset;
        }

        /// <summary>
        /// Gets the section for paste.
        /// </summary>
        /// <returns></returns>
        private Section GetPasteTargetSection()
        {
            // The target is the selected section, else the selected control's section, else the
            // Detail section. It is null when there is no report, when there is no Detail index
            // and the primary is not a section, when the target is inherited, or when the target
            // is the Detail section of a master report.
            if (_designer.Report == null)
                return null;

            Section section = _designer.SelectionSevice.PrimarySelection as Section;

            if (section == null)
            {
                if (_designer.DetailSectionIndex == -1)
                    return null;

                ARControl control = _designer.SelectionSevice.PrimarySelection as ARControl;
                if (control != null)
                    section = control.Parent as Section;

                if (section == null)
                    section = _designer.Report.Sections[_designer.DetailSectionIndex];
            }

            if (_designer.InheritanceService != null && _designer.InheritanceService.GetInheritanceAttribute(section).InheritanceLevel != System.ComponentModel.InheritanceLevel.NotInherited)
                return null;

            if (_designer.Report != null && _designer.Report.MasterReport && (section.Type == SectionType.Detail))
                return null;

            return section;
        }

        private IList<ARControl> GetClipboardControls(out ARControl primarySelection)
        {
            primarySelection = null;
            List<ARControl> controls = new List<ARControl>();
            // Returns an empty list when the clipboard holds no controls; primarySelection then
            // stays null.
            if (SerializationManager.ControlsAvailable)
            {
                SerializationManager manager = new SerializationManager(_designer.Host);
                IList<ARControl> desControls = manager.GetClipboardControls(out primarySelection);
                if (desControls != null)
                {
                    controls.AddRange(desControls);
                }
            }

            return controls;
        }

        /// <summary>
        /// Inserts group header and footer before the clicked group header.
        /// Shows an error if number of groups has reached to the limit of 32.
        /// </summary>
        private void InsertGroupHF()
        {
            // Refuses to add a group once 32 group headers exist and shows an error through
            // IUIService. Otherwise it names the new header and footer with INameCreationService
            // and inserts them in one transaction after EUDService agrees.
            if (_designer.Report == null)
                return;

            int nof_groups = 0;
            SectionCollection sc = _designer.Report.Sections;
            int sectionCount = sc.Count;
            for (int i = 0; i < sectionCount; ++i)
            {
                if (sc[i] is GroupHeader)
                    ++nof_groups;
            }

            if (nof_groups >= 32)
            {
                ((IUIService)_designer.Host.GetService(typeof(IUIService))).ShowError("Too many groups. QuaveRen supports a maximum of 32 groups");
                return;
            }

            INameCreationService nameCreationService = (INameCreationService)_designer.Host.GetService(typeof(INameCreationService));

            string nameHeader = nameCreationService.CreateName(_designer.Host.Container, typeof(GroupHeader));
            string nameFooter = nameCreationService.CreateName(_designer.Host.Container, typeof(GroupFooter));

            bool layoutChangeAccept = true;
            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.SectionAdd, SelectionType.GroupSection, nameHeader, null, null, null, null, ref layoutChangeAccept);

            if (!layoutChangeAccept)
                return;

            DesignerTransaction trans = _designer.Host.CreateTransaction(CommonResources.UNDOINSERTREGROUPHEADERFOOTER);
            using (trans)
            {
                _designer.Report.Sections.InsertGroupHF(nameHeader, nameFooter);
                trans.Commit();
            }

            // Selects the section just before the middle of the collection: with seven sections
            // the index is (7 − 1) / 2 − 1 = 2. With fewer than three sections the index is -1 and
            // nothing is selected.
            int index = (sc.Count - 1) / 2 - 1;
            if (index != -1)
            {
                Section s = sc[index];
                _designer.SelectionSevice.SetSelectedComponents(new object[] { s }, SelectionTypes.Replace);
            }

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.SectionAdd);
        }

        /// <summary>
        /// Inserts report header and footer at the beginning of Report.Sections collections.
        /// Selects the Header after inserting.
        /// </summary>
        private void InsertReportHF()
        {
            if (_designer.Report == null)
                return;

            // A report header at index 0 means the pair already exists, so nothing is inserted.
            if (_designer.Report.Sections.Count > 0 && _designer.Report.Sections[0] is ReportHeader)
                return;

            bool layoutChangeAccept = true;
            // EUDService is given the name the new header would receive, from GetNewSectionName.
            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.SectionAdd, SelectionType.GroupSection, _designer.Report.Sections.GetNewSectionName(SectionType.ReportHeader), null, null, null, null, ref layoutChangeAccept);

            if (!layoutChangeAccept)
                return;

            DesignerTransaction trans = _designer.Host.CreateTransaction(CommonResources.UNDOINSERTREPORTHEADERFOOTER);
            using (trans)
            {
                _designer.Sections.InsertReportHF();
                trans.Commit();
            }

            // Selects the first section after the insertion.
            Section section = _designer.Report.Sections[0];
            _designer.SelectionSevice.SetSelectedComponents(new object[] { section }, SelectionTypes.Replace);

            if (_designer.EUDService != null)
                _designer.EUDService.OnLayoutChanged(LayoutChangeType.SectionAdd);
        }

        /// <summary>
        /// Inserts page header and footer after the report header of if does not find it the report header
        /// is the first in the report)
        /// </summary>
        private void InsertPageHF()
        {
            if (_designer.Report == null)
                return;

            // Looks for an existing page header. EUDService is asked only when none exists, and
            // OnLayoutChanged is raised only in that case too.
            bool hasPageHeader = false;

            foreach (Section s in _designer.Report.Sections)
            {
                if ((s as Rsm.PageHeader) != null)
                {
                    hasPageHeader = true;
                    break;
                }
            }

            bool layoutChangeAccept = true;
            if (_designer.EUDService != null && !hasPageHeader)
                _designer.EUDService.OnLayoutChanging(LayoutChangeType.SectionAdd, SelectionType.PageSection, _designer.Report.Sections.GetNewSectionName(SectionType.PageHeader), null, null, null, null, ref layoutChangeAccept);

            if (!layoutChangeAccept)
                return;

            DesignerTransaction trans = _designer.Host.CreateTransaction(CommonResources.UNDOINSERTPAGEHEADERFOOTER);
            using (trans)
            {
                // InsertPageHF is called in a transaction whether or not a page header already
                // existed.
                _designer.Report.Sections.InsertPageHF();
                trans.Commit();
            }

            int index = 0;

            // Selects the first page header found.
            for (; index < _designer.Report.Sections.Count; index++)
            {
                if (_designer.Report.Sections[index] is Rsm.PageHeader)
                {
                    Section section = _designer.Report.Sections[index];
                    _designer.SelectionSevice.SetSelectedComponents(new object[] { section }, SelectionTypes.Replace);
                    break;
                }
            }

            // select a section only if we had to insert new Page H/F
            if (!hasPageHeader)
            {
                // When the pair was newly inserted, the same page header is selected again and the
                // layout change is reported.
                Section section = _designer.Report.Sections[index];
                _designer.SelectionSevice.SetSelectedComponents(new object[] { section }, SelectionTypes.Replace);

                if (_designer.EUDService != null)
                    _designer.EUDService.OnLayoutChanged(LayoutChangeType.SectionAdd);
            }
        }

        /// <summary>
        /// Increases zoom value by 0.1 and redraws the surface.
        /// </summary>
        private void OnZoomIn()
        {
            // Zoom changes by 0.1 per step, applied through the designer's UpdateZoom.
            _designer.UpdateZoom(0.1f);
        }

        /// <summary>
        /// Decreases zoom value by 0.1 and redraws the surface.
        /// </summary>
        private void OnZoomOut()
        {
            _designer.UpdateZoom(-0.1f);
        }

        /// <summary>
        /// Sets the grid mode.
        /// </summary>
        /// <param name="gridMode">The grid mode.</param>
        private static void SetGridMode(object gridMode)
        {
            // An argument that is not a GridMode toggles between Dots and Lines; any other current
            // mode is left as it is.
            if (!(gridMode is GridMode))
            {
                switch (Globals.GridMode)
                {
                    case GridMode.Dots:
                        Globals.GridMode = GridMode.Lines;
                        break;

                    case GridMode.Lines:
                        Globals.GridMode = GridMode.Dots;
                        break;
                }

                return;
            }

            Globals.GridMode = (GridMode)gridMode;
        }

        #endregion Command Handlers

        #region MenuStateHandlers

        /// <summary>
        /// True when controls are unlocked and more than controlsCount ARControls are selected: 1
        /// requires two controls, 2 requires three, and 0 requires one.
        /// </summary>
        private bool IsMultiControlsSelected(int controlsCount)
        {
            return !_designer.LockControls
                                 && GetSelectedControls().Length > controlsCount;
        }

        /// <summary>
        /// Determines whether snap to grid action is allowed.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if is snap grid action allowed; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSnapToGridActionsAllowed()
        {
            // Align-to-grid and size-to-grid need unlocked controls, an active designer tab and at
            // least one selected control.
            return !_designer.LockControls
                   && _designer.DesignerTabActive
                   && _designer.GetSelectedControlCount() != 0;
        }

        /// <summary>
        /// Determines whether "format border" is enabled.
        /// </summary>
        private bool IsFormatBorderEnabled()
        {
            // Border formatting requires a non-empty selection made entirely of ARControls, none
            // of which is a cross-section control, a Line or a PageBreak.
            ICollection selected = _designer.SelectionSevice.GetSelectedComponents();

            if (selected.Count == 0)
                return false;

            foreach (object obj in selected)
            {
                ARControl control = obj as ARControl;

                if (control == null)
                    return false;

                if (control is CrossSectionControl || control is Line || control is PageBreak)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether report contains groups.
        /// </summary>
        /// <returns></returns>
        private bool IsReorderGroupsEnabled()
        {
            // Enabled when any section is a group header or footer, including inherited ones,
            // which the reorder dialog leaves out of its list.
            if (_designer.Report == null)
                return false;

            foreach (Rsm.Section section in _designer.Report.Sections)
            {
                if (section.Type == SectionType.GroupFooter || section.Type == SectionType.GroupHeader)
                    return true;
            }

            return false;
        }

        #endregion

        #region Command Status

        /// <summary>
        /// Determines whether the specified command can be invoked.
        /// </summary>
        internal bool CanEditPaste()
        {
            // Paste needs controls on the clipboard. When those include cross-section controls,
            // the paste target section must also accept a CrossSectionBox.
            if (!SerializationManager.ControlsAvailable)
                return false;

            if (!SerializationManager.HasCSCInClipboard())
                return true;

            return BehaviorsImpl.AcceptItemByPaste(GetPasteTargetSection(), typeof(CrossSectionBox));
        }

        /// <summary>
        /// Determines whether the specified command can be invoked.
        /// </summary>
        internal bool CanEditCopy()
        {
            // Copy and Cut are enabled whenever at least one control is selected.
            return _designer.GetSelectedControlCount() != 0;
        }

        /// <summary>
        /// Determines whether the specified command can be invoked.
        /// </summary>
        internal bool CanEditDelete()
        {
            // Delete is disabled for an empty selection, a lone report, or a lone Detail section;
            // otherwise it needs a primary selection.
            ICollection selectedComponents = _designer.SelectionSevice.GetSelectedComponents();

            if (selectedComponents == null)
                return false;

            int selectedCount = selectedComponents.Count;

            if (selectedCount == 0)
                return false;

            if (selectedCount == 1)
            {
                if (_designer.SelectionSevice.PrimarySelection is SectionReport)
                    return false;

                if (_designer.SelectionSevice.PrimarySelection is Section prim)
                    return prim.Type != SectionType.Detail;
            }

            return selectedCount > 0 && _designer.SelectionSevice.PrimarySelection != null;
        }

        private bool CanSelectAll()
        {
            // Outside the designer tab, Select All follows the RTF editor. On the tab it needs a
            // section or control as primary, which matches SelectAll's own check.
            if (!_designer.DesignerTabActive)
                return _designer.IsRTFEditorActive;

            return _designer.SelectionSevice.PrimarySelection is Section || _designer.SelectionSevice.PrimarySelection is ARControl;
        }

        #endregion Command Status

        /// <summary>
        /// Orders controls by ascending Left. List.Sort is not stable, so controls with equal Left
        /// may come out in either order.
        /// </summary>
        private sealed class SortControlsByLeftComparer : Comparer<ARControl>
        {
            public override int Compare(ARControl obj1, ARControl obj2)
            {
                return obj1.Left.CompareTo(obj2.Left);
            }
        }

        /// <summary>
        /// Orders controls by ascending Top, with the same caveat about equal values.
        /// </summary>
        private sealed class SortControlsByTopComparer : Comparer<ARControl>
        {
            public override int Compare(ARControl obj1, ARControl obj2)
            {
                return obj1.Top.CompareTo(obj2.Top);
            }
        }

        #endregion

        /// <summary>
        /// Delay in milliseconds between the last nudge and the end of the surface move, used as
        /// the Windows Forms timer interval.
        /// </summary>
        public const int NudgeSnapLinesDelay = 1000;

        /// <summary>
        /// Action that ToggleZOrder applies to one control, such as BringToFront or SendToBack.
        /// </summary>
        private delegate void ToggleZOrderAction(ARControl control);

        /// <summary>
        /// Keeps a surface move open across consecutive arrow-key nudges. Each nudge ends the
        /// previous move, begins a new one on the container surface and restarts a timer; when the
        /// timer fires, the move is ended on the UI thread.
        /// </summary>
        private sealed class NudgeSelectionHelper : IDisposable
        {
            private readonly DesignSurfaceView _surfaceViewControl;
            private readonly Timer _timer;
            /// <summary>
            /// Surface with an open move, or null when none is open; EndMove closes the move and
            /// clears this field.
            /// </summary>
            private IDesignSurface _activeSurface;
            private bool _disposed;

            public NudgeSelectionHelper(DesignSurfaceView surfaceViewControl)
            {
                if (surfaceViewControl == null)
                {
                    throw new ArgumentNullException(nameof(surfaceViewControl));
                }
                _surfaceViewControl = surfaceViewControl;
                // The tick handler ends the move once the interval passes.
                _timer = new Timer { Interval = ReportDesignerCommandProcessor.NudgeSnapLinesDelay };
                _timer.Tick += _timer_Tick;
            }

            /// <summary>
            /// Ends any open move and detaches the tick handler before disposing the timer; later
            /// calls do nothing.
            /// </summary>
            public void Dispose()
            {
                if (!_disposed)
                {
                    Reset();

                    _timer.Tick -= _timer_Tick;
                    _timer.Dispose();

                    _disposed = true;
                }
            }

            public SizeF MoveControlsAndHighlight(SizeF delta, IEnumerable<IControlItem> selectedControls, HitTestPoints hitTestPoints, MoveControlsOptions options)
            {
                // Closes any move left open by the previous nudge before starting a new one.
                Reset();

                _activeSurface = _surfaceViewControl.ContainerSurface;

                var views = new List<IControlItemView>();

                foreach (var item in selectedControls)
                {
                    // Collects every view the surface view holds for each selected item, so all of
                    // those views take part in the move.
                    views.AddRange(_surfaceViewControl.GetControlViews(item));
                }

                _activeSurface.BeginMove(views, hitTestPoints);

                // MoveByStep returns the delta applied under the snap option, which the caller
                // writes to the items. PaintDecoration draws with that same delta.
                var appliedDelta = _activeSurface.MoveByStep(delta, options);
                _activeSurface.PaintDecoration(appliedDelta, options);

                // Restarting the timer keeps the decoration until the delay passes without another
                // nudge or mouse press.
                _timer.Start();

                return appliedDelta;
            }

            public void Reset()
            {
                _timer.Stop();

                EndMove();
            }

            /// <summary>
            /// Stops the timer so it fires once, then ends the move through BeginInvoke when the
            /// surface view has a handle. Without a handle, the move stays open until the next
            /// Reset.
            /// </summary>
            private void _timer_Tick(object sender, EventArgs e)
            {
                _timer.Stop();

                if (_surfaceViewControl.IsHandleCreated)
                {
                    _surfaceViewControl.BeginInvoke((Action)EndMove);
                }
            }

            /// <summary>
            /// Ends the move only when one is open and clears the surface, so repeated calls are
            /// harmless.
            /// </summary>
            private void EndMove()
            {
                if (_activeSurface != null)
                {
                    _activeSurface.EndMove();
                    _activeSurface = null;
                }
            }
        }
    }
}
