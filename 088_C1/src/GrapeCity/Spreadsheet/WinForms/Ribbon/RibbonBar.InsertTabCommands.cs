/*
 * Refreshes the Insert ribbon tab's enabled state from spreadsheet state events and carries out
 * the tab's insert commands. Shape commands create a shape through DrawingToolbar.AddShape,
 * register it with the control's undo manager, and then switch the ribbon to a drawing state. A
 * camera shape takes two steps: StartCameraShape stores the source sheet and range in fields and
 * subscribes to CellClick, and PlaceCameraShape uses them on the next left click and then
 * unsubscribes. Annotation mode creates a hidden drawing toolbar on first use and caches it on the
 * ribbon button; the toolbar's position is read from and saved to designer settings. Helper
 * methods normalize selections, grow ranges over merged cells, auto-fit rows and load localized
 * strings.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Commands;
	using GrapeCity.Spreadsheet.Drawing;
	using GrapeCity.Spreadsheet.UI;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.DrawingSpace;
	using SU = System.Resources.ResourceManager;

	public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
	{
		/// <summary>
		/// Recomputes the Insert tab only while that tab is selected. Otherwise the tab's RibbonTab
		/// is invalidated so its state is rebuilt later. IsUpdatingState stays true for the whole
		/// refresh and is reset at the end.
		/// </summary>
		private void UpdateInsertTabState(GrapeCity.Spreadsheet.UI.StateEventArgs a)
		{
			IsUpdatingState = true;
			global::RibbonTabItem lp = FindTabContainer(RibbonTabType.Insert, true);
			// The tab item's Tag holds the RibbonTab wrapper, which is used below for enabling
			// groups and for invalidation.
			RibbonTab lf = (RibbonTab)lp.Tag;
			if (lp.Selected)
			{
				FarPoint.Win.Spread.SheetView lx = this.spreadControl.ActiveSheet;
				if (lx != null)
				{
					// A full refresh enables the groups on every non-chart sheet. On a chart sheet
					// they are enabled only when the shape at index 0 is selected. For example, a
					// chart sheet whose chart is not selected gives ly = false, so the groups are
					// disabled and none of the group updates run.
					if (a.RefreshAll)
					{
						Worksheet lq = ActiveWorksheet;
						bool ly = ((ISheet)lq).Type != WorksheetType.Chart || lq.Drawing.GetShape(0).Selected;
						SetTabGroupsEnabled(lf, ly);
						if (ly)
						{
							UpdateTableGroup(lp);
							UpdateGroupStates(lp);
							UpdateFiltersGroup(lp);
							UpdateCommentsGroup(lp);
						}
					}
					else
					{
						// Incremental events re-enable the tab item and update only the groups the
						// event type can affect. State types not listed in the switch change
						// nothing.
						lp.Enabled = true;
						switch (a.Type)
						{
							case StateType.Cell:
								// On cell events, the filters, comments and group states are
								// refreshed only when the active cell moved, but the table group
								// is refreshed on every cell event.
								CellStateEventArgs lr = (CellStateEventArgs)a;
								if (lr.ActiveCellChanged)
								{
									UpdateFiltersGroup(lp);
									UpdateCommentsGroup(lp);
									UpdateGroupStates(lp);
								}
								UpdateTableGroup(lp);
								break;
							case StateType.Worksheet:
								// Worksheet events refresh all four groups only for selection or
								// viewport changes. Any other worksheet change leaves the tab as
								// it is.
								WorksheetStateEventArgs lt = (WorksheetStateEventArgs)a;
								if (lt.Selection || lt.Viewport)
								{
									UpdateFiltersGroup(lp);
									UpdateCommentsGroup(lp);
									UpdateGroupStates(lp);
									UpdateTableGroup(lp);
								}
								break;
						}
					}
				}
				else
				{
					// With no active sheet, the whole Insert tab item is disabled.
					lp.Enabled = false;
				}
			}
			else
			{
				lf.InvalidateState();
			}
			IsUpdatingState = false;
		}

		/// <summary>
		/// The command parameter must be a boxed SparkType. Each supported type selects a sparkline
		/// kind for the select-data form, which is then shown modeless; ColumnStacked100 opens the
		/// form for win/loss sparklines. An unsupported type returns false with no dialog, although
		/// the ribbon state has already been set to Sparklines.
		/// </summary>
		private bool ShowSparklineDialog(BuiltInCommands a, object b)
		{
			SetRibbonState(global::RibbonStateFlags.Sparklines);
			Form lf;
			switch ((SparkType)b)
			{
				case SparkType.Line:
					lf = ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "LINESPARKLINE", false);
					break;
				case SparkType.Column:
					lf = ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "COLUMNSPARKLINE", false);
					break;
				case SparkType.ColumnStacked100:
					lf = ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "WINLOSSSPARKLINE", false);
					break;
				default:
					return false;
			}
			ShowModelessDialog(lf);
			return true;
		}

		/// <summary>
		/// Builds an assembly-qualified name from the dialog name; for example "SomeDialog" becomes
		/// the type SomeDialog in the DataVisualization.Dialogs namespace of the
		/// GrapeCity.Spreadsheet.DataVisualization assembly. The form is then constructed through
		/// reflection, with the parameters matched to a constructor. Because throwOnError is false,
		/// an unknown name makes GetType return null, and CreateInstance then throws.
		/// </summary>
		private Form CreateDialog(string name, params object[] parameters)
		{
			Type sparklineDlgType = Type.GetType("GrapeCity.Spreadsheet.DataVisualization.Dialogs." + name + ", " + "GrapeCity.Spreadsheet.DataVisualization", false);
			Form result = (Form)Activator.CreateInstance(sparklineDlgType, parameters);

			return result;
		}

		/// <summary>
		/// Leaves insertion entirely to SymbolDialog.Insert and reports success whatever the dialog
		/// does.
		/// </summary>
		private bool InsertSymbol(BuiltInCommands a, object b)
		{
			FarPoint.Win.Spread.DrawingSpace.SymbolDialog.Insert(this.spreadControl);
			return true;
		}

		/// <summary>
		/// With no shape selected, a standalone WordArt shape is added through the drawing toolbar
		/// and the parameter is ignored. With shapes selected, b must be a PresetTextEffect. The
		/// insert then runs as an undoable command with a localized default text, and the ribbon
		/// moves to the Shapes state only if the command succeeds.
		/// </summary>
		private bool InsertWordArt(BuiltInCommands a, object b)
		{
			if(!HasShapeSelection)
			{
				this.AddWordArtShape(a,b);
				return true;
			}

			ShapeActionsCommand objCommand = ShapeActionsCommand.InsertWordArt(ActiveWorksheet, (PresetTextEffect)b, GetResourceManager().GetString("RalraNo.InsertWordart.DefaultText"));
			if (this.spreadControl.UndoManager.Execute(objCommand).Success)
			{
				SetRibbonState(global::RibbonStateFlags.Shapes);
				return true;
			}
			else
			{
				return false;
			}
		}

		private void AddWordArtShape(BuiltInCommands a, object b)
		{
			// AddShape can return null. Only a returned shape is registered for undo and switches
			// the ribbon to the drawing-objects state.
			FarPoint.Win.Spread.DrawingSpace.PSShape shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "WordArt");
			if (shape != null)
			{
				this.spreadControl.UndoManager.Perform(new FarPoint.Win.Spread.UndoRedo.AddChildUndoAction(this.spreadControl.ActiveSheet, shape));
				SetRibbonState(global::RibbonStateFlags.DrawingObjects);
			}

		}
		
		/// <summary>
		/// b carries the chosen AutoShapeType and the gallery item that was clicked. A null
		/// parameter does nothing.
		/// </summary>
		private void InsertAutoShape(BuiltInCommands a, object b)
		{
			if (b != null)
			{

				Tuple<AutoShapeType,RibbonGalleryItem> photo = (Tuple<AutoShapeType,RibbonGalleryItem>)b;
				AutoShapeType shapeType=photo.Item1;
				RibbonGalleryItem item = photo.Item2;
				
				// The owning gallery's selection is cleared before any shape is created, so it
				// ends with no selected item even when no shape results.
				item.OwnerGallery.SelectedIndex=-1;

				PSShape shape = null;
				switch (shapeType)
				{
					// Legacy shapes are told apart by the gallery item's name rather than by the
					// enum. An unmatched name leaves shape null, so nothing is inserted.
					case AutoShapeType.Legacy:
						switch (item.Name)
						{
							case "Lines1":
								shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Line2");
								break;
							case "Legacy_ThoughtBalloon":
								shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Balloon4");
								break;
							case "Legacy_CheckMark":
								shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Checkmark");
								break;
						}
						break;
					case AutoShapeType.Line:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Line1");
						break;
					case AutoShapeType.Rectangle:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Rectangle");
						break;
					case AutoShapeType.RoundedRectangle:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "RoundedRectangle");
						break;
					case AutoShapeType.Polygon:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Polygon");
						break;
					case AutoShapeType.Ellipse:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Ellipse");
						break;
					case AutoShapeType.IsoscelesTriangle:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Triangle");
						break;
					case AutoShapeType.Diamond:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Diamond");
						break;
					case AutoShapeType.Donut:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Donut");
						break;
					case AutoShapeType.No:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "UniversalNo");
						break;
					case AutoShapeType.Arc:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arc");
						break;
					case AutoShapeType.Heart:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Heart");
						break;
					case AutoShapeType.LightningBolt:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "LightningBolt");
						break;
					case AutoShapeType.Crescent:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Crescent");
						break;
					case AutoShapeType.X:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "X");
						break;
					// Enum values do not map one-to-one onto toolbar shape names; for example,
					// ArrowWithTailRight creates "Chevron" and AccentSearchBar creates "Banner".
					// Any AutoShapeType missing from this switch leaves shape null.
					case AutoShapeType.RightArrow:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow1");
						break;
					case AutoShapeType.LeftArrow:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow2");
						break;
					case AutoShapeType.UpArrow:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow3");
						break;
					case AutoShapeType.DownArrow:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow4");
						break;
					case AutoShapeType.ArrowWithTailUP:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow5");
						break;
					case AutoShapeType.ArrowWithTailDown:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow6");
						break;
					case AutoShapeType.ArrowWithTailRight:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Chevron");
						break;
					case AutoShapeType.ArrowWithTailDownLeft:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Arrow7");
						break;
					case AutoShapeType.ExplosionOrBurst:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Burst");
						break;
					case AutoShapeType.FivePointStar:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "FivePointStar");
						break;
					case AutoShapeType.AccentSearchBar:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Banner");
						break;
					case AutoShapeType.RoundedRectilinearCalloutLeftUp:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Balloon1");
						break;
					case AutoShapeType.RectilinearCalloutleftDown:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Balloon2");
						break;
					case AutoShapeType.RectilinearCalloutUpLeft:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Balloon3");
						break;
					case AutoShapeType.ActionButtonCustom:
						shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "EditorCallout");
						break;
				}
				
				// The shape is added through an AddChildUndoAction on the active sheet, so the
				// insertion can be undone.
				if (shape != null)
				{
					this.spreadControl.UndoManager.Perform(new FarPoint.Win.Spread.UndoRedo.AddChildUndoAction(this.spreadControl.ActiveSheet, shape));
					SetRibbonState(global::RibbonStateFlags.DrawingObjects);
				}
			}
		}

		/// <summary>
		/// Returns true only when the toolbar created an image shape and the undo manager reports
		/// that the add action was performed.
		/// </summary>
		private bool InsertImage()
		{
			FarPoint.Win.Spread.DrawingSpace.PSShape shape = FarPoint.Win.Spread.DrawingSpace.DrawingToolbar.AddShape(this.spreadControl, "Image");
			if (shape != null && this.spreadControl.UndoManager.Perform(new FarPoint.Win.Spread.UndoRedo.AddChildUndoAction(this.spreadControl.ActiveSheet, shape)))
			{
				SetRibbonState(global::RibbonStateFlags.DrawingObjects);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a hidden toolbar owned by the ribbon's form and bound to the active sheet's
		/// drawing container. If no position has been saved, it is centred on the ribbon; for
		/// example, Top 100, Height 120 and toolbar Height 40 give 100 + 60 - 20 = 140. A stored
		/// setting is parsed with int.Parse. Closing is redirected to hiding, and the position is
		/// saved when the form actually closes.
		/// </summary>
		private FarPoint.Win.Spread.DrawingSpace.DrawingToolbar CreateDrawingToolbar()
		{
			FarPoint.Win.Spread.DrawingSpace.DrawingToolbar toolbar = new DrawingToolbar(this.spreadControl, this.spreadControl.ActiveSheet.DrawingContainer);
			toolbar.ShapeContainer = this.spreadControl.ActiveSheet.DrawingContainer;
			toolbar.Visible = false;
			toolbar.Owner = base.FindForm();
			toolbar.Location = this.Location;

			toolbar.Top = int.Parse(Dialogs.RegistryKeyHelper.ReadDesignerSettingFromRegistry("ToolbarDrawingTop", Convert.ToString(this.Top + this.Height / 2 - toolbar.Height / 2)));
			toolbar.Left = int.Parse(Dialogs.RegistryKeyHelper.ReadDesignerSettingFromRegistry("ToolbarDrawingLeft", Convert.ToString(this.Left + this.Width / 2 - toolbar.Width / 2)));

			toolbar.Closing += this.HideToolbar;
			toolbar.FormClosed += this.SaveToolbarPosition;
			Control panel = toolbar.ToolbarPanel;
			// The toolbar's width is taken from its panel after the handlers are attached, so it
			// matches the panel's current width.
			toolbar.Width = panel.Width;
			return toolbar;
		}

		/// <summary>
		/// A bool parameter chooses start (true) or stop (false); any other value, null included,
		/// means start. The drawing toolbar is created once and cached in the button's TagData.
		/// Returns false when the Illustrations group or the AnnotationMode button cannot be found.
		/// </summary>
		private bool ToggleAnnotationMode(BuiltInCommands a, object b)
		{
			bool v;
			if (b is bool)
			{
				v = (bool)b;
			}
			else
			{
				v = true;
			}
			bool mode = v;
			global::RibbonTabItem rt= this.Tabs["Insert"].Core;
			int groupIndex = rt.Groups.IndexOf("Illustrations");
			if (groupIndex >= 0)
			{
				global::RibbonGroup2 group = rt.Groups[groupIndex];
				global::ButtonControl li;
				if (RibbonItemCollection.TryFindByName<global::ButtonControl>(group.Items, "AnnotationMode", out li))
				{
					RibbonButton ribbonButton = (RibbonButton)li.Tag;
					DrawingToolbar toolbar = ribbonButton.TagData as DrawingToolbar;
					if (toolbar == null)
					{
						ribbonButton.TagData = toolbar = this.CreateDrawingToolbar();
					}
					if (mode)
					{
						toolbar.SetShapeStyle(new ShapeEventArgs("StartAnnotationMode"), true);
					}
					else
					{
						toolbar.SetShapeStyle(new ShapeEventArgs("StopAnnotationMode"), true);
						// Only stopping annotation mode moves the ribbon back to the
						// drawing-objects state.
						SetRibbonState(global::RibbonStateFlags.DrawingObjects);
					}
					// The icon is swapped to show the opposite action, and CommandParameter is set
					// to !mode, so the next click of the same button toggles the mode back.
					ribbonButton.IconSet.Clear();
					ribbonButton.IconSet.AddAll(mode ? global::RibbonResourceManager.RibbonIcons.AnnotationModeCancel : global::RibbonResourceManager.RibbonIcons.AnnotationMode);
					ribbonButton.CommandParameter = !mode;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the toolbar's Top and Left as strings under the same keys that
		/// CreateDrawingToolbar reads, so the toolbar reopens where it was left.
		/// </summary>
		private void SaveToolbarPosition(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{

			DrawingToolbar toolbar = (DrawingToolbar)sender;
			string str = "";
			string str2 = "";

			if (toolbar == null)
			{
				str = "0";
			}
			else
			{
				str = toolbar.Top.ToString();
			}

			if (toolbar == null)
			{
				str2 = "0";
			}
			else
			{
				str2 = toolbar.Left.ToString();
			}

			Dialogs.RegistryKeyHelper.WriteDesignerSetting("ToolbarDrawingTop", str);
			Dialogs.RegistryKeyHelper.WriteDesignerSetting("ToolbarDrawingLeft", str2);
		}

		/// <summary>
		/// Cancelling the close and hiding the toolbar keeps the instance alive, so the toolbar
		/// cached in the button's TagData can be shown again.
		/// </summary>
		private void HideToolbar(object sender, System.ComponentModel.CancelEventArgs e)
		{
			
			DrawingToolbar toolbar = (DrawingToolbar)sender;
			toolbar.Hide();
			e.Cancel = true;
		}

		/// <summary>
		/// Decides which range the camera shape will mirror and, if the range is acceptable, arms
		/// placement for the next cell click. Multiple selections, or no selection and no active
		/// cell, show a message and leave placement unarmed.
		/// </summary>
		private void StartCameraShape()
		{
			SU resource = GetResourceManager();
			this.activeSheetView = this.spreadControl.ActiveSheet;
			if (this.spreadControl.ActiveSheet.Models.Selection.Count == 1)
			{
				this.cameraRange = this.spreadControl.ActiveSheet.Models.Selection[this.spreadControl.ActiveSheet.Models.Selection.Count - 1];
				// A count of -1 marks a whole-row or whole-column selection, which is expanded to
				// the sheet's full extent. For example, selecting column C on a 500-row sheet
				// gives Row 0 and RowCount 500, which exceeds 200 and shows the too-large message.
				if (this.cameraRange.ColumnCount == -1 || this.cameraRange.RowCount == -1)
				{
					if (this.activeSheetView.RowCount == 0 || this.activeSheetView.ColumnCount == 0)
					{
						MessageBox.Show(resource.GetString("CameraShapeHaveNoRowColumnMessage"), this.spreadControl.MessageBoxCaption);
						return;
					}
					if (this.cameraRange.Column == -1 || this.cameraRange.ColumnCount == -1)
					{
						this.cameraRange.Column = 0;
						this.cameraRange.ColumnCount = this.activeSheetView.ColumnCount;
					}
					if (this.cameraRange.Row == -1 || this.cameraRange.RowCount == -1)
					{
						this.cameraRange.Row = 0;
						this.cameraRange.RowCount = this.activeSheetView.RowCount;
					}
					if (this.cameraRange.RowCount > 200 || this.cameraRange.ColumnCount > 200)
					{
						MessageBox.Show(resource.GetString("CameraShapeTooLargeMessage"), this.spreadControl.MessageBoxCaption);
					}
					this.activeSheetView = this.spreadControl.ActiveSheet;
				}
				else
				{
					this.activeSheetView = this.spreadControl.ActiveSheet;
				}
			}
			else if (this.spreadControl.ActiveSheet.Models.Selection.Count == 0)
			{
				if (this.spreadControl.ActiveSheet.ActiveCell != null)
				{
					// With no selection, the active cell becomes a 1x1 source range.
					this.cameraRange = new FarPoint.Win.Spread.Model.CellRange(this.spreadControl.ActiveSheet.ActiveCell.Row, this.spreadControl.ActiveSheet.ActiveCell.Column, 1, 1);
					this.activeSheetView = this.spreadControl.ActiveSheet;
				}
				else
				{
					MessageBox.Show(resource.GetString("CameraShapeCanNotCreateMessage"), this.spreadControl.MessageBoxCaption);
					return;
				}
			}
			else
			{
				MessageBox.Show(resource.GetString("CameraShapeCanNotCreateMessageMultiple"), this.spreadControl.MessageBoxCaption);
				return;
			}
			this.isCameraPlacing = true;
			// cameraRange and activeSheetView are handed to PlaceCameraShape through fields, so
			// they must be set before this subscription.
			this.spreadControl.CellClick += this.PlaceCameraShape;
		}

		/// <summary>
		/// Acts only while placement is armed and only on left clicks; other clicks leave the
		/// handler subscribed. The camera shape is built from the sheet and range captured in
		/// StartCameraShape and added through the undo manager.
		/// </summary>
		private void PlaceCameraShape(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			if (this.isCameraPlacing && e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				SheetView activeSheet = this.spreadControl.ActiveSheet;
				try
				{
					FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape spreadCameraShape = new FarPoint.Win.Spread.DrawingSpace.SpreadCameraShape(this.activeSheetView, this.cameraRange);
					this.spreadControl.UndoManager.Perform(new FarPoint.Win.Spread.UndoRedo.AddChildUndoAction(activeSheet, spreadCameraShape));
					FarPoint.Win.Spread.SpreadView rootWorkbook = this.spreadControl.GetRootWorkbook();
					FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer = activeSheet.DrawingContainer;
					int num = Convert.ToInt32(rootWorkbook.GetActiveRowViewportIndex());
					int num2 = Convert.ToInt32(rootWorkbook.GetActiveColumnViewportIndex());
					Point point = new Point(e.X, e.Y);
					// When the clicked viewport differs from the drawing container's current pane,
					// the container is pointed at the active viewport just long enough to convert
					// the click point. All eight properties are then restored, so the container's
					// own view state is unchanged.
					if (num != drawingContainer.RowPane || num2 != drawingContainer.ColumnPane)
					{
						int rowPane = Convert.ToInt32(drawingContainer.RowPane);
						int columnPane = Convert.ToInt32(drawingContainer.ColumnPane);
						int xOffset = Convert.ToInt32(drawingContainer.XOffset);
						int yOffset = Convert.ToInt32(drawingContainer.YOffset);
						int leftColumn = Convert.ToInt32(activeSheet.DrawingContainer.LeftColumn);
						int topRow = Convert.ToInt32(drawingContainer.TopRow);
						int rightColumn = Convert.ToInt32(drawingContainer.RightColumn);
						int bottomRow = Convert.ToInt32(drawingContainer.BottomRow);
						activeSheet.DrawingContainer.RowPane = num;
						activeSheet.DrawingContainer.ColumnPane = num2;
						int viewportX = Convert.ToInt32(rootWorkbook.GetViewportX(num2));
						int viewportY = Convert.ToInt32(rootWorkbook.GetViewportY(num));
						activeSheet.DrawingContainer.YOffset = viewportY;
						activeSheet.DrawingContainer.XOffset = viewportX;
						activeSheet.DrawingContainer.LeftColumn = rootWorkbook.GetViewportLeftColumn(num2);
						activeSheet.DrawingContainer.TopRow = rootWorkbook.GetViewportTopRow(num);
						activeSheet.DrawingContainer.RightColumn = rootWorkbook.GetViewportRightColumn(num2);
						activeSheet.DrawingContainer.BottomRow = rootWorkbook.GetViewportBottomRow(num);
						point = activeSheet.DrawingContainer.AdjustPointForViewport(point);
						activeSheet.DrawingContainer.RowPane = rowPane;
						activeSheet.DrawingContainer.ColumnPane = columnPane;
						activeSheet.DrawingContainer.YOffset = yOffset;
						activeSheet.DrawingContainer.XOffset = xOffset;
						activeSheet.DrawingContainer.LeftColumn = leftColumn;
						activeSheet.DrawingContainer.TopRow = topRow;
						activeSheet.DrawingContainer.RightColumn = rightColumn;
						activeSheet.DrawingContainer.BottomRow = bottomRow;
					}
					else
					{
						point = activeSheet.DrawingContainer.AdjustPointForViewport(point);
					}
					float num4;
					float num3;
					num3 = num4 = activeSheet.ZoomFactor;
					// Divides by the zoom factor to turn screen pixels into unzoomed sheet
					// coordinates. For example, at zoom 2 the point (301, 150) becomes (151, 75),
					// since 150.5 rounds away from zero.
					if (num3 != 1f || num4 != 1f)
					{
						point.X = (int)Math.Round((double)((float)point.X / num3), MidpointRounding.AwayFromZero);
						point.Y = (int)Math.Round((double)((float)point.Y / num4), MidpointRounding.AwayFromZero);
					}
					((FarPoint.Win.IWindowlessChildSupport)this.spreadControl).ActiveWindowlessObject = spreadCameraShape;
					// Moves the new shape to the click point and keeps its current width and
					// height.
					spreadCameraShape.SetBounds(point.X, point.Y, spreadCameraShape.Width, spreadCameraShape.Height);
					this.SetRibbonState(global::RibbonStateFlags.DrawingObjects);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				finally
				{
					// Runs whether placement succeeded or threw, so each armed placement is used
					// at most once and the CellClick handler is always removed.
					this.cameraRange = null;
					this.isCameraPlacing = false;
					this.spreadControl.CellClick -= this.PlaceCameraShape;
				}
			}
		}

		private FarPoint.Win.Spread.SheetView ActiveSheetView { get { return this.spreadControl.ActiveSheet; } }

		#region " ----- ResourceManager ----- "

		/// <summary>
		/// Creates a new ResourceManager on each call, reading the CommonStrings resources embedded
		/// in this assembly.
		/// </summary>
		internal static SU GetResourceManager()
		{
			SU r = new SU("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
			return r;
		}

		#endregion " ----- ResourceManager ----- "

		#region " ----- GetCellRanges ----- "

		/// <summary>
		/// With no selection, the active cell becomes a single 1x1 range, or an empty array is
		/// returned if the sheet has no rows or columns. Otherwise each selection is passed through
		/// NormalizeCellRange with both flags false, and null results are dropped, so the array can
		/// be shorter than the selection count.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange[] GetSelectedRanges2()
		{
			int count = Convert.ToInt32(this.ActiveSheetView.SelectionCount);
			List<FarPoint.Win.Spread.Model.CellRange> list = new List<FarPoint.Win.Spread.Model.CellRange>();

			if (count == 0)
			{
				if (this.ActiveSheetView.RowCount > 0 && this.ActiveSheetView.ColumnCount > 0)
				{
					list.Add(new FarPoint.Win.Spread.Model.CellRange(this.ActiveSheetView.ActiveRowIndex, this.ActiveSheetView.ActiveColumnIndex, 1, 1));
				}
			}
			else
			{
				FarPoint.Win.Spread.Model.CellRange selection = null;
				for (int i = 0; i <= count - 1; i++)
				{
					selection = this.ActiveSheetView.GetSelection(i);
					selection = NormalizeCellRange(selection, this.spreadControl, false, false);
					if (selection != null)
					{
						list.Add(selection);
					}
				}
			}
			return list.ToArray();
		}
		#endregion " ----- GetCellRanges ----- "

		#region " ----- ShowErrorMessage ----- "

		/// <summary>
		/// Both error dialogs join two resource strings with a blank line between them and show
		/// them with the control's caption and an error icon.
		/// </summary>
		private void ShowSelectionError(SU a)
		{
			MessageBox.Show(a.GetString("err_SelectedItemsA") + "\r\r" + a.GetString("err_SelectedItemsB"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void ShowCellRangesError(SU a)
		{
			MessageBox.Show(a.GetString("err_CellRangesA") + "\r\r" + a.GetString("err_CellRangesB"), this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion " ----- ShowErrorMessage ----- "

		/// <summary>
		/// Does nothing when bit 2 of LegacyBehaviors is set or the sheet has no rows. With a null
		/// argument, each selected range's rows are fitted; for example, Row 4 with RowCount 3 fits
		/// rows 4 to 6. A range with Row -1 fits every row.
		/// </summary>
		private void AutoFitRows(object a)
		{
			if (((int)this.spreadControl.LegacyBehaviors & 2) == 0)
			{
				IWorksheet activeSheet = this.spreadControl.AsWorkbook().ActiveSheet;
				if (activeSheet.RowCount > 0)
				{
					if (a == null)
					{
						FarPoint.Win.Spread.Model.CellRange[] selections = this.spreadControl.ActiveSheet.GetSelections();
						if (selections != null)
						{
							foreach (FarPoint.Win.Spread.Model.CellRange range in selections)
							{
								if (range.Row != -1)
								{
									activeSheet.Rows[range.Row, (range.Row + range.RowCount) - 1].AutoFit(false, false);
								}
								else
								{
									activeSheet.Rows.AutoFit(false, false);
								}
							}
							return;
						}
					}
					else
					{
						FarPoint.Win.Spread.Cell cell;
						FarPoint.Win.Spread.Row row;
						FarPoint.Win.Spread.Column column;
						int num = 0;
						int num2 = 0;
						// A Cell fits its own row, a Row fits its Index to Index2 span, and a
						// Column fits every row of the sheet.
						if ((cell = a as FarPoint.Win.Spread.Cell) != null)
						{
							row = this.spreadControl.ActiveSheet.Rows[cell.Row];
							num = row.Index;
							num2 = row.Index2;
						}
						else if ((row = a as FarPoint.Win.Spread.Row) != null)
						{
							num = row.Index;
							num2 = row.Index2;
						}
						else if ((column = a as FarPoint.Win.Spread.Column) != null)
						{
							num = 0;
							num2 = activeSheet.RowCount - 1;
						}
						activeSheet.Rows[num, num2].AutoFit(false, false);
					}
				}
			}
		}

		/// <summary>
		/// Returns null for null. A range with a -1 (whole-row or whole-column) start, or whose
		/// start lies outside the sheet, is returned unchanged. Otherwise the range keeps its start
		/// but grows down and right to cover the far edge of any span that begins inside it.
		/// </summary>
		private FarPoint.Win.Spread.Model.CellRange ExpandMergedRange(FarPoint.Win.Spread.Model.CellRange a)
		{
			if (a == null)
			{
				return null;
			}
			FarPoint.Win.Spread.Model.CellRange range = null;
			int row = Convert.ToInt32(a.Row);
			int column = Convert.ToInt32(a.Column);
			int rowCount = Convert.ToInt32(a.RowCount);
			int columnCount = Convert.ToInt32(a.ColumnCount);

			if (row == -1 | column == -1)
			{
				return a;
			}
			if (row >= this.ActiveSheetView.RowCount || column >= this.ActiveSheetView.ColumnCount)
			{
				return a;
			}
			int num5 = 0;
			int num6 = 0;
			int num7 = Convert.ToInt32(a.RowCount);
			int num8 = Convert.ToInt32(a.ColumnCount);
			// For each cell, its offset plus its span is compared with the current extent. For
			// example, range (2,3,1,1) whose cell has RowSpan 3 and ColumnSpan 2 becomes
			// (2,3,3,2). Spans that start outside the range are not considered.
			for (num5 = 0; num5 <= (a.RowCount - 1); num5++)
			{
				for (num6 = 0; num6 <= (a.ColumnCount - 1); num6++)
				{
					if (((this.spreadControl.ActiveSheet.Cells[a.Row + num5, a.Column + num6].RowSpan + num5) > num7))
					{
						num7 = Convert.ToInt32(this.ActiveSheetView.Cells[a.Row + num5, a.Column + num6].RowSpan + num5);
					}
					if ((this.spreadControl.ActiveSheet.Cells[a.Row + num5, a.Column + num6].ColumnSpan + num6) > num8)
					{
						num8 = Convert.ToInt32(this.ActiveSheetView.Cells[a.Row + num5, a.Column + num6].ColumnSpan + num6);
					}
				}
			}
			if ((num7 > 0 & num8 > 0))
			{
				range = new FarPoint.Win.Spread.Model.CellRange(a.Row, a.Column, num7, num8);
				return range;
			}
			return a;
		}

		/// <summary>
		/// Returns null for a null array. Every element is normalized with both flags false, and
		/// null results are kept, so the output has the same length as the input, unlike
		/// GetSelectedRanges2.
		/// </summary>
		internal static FarPoint.Win.Spread.Model.CellRange[] NormalizeRanges(FarPoint.Win.Spread.RalraNo a, FarPoint.Win.Spread.Model.CellRange[] b)
		{
			if (b == null)
			{
				return null;
			}
			int num;
			FarPoint.Win.Spread.Model.CellRange range;
			List<FarPoint.Win.Spread.Model.CellRange> list = new List<FarPoint.Win.Spread.Model.CellRange>();
			for (num = 0; num <= (b.Length - 1); num++)
			{
				range = NormalizeRange(a, b[num], false, false);
				list.Add(range);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Forwards to NormalizeCellRange with the range placed first and the control second,
		/// passing both flags through.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal static FarPoint.Win.Spread.Model.CellRange NormalizeRange(FarPoint.Win.Spread.RalraNo a, FarPoint.Win.Spread.Model.CellRange b, bool c = false, bool d = false)
		{
			return NormalizeCellRange(b, a, c, d);
		}
	}
}
