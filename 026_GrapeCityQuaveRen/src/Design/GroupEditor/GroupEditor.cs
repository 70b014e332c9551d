/*
 * Windows Forms control that shows the row and column group hierarchies of a tablix designer in
 * two HierarchyView panes. The two panes sit in a split container that the user can switch between
 * side-by-side and stacked layouts. UpdateItems clears the selection and both views, then lays out
 * the members of the ViewModel's row and column hierarchies. A single selected-item field is
 * shared by both views, and setting it notifies each of them. Theme colors arrive through the
 * ApplyColor callbacks from GetElements; the ColorsChanged handler then refreshes the control and
 * recolors its icons, and toggle-button icons are cached and rebuilt on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Res = GrapeCity.QuaveRen.Design.Resources.GroupEditorResources;
using CRes = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	[
	ToolboxBitmap(typeof(CRes), "CommonResources.GroupEditor.bmp"),
	ToolboxItem(true),
	DescriptionRes("Desc_GroupEditor"),
	]
	public sealed class GroupEditor : GenericGroupEditor
	{
		private HierarchyItem _selectedItem;
		/// <summary>
		/// The setter has no equality check, so assigning the same item still raises the event. It
		/// raises the event first, then gives each view both the new and the previous item.
		/// </summary>
		internal override HierarchyItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				var oldValue = _selectedItem;
				_selectedItem = value;
				RaiseSelectionChanged();
				RowGroupsView.SelectionChanged(_selectedItem, oldValue);
				ColGroupsView.SelectionChanged(_selectedItem, oldValue);
			}
		}

		/// <summary>
		/// Toggle icon cache filled lazily by GetToggleImage: slot 0 is horizontal, 1 is horizontal
		/// hover, 2 is vertical, 3 is vertical hover. InvertImages disposes and clears all four
		/// slots.
		/// </summary>
		private readonly Image[] _toggleImages = new Image[4];
		/// <summary>
		/// Button back colors for normal and hover state; the theme callbacks overwrite them and
		/// they are also the colors passed to InvertIcon.
		/// </summary>
		private Color _modeToggleButtonBackColor = Color.WhiteSmoke;
		private Color _modeToggleButtonHoverBackColor = Color.Gainsboro;

		/// <summary>
		/// This is the constructor for Grouping Designer
		/// </summary>
		public GroupEditor()
		{
			InitializeComponent();

			// Sets the button color before InvertImages, so the rebuilt toggle icon is made
			// against the current theme color.
			ColorsChanged += () =>
			{
				Refresh();
				ModeToggleButton.BackColor = _modeToggleButtonBackColor;
				InvertImages();
				ColGroupsView.Refresh();
				RowGroupsView.Refresh();
			};

			// Both views report to this editor. Only the row view is flagged, which overrides the
			// false value set in InitializeComponent.
			RowGroupsView.Editor = ColGroupsView.Editor = this;
			RowGroupsView.IsRowGroups = true;

			RowGroupsIcon.Image = Res.RowGroup;
			ColGroupsIcon.Image = Res.ColGroup;

			// Realigns each view whenever its content panel is resized.
			ColGroupSplitContainer.Panel2.SizeChanged += (_, args) =>
			{
				ColGroupsView.Align();
			};
			RowGroupSplitContainer.Panel2.SizeChanged += (_, args) =>
			{
				RowGroupsView.Align();
			};
			ModeToggleButton.Image = Res.VerticalMode;

			// The hover and normal icons are chosen from the cursor position in
			// SetModeToggleButtonIcon, not from which event fired.
			ModeToggleButton.MouseEnter += (_, args) =>
			{
				ModeToggleButton.BackColor = _modeToggleButtonHoverBackColor;
				SetModeToggleButtonIcon();
			};

			ModeToggleButton.MouseLeave += (_, args) =>
			{
				ModeToggleButton.BackColor = _modeToggleButtonBackColor;
				SetModeToggleButtonIcon();
			};

			ModeToggleButton.Click += (_, args) =>
			{
				// Swaps the orientation and puts the splitter at half of the new dimension; for
				// example, a width of 800 gives 400. The tooltip text follows the new orientation.
				if (MainSplitContainer.Orientation == Orientation.Horizontal)
				{
					MainSplitContainer.Orientation = Orientation.Vertical;
					MainSplitContainer.SplitterDistance = MainSplitContainer.Width / 2;
					ModeToggleToolTip.SetToolTip(ModeToggleButton, Res.SwitchToVerticalMode);
				}
				else
				{
					MainSplitContainer.Orientation = Orientation.Horizontal;
					MainSplitContainer.SplitterDistance = MainSplitContainer.Height / 2;
					ModeToggleToolTip.SetToolTip(ModeToggleButton, Res.SwitchToHorizontalMode);
				}

				SetModeToggleButtonIcon();
			};

			// Uses the same orientation-to-tooltip mapping as the click handler, so the startup
			// tooltip matches a first click's result.
			ModeToggleToolTip.SetToolTip(ModeToggleButton,
				MainSplitContainer != null && MainSplitContainer.Orientation == Orientation.Horizontal
					? Res.SwitchToHorizontalMode
					: Res.SwitchToVerticalMode);
		}

		/// <summary>
		/// Updates the display.
		/// </summary>
		protected override void UpdateItems()
		{
			// Writes the field directly instead of using the setter, so no selection event or view
			// notification fires while resetting. The views and HierarchyItems are cleared before
			// the null check, so a missing ViewModel leaves an empty editor.
			_selectedItem = null;
			RowGroupsView.Reset();
			ColGroupsView.Reset();
			HierarchyItems.Clear();
			if (ViewModel == null)
			{
				return;
			}

			// ToList takes a snapshot of the members before handing them to each view.
			RowGroupsView.LayoutItems(ViewModel.Designer.InternalDesigner.RowHierarchy.Members.ToList());
			ColGroupsView.LayoutItems(ViewModel.Designer.InternalDesigner.ColumnHierarchy.Members.ToList());
			this.Invalidate();
		}

		/// <summary>
		/// Each element pairs a control type and element type with a setter. ActiveCaption and
		/// Panel pairs appear twice, once for the row pane and once for the column pane.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override IEnumerable<ColorableElement> GetElements() => new[]
		{
			new ColorableElement()
			{
				ControlType = ControlType.ActiveCaption,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					// The toggle button sits in the row header, so its normal color follows the
					// row header background.
					RowGroupsIcon.BackColor = RowGroupSplitContainer.Panel1.BackColor
						= _modeToggleButtonBackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.ActiveCaption,
				ElementType = ElementType.Text,
				ApplyColor = color =>
				{
					RowGroupSplitContainer.Panel1.ForeColor = RowGroupsTitle.ForeColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.ButtonHover,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					// Only stored here; it is used the next time the mouse enters the button or a
					// hover icon is built.
					_modeToggleButtonHoverBackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					RowGroupSplitContainer.Panel2.BackColor = RowGroupsView.BackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Text,
				ApplyColor = color =>
				{
					RowGroupSplitContainer.Panel2.ForeColor = RowGroupsView.ForeColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Border,
				ApplyColor = color =>
				{
					// One border color paints the containers' own backgrounds, which show through
					// the 1-pixel splitter gaps.
					ColGroupSplitContainer.BackColor
						= RowGroupSplitContainer.BackColor = BackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.PanelSeparator,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					MainSplitContainer.BackColor = color;
				}
			},
			new ColorableElement()
			{
				ControlType = ControlType.ActiveCaption,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					ColGroupSplitContainer.Panel1.BackColor =
						ColGroupsIcon.BackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.ActiveCaption,
				ElementType = ElementType.Text,
				ApplyColor = color =>
				{
					ColGroupSplitContainer.Panel1.ForeColor = ColGroupsTitle.ForeColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Background,
				ApplyColor = color =>
				{
					ColGroupSplitContainer.Panel2.BackColor = ColGroupsView.BackColor = color;
				},
			},
			new ColorableElement()
			{
				ControlType = ControlType.Panel,
				ElementType = ElementType.Text,
				ApplyColor = color =>
				{
					ColGroupSplitContainer.Panel2.ForeColor = ColGroupsView.ForeColor = color;
				},
			},
		};

		/// <summary>
		/// Exposes both views so theming can reach them as child controls.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override IEnumerable<IColorableControl> GetChildControls() => new HierarchyView[] {ColGroupsView, RowGroupsView};


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override Action<IColorableControl> ReApplyColors { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override Action ColorsChanged { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

		/// <summary>
		/// Without an InvertIcon function the current images stay as they are. Otherwise the header
		/// icons are recolored against their panels' current backgrounds. The cached toggle icons
		/// are disposed so they are rebuilt with the new colors.
		/// </summary>
		protected override void InvertImages()
		{
			if (InvertIcon == null) return;
			RowGroupsIcon.Image = InvertIcon.Invoke(Res.RowGroup, RowGroupsIcon.BackColor);
			ColGroupsIcon.Image = InvertIcon.Invoke(Res.ColGroup, ColGroupsIcon.BackColor);

			for (int i = 0; i < _toggleImages.Length; i++)
			{
				if (_toggleImages[i] != null)
				{
					_toggleImages[i].Dispose();
					_toggleImages[i] = null;
				}
			}

			SetModeToggleButtonIcon();
		}

		/// <summary>
		/// Requires InvertIcon to be set; its only caller checks this first. Example: Vertical with
		/// hover gives index 2 + 1 = 3.
		/// </summary>
		private Image GetToggleImage(Orientation orientation, bool isMouseOverButton)
		{
			int index = orientation == Orientation.Horizontal ? 0 : 2;
			if (isMouseOverButton)
				index++;

			if (_toggleImages[index] == null)
			{
				var srcImage = orientation == Orientation.Horizontal ? Res.HorizontalMode : Res.VerticalMode;
				_toggleImages[index] = InvertIcon.Invoke(srcImage,
					isMouseOverButton ? _modeToggleButtonHoverBackColor : _modeToggleButtonBackColor);
			}

			return _toggleImages[index];
		}

		private void SetModeToggleButtonIcon()
		{
			// Without an inverter it falls back to the plain resources, with no hover variant.
			if (InvertIcon == null) 
			{
				ModeToggleButton.Image = MainSplitContainer.Orientation == Orientation.Horizontal
					? Res.HorizontalMode
					: Res.VerticalMode;
				return;
			}
			
			// Converts the screen cursor position to button coordinates to decide whether to use
			// the hover icon.
			var mainPanelContainsMouse = ModeToggleButton.ClientRectangle.Contains(
				ModeToggleButton.PointToClient(Cursor.Position));
			ModeToggleButton.Image = GetToggleImage(MainSplitContainer.Orientation, mainPanelContainsMouse);
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private HierarchyView ColGroupsView;
		private SplitContainer MainSplitContainer;
		private SplitContainer RowGroupSplitContainer;
		private SplitContainer ColGroupSplitContainer;
		private HierarchyView RowGroupsView;
		private Label ColGroupsTitle;
		private PictureBox ColGroupsIcon;
		private PictureBox RowGroupsIcon;
		private Label RowGroupsTitle;
		private PictureBox ModeToggleButton;
		private ToolTip ModeToggleToolTip;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}

			// ResetBinding runs only on explicit disposal, before the base class tears down.
			if (disposing)
				ResetBinding();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			RowGroupSplitContainer = new SplitContainer();
			ModeToggleButton = new PictureBox();
			RowGroupsIcon = new PictureBox();
			RowGroupsTitle = new Label();
			RowGroupsView = new HierarchyView();
			ColGroupSplitContainer = new SplitContainer();
			ColGroupsIcon = new PictureBox();
			ColGroupsTitle = new Label();
			ColGroupsView = new HierarchyView();
			MainSplitContainer = new SplitContainer();
			ModeToggleToolTip = new ToolTip(components);
			RowGroupSplitContainer.Panel1.SuspendLayout();
			RowGroupSplitContainer.Panel2.SuspendLayout();
			RowGroupSplitContainer.SuspendLayout();
			((ISupportInitialize)ModeToggleButton).BeginInit();
			((ISupportInitialize)RowGroupsIcon).BeginInit();
			ColGroupSplitContainer.Panel1.SuspendLayout();
			ColGroupSplitContainer.Panel2.SuspendLayout();
			ColGroupSplitContainer.SuspendLayout();
			((ISupportInitialize)ColGroupsIcon).BeginInit();
			MainSplitContainer.Panel1.SuspendLayout();
			MainSplitContainer.Panel2.SuspendLayout();
			MainSplitContainer.SuspendLayout();
			SuspendLayout();
			// 
			// RowGroupSplitContainer
			// 
			RowGroupSplitContainer.BackColor = Color.FromArgb(210, 210, 210);
			RowGroupSplitContainer.Dock = DockStyle.Fill;
			RowGroupSplitContainer.FixedPanel = FixedPanel.Panel1;
			RowGroupSplitContainer.IsSplitterFixed = true;
			RowGroupSplitContainer.Location = new Point(0, 0);
			RowGroupSplitContainer.Margin = new Padding(0);
			RowGroupSplitContainer.Name = "RowGroupSplitContainer";
			RowGroupSplitContainer.Orientation = Orientation.Horizontal;
			RowGroupSplitContainer.MinimumSize = new Size(0, 35);
			RowGroupSplitContainer.Panel1.BackColor = Color.WhiteSmoke;
			RowGroupSplitContainer.Panel1.Controls.Add(ModeToggleButton);
			RowGroupSplitContainer.Panel1.Controls.Add(RowGroupsIcon);
			RowGroupSplitContainer.Panel1.Controls.Add(RowGroupsTitle);
			RowGroupSplitContainer.Panel1MinSize = 30;
			RowGroupSplitContainer.Panel2.AutoScroll = true;
			RowGroupSplitContainer.Panel2.BackColor = Color.White;
			RowGroupSplitContainer.Panel2.Controls.Add(RowGroupsView);
			RowGroupSplitContainer.Panel2MinSize = 1;
			RowGroupSplitContainer.Size = new Size(400, 400);
			RowGroupSplitContainer.SplitterDistance = 30;
			RowGroupSplitContainer.SplitterWidth = 1;
			RowGroupSplitContainer.TabIndex = 1;
			// 
			// ModeToggleButton
			// 
			ModeToggleButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			ModeToggleButton.Location = new Point(376, 5);
			ModeToggleButton.Margin = new Padding(5);
			ModeToggleButton.Name = "ModeToggleButton";
			ModeToggleButton.Size = new Size(20, 20);
			ModeToggleButton.TabIndex = 4;
			ModeToggleButton.TabStop = false;
			// 
			// RowGroupsIcon
			// 
			RowGroupsIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			RowGroupsIcon.Location = new Point(5, 5);
			RowGroupsIcon.Margin = new Padding(5);
			RowGroupsIcon.Name = "RowGroupsIcon";
			RowGroupsIcon.Size = new Size(20, 20);
			RowGroupsIcon.TabIndex = 3;
			RowGroupsIcon.TabStop = false;
			// 
			// RowGroupsTitle
			// 
			RowGroupsTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			RowGroupsTitle.ForeColor = Color.FromArgb(30, 30, 30);
			RowGroupsTitle.Location = new Point(30, 5);
			RowGroupsTitle.Margin = new Padding(0, 5, 0, 5);
			RowGroupsTitle.Name = "RowGroupsTitle";
			RowGroupsTitle.Size = new Size(100, 20);
			RowGroupsTitle.TabIndex = 2;
			RowGroupsTitle.Text = Res.GroupEditor_Row_Groups;
			RowGroupsTitle.TextAlign = ContentAlignment.MiddleLeft;
			RowGroupsTitle.UseCompatibleTextRendering = true;
			// 
			// RowGroupsView
			// 
			RowGroupsView.BackColor = Color.White;
			RowGroupsView.Editor = null;
			RowGroupsView.IsRowGroups = false;
			RowGroupsView.Location = new Point(0, 0);
			RowGroupsView.Name = "RowGroupsView";
			RowGroupsView.Size = new Size(5, 5);
			RowGroupsView.TabIndex = 1;
			// 
			// ColGroupSplitContainer
			// 
			ColGroupSplitContainer.BackColor = Color.FromArgb(210, 210, 210);
			ColGroupSplitContainer.Dock = DockStyle.Fill;
			ColGroupSplitContainer.FixedPanel = FixedPanel.Panel1;
			ColGroupSplitContainer.IsSplitterFixed = true;
			ColGroupSplitContainer.Location = new Point(0, 0);
			ColGroupSplitContainer.Margin = new Padding(0);
			ColGroupSplitContainer.Name = "ColGroupSplitContainer";
			ColGroupSplitContainer.Orientation = Orientation.Horizontal;
			ColGroupSplitContainer.MinimumSize = new Size(0, 35);
			ColGroupSplitContainer.Panel1.BackColor = Color.WhiteSmoke;
			ColGroupSplitContainer.Panel1.Controls.Add(ColGroupsIcon);
			ColGroupSplitContainer.Panel1.Controls.Add(ColGroupsTitle);
			ColGroupSplitContainer.Panel1MinSize = 30;
			ColGroupSplitContainer.Panel2.AutoScroll = true;
			ColGroupSplitContainer.Panel2.BackColor = Color.White;
			ColGroupSplitContainer.Panel2.Controls.Add(ColGroupsView);
			ColGroupSplitContainer.Panel2MinSize = 1;
			ColGroupSplitContainer.Size = new Size(399, 400);
			ColGroupSplitContainer.SplitterDistance = 30;
			ColGroupSplitContainer.SplitterWidth = 1;
			ColGroupSplitContainer.TabIndex = 0;
			// 
			// ColGroupsIcon
			// 
			ColGroupsIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			ColGroupsIcon.Location = new Point(5, 5);
			ColGroupsIcon.Margin = new Padding(5);
			ColGroupsIcon.Name = "ColGroupsIcon";
			ColGroupsIcon.Size = new Size(20, 20);
			ColGroupsIcon.TabIndex = 1;
			ColGroupsIcon.TabStop = false;
			// 
			// ColGroupsTitle
			// 
			ColGroupsTitle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			ColGroupsTitle.ForeColor = Color.FromArgb(30, 30, 30);
			ColGroupsTitle.Location = new Point(30, 5);
			ColGroupsTitle.Margin = new Padding(0, 5, 0, 5);
			ColGroupsTitle.Name = "ColGroupsTitle";
			ColGroupsTitle.Size = new Size(100, 20);
			ColGroupsTitle.TabIndex = 0;
			ColGroupsTitle.Text = Res.GroupEditor_Column_Groups;
			ColGroupsTitle.TextAlign = ContentAlignment.MiddleLeft;
			ColGroupsTitle.UseCompatibleTextRendering = true;
			// 
			// ColGroupsView
			// 
			ColGroupsView.BackColor = Color.White;
			ColGroupsView.Editor = null;
			ColGroupsView.IsRowGroups = false;
			ColGroupsView.Location = new Point(0, 0);
			ColGroupsView.Name = "ColGroupsView";
			ColGroupsView.Size = new Size(5, 5);
			ColGroupsView.TabIndex = 0;
			// 
			// MainSplitContainer
			// 
			MainSplitContainer.BackColor = Color.Gainsboro;
			MainSplitContainer.Dock = DockStyle.Fill;
			MainSplitContainer.Location = new Point(0, 0);
			MainSplitContainer.Name = "MainSplitContainer";
			// 
			// MainSplitContainer.Panel1
			// 
			MainSplitContainer.Panel1.Controls.Add(RowGroupSplitContainer);
			MainSplitContainer.Panel1MinSize = 0;
			// 
			// MainSplitContainer.Panel2
			// 
			MainSplitContainer.Panel2.Controls.Add(ColGroupSplitContainer);
			MainSplitContainer.Panel2MinSize = 0;
			MainSplitContainer.Size = new Size(800, 400);
			MainSplitContainer.SplitterDistance = 400;
			MainSplitContainer.SplitterWidth = 1;
			MainSplitContainer.TabIndex = 1;
			// 
			// GroupEditor
			// 
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(MainSplitContainer);
			Name = "GroupEditor";
			Size = new Size(800, 400);
			RowGroupSplitContainer.Panel1.ResumeLayout(false);
			RowGroupSplitContainer.Panel2.ResumeLayout(false);
			RowGroupSplitContainer.ResumeLayout(false);
			((ISupportInitialize)ModeToggleButton).EndInit();
			((ISupportInitialize)RowGroupsIcon).EndInit();
			ColGroupSplitContainer.Panel1.ResumeLayout(false);
			ColGroupSplitContainer.Panel2.ResumeLayout(false);
			ColGroupSplitContainer.ResumeLayout(false);
			((ISupportInitialize)ColGroupsIcon).EndInit();
			MainSplitContainer.Panel1.ResumeLayout(false);
			MainSplitContainer.Panel2.ResumeLayout(false);
			MainSplitContainer.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
