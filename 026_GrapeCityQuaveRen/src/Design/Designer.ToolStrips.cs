/*
 * Builds the report designer's main menu and toolbars and routes zoom input back to the designer.
 * Every command item gets the name of a DesignerAction as a string Tag, and that string ties the
 * item to its action. CreateToolStrips turns each requested DesignerToolStrips value into a
 * MenuStrip or ToolStrip from the static item factories. It then hooks events on each strip,
 * records them in _toolStrips and calls UpdateToolBars. The constructor subscribes to
 * ICommandsStatusService.CommandsStateChanged, and the zoom combo sends DesignerAction.ZoomValue
 * to the designer when the user picks or types a value. Separately, the DDR command dispatcher
 * registers a ConvertToMaster menu command with the designer's menu command service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Implements actual report designer user control.
    /// </summary>
    public partial class Designer : UserControl, IUIService, IARDesignerService
    {
        internal sealed partial class DdrReportImpl : IReportDesignerImpl
        {
            private sealed partial class DdrReportImplCommandDispatcher : MenuCommandDispatcherBase
            {
                /// <summary>
                /// Builds the dispatcher's command list and registers it with MenuCommandService,
                /// passing the caller's action into CreateMenuCommand for the ConvertToMaster
                /// command.
                /// </summary>
                public override void InitializeMenuCommandService(Action<CommandID> action)
                {
                    // With no MenuCommandService there is nowhere to register commands, so nothing
                    // is added, not even to _menuCommands.
                    if (MenuCommandService == null)
                        return;

                    // RemoveCommands runs before ConvertToMaster is appended, and the loop below
                    // registers whatever _menuCommands holds after both steps.
                    RemoveCommands();
                    _menuCommands.Add(CreateMenuCommand(DdrCommands.ConvertToMaster, action));
                    foreach (var mc in _menuCommands)
                        MenuCommandService.AddCommand(mc);
                }
            }
        }

        internal sealed partial class ToolStripHandler : IDisposable
        {
            /// <summary>
            /// Owning designer; it supplies DesignerHost for service lookup and ExecuteAction for
            /// the zoom combo.
            /// </summary>
            private readonly Designer _designer;
            /// <summary>
            /// Every strip returned by CreateToolStrips is appended here, across all calls.
            /// </summary>
            private readonly List<ToolStrip> _toolStrips = new List<ToolStrip>();
            /// <summary>
            /// The most recently created zoom combo; building a second Zoom strip replaces this
            /// reference with the newer combo.
            /// </summary>
            private ToolStripComboBox _zoomToolStrip;
            /// <summary>
            /// Resolved from the designer host once in the constructor; its CommandsStateChanged
            /// event is wired to OnCommandsStateChanged.
            /// </summary>
            private readonly ICommandsStatusService _commandsStatus;
            /// <summary>
            /// The six actions whose items are input controls (style, font name, font size, zoom
            /// value, fore and back color) rather than plain buttons.
            /// </summary>
            private readonly DesignerAction[] _designerActionsHandledByToolStripItem;

            public ToolStripHandler(Designer designer)
            {
                // The designer is dereferenced straight away for DesignerHost, so a null argument
                // is rejected up front with the parameter name.
                if (designer == null)
                    throw new ArgumentNullException(nameof(designer));
                _designer = designer;
                // The result is cast directly, so a service of another type makes the cast throw
                // InvalidCastException.
                _commandsStatus = (ICommandsStatusService)_designer.DesignerHost.GetService(typeof(ICommandsStatusService));
                _commandsStatus.CommandsStateChanged += OnCommandsStateChanged;
                _designerActionsHandledByToolStripItem = new[] { DesignerAction.FormatStyle, DesignerAction.FormatFontSize, DesignerAction.FormatFontName, DesignerAction.ZoomValue, DesignerAction.FormatForeColor, DesignerAction.FormatBackColor };
            }

            /// <summary>
            /// Maps each requested strip kind to a new strip in input order, then wires all of them
            /// together; an empty sequence returns an empty list but still calls UpdateToolBars.
            /// </summary>
            public IList<ToolStrip> CreateToolStrips(IEnumerable<DesignerToolStrips> stripsToCreate)
            {
                IList<ToolStrip> createdStrips = new List<ToolStrip>();
                foreach (var toolStripType in stripsToCreate)
                {
                    ToolStrip strip;
                    switch (toolStripType)
                    {
                        // All expands to the eight concrete kinds through a recursive call whose
                        // result is returned at once. Any entries before or after All in the same
                        // sequence are not part of the result, and the recursive call does its own
                        // event wiring and registration.
                        case DesignerToolStrips.All:
                            return CreateToolStrips(new[]
                            {
                                DesignerToolStrips.Menu,
                                DesignerToolStrips.Report,
                                DesignerToolStrips.Edit,
                                DesignerToolStrips.Undo,
                                DesignerToolStrips.Zoom,
                                DesignerToolStrips.Borders,
                                DesignerToolStrips.Format,
                                DesignerToolStrips.Layout
                            });
                        // The Menu kind is the only one built as a MenuStrip; the others use a
                        // plain ToolStrip.
                        case DesignerToolStrips.Menu:
                            strip = New<MenuStrip>(CreateMenuItems());
                            break;
                        case DesignerToolStrips.Report:
                            strip = New<ToolStrip>(new ToolStripItem[]{
                                NewEnabledButton(CommonResources.cbNew, Images.CmdNewReport, DesignerAction.NewReport),
                                NewEnabledButton(CommonResources.cbOpen, Images.CmdOpen, DesignerAction.FileOpen),
                                NewEnabledButton(CommonResources.cbSave, Images.CmdSave, DesignerAction.FileSave)
                            });
                            break;
                        case DesignerToolStrips.Edit:
                            strip = New<ToolStrip>(new ToolStripItem[]{
                                NewEnabledButton(CommonResources.cbCut, Images.CmdCut, DesignerAction.EditCut),
                                NewEnabledButton(CommonResources.cbCopy, Images.CmdCopy, DesignerAction.EditCopy),
                                NewEnabledButton(CommonResources.cbPaste, Images.CmdPaste, DesignerAction.EditPaste),
                                NewEnabledButton(CommonResources.cbDelete, Images.CmdDelete, DesignerAction.EditDelete)
                            });
                            break;
                        case DesignerToolStrips.Undo:
                            strip = New<ToolStrip>(new ToolStripItem[]{
                                NewEnabledButton(CommonResources.cbUndo, Images.CmdUndo, DesignerAction.EditUndo),
                                NewEnabledButton(CommonResources.cbRedo, Images.CmdRedo, DesignerAction.EditRedo)
                            });
                            break;
                        case DesignerToolStrips.Zoom:
                            strip = New<ToolStrip>(new ToolStripItem[]{
                                NewEnabledButton(CommonResources.ZoomOut, Images.CmdZoomOut, DesignerAction.ZoomOut),
                                NewEnabledButton(CommonResources.ZoomIn, Images.CmdZoomIn, DesignerAction.ZoomIn),
                                CreateZoomCombo(),
                                NewSeparator,
                                NewEnabledButton(CommonResources.cbActualSize, Images.CmdActualSize, DesignerAction.ZoomActual)
                            });
                            break;
                        case DesignerToolStrips.Borders:
                            // Border buttons start disabled and must be enabled later by whatever
                            // updates the toolbars.
                            strip = New<ToolStrip>(new ToolStripItem[]{
                                NewDisabledButton(CommonResources.cbBordersNone, Images.CmdNoBorders, DesignerAction.BordersNone),
                                NewDisabledButton(CommonResources.cbBordersAll, Images.CmdOutBorders, DesignerAction.BordersAll),
                                NewDisabledButton(CommonResources.cbBorderTop, Images.CmdTopBorder, DesignerAction.BorderTop),
                                NewDisabledButton(CommonResources.cbBorderBottom, Images.CmdBottomBorder, DesignerAction.BorderBottom),
                                NewDisabledButton(CommonResources.cbBorderLeft, Images.CmdLeftBorder, DesignerAction.BorderLeft),
                                NewDisabledButton(CommonResources.cbBorderRight, Images.CmdRightBorder, DesignerAction.BorderRight)
                            });
                            break;
                        case DesignerToolStrips.Format:
                            strip = New<ToolStrip>(CreateToolsFontSettings(_designer.DesignerHost));
                            break;
                        case DesignerToolStrips.Layout:
                            strip = New<ToolStrip>(CreateLayoutToolStrips());
                            break;
                        // Any value outside the listed kinds, such as a cast integer, throws
                        // InvalidEnumArgumentException carrying the raw integer value.
                        default:
                            throw new InvalidEnumArgumentException(nameof(stripsToCreate), (int)toolStripType, typeof(DesignerToolStrips));
                    }
                    // Gives each strip a predictable accessible name built from the enum name,
                    // e.g. Zoom gives "toolStripZoom".
                    strip.AccessibleName = $"toolStrip{toolStripType}";
                    createdStrips.Add(strip);
                }
                // Event wiring waits until every strip is built, so an invalid kind later in the
                // input throws before any strip is subscribed or recorded.
                foreach (var stripAdded in createdStrips)
                {
                    SubscribeEvents(stripAdded);
                    // Unsubscribing on Disposed detaches the handler's events from a strip the
                    // host disposes. The strip itself stays in _toolStrips.
                    stripAdded.Disposed += (sender, args) =>
                    {
                        UnsubscribeEvents((ToolStrip)sender);
                    };
                }
                _toolStrips.AddRange(createdStrips);
                // Refreshes item state right after creation, so new items reflect the current
                // command state rather than their construction-time Enabled values.
                UpdateToolBars();
                return createdStrips;
            }

            /// <summary>
            /// Items for the Layout strip in display order: grid alignment, horizontal alignment,
            /// vertical alignment, size and spacing, then z-order. The sizing and spacing buttons
            /// start disabled, while the alignment and order buttons start enabled.
            /// </summary>
            private static IEnumerable<ToolStripItem> CreateLayoutToolStrips()
            {
                return new ToolStripItem[]
                {
                    NewEnabledButton(CommonResources.cbAlignToGrid, Images.CmdAlignToGrid, DesignerAction.FormatAlignToGrid),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbAlignLefts, Images.CmdAlignLeft, DesignerAction.FormatAlignLeft),
                    NewEnabledButton(CommonResources.cbAlignCenters, Images.CmdAlignVerticalCenters, DesignerAction.FormatAlignCenter),
                    NewEnabledButton(CommonResources.cbAlignRights, Images.CmdAlignRight, DesignerAction.FormatAlignRight),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbAlignTops, Images.CmdAlignTop, DesignerAction.FormatAlignTop),
                    NewEnabledButton(CommonResources.cbAlignMiddles, Images.CmdAlignHorizontalCenters, DesignerAction.FormatAlignMiddle),
                    NewEnabledButton(CommonResources.cbAlignBottoms, Images.CmdAlignBottom, DesignerAction.FormatAlignBottom),
                    NewSeparator,
                    NewDisabledButton(CommonResources.cbLayoutToolbarSizeToControlWidth, Images.CmdSizeToControlWidth, DesignerAction.FormatSizeSameWidth),
                    NewDisabledButton(CommonResources.cbLayoutToolbarSizeToControlHeight, Images.CmdSizeToControlHeight, DesignerAction.FormatSizeSameHeight),
                    NewDisabledButton(CommonResources.cbLayoutToolbarSizeToControl, Images.CmdSizeToControl, DesignerAction.FormatSizeBoth),
                    NewDisabledButton(CommonResources.cbSizeToGrid, Images.CmdSizeToGrid, DesignerAction.FormatSizeToGrid), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarHorizSpaceMakeEqual, Images.CmdHorizSpaceMakeEqual, DesignerAction.FormatSpaceEquallyHorizontal), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarHorizSpaceIncrease, Images.CmdHorizSpaceIncrease, DesignerAction.FormatSpaceIncreaseHorizontal), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarHorizSpaceDecrease, Images.CmdHorizSpaceDecrease, DesignerAction.FormatSpaceDecreaseHorizontal), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarHorizSpaceConcatenate, Images.CmdHorizSpaceConcatenate, DesignerAction.FormatSpaceRemoveHorizontal), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarVertSpaceMakeEqual, Images.CmdVertSpaceMakeEqual, DesignerAction.FormatSpaceEquallyVertical), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarVertSpaceIncrease, Images.CmdVertSpaceIncrease, DesignerAction.FormatSpaceIncreaseVertical), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarVertSpaceDecrease, Images.CmdVertSpaceDecrease, DesignerAction.FormatSpaceDecreaseVertical), 
                    NewDisabledButton(CommonResources.cbLayoutToolbarVertSpaceConcatenate, Images.CmdVertSpaceConcatenate, DesignerAction.FormatSpaceRemoveVertical),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbBringToFront, Images.CmdBringToFront, DesignerAction.FormatOrderBringToFront),
                    NewEnabledButton(CommonResources.cbSendToBack, Images.CmdSendToBack, DesignerAction.FormatOrderSendToBack),
                };
            }

            /// <summary>
            /// The new() constraint lets one factory build either a MenuStrip or a ToolStrip. The
            /// items are copied into a list so the sequence is enumerated once before being passed
            /// to Items.AddRange as an array.
            /// </summary>
            private static ToolStrip New<T>(IEnumerable<ToolStripItem> items) where T : ToolStrip, new()
            {
                var array = new List<ToolStripItem>(items);
                var toolStrips = new T();
                toolStrips.Items.AddRange(array.ToArray());
                return toolStrips;
            }

            /// <summary>
            /// Builds the File, Edit and Report top-level menus. Menu items carry the same action
            /// tags as the matching toolbar buttons, so a menu entry and a button for one action
            /// share a Tag string.
            /// </summary>
            private static IEnumerable<ToolStripItem> CreateMenuItems()
            {
                var fileMenu = new ToolStripMenuItem(CommonResources.cbFile, null, new[]
                {
                    NewMenuItem(CommonResources.cbNew, Images.CmdNewReport, DesignerAction.NewReport, Keys.Control | Keys.N),
                    NewMenuItem(CommonResources.cbOpen, Images.CmdOpen, DesignerAction.FileOpen, Keys.Control | Keys.O),
                    NewMenuItem(CommonResources.cbSave, Images.CmdSave, DesignerAction.FileSave, Keys.Control | Keys.S)
                });

                // Delete is built with the three-argument NewMenuItem overload, so unlike its
                // neighbours it has no shortcut key.
                var editMenu = new ToolStripMenuItem(CommonResources.cbEdit, null, new[]
                {
                    NewMenuItem(CommonResources.cbUndo, Images.CmdUndo, DesignerAction.EditUndo, Keys.Control | Keys.Z),
                    NewMenuItem(CommonResources.cbRedo, Images.CmdRedo, DesignerAction.EditRedo, Keys.Control | Keys.Y),
                    NewSeparator,
                    NewMenuItem(CommonResources.cbCut, Images.CmdCut, DesignerAction.EditCut, Keys.Control | Keys.X),
                    NewMenuItem(CommonResources.cbCopy, Images.CmdCopy, DesignerAction.EditCopy, Keys.Control | Keys.C), 
                    NewMenuItem(CommonResources.cbPaste, Images.CmdPaste, DesignerAction.EditPaste, Keys.Control | Keys.V),
                    NewMenuItem(CommonResources.cbDelete, Images.CmdDelete, DesignerAction.EditDelete), 
                    NewSeparator,
                    NewMenuItem(CommonResources.cbSelectAll, Images.CmdSelectAll, DesignerAction.SelectAll, Keys.Control | Keys.A)
                });

                // ConvertToMaster and SetMasterReport have no image. The View entry is a plain
                // submenu with no tag, so only its three children map to actions.
                var reportMenu = new ToolStripMenuItem(CommonResources.MainMenuReport, null, new[]
                {
                    NewMenuItem(CommonResources.ReportMenuConvertToMaster, null, DesignerAction.ConvertToMaster, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuReportParams, Images.CmdReportParams, DesignerAction.ReportParams, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuReportImages, Images.CmdEmbededImages, DesignerAction.ReportImages, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuReportProperties, Images.CmdReportProperties, DesignerAction.ReportProperties, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuStyleSheetEditor, Images.CmdStyleSheetEditor, DesignerAction.StyleSheetEditor, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuSetMasterReport, null, DesignerAction.SetMasterReport),
                    NewSeparator,
                    NewSubMenu(CommonResources.ReportMenuView, CreateViewSubMenu()),
                    NewSeparator,
                    NewMenuItem(CommonResources.ReportMenuPageHeader, Images.CmdPageHeader, DesignerAction.PageHeader, Keys.None),
                    NewMenuItem(CommonResources.ReportMenuPageFooter, Images.CmdPageFooter, DesignerAction.PageFooter, Keys.None)
                });

                return new ToolStripItem[] { fileMenu, editMenu, reportMenu };
            }

            /// <summary>
            /// Returns a one-item array whose entry is tagged SetMasterReport, the same tag as the
            /// SetMasterReport item in the Report menu.
            /// </summary>
            private static ToolStripItem[] CreateSetMasterReportSubMenu()
            {
                return new ToolStripItem[]
                {
                    NewMenuItem(CommonResources.ReportMenuSetMasterReportFromFile, Images.CmdSetMasterReport, DesignerAction.SetMasterReport)
                };
            }

            /// <summary>
            /// View submenu entries switch between the designer, script and preview tabs through
            /// the EditDesigner, EditScript and EditPreview actions.
            /// </summary>
            private static ToolStripItem[] CreateViewSubMenu()
            {
                return new ToolStripItem[]
                {
                    NewMenuItem(CommonResources.DesignerTabPage, Images.CmdDesignerTab, DesignerAction.EditDesigner, Keys.None),
                    NewMenuItem(CommonResources.ScriptTabPage, Images.CmdCodeTab, DesignerAction.EditScript, Keys.None),
                    NewMenuItem(CommonResources.PreviewTabPage, Images.CmdPreviewTab, DesignerAction.EditPreview, Keys.None)
                };
            }

            /// <summary>
            /// Creates the editable zoom combo, fills it with ZoomValues.ValueStrings, sizes it to
            /// the widest entry and attaches the handlers that push zoom changes to the designer.
            /// </summary>
            private ToolStripComboBox CreateZoomCombo()
            {
                // Sorted is off to keep the order of ZoomValues.ValueStrings. AutoSize is off so
                // the width set below is kept. DropDown style lets the user type a value as well
                // as pick one.
                var zoomCombo = new ToolStripComboBox
                {
                    AccessibleName = CommonResources.Zoom,
                    Sorted = false,
                    AutoSize = false,
                    DropDownStyle = ComboBoxStyle.DropDown
                };
                SetItemTag(zoomCombo, DesignerAction.ZoomValue);
                // Items are the strings themselves, so SelectedItem in
                // ZoomComboSelectedIndexChanged is one of these strings.
                zoomCombo.Items.AddRange(ZoomValues.ValueStrings.ToArray());

                // A reference Graphics is used only for measuring and is disposed by the using
                // block once the width is set.
                using (var g = SafeGraphics.CreateReferenceGraphics())
                {
                    // Width is the widest zoom string in the combo's font plus 0.175 inch
                    // converted to pixels and rounded up. At 96 DPI the padding is 16.8 pixels, so
                    // a widest string of 40.3 pixels gives ceil(57.1) = 58.
                    zoomCombo.Width = (int)Math.Ceiling(
                        ZoomValues.ValueStrings.Max(s => g.MeasureString(s, zoomCombo.Font).Width) + 0.175f * g.DpiX);
                }

                // Both handlers are instance methods, so the combo holds a reference to this
                // handler for as long as the combo exists.
                zoomCombo.SelectedIndexChanged += ZoomComboSelectedIndexChanged;
                zoomCombo.KeyDown += ZoomComboKeyDown;
                _zoomToolStrip = zoomCombo;
                return zoomCombo;
            }

            /// <summary>
            /// Applies a typed zoom value when the user presses Enter; other keys are left to the
            /// combo's normal editing.
            /// </summary>
            private void ZoomComboKeyDown(object sender, KeyEventArgs e)
            {
                if(e.KeyCode == Keys.Return)
                {
                    var combo = (ToolStripComboBox)sender;
                    // Passes the raw typed text, not a list item, so the designer's ZoomValue
                    // action receives free-form input here.
                    _designer.ExecuteAction(DesignerAction.ZoomValue, combo.Text);
                    UpdateToolBars();
                    // Selecting the whole text after applying it means the next typed characters
                    // replace the value instead of appending to it.
                    combo.SelectAll();
                }
            }

            /// <summary>
            /// Applies a zoom picked from the drop-down list, then refreshes the toolbars.
            /// </summary>
            private void ZoomComboSelectedIndexChanged(object sender, EventArgs e)
            {
                var selectedZoom = ((ToolStripComboBox)sender).SelectedItem;
                // SelectedItem is a string from ZoomValues.ValueStrings, and it is passed to the
                // same ZoomValue action as typed text.
                _designer.ExecuteAction(DesignerAction.ZoomValue, selectedZoom);
                UpdateToolBars();
            }

            /// <summary>
            /// Items for the Format strip: style, font name and size editors, text style, colors,
            /// text alignment and rich-text list buttons. The service provider is handed only to
            /// the color buttons.
            /// </summary>
            private IEnumerable<ToolStripItem> CreateToolsFontSettings(IServiceProvider host)
            {
                // The editors get fixed pixel sizes and starting values, an empty style name,
                // "Arial" and size 10, until the toolbars are refreshed.
                return new List<ToolStripItem>(new ToolStripItem[]{
                    NewStyleNameButton(CommonResources.cbStyleNamesCombo, string.Empty, new Size(120, 22), DesignerAction.FormatStyle),
                    NewFontButton<Controls.FontFamilyNameEditor>(CommonResources.cbFontNamesCombo, "Arial", new Size(160, 22), DesignerAction.FormatFontName),
                    NewFontButton<Controls.FontFamilySizeEditor>(CommonResources.cbFontSizesCombo, 10, new Size(50, 22), DesignerAction.FormatFontSize),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbBold, Images.CmdBold, DesignerAction.FormatFontBold),
                    NewEnabledButton(CommonResources.cbItalic, Images.CmdItalic, DesignerAction.FormatFontItalic),
                    NewEnabledButton(CommonResources.cbUnderline, Images.CmdUnderline, DesignerAction.FormatFontUnderline),
                    NewSeparator,
                    NewColorButton(CommonResources.cbForeColor, Images.CmdForeColor, DesignerAction.FormatForeColor, host),
                    NewColorButton(CommonResources.cbBackColor, Images.CmdBackColor, DesignerAction.FormatBackColor, host),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbAlignLeft, Images.CmdTextAlignLeft, DesignerAction.FormatTextAlignLeft),
                    NewEnabledButton(CommonResources.cbAlignCenter, Images.CmdTextAlignCenter, DesignerAction.FormatTextAlignCenter),
                    NewEnabledButton(CommonResources.cbAlignRight, Images.CmdTextAlignRight, DesignerAction.FormatTextAlignRight),
                    NewEnabledButton(CommonResources.cbAlignJustify, Images.CmdTextAlignJustify, DesignerAction.FormatTextAlignJustify),
                    NewSeparator,
                    NewEnabledButton(CommonResources.cbBullets, Images.CmdBullets, DesignerAction.FormatRTFBullets),
                    NewEnabledButton(CommonResources.cbIndent, Images.CmdIndent, DesignerAction.FormatRTFIndent),
                    NewEnabledButton(CommonResources.cbOutdent, Images.CmdOutdent, DesignerAction.FormatRTFOutdent)
                });
            }

            /// <summary>
            /// The tag is stored as its ToString() text, so a DesignerAction becomes its enum name,
            /// e.g. DesignerAction.EditCut becomes "EditCut". A null tag throws
            /// NullReferenceException here.
            /// </summary>
            private static void SetItemTag(ToolStripItem control, object tag)
            {
                control.Tag = tag.ToString();
            }

            /// <summary>
            /// Overload without a shortcut key. The null is cast to EventHandler so the compiler
            /// picks the (string, Image, EventHandler) constructor, and no click handler is
            /// attached.
            /// </summary>
            private static ToolStripItem NewMenuItem(string text, Image image, object tag)
            {
                var res = new ToolStripMenuItem(text, image, (EventHandler)null);
                SetItemTag(res, tag);
                return res;
            }

            /// <summary>
            /// Same as the other overload but sets a shortcut key; Keys.None means no shortcut.
            /// </summary>
            private static ToolStripItem NewMenuItem(string text, Image image, object tag, Keys acceleratorKeys)
            {
                var res = new ToolStripMenuItem(text, image, null, acceleratorKeys);
                SetItemTag(res, tag);
                return res;
            }

            /// <summary>
            /// A container item that gets no tag, so it is not tied to any action itself.
            /// </summary>
            private static ToolStripItem NewSubMenu(string text, ToolStripItem[] items)
            {
                var menu = new ToolStripMenuItem(text);
                menu.DropDownItems.AddRange(items);
                return menu;
            }

            /// <summary>
            /// Used for buttons that should stay inactive until the toolbar state is refreshed.
            /// </summary>
            private static ToolStripItem NewDisabledButton(string text, Image image, DesignerAction command)
            {
                return NewButton(text, image, command, false);
            }

            /// <summary>
            /// The button shows only its image, but Text is still set and serves as the tooltip,
            /// since ToolStripButton shows Text as its tooltip by default. DoubleClickEnabled lets
            /// the button raise DoubleClick events as well as Click.
            /// </summary>
            private static ToolStripItem NewButton(string text, Image image, DesignerAction command, bool enabled)
            {
                var res = new ToolStripButton(text, image);
                SetItemTag(res, command);
                res.DisplayStyle = ToolStripItemDisplayStyle.Image;
                res.Enabled = enabled;
                res.DoubleClickEnabled = true;
                return res;
            }
        }
    }
}
