/*
 * Draws one row of a tablix group hierarchy editor and offers that row's commands for adding and
 * removing groups and totals. The owning HierarchyView supplies the colors, font, selection and
 * active-row state, and whether the row belongs to row groups or column groups. Setting Bounds
 * places two square command buttons at the row's right edge. UpdateCommandsStates records which
 * command lies under a point and recolors the buttons, and Add reads that recorded command, so it
 * must run first. Add and ShowContextMenu reuse the same group and total menu items, and every
 * chosen item ends in a TablixOperations call run through PerformTablixOperation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	internal class HierarchyItem
	{
		/// <summary>
		/// Written only through Bounds, so the command buttons are re-laid out whenever the row
		/// moves or resizes.
		/// </summary>
		private Rectangle _bounds;

		private ToolStripMenuItem _deleteToolStrip;
		/// <summary>
		/// The group and total parent items are shared by AddContextMenuStrip and
		/// ItemContextMenuStrip, and each menu adds them again before it is shown.
		/// </summary>
		private ToolStripMenuItem _groupItem;
		private ToolStripMenuItem _groupParentItem;
		private ToolStripMenuItem _groupChildItem;
		private ToolStripMenuItem _groupBeforeItem;
		private ToolStripMenuItem _groupAfterItem;
		private ToolStripMenuItem _totalItem;
		private ToolStripMenuItem _totalBeforeItem;
		private ToolStripMenuItem _totalAfterItem;

		internal int Level
		{
			get;
			set;
		}

		/// <summary>
		/// The setter calls SetCommandsBounds, which iterates HierarchyCommands, so Bounds may only
		/// be set once the constructor has created the commands.
		/// </summary>
		internal Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				_bounds = value;
				SetCommandsBounds();
			}
		}

		internal TxMemberDesigner Designer
		{
			get;
			set;
		}

		private HierarchyView HierarchyView
		{
			get;
			set;
		}

		private TxViewModel TablixViewModel
		{
			get
			{
				return HierarchyView.Editor.ViewModel;
			}
		}

		private bool IsRowGroups
		{
			get
			{
				return HierarchyView.IsRowGroups;
			}
		}

		public ContextMenuStrip ItemContextMenuStrip
		{
			get;
			private set;
		}

		private ContextMenuStrip AddContextMenuStrip
		{
			get;
			set;
		}

		private List<HierarchyCommand> HierarchyCommands
		{
			get;
			set;
		}

		private HierarchyCommand ActiveCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Each command is a square whose side is the row height. For example, with a height of 20
		/// and two commands, the result is 40.
		/// </summary>
		internal int CommandsWidth
		{
			get
			{
				return HierarchyCommands.Count*_bounds.Height;
			}
		}

		/// <summary>
		/// Selection chooses the colors; IsActived instead decides whether the command buttons are
		/// drawn at all.
		/// </summary>
		private bool IsSelected
		{
			get
			{
				return this == HierarchyView.Editor.SelectedItem;
			}
		}

		private bool IsActived
		{
			get
			{
				return this == HierarchyView.ActiveItem;
			}
		}

		/// <summary>
		/// Picks one of four view colors from two flags: whether the designer is dynamic or static,
		/// and whether this row is selected.
		/// </summary>
		private Color BackColor()
		{
			if (!Designer.IsDynamic)
			{
				if (!IsSelected)
				{
					return HierarchyView.StaticItemBackColor;
				}
				return HierarchyView.StaticItemSelectedBackColor;
			}
			if (!IsSelected)
			{
				return HierarchyView.DynamicItemBackColor;
			}
			return HierarchyView.DynamicItemSelectedBackColor;
		}

		/// <summary>
		/// The colour for a hovered button; it changes when the row is selected so the button stays
		/// visible against the selected background.
		/// </summary>
		private Color BackSubColor()
		{
			if (!IsSelected)
			{
				return HierarchyView.ButtonHoverColor;
			}
			return HierarchyView.SelectedItemButtonHoverColor;
		}

		/// <summary>
		/// The colour for a pressed button, which also has a separate shade for selected rows.
		/// </summary>
		private Color BackSupColor()
		{
			if (!IsSelected)
			{
				return HierarchyView.ButtonPressedColor;
			}
			return HierarchyView.SelectedItemButtonPressedColor;
		}

		private Color TextColor()
		{
			if (!Designer.IsDynamic)
			{
				if (!IsSelected)
				{
					return HierarchyView.StaticItemForeColor;
				}
				return HierarchyView.StaticItemSelectedForeColor;
			}
			if (!IsSelected)
			{
				return HierarchyView.DynamicItemForeColor;
			}
			return HierarchyView.DynamicItemSelectedForeColor;
		}

		/// <summary>
		/// HierarchyView must be assigned before CreateMenu runs, because CreateMenu reads
		/// IsRowGroups and its Closed handler uses the view.
		/// </summary>
		internal HierarchyItem(HierarchyView hierarchyView)
		{
			if (hierarchyView == null)
			{
				throw new ArgumentNullException("hierarchyView");
			}
			HierarchyView = hierarchyView;
			CreateMenu();
			HierarchyCommands = CreateCommands();
		}

		/// <summary>
		/// Lays the commands left to right so that they end exactly at the row's right edge. For
		/// example, with X=10, Width=200, Height=20 and two commands, x starts at 170, Add gets
		/// (170,Y,20,20) and Delete gets (190,Y,20,20).
		/// </summary>
		private void SetCommandsBounds()
		{
			int x = _bounds.X + _bounds.Width - CommandsWidth;
			foreach (HierarchyCommand hierarchyCommand in HierarchyCommands)
			{
				hierarchyCommand.Bounds = new Rectangle(x, Bounds.Y, _bounds.Height, _bounds.Height);
				x = x + _bounds.Height;
			}
		}

		/// <summary>
		/// Stores the command under the location, or null, in ActiveCommand, and returns it. It
		/// then gives every button a new brush based on the view's PressingCommand.
		/// </summary>
		internal HierarchyCommand UpdateCommandsStates(Point location)
		{
			ActiveCommand = GetCommandFromPoint(location);
			foreach (HierarchyCommand hierarchyCommand in HierarchyCommands)
			{
				if (HierarchyView.PressingCommand == null)
				{
					// When nothing is pressed, only the hovered button gets the hover colour and
					// the rest blend with the row.
					hierarchyCommand.SolidBrush = ((hierarchyCommand == ActiveCommand) ? new SolidBrush(BackSubColor()) : new SolidBrush(BackColor()));
				}
				else if (hierarchyCommand == HierarchyView.PressingCommand)
				{
					// The pressed button shows the pressed colour only while the pointer is still
					// over it. If the pointer moves off, the button drops back to the hover
					// colour.
					hierarchyCommand.SolidBrush = ((hierarchyCommand == ActiveCommand) ? new SolidBrush(BackSupColor()) : new SolidBrush(BackSubColor()));
				}
				else
				{
					// Buttons other than the pressed one look like the row background while a
					// press is in progress.
					hierarchyCommand.SolidBrush = new SolidBrush(BackColor());
				}
			}
			return ActiveCommand;
		}

		/// <summary>
		/// Fills the row, draws the designer's label, and then draws the buttons on top of the
		/// right end of the row, so they can cover the end of a long label.
		/// </summary>
		internal void DrawItem(Graphics g)
		{
			using (SolidBrush solidBrush = new SolidBrush(BackColor()))
			{
				using (SolidBrush solidBrush2 = new SolidBrush(TextColor()))
				{
					using (StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone())
					{
						g.FillRectangle(solidBrush, _bounds);
						stringFormat.Alignment = StringAlignment.Near;
						stringFormat.LineAlignment = StringAlignment.Center;
						// Moves the text box 5 pixels right and 1 pixel up from the row's top-left
						// corner and keeps the row size; the text is vertically centred.
						Rectangle layoutRectangle = new Rectangle(new Point(_bounds.Left + 5, _bounds.Top - 1), _bounds.Size);
						g.DrawString(Designer.Label, HierarchyView.Font, solidBrush2, layoutRectangle, stringFormat);
					}
				}
			}
			// Buttons are painted only on the view's active row.
			if (IsActived)
			{
				foreach (HierarchyCommand hierarchyCommand in HierarchyCommands)
				{
					hierarchyCommand.DrawCommand(g);
				}
			}
		}

		/// <summary>
		/// The list order sets the layout order in SetCommandsBounds: Add sits left of Delete.
		/// </summary>
		private List<HierarchyCommand> CreateCommands()
		{
			return new List<HierarchyCommand>
			{
				new HierarchyCommand(GroupEditorResources.AddGroupLight, new Action(Add), GroupEditorResources.AddCommandToolTip),
				new HierarchyCommand(GroupEditorResources.DeleteGroupLight, new Action(Delete), GroupEditorResources.DeleteCommandToolTip)
			};
		}

		/// <summary>
		/// Opens the add menu just below the Add button. This needs ActiveCommand to be non-null,
		/// so UpdateCommandsStates must have found a command first.
		/// </summary>
		private void Add()
		{
			Point location = new Point(ActiveCommand.Bounds.X, ActiveCommand.Bounds.Y + _bounds.Height);
			// This flag is set back to false by the Closed handler registered in CreateMenu.
			HierarchyView.IsShownContextMenu = true;
			CheckOperations();
			// Re-adding is needed because adding an item to one ToolStrip takes it out of the
			// strip that held it before, so ItemContextMenuStrip may hold these items now.
			AddContextMenuStrip.Items.Clear();
			AddContextMenuStrip.Items.Add(_groupItem);
			AddContextMenuStrip.Items.Add(_totalItem);
			AddContextMenuStrip.Show(HierarchyView, location);
		}

		/// <summary>
		/// Removes the group in the current tablix context, then selects the view model's designer
		/// component. The selection step is skipped when there is no selection service or no
		/// designer.
		/// </summary>
		private void Delete()
		{
			TxViewModel viewModel = TablixViewModel;
			if (IsRowGroups)
			{
				viewModel.PerformTablixOperation(delegate
				{
					TablixOperations.RemoveRowGroup(viewModel.CreateContext());
				}, false);
			}
			else
			{
				viewModel.PerformTablixOperation(delegate
				{
					TablixOperations.RemoveColumnGroup(viewModel.CreateContext());
				}, false);
			}
			ISelectionService service = HierarchyView.Editor.ReportDesigner.DesignerHost.GetService<ISelectionService>();
			if (service != null && viewModel.Designer != null)
			{
				service.SetSelectedComponents(new System.ComponentModel.IComponent[]
				{
					viewModel.Designer.Component
				});
			}
		}

		/// <summary>
		/// Returns null when the point is not inside any command. The commands do not overlap, so
		/// at most one can match.
		/// </summary>
		internal HierarchyCommand GetCommandFromPoint(Point point)
		{
			return HierarchyCommands.FirstOrDefault((HierarchyCommand i) => i.Bounds.Contains(point));
		}

		private void CreateMenu()
		{
			ItemContextMenuStrip = new ContextMenuStrip
			{
				Renderer = ColorableToolStrip.Instance
			};
			AddContextMenuStrip = new ContextMenuStrip
			{
				Renderer = ColorableToolStrip.Instance
			};
			// Clears the open-menu flag and calls the view's OnMouseLeave once the add menu
			// closes, whether or not an item was chosen.
			AddContextMenuStrip.Closed += delegate (object sender, ToolStripDropDownClosedEventArgs args)
			{
				HierarchyView.IsShownContextMenu = false;
				HierarchyView.OnMouseLeave();
			};
			_groupItem = CreateItem(GroupEditorResources.AddGroupMenuItem, GroupEditorResources.Group);
			_totalItem = CreateItem(GroupEditorResources.AddTotalMenuItem, GroupEditorResources.Total);
			// The row-or-column choice is made once, here in the constructor, and picks only the
			// labels and images. The click handlers check IsRowGroups again when they run.
			if (IsRowGroups)
			{
				_groupParentItem = CreateItem(GroupEditorResources.AddGroupParent, GroupEditorResources.GroupRowParent);
				_groupChildItem = CreateItem(GroupEditorResources.AddGroupChild, GroupEditorResources.GroupRowChild);
				_groupBeforeItem = CreateItem(GroupEditorResources.AddGroupBefore, GroupEditorResources.GroupRowBefore);
				_groupAfterItem = CreateItem(GroupEditorResources.AddGroupAfter, GroupEditorResources.GroupRowAfter);
				_totalBeforeItem = CreateItem(GroupEditorResources.AddTotalBefore, GroupEditorResources.TotalRowBefore);
				_totalAfterItem = CreateItem(GroupEditorResources.AddTotalAfter, GroupEditorResources.TotalRowAfter);
			}
			else
			{
				_groupParentItem = CreateItem(GroupEditorResources.AddGroupParent, GroupEditorResources.GroupParent);
				_groupChildItem = CreateItem(GroupEditorResources.AddGroupChild, GroupEditorResources.GroupChild);
				_groupBeforeItem = CreateItem(GroupEditorResources.AddGroupLeft, GroupEditorResources.GroupBefore);
				_groupAfterItem = CreateItem(GroupEditorResources.AddGroupRight, GroupEditorResources.GroupAfter);
				_totalBeforeItem = CreateItem(GroupEditorResources.AddTotalBefore, GroupEditorResources.TotalBefore);
				_totalAfterItem = CreateItem(GroupEditorResources.AddTotalAfter, GroupEditorResources.TotalAfter);
			}
			// Only leaf items get click handlers; _groupItem and _totalItem just open their
			// submenus.
			_groupParentItem.Click += new EventHandler(GroupParentItemOnClick);
			_groupChildItem.Click += new EventHandler(GroupChildItemOnClick);
			_groupBeforeItem.Click += new EventHandler(GroupBeforeItemOnClick);
			_groupAfterItem.Click += new EventHandler(GroupAfterItemOnClick);
			_groupItem.DropDownItems.Add(_groupParentItem);
			_groupItem.DropDownItems.Add(_groupChildItem);
			_groupItem.DropDownItems.Add(_groupBeforeItem);
			_groupItem.DropDownItems.Add(_groupAfterItem);
			_totalBeforeItem.Click += new EventHandler(TotalBeforeItemOnClick);
			_totalAfterItem.Click += new EventHandler(TotalAfterItemOnClick);
			_totalItem.DropDownItems.Add(_totalBeforeItem);
			_totalItem.DropDownItems.Add(_totalAfterItem);
			// The delete menu item uses the same text as the Delete button's tooltip.
			_deleteToolStrip = CreateItem(GroupEditorResources.DeleteCommandToolTip, Images.CmdDelete);
			_deleteToolStrip.Click += delegate (object sender, EventArgs args)
			{
				Delete();
			};
		}

		internal void ShowContextMenu(Control control, Point point)
		{
			// Rebuilt on each show because _groupItem and _totalItem may currently belong to
			// AddContextMenuStrip. The group and total items' enabled states are recomputed from a
			// fresh context before each show.
			CheckOperations();
			ItemContextMenuStrip.Items.Clear();
			ItemContextMenuStrip.Items.Add(_groupItem);
			ItemContextMenuStrip.Items.Add(_totalItem);
			ItemContextMenuStrip.Items.Add(new ToolStripSeparator());
			ItemContextMenuStrip.Items.Add(_deleteToolStrip);
			ItemContextMenuStrip.Show(control, point);
		}

		/// <summary>
		/// Builds a fresh context and enables each leaf item according to TablixOperations. For
		/// example, if only ChildGroup is allowed, _groupItem stays enabled and its other three
		/// entries are disabled.
		/// </summary>
		private void CheckOperations()
		{
			TablixOperationContext context = TablixViewModel.CreateContext();
			if (IsRowGroups)
			{
				_groupParentItem.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ParentGroup);
				_groupChildItem.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ChildGroup);
				_groupBeforeItem.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupBefore);
				_groupAfterItem.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupAfter);
			}
			else
			{
				_groupParentItem.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ParentGroup);
				_groupChildItem.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ChildGroup);
				_groupBeforeItem.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupBefore);
				_groupAfterItem.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupAfter);
			}
			_groupItem.Enabled = (_groupParentItem.Enabled || _groupChildItem.Enabled || _groupBeforeItem.Enabled || _groupAfterItem.Enabled);
			// A single CanAddTotal check controls both total positions, so they are always enabled
			// or disabled together.
			_totalBeforeItem.Enabled = (_totalAfterItem.Enabled = TablixOperations.CanAddTotal(context));
			_totalItem.Enabled = (_totalBeforeItem.Enabled || _totalAfterItem.Enabled);
		}

		/// <summary>
		/// Each handler builds a new context inside the operation rather than reusing the one
		/// CheckOperations built for the menu.
		/// </summary>
		private void TotalBeforeItemOnClick(object sender, EventArgs eventArgs)
		{
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddTotal(TablixViewModel.CreateContext(), TablixAddOperation.Before);
			}, false);
		}

		private void TotalAfterItemOnClick(object sender, EventArgs eventArgs)
		{
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddTotal(TablixViewModel.CreateContext(), TablixAddOperation.After);
			}, false);
		}

		private void GroupParentItemOnClick(object sender, EventArgs eventArgs)
		{
			if (IsRowGroups)
			{
				TablixViewModel.PerformTablixOperation(delegate
				{
					TablixOperations.AddRowGroup(TablixViewModel.CreateContext(), TablixAddOperation.ParentGroup);
				}, false);
				return;
			}
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddColumnGroup(TablixViewModel.CreateContext(), TablixAddOperation.ParentGroup);
			}, false);
		}

		private void GroupChildItemOnClick(object sender, EventArgs eventArgs)
		{
			if (IsRowGroups)
			{
				TablixViewModel.PerformTablixOperation(delegate
				{
					TablixOperations.AddRowGroup(TablixViewModel.CreateContext(), TablixAddOperation.ChildGroup);
				}, false);
				return;
			}
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddColumnGroup(TablixViewModel.CreateContext(), TablixAddOperation.ChildGroup);
			}, false);
		}

		private void GroupBeforeItemOnClick(object sender, EventArgs eventArgs)
		{
			if (IsRowGroups)
			{
				TablixViewModel.PerformTablixOperation(delegate
				{
					TablixOperations.AddRowGroup(TablixViewModel.CreateContext(), TablixAddOperation.AdjacentGroupBefore);
				}, false);
				return;
			}
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddColumnGroup(TablixViewModel.CreateContext(), TablixAddOperation.AdjacentGroupBefore);
			}, false);
		}

		private void GroupAfterItemOnClick(object sender, EventArgs eventArgs)
		{
			if (IsRowGroups)
			{
				TablixViewModel.PerformTablixOperation(delegate
				{
					TablixOperations.AddRowGroup(TablixViewModel.CreateContext(), TablixAddOperation.AdjacentGroupAfter);
				}, false);
				return;
			}
			TablixViewModel.PerformTablixOperation(delegate
			{
				TablixOperations.AddColumnGroup(TablixViewModel.CreateContext(), TablixAddOperation.AdjacentGroupAfter);
			}, false);
		}

		/// <summary>
		/// Pixels in Color.Lime in the bitmap are drawn transparent.
		/// </summary>
		private static ToolStripMenuItem CreateItem(string text, Bitmap image)
		{
			return new ToolStripMenuItem(text, image)
			{
				ImageTransparentColor = Color.Lime
			};
		}
	}
}
