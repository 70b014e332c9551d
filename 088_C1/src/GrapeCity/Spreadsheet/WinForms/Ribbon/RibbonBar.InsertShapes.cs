/*
 * Builds the ribbon's shape gallery and handles the Insert-tab commands that add shapes, camera
 * shapes, pictures and tables to the active worksheet. BuildShapeGallery fills a gallery from
 * parallel arrays of group names and shape types. When HasShapeSelection is true it uses a full
 * layout, and otherwise a reduced legacy layout. Each item's command parameter holds its own shape
 * type and the item itself. TryInsertShape reads that parameter back and either starts an
 * annotation mode or runs a rectangle-drawing action whose completion handler adds the shape
 * through the undo manager. SyncShapeGallerySelection keeps the shape galleries on the Insert tab
 * and the shape-format tab on the same selected index, and the end handlers reset it to -1.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DR = System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Actions;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Common;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using IShape = GrapeCity.Spreadsheet.Drawing.IShape;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        #region Methodss

        #region Management of "Shapes" gallery

        /// <summary>
        /// Reuses the given gallery after clearing it, or creates a new one when gallery is null,
        /// and returns whichever it filled. includeLines drops the whole first group, while
        /// includeAnnotations drops only the last three entries of the first group and only in the
        /// full layout. loc supplies the localized group headers.
        /// </summary>
        private RibbonGallery BuildShapeGallery(RibbonGallery gallery, RibbonResourceManager loc, bool includeAnnotations = true, bool includeLines = true, string commandName = nameof(BuiltInCommands.InsertShape))
        {
            // This flag decides item naming, the visible item count and which pair of arrays is
            // used, so every branch below depends on it.
            bool modern = HasShapeSelection;
            // imageTypes[i] names group i and pairs by index with autoShapeTypes[i], so both
            // arrays must keep the same length and order. In the full layout an item is named
            // after its group plus its position, so the fourth entry of "Rectangles" becomes
            // "Rectangles3".
            var imageTypes = new string[] { "Lines", "Rectangles", "BasicShapes", "BlockArrows", "EquationShapes", "Flowchart", "StarsAndBanners", "Callouts" };
            var autoShapeTypes = new AutoShapeType[][] {
                new AutoShapeType[] { (AutoShapeType)96, (AutoShapeType)96, (AutoShapeType)96, (AutoShapeType)98, (AutoShapeType)98, (AutoShapeType)98, (AutoShapeType)102, (AutoShapeType)102, (AutoShapeType)102, (AutoShapeType)255, (AutoShapeType)255, (AutoShapeType)255 },
                new AutoShapeType[] { (AutoShapeType)5, (AutoShapeType)26, (AutoShapeType)31, (AutoShapeType)32, (AutoShapeType)33, (AutoShapeType)30, (AutoShapeType)27, (AutoShapeType)28, (AutoShapeType)29 },
                new AutoShapeType[] { (AutoShapeType)35, (AutoShapeType)3, (AutoShapeType)4, (AutoShapeType)7, (AutoShapeType)8, (AutoShapeType)6, (AutoShapeType)10, (AutoShapeType)11, (AutoShapeType)12, (AutoShapeType)13, (AutoShapeType)14, (AutoShapeType)15, (AutoShapeType)40, (AutoShapeType)88, (AutoShapeType)36, (AutoShapeType)84, (AutoShapeType)85, (AutoShapeType)86, (AutoShapeType)87, (AutoShapeType)131, (AutoShapeType)34, (AutoShapeType)74, (AutoShapeType)73, (AutoShapeType)83, (AutoShapeType)42, (AutoShapeType)43, (AutoShapeType)41, (AutoShapeType)82, (AutoShapeType)79, (AutoShapeType)76, (AutoShapeType)75, (AutoShapeType)77, (AutoShapeType)78, (AutoShapeType)121, (AutoShapeType)89, (AutoShapeType)94, (AutoShapeType)95, (AutoShapeType)90, (AutoShapeType)91, (AutoShapeType)92, (AutoShapeType)93 },
                new AutoShapeType[] { (AutoShapeType)44, (AutoShapeType)45, (AutoShapeType)46, (AutoShapeType)47, (AutoShapeType)51, (AutoShapeType)52, (AutoShapeType)55, (AutoShapeType)54, (AutoShapeType)63, (AutoShapeType)64, (AutoShapeType)53, (AutoShapeType)50, (AutoShapeType)68, (AutoShapeType)69, (AutoShapeType)70, (AutoShapeType)71, (AutoShapeType)48, (AutoShapeType)49, (AutoShapeType)37, (AutoShapeType)38, (AutoShapeType)57, (AutoShapeType)59, (AutoShapeType)56, (AutoShapeType)58, (AutoShapeType)60, (AutoShapeType)62, (AutoShapeType)65 },
                new AutoShapeType[] { (AutoShapeType)176, (AutoShapeType)177, (AutoShapeType)178, (AutoShapeType)179, (AutoShapeType)180, (AutoShapeType)181 },
                new AutoShapeType[] { (AutoShapeType)132, (AutoShapeType)159, (AutoShapeType)133, (AutoShapeType)134, (AutoShapeType)135, (AutoShapeType)136, (AutoShapeType)137, (AutoShapeType)138, (AutoShapeType)139, (AutoShapeType)140, (AutoShapeType)141, (AutoShapeType)142, (AutoShapeType)143, (AutoShapeType)160, (AutoShapeType)144, (AutoShapeType)145, (AutoShapeType)146, (AutoShapeType)147, (AutoShapeType)148, (AutoShapeType)149, (AutoShapeType)150, (AutoShapeType)151, (AutoShapeType)153, (AutoShapeType)158, (AutoShapeType)154, (AutoShapeType)155, (AutoShapeType)156, (AutoShapeType)157 },
                new AutoShapeType[] { (AutoShapeType)80, (AutoShapeType)81, (AutoShapeType)16, (AutoShapeType)17, (AutoShapeType)18, (AutoShapeType)19, (AutoShapeType)20, (AutoShapeType)21, (AutoShapeType)22, (AutoShapeType)23, (AutoShapeType)24, (AutoShapeType)25, (AutoShapeType)123, (AutoShapeType)122, (AutoShapeType)125, (AutoShapeType)124, (AutoShapeType)127, (AutoShapeType)128, (AutoShapeType)129, (AutoShapeType)130 },
                new AutoShapeType[] { (AutoShapeType)117, (AutoShapeType)118, (AutoShapeType)119, (AutoShapeType)120, (AutoShapeType)111, (AutoShapeType)112, (AutoShapeType)113, (AutoShapeType)108, (AutoShapeType)109, (AutoShapeType)110, (AutoShapeType)105, (AutoShapeType)106, (AutoShapeType)107, (AutoShapeType)114, (AutoShapeType)115, (AutoShapeType)116 }
            };

            // These keep the full arrays in legacy mode only, so a legacy item can borrow the
            // image name its shape type has in the full layout.
            string[] legacyImageTypes;
            AutoShapeType[][] legacyAutoShapeTypes;

            if (modern)
            {
                if (!includeAnnotations)
                {
                    // This shrinks the first group from 12 entries to 9, so the items that would
                    // be named Lines9, Lines10 and Lines11 are never created. Those are the names
                    // TryInsertShape turns into annotation modes.
                    Array.Resize(ref autoShapeTypes[0], autoShapeTypes[0].Length - 3);
                }

                legacyImageTypes = null;
                legacyAutoShapeTypes = null;
            }
            else
            {
                #region Legacy support

                legacyImageTypes = imageTypes;
                legacyAutoShapeTypes = autoShapeTypes;
                // The reduced layout's group names are a subset of the full layout's names, and
                // its rows are indexed the same way by the loop below.
                imageTypes = new string[] { "Lines", "BasicShapes", "BlockArrows", "StarsAndBanners", "Callouts" };
                autoShapeTypes = new AutoShapeType[][] {
                new AutoShapeType[] { /* imageTypes[0] */ (AutoShapeType)1, (AutoShapeType)255 },
                new AutoShapeType[] { /* imageTypes[1] */ (AutoShapeType)5, (AutoShapeType)26, (AutoShapeType)10, (AutoShapeType)35, (AutoShapeType)3, (AutoShapeType)6, (AutoShapeType)42, (AutoShapeType)43, (AutoShapeType)41, (AutoShapeType)76, (AutoShapeType)75, (AutoShapeType)78, (AutoShapeType)255, (AutoShapeType)178 },
                new AutoShapeType[] { /* imageTypes[2] */ (AutoShapeType)44, (AutoShapeType)70, (AutoShapeType)51, (AutoShapeType)50, (AutoShapeType)54, (AutoShapeType)55, (AutoShapeType)38, (AutoShapeType)59 },
                new AutoShapeType[] { /* imageTypes[3] */ (AutoShapeType)81, (AutoShapeType)17, (AutoShapeType)129 },
                new AutoShapeType[] { /* imageTypes[4] */ (AutoShapeType)119, (AutoShapeType)120, (AutoShapeType)117, (AutoShapeType)255, (AutoShapeType)108 }
            };

                #endregion
            }

            if (gallery == null)
            {
                // Create a new layout.
                gallery = new RibbonGallery("Shapes");
                // The command name defaults to the InsertShape command, so clicking an item routes
                // to the handler registered for that command.
                gallery.CommandName = commandName;
                gallery.LegacyName = true;
                gallery.ResourceKeyBase = "Insert.Illustrations";
                gallery.ItemSize = new Size(24, 24);
            }
            else
            {
                // Clearing and disposing the old items keeps a rebuild from leaving stale entries
                // in the gallery.
                gallery.Items.ClearAndDisposeItems();
            }

            // The full layout shows 12 items per row and the legacy layout shows 8.
            gallery.VisibleItems = modern ? 12 : 8;

            RibbonGalleryItemCollection items = gallery.Items;
            // Starting at 1 skips the "Lines" group while i still indexes imageTypes and
            // autoShapeTypes in step.
            for (int i = includeLines ? 0 : 1; i < imageTypes.Length; i++)
            {
                string imageType = imageTypes[i];
                // Headers are looked up under keys such as "Insert.Illustrations.Shapes.Callouts".
                string localizedImageType = loc.GetString("Insert.Illustrations.Shapes." + imageType);
                AutoShapeType[] autoShapeTypeArr = autoShapeTypes[i];

                for (int j = 0; j < autoShapeTypeArr.Length; j++)
                {
                    AutoShapeType autoShapeType = autoShapeTypeArr[j];
                    RibbonGalleryItem item;

                    if (modern)
                    {
                        // Group name plus position is the same scheme FindShapeGroupName produces
                        // and the same one TryInsertShape matches, for example "Lines2".
                        item = new RibbonGalleryItem(imageType + j.ToString());
                    }
                    else
                    {
                        string imageName;

                        // Legacy items cannot use their own position as a name, because their rows
                        // differ from the full layout. The special shape types get fixed image
                        // names, and every other type borrows its full-layout name.
                        switch (autoShapeType)
                        {
                            case (AutoShapeType)1:
                                imageName = "Lines0";
                                break;

                            case (AutoShapeType)255:
                                // In the legacy arrays this type appears only in groups 0, 1 and
                                // 4, and each of those gets a dedicated image.
                                switch (i)
                                {
                                    case 0:
                                        imageName = "Lines1";
                                        break;

                                    case 1:
                                        imageName = "Legacy_CheckMark";
                                        break;

                                    case 4:
                                        imageName = "Legacy_ThoughtBalloon";
                                        break;

                                    default:
                                        // Inside the switch, continue moves on to the next j, so
                                        // no item is added for this entry.
                                        continue;
                                }
                                break;

                            default:
                                // For example, type 44 is the first entry of the full
                                // "BlockArrows" row, so its legacy item is named "BlockArrows0".
                                imageName = FindShapeGroupName(shapeImageTypes: legacyImageTypes, shapeAutoTypes: legacyAutoShapeTypes, type: autoShapeType);
                                break;
                        }

                        item = new RibbonGalleryItem(imageName);
                    }

                    // Set to false for every item built here.
                    item.InComponentTab = false;
                    // TryInsertShape casts the parameter back to exactly this Tuple type, so
                    // changing the shape here means changing that cast too.
                    item.CommandParameter = new Tuple<AutoShapeType, RibbonGalleryItem>(autoShapeType, item);
                    // Items that share the localized header string are shown under one group
                    // heading.
                    item.GroupName = localizedImageType;

                    items.Add(item);
                }
            }

            return gallery;
        }

        /// <summary>
        /// Scans the groups in order, then the positions within each group, and returns the name of
        /// the first match. Because of this, a type listed more than once resolves to its earliest
        /// occurrence; type 96, for instance, resolves to "Lines0". Returns null when no group
        /// contains the type.
        /// </summary>
        private string FindShapeGroupName(string[] shapeImageTypes, AutoShapeType[][] shapeAutoTypes, AutoShapeType type)
        {
            for (int i = 0; i < shapeImageTypes.Length; i++)
            {
                AutoShapeType[] autoShapeTypeArr = shapeAutoTypes[i];

                for (int j = 0; j < autoShapeTypeArr.Length; j++)
                {
                    if (autoShapeTypeArr[j] == type)
                    {
                        return shapeImageTypes[i] + j.ToString();
                    }
                }
            }

            return null;
        }

        #endregion Management of "Shapes" gallery

        #region Management of "Insert Shapes" gallery in Insert tab

        /// <summary>
        /// Without HasShapeSelection the request goes to InsertAutoShape and always counts as
        /// handled. Otherwise the parameter must be the tuple built by BuildShapeGallery, and a
        /// null parameter returns false so the command is reported as not handled.
        /// </summary>
        private bool TryInsertShape(BuiltInCommands command, object parameter)
        {
            if (HasShapeSelection == false)
            {
                InsertAutoShape(command, parameter);
                return true;
            }

            if (parameter != null)
            {
                Tuple<AutoShapeType, RibbonGalleryItem> tuple = (Tuple<AutoShapeType, RibbonGalleryItem>)parameter;
                RibbonGalleryItem item = tuple.Item2;
                AutoShapeType autoShapeType = tuple.Item1;
                // Captured before the annotation branch sets SelectedIndex to -1, and later passed
                // to SyncShapeGallerySelection.
                int from = item.OwnerGallery.SelectedIndex;

                // Items of this type start an annotation mode instead of drawing a shape. Only the
                // names Lines9, Lines10 and Lines11 start a mode; any other name of this type only
                // clears the selection and stops editing.
                if (autoShapeType == (AutoShapeType)255)
                {
                    item.OwnerGallery.SelectedIndex = -1;
                    spreadControl.StopEditing();
                    switch (item.Name)
                    {
                        case "Lines9":
                            spreadControl.StartAnnotationMode((AnnotationMode)4);
                            // OnAnnotationModeEnding removes itself, so each started mode leaves
                            // one subscription active until that mode ends.
                            spreadControl.AnnotationModeEnding += OnAnnotationModeEnding;
                            break;
                        case "Lines10":
                            spreadControl.StartAnnotationMode((AnnotationMode)2);
                            spreadControl.AnnotationModeEnding += OnAnnotationModeEnding;
                            break;
                        case "Lines11":
                            spreadControl.StartAnnotationMode((AnnotationMode)3);
                            spreadControl.AnnotationModeEnding += OnAnnotationModeEnding;
                            break;
                    }
                }
                else
                {
                    // The shape is created with the action, so its line format can be set before
                    // the user drags out the rectangle.
                    var act = new SelectDrawingObjectRectangleAction(autoShapeType, (Placement)0, true, true);
                    ILineFormat line;
                    // Line items get arrowheads according to their full-layout names: Lines2,
                    // Lines5 and Lines8 get both ends, while Lines1, Lines4 and Lines7 get only
                    // the end.
                    switch (item.Name)
                    {
                        case "Lines2":
                        case "Lines5":
                        case "Lines8":
                            line = ((IShapeBase)act.Shape).Line;
                            line.BeginArrowheadStyle = (GrapeCity.Drawing.ArrowheadStyle)1;
                            line.BeginArrowheadWidth = (GrapeCity.Drawing.ArrowheadWidth)0;
                            line.EndArrowheadStyle = (GrapeCity.Drawing.ArrowheadStyle)1;
                            line.EndArrowheadWidth = (GrapeCity.Drawing.ArrowheadWidth)0;
                            break;
                        case "Lines1":
                        case "Lines4":
                        case "Lines7":
                            line = ((IShapeBase)act.Shape).Line;
                            line.EndArrowheadStyle = (GrapeCity.Drawing.ArrowheadStyle)1;
                            line.EndArrowheadWidth = (GrapeCity.Drawing.ArrowheadWidth)0;
                            break;
                    }
                    // Each click builds a new action object, so this handler is attached once per
                    // drawing.
                    act.Completed += OnShapeDrawingCompleted;
                    act.PerformAction(Spread.GetRootWorkbook());
                }
                // Copies the index held before the click into both shape galleries. The tab type
                // passed here comes from the tab that owns the clicked item.
                SyncShapeGallerySelection(((RibbonTab)item.NativeItem.Group.Tab.Tag).TabType, from);
                // Moves focus to the spreadsheet control only when neither it nor any of its
                // children already has focus.
                if (spreadControl.ContainsFocus == false)
                {
                    spreadControl.Focus();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The handler detaches itself, so it runs once per annotation mode, and then clears the
        /// selection in both galleries.
        /// </summary>
        private void OnAnnotationModeEnding(object sender, AnnotationModeEventArgs e)
        {
            spreadControl.AnnotationModeEnding -= OnAnnotationModeEnding;
            SyncShapeGallerySelection(null, -1);
        }

        /// <summary>
        /// IsUpdatingState is true while the indexes are written and false afterwards. The Insert
        /// tab's gallery is always updated, and the shape-format tab's gallery is updated only when
        /// FindTabContainer returns that tab.
        /// </summary>
        private void SyncShapeGallerySelection(RibbonTabType? typeOnInsert, int index)
        {
            IsUpdatingState = true;
            RibbonTabItem insertTab = FindTabContainer(RibbonTabType.Insert, true);
            RibbonGallery2 shapesInsert = (RibbonGallery2)(object)insertTab.Groups["Illustrations"].Items["Shapes"];
            shapesInsert.SelectedIndex = index;
            RibbonTabItem shapesContextual = FindTabContainer(RibbonTabType.ShapeFormat, false);
            if (shapesContextual != null)
            {
                shapesInsert = (RibbonGallery2)(object)shapesContextual.Groups["InsertShapes"].Items["Shapes"];
                shapesInsert.SelectedIndex = index;
            }
            IsUpdatingState = false;
        }

        private void OnShapeDrawingCompleted(object sender, SelectDrawingObjectRectangleEventArgs e)
        {
            // The selection is cleared before the Cancelled check, so both galleries are reset
            // whether or not a shape is added.
            SyncShapeGallerySelection(null, -1);
            if (!e.Cancelled)
            {
                Worksheet ws = ActiveWorksheet;
                var ns = (Shape)e.Shape;
                AnchorPoint lt = e.TopLeft, rb = e.BottomRight;
                ShapeActionsCommand com;

                // Equal anchors on all four fields mean the user clicked without dragging, so the
                // shape gets its type's default size at the click point.
                if (rb.Row == lt.Row && rb.Column == lt.Column && rb.RowOffset == lt.RowOffset && rb.ColumnOffset == lt.ColumnOffset)
                {
                    var s = UIHelper.GetDefaultSize(ns.AutoShapeType);
                    double x = s.Width;
                    double ox, oy;
                    // The distance from the sheet origin to the top-left anchor gives the click
                    // position ox, oy in drawing coordinates.
                    ws.Drawing.GetDistance(ref AnchorPoint.Origin, ref lt, out ox, out oy);
                    AdjustForRightToLeft(ref ox, ref x);
                    // The rectangle runs from corner ox, oy to corner ox + width, oy + default
                    // height.
                    var r = new GrapeCity.Drawing.Rectangle(ox, oy, ox + x, oy + s.Height);
                    ws.Drawing.UpdateDrawingObjectAnchorPoints(ns, ref r);
                }

                // A shape drawn over a chart is added to that chart; otherwise it is added to the
                // active worksheet.
                if (e.TargetChart is ChartObject chart)
                {
                    com = ShapeActionsCommand.AddShape(chart, ns);
                }
                else
                {
                    com = ShapeActionsCommand.AddShape(ws, ns);
                }

                // Running through the undo manager makes the insertion undoable, and the ribbon
                // switches to its Shapes state only when execution succeeds.
                if (spreadControl.UndoManager.Execute(com).Success)
                {
                    SetRibbonState(RibbonStateFlags.Shapes);
                }
            }
        }

        /// <summary>
        /// In right-to-left layout the shape extends leftward from the click, so the left edge
        /// moves back by the width. If that goes past 0, the width shrinks by the overshoot: with
        /// ox 30 and x 50, ox becomes -20, then x becomes 30 and ox becomes 0.
        /// </summary>
        private void AdjustForRightToLeft(ref double ox, ref double x)
        {
            if (spreadControl.RightToLeft == RightToLeft.Yes)
            {
                ox -= x;
                if (ox < 0)
                {
                    x += ox;
                    ox = 0;
                }
            }
        }

        #endregion Management of "Insert Shapes" gallery in Insert tab

        #region Management of "Screenshot" in Insert tab

        /// <summary>
        /// Without HasShapeSelection this falls back to StartCameraShape. Otherwise the user
        /// selects a rectangle, and OnCameraSelectionCompleted creates the camera shape. Both paths
        /// return true.
        /// </summary>
        private bool TryStartDrawing(BuiltInCommands command, object parameter)
        {
            if (HasShapeSelection == false)
            {
                StartCameraShape();
                return true;
            }

            var act = new SelectDrawingObjectRectangleAction((AutoShapeType)255, (Placement)1, false, true);
            act.Completed += OnCameraSelectionCompleted;
            act.PerformAction(Spread.GetRootWorkbook());

            return true;
        }

        /// <summary>
        /// Without HasShapeSelection the result of InsertImage is returned. Otherwise a cancelled
        /// file dialog (null path) or a failed insert returns false, and success switches the
        /// ribbon to its Pictures state.
        /// </summary>
        private bool TryInsertPicture(BuiltInCommands command, object parameter)
        {
            if (HasShapeSelection == false)
            {
                return InsertImage();
            }

            string imagePath = BrowseForImageFile();
            if (imagePath != null)
            {
                var insertCommand = ShapeActionsCommand.InsertPicture(ActiveWorksheet, imagePath);
                if (spreadControl.UndoManager.Execute(insertCommand).Success)
                {
                    SetRibbonState(RibbonStateFlags.Pictures);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when no file is chosen; otherwise it returns the result of executing the
        /// edit commands for that image file.
        /// </summary>
        private bool TryApplyEditCommands(BuiltInCommands command, object parameter)
        {
            string imagePath = BrowseForImageFile();
            return imagePath != null && spreadControl.UndoManager.Execute(UIHelper.GetEditCommands(ActiveWorksheet, imagePath));
        }

        /// <summary>
        /// The source range comes from the origin sheet: with no selection it is the active cell,
        /// with one selection it is that range refined by RefineAccessibleRangeReference. With more
        /// than one selection a warning is shown and no camera shape is created.
        /// </summary>
        private void OnCameraSelectionCompleted(object sender, SelectDrawingObjectRectangleEventArgs e)
        {
            if (e.Cancelled == false)
            {
                Reference pasteRange;
                var sheetView = (Worksheet)e.OriginSheetView.AsWorksheet();
                switch (sheetView.View.SelectionCount)
                {
                    case 0:
                        sheetView.View.GetActiveCell(out int column, out int row);
                        pasteRange = new Reference(column, row);
                        break;
                    case 1:
                        pasteRange = sheetView.View.GetSelection(0);
                        sheetView.RefineAccessibleRangeReference(ref pasteRange);
                        break;
                    default:
                        MessageBox.Show(FindForm(), Localization.Localizer.Exceptions.GetLocalizedText("MultiSelectionWarningMessage"), spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                }

                var spread = e.SheetView.Parent;
                // The sheet's position in its parent spread picks the matching sheet in the
                // workbook view, which receives the camera shape anchored at TopLeft.
                var i = spread.Sheets.IndexOf(e.SheetView);
                var command = ShapeActionsCommand.CreateCamera(spread.AsWorkbook().Sheets[i], new Spreadsheet.WorksheetReference(sheetView, pasteRange), e.TopLeft);
                if (spreadControl.UndoManager.Execute(command).Success)
                {
                    SetRibbonState(RibbonStateFlags.Pictures);
                }
            }
        }

        #endregion Management of "Screenshot" in Insert tab

        #region Management of "Table" group in Insert tab

        /// <summary>
        /// The PivotTable button is added only when CanMergeCells is true and always comes before
        /// the Table button. The Table button always gets Ctrl+T and a large icon. The finished
        /// group is appended to the end of the tab's groups.
        /// </summary>
        private void AddTablesGroup(RibbonTab tab, RibbonResourceManager loc)
        {
            // Table group
            Ribbon.RibbonGroup table = new Ribbon.RibbonGroup("Tables");
            table.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Tables);

            RibbonButton btn;
            if (CanMergeCells)
            {
                btn = new RibbonButton("PivotTable");   // PivotTable button
                btn.CommandName = nameof(BuiltInCommands.CreatePivotTable);
                table.Add(btn);
            }
            btn = new RibbonButton("Table");       // Table button
            btn.ShortcutKeys = Keys.Control | Keys.T;
            btn.CommandName = nameof(BuiltInCommands.CreateTable);
            btn.LargeIcon = true;
            table.Add(btn);

            tab.Groups.Add(table);
        }

        #endregion

        #endregion Methodss
    }
}
