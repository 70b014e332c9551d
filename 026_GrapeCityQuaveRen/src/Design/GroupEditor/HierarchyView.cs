/*
 * Shows a tree of tablix group member designers as indented, stacked rows, drawing each row into
 * an off-screen bitmap that OnPaint copies to the screen. LayoutItems walks the designers depth
 * first and gives each member one row. It registers that row both here and in the editor's list,
 * sizes the control, draws all rows and only then sets _ready, which the enter, move, down and up
 * handlers check first. Mouse moves track the hovered dynamic row and its command tooltip. A press
 * and release on the same row selects its designer through the editor's selection service, and on
 * the same command runs that command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	internal class HierarchyView : Control, IColorableControl
	{
		private readonly ToolTip CommandToolTip = new ToolTip();

		/// <summary>
		/// Row background and text colors for dynamic and static member rows, in normal and
		/// selected states; these are defaults that the setters returned by GetElements overwrite.
		/// </summary>
		internal Color DynamicItemBackColor = TxColors.AccentColor;

		internal Color DynamicItemSelectedBackColor = TxColors.SupAccentColor;

		internal Color StaticItemBackColor = Color.WhiteSmoke;

		internal Color StaticItemSelectedBackColor = Color.Gainsboro;


		internal Color DynamicItemForeColor = Color.White;

		internal Color DynamicItemSelectedForeColor = Color.White;

		internal Color StaticItemForeColor = TxColors.TextColor;

		internal Color StaticItemSelectedForeColor = TxColors.TextColor;


		/// <summary>
		/// Background colors for a row's command buttons while hovered or pressed, with separate
		/// values for buttons on a selected row.
		/// </summary>
		internal Color ButtonHoverColor = TxColors.SubAccentColor;

		internal Color SelectedItemButtonHoverColor = TxColors.AccentColor;

		internal Color ButtonPressedColor = TxColors.SupAccentColor;

		internal Color SelectedItemButtonPressedColor = Color.FromArgb(33, 70, 131);

		/// <summary>
		/// Off-screen image holding the drawn rows; it is recreated at the control's size on each
		/// resize, and it is the only thing OnPaint draws.
		/// </summary>
		private Bitmap _buffer;

		/// <summary>
		/// False from Reset until LayoutItems finishes; while false the enter, move, down and up
		/// handlers ignore input.
		/// </summary>
		private bool _ready;

		private IContainer components;

		/// <summary>
		/// The command whose tooltip is currently shown, so moving within the same command does not
		/// show it again.
		/// </summary>
		private HierarchyCommand KeepingCommand { get; set; }

		public GenericGroupEditor Editor { get; set; }

		public List<HierarchyItem> HierarchyItems { get; private set; }

		public bool IsRowGroups { get; set; }

		/// <summary>
		/// Returns one entry per themable color: twelve pairs of control kind and element kind,
		/// each with a setter that writes one of the color fields above.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
				{
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupDynamic,
						ElementType = ElementType.Background,
						ApplyColor = color => DynamicItemBackColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupDynamicSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => DynamicItemSelectedBackColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupStatic,
						ElementType = ElementType.Background,
						ApplyColor = color => StaticItemBackColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupStaticSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => StaticItemSelectedBackColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupDynamic,
						ElementType = ElementType.Text,
						ApplyColor = color => DynamicItemForeColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupDynamicSelected,
						ElementType = ElementType.Text,
						ApplyColor = color => DynamicItemSelectedForeColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupStatic,
						ElementType = ElementType.Text,
						ApplyColor = color => StaticItemForeColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupStaticSelected,
						ElementType = ElementType.Text,
						ApplyColor = color => StaticItemSelectedForeColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupButtonHover,
						ElementType = ElementType.Background,
						ApplyColor = color => ButtonHoverColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupButtonPressed,
						ElementType = ElementType.Background,
						ApplyColor = color => ButtonPressedColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupSelectedButtonHover,
						ElementType = ElementType.Background,
						ApplyColor = color => SelectedItemButtonHoverColor = color
					},
					new ColorableElement
					{
						ControlType = ControlType.TablixGroupSelectedButtonPressed,
						ElementType = ElementType.Background,
						ApplyColor = color => SelectedItemButtonPressedColor = color
					},
				};
		}

		/// <summary>
		/// No nested controls take part in theming.
		/// </summary>
		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		internal HierarchyItem ActiveItem
		{
			get { return _activeItem; }
			// When the active item changes away from a dynamic item, that old item is redrawn; the
			// new one is left for the caller to redraw.
			set
			{
				if (!ReferenceEquals(_activeItem, value) &&
					_activeItem != null &&
					_activeItem.Designer.IsDynamic)
					InvalidateItem(_activeItem);
				_activeItem = value;
			}
		}

		internal HierarchyCommand PressingCommand { get; set; }

		internal bool IsShownContextMenu { get; set; }

		private HierarchyItem PressingItem { get; set; }

		/// <summary>
		/// Assumes the parent is a SplitterPanel; any other parent makes this cast throw, for
		/// example in Reset.
		/// </summary>
		private SplitterPanel Container { get { return (SplitterPanel)Parent; } }

		public HierarchyView()
		{
			InitializeComponent();

			HierarchyItems = new List<HierarchyItem>();
			// Setting the size raises a resize, and the resize handler creates the first buffer,
			// which Reset and the drawing methods need.
			Size = new Size(1, 1);
			DoubleBuffered = true;

			// attach events
			MouseEnter += HierarchyView_MouseEnter;
			MouseLeave += HierarchyView_MouseLeave;
			MouseDown += HierarchyView_MouseDown;
			MouseUp += HierarchyView_MouseUp;
		}

		/// <summary>
		/// Empties the view before a new layout: it clears the rows and nesting depth, scrolls the
		/// parent back to the top, shrinks the control to 1x1 and fills the buffer white.
		/// </summary>
		public void Reset()
		{
			_ready = false;
			HierarchyItems.Clear();
			_activeItem = null;
			_maxLevel = 0;
			Container.AutoScrollPosition = new Point(0, 0);
			Size = new Size(1, 1);
			using (Graphics graphics = Graphics.FromImage(_buffer))
				using (var brush = new SolidBrush(Color.White))
					graphics.FillRectangle(brush, 0, 0, Width, Height);
			Container.Invalidate();
		}

		/// <summary>
		/// Recomputes only the width, from the current parent width and the stored _maxLevel, by
		/// the same rule as LayoutItems; rows are stretched by the resize that a width change
		/// raises.
		/// </summary>
		public void Align()
		{
            if (!HierarchyItems.Any())
                return;

			// Width left for the deepest row after its indent and both side paddings; if that is
			// under six item heights the control is widened to indent plus six item heights,
			// otherwise it fills the parent. Example: padding 4, height 20, depth 3 and parent
			// width 100 give 100-12-8=80 < 120, so Width becomes 12+8+120=140.
			int freezeSpace = Parent.ClientSize.Width -
							GenericGroupEditor.ItemPadding * _maxLevel -
							GenericGroupEditor.ItemPadding * 2;
			Width = freezeSpace < GenericGroupEditor.ItemHeight * 6
				        ? (GenericGroupEditor.ItemPadding * _maxLevel +
				           GenericGroupEditor.ItemPadding * 2 +
				           GenericGroupEditor.ItemHeight * 6)
				        : Parent.ClientSize.Width;
		}

		public void LayoutItems(List<TxMemberDesigner> designers)
		{
			// Depth of the deepest member over all root designers; zero when there are none.
			_maxLevel = designers.Any() ? designers.Max((member) => FindMaxLevel(member, 0)) : 0;

			int freezeSpace = Parent.ClientSize.Width -
							GenericGroupEditor.ItemPadding * _maxLevel -
							GenericGroupEditor.ItemPadding * 2;
			Width = freezeSpace < GenericGroupEditor.ItemHeight * 6
				        ? (GenericGroupEditor.ItemPadding * _maxLevel +
				           GenericGroupEditor.ItemPadding * 2 +
				           GenericGroupEditor.ItemHeight * 6)
				        : Parent.ClientSize.Width;

			// Lays out each root in turn; each call returns the next free row index, which becomes
			// the start index for the next root.
			designers.Aggregate(
				0, (current, designer) =>
				LayoutItem(designer, current, 0));

			// One row of item height plus padding per item, plus one trailing padding; for
			// example, 3 items with height 20 and padding 4 give 3*24+4=76.
			Height = (GenericGroupEditor.ItemHeight + GenericGroupEditor.ItemPadding)*HierarchyItems.Count +
			  GenericGroupEditor.ItemPadding;

            // With no rows the computed height would be a single padding, so the control is shrunk
            // to 1x1 instead.
            if (!HierarchyItems.Any())
                Size = new Size(1, 1);

            // Draws every row again into the buffer as sized by the last resize, then repaints the
            // whole control.
            using (var g = Graphics.FromImage(_buffer))
				foreach (HierarchyItem item in HierarchyItems)
					item.DrawItem(g);
			Invalidate();
			_ready = true;
		}

		/// <summary>
		/// Creates the row for one member at the given row index and nesting level, then the rows
		/// of its descendants depth first, and returns the row index after the subtree. Example: a
		/// root with two children, started at 0, puts the root at row 0 and the children at rows 1
		/// and 2, and returns 3.
		/// </summary>
		private int LayoutItem(TxMemberDesigner designer, int index, int level)
		{
			if (level > _maxLevel)
				_maxLevel = level;

			// Each level indents by one padding and one padding is left on the right: x =
			// padding*(level+1), y = (height+padding)*index + padding, width = Width -
			// padding*(level+2).
			var item = new HierarchyItem(this)
			{
				Level = level,
				Bounds = new Rectangle(
					GenericGroupEditor.ItemPadding*level + GenericGroupEditor.ItemPadding,
					(GenericGroupEditor.ItemHeight + GenericGroupEditor.ItemPadding)*index +
					GenericGroupEditor.ItemPadding,
					Width - GenericGroupEditor.ItemPadding*level - GenericGroupEditor.ItemPadding*2,
					GenericGroupEditor.ItemHeight),
				Designer = designer
			};
			// The row goes into both the editor's list and this view's list; Reset clears only
			// this view's list.
			Editor.HierarchyItems.Add(item);
			HierarchyItems.Add(item);
			index++;
			return designer.ChildMembers.Aggregate(
				index, (current, childMember) =>
				LayoutItem(childMember, current, level + 1));
		}

		/// <summary>
		/// Returns the deepest level reached in the member's subtree, counting the member itself at
		/// the given level; a member with a child that has a child, started at 0, gives 2.
		/// </summary>
		private static int FindMaxLevel(TxMemberDesigner designer, int level)
		{
			int result = designer.ChildMembers.Any()
						? designer.ChildMembers.Max((member) => FindMaxLevel(member, level + 1))
						: 0;
			return result > level ? result : level;
		}

		/// <summary>
		/// Rows not in this view's list are ignored; only the two given rows are redrawn.
		/// </summary>
		public void SelectionChanged(HierarchyItem current, HierarchyItem deselected)
		{
			if (HierarchyItems.Contains(deselected))
				InvalidateItem(deselected);
			if (HierarchyItems.Contains(current))
				InvalidateItem(current);
		}

		/// <summary>
		/// Redraws every row into the buffer and invalidates each row's bounds.
		/// </summary>
		public void Refresh()
		{
			HierarchyItems?.ForEach(InvalidateItem);
		}

		private void InvalidateItem(HierarchyItem item)
		{
			if(item == null)
				return;
			using (Graphics graphics = Graphics.FromImage(_buffer))
				item.DrawItem(graphics);
			Invalidate(item.Bounds);
		}

		/// <summary>
		/// Redraws the whole row into the buffer but invalidates only its command strip, so only
		/// that strip is repainted.
		/// </summary>
		private void InvalidateControls(HierarchyItem item)
		{
			if (item == null)
				return;
			using (Graphics graphics = Graphics.FromImage(_buffer))
				item.DrawItem(graphics);
			Invalidate(GetControlBounds(item));
		}

		/// <summary>
		/// All drawing happens in _buffer; painting only copies it, unscaled, at the origin.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImageUnscaled(_buffer, Point.Empty);
		}

		#region Event handling

		private HierarchyItem _activeItem;
		private int _maxLevel;

		private void HierarchyView_MouseEnter(object sender, EventArgs e)
		{
			if(!_ready)
				return;
			Point mouse = PointToClient(Cursor.Position);
			HierarchyItem item = GetItemFromPoint(mouse);
			if (item == null || !item.Designer.IsDynamic)
				return;
			ActiveItem = item;
			item.UpdateCommandsStates(mouse);
			InvalidateControls(item);
		}

		private void HierarchyView_MouseLeave(object sender, EventArgs e)
		{
			OnMouseLeave();
		}

		/// <summary>
		/// Hides the tooltip, then, unless a context menu is open, drops the hovered dynamic item
		/// and redraws its command area; while a menu is open the active item is kept.
		/// </summary>
		internal void OnMouseLeave()
		{
			KeepingCommand = null;
			CommandToolTip.Hide(this);
			if (ActiveItem == null || IsShownContextMenu)
				return;
			Point mouse = PointToClient(Cursor.Position);
			if (ActiveItem != null && ActiveItem.Designer.IsDynamic)
			{
				HierarchyItem temp = ActiveItem;
				ActiveItem = null;
				temp.UpdateCommandsStates(mouse);
				InvalidateControls(temp);
			}
			
		}

		/// <summary>
		/// Gaps between rows and static rows are ignored and keep the current active item; moving
		/// onto another dynamic row first releases and redraws the old one.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!_ready)
				return;
			HierarchyItem item = GetItemFromPoint(e.Location);
			if(item == null || !item.Designer.IsDynamic)
				return;
			if (!ReferenceEquals(item, ActiveItem))
			{
				if (ActiveItem != null && ActiveItem.Designer.IsDynamic)
				{
					HierarchyItem temp = ActiveItem;
					ActiveItem = null;
					temp.UpdateCommandsStates(e.Location);
					InvalidateControls(temp);
				}
				ActiveItem = item;
			}
			// The item reports the command under the pointer, if any; the tooltip is shown once
			// when a new command is reached and hidden when the pointer leaves all commands.
			HierarchyCommand command = item.UpdateCommandsStates(e.Location);
			InvalidateControls(item);
			if (command != null && !ReferenceEquals(command, KeepingCommand))
			{
				KeepingCommand = command;
				CommandToolTip.Show(command.ToolTipText, this, command.Bounds.Left, command.Bounds.Bottom);
			}
			if (KeepingCommand != null && command == null)
			{
				KeepingCommand = null;
				CommandToolTip.Hide(this);
			}
		}

		/// <summary>
		/// Records the row and command under a left or right press, so MouseUp can tell a click
		/// from a release on another row or command.
		/// </summary>
		private void HierarchyView_MouseDown(object sender, MouseEventArgs e)
		{
			if (!_ready)
				return;
			if (!(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
				return;
			HierarchyItem item = GetItemFromPoint(e.Location);
			if (item != null)
			{
				PressingItem = item;
				PressingCommand = item.GetCommandFromPoint(e.Location);
				item.UpdateCommandsStates(e.Location);
				InvalidateControls(item);
			}
		}

		/// <summary>
		/// A release on the pressed row selects its designer, and a right release on a dynamic row
		/// opens its context menu; a command runs only on a dynamic row and only if released on the
		/// command that was pressed.
		/// </summary>
		private void HierarchyView_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_ready)
				return;
			if (!(e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
				return;
			HierarchyItem item = GetItemFromPoint(e.Location);
			if (item != null)
			{
				if (ReferenceEquals(item, PressingItem))
				{
					// select it in the selection service if it's the same item
					Editor.SelectionService.SetSelectedComponents(new[] {item.Designer});
					// show context menu
					if (e.Button == MouseButtons.Right && item.Designer.IsDynamic)
						item.ShowContextMenu(this, e.Location);
				}
				if (item.Designer.IsDynamic)
				{
					HierarchyCommand command = item.GetCommandFromPoint(e.Location);
					if (command != null && ReferenceEquals(command, PressingCommand))
						command.Action.Invoke();
				}
				item.UpdateCommandsStates(e.Location);
				InvalidateControls(item);
			}
			// The pressed state is cleared on every left or right release, including one outside
			// any row.
			PressingCommand = null;
			PressingItem = null;
		}

		/// <summary>
		/// Recreates the buffer at the new size and stretches every row to the new width, keeping
		/// its position and indent.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			_buffer = new Bitmap(Width, Height);
			using (Graphics graphics = Graphics.FromImage(_buffer))
				foreach(HierarchyItem item in HierarchyItems)
				{
					item.Bounds = new Rectangle(item.Bounds.X, item.Bounds.Y,
						Width - GenericGroupEditor.ItemPadding * item.Level - GenericGroupEditor.ItemPadding * 2,
						item.Bounds.Height);
					item.DrawItem(graphics);
				}
			Invalidate();
		}

		#endregion

		/// <summary>
		/// The command strip is the right end of the row, CommandsWidth wide and as tall as the
		/// row.
		/// </summary>
		private Rectangle GetControlBounds(HierarchyItem item)
		{
			return new Rectangle(
				item.Bounds.X + item.Bounds.Width - item.CommandsWidth,
				item.Bounds.Y,
				item.CommandsWidth,
				item.Bounds.Height);
		}

		/// <summary>
		/// Returns the first row whose bounds contain the point, or null in the padding between
		/// rows and outside all rows.
		/// </summary>
		private HierarchyItem GetItemFromPoint(Point point)
		{
			return HierarchyItems.FirstOrDefault(i => i.Bounds.Contains(point));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
