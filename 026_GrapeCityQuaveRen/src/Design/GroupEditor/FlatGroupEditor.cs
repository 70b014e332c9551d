/*
 * Shows a tablix's row groups and column groups in two HierarchyView panes inside a split
 * container that the user can switch between stacked and side-by-side. UpdateItems rebuilds both
 * views from the designer's row and column hierarchy members. The SelectedItem setter holds one
 * shared selection and pushes every change to both views. Theme colours reach the child controls
 * through GetElements and GetChildControls, and the ColorsChanged handler repaints and re-inverts
 * the icons. A separator line in the tool panel is drawn through a raw window device context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.GroupEditor
{
	/// <summary>
	/// Hidden from the toolbox and from IntelliSense, so it is created in code rather than dropped
	/// onto a form.
	/// </summary>
	[ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class FlatGroupEditor : GenericGroupEditor
	{
		/// <summary>
		/// Backing field for SelectedItem. UpdateItems clears it directly, so a rebuilt tree never
		/// keeps an item from the old one.
		/// </summary>
		private HierarchyItem _selectedItem;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private HierarchyView ColGroupsView;
		private System.Windows.Forms.Panel toolPanel;

		/// <summary>
		/// Used only by OnPaint, where each handle it returns is paired with a ReleaseDC call.
		/// </summary>
		[DllImport("User32.dll")]
		internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

		[DllImport("User32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Draws a 1-pixel light grey line below the toggle button, inset 4 px from the panel's
		/// left edge and 2 px from its right edge. The device context comes from Handle, which is
		/// the editor's own window and not the tool panel's.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			var lineColor = Color.FromArgb(0xE0, 0xE0, 0xE0);
			var flags = 
				DeviceContextValues.Window 
				| DeviceContextValues.Cache 
				| DeviceContextValues.LockWindowUpdate;
			var handle = Handle;
			var regionHandle = IntPtr.Zero;
			// The DC is released in the finally block even if drawing throws. The using blocks
			// dispose the Graphics and Pen before ReleaseDC runs.
			var hdc = GetDCEx(handle, regionHandle, (int) flags);
			try
			{
				using (var graphics = Graphics.FromHdc(hdc))
				using (var pen = new Pen(lineColor, 1))
				{
					graphics.DrawLine(pen, new Point(toolPanel.Left + 4, modeToggleButton.Bottom), new Point(toolPanel.Right - 2, modeToggleButton.Bottom));
				}
			}
			finally
			{
				ReleaseDC(handle, hdc);
			}
		}

		public FlatGroupEditor()
		{
			InitializeComponent();
			// Combining with += keeps any handler already assigned; on a null property it becomes
			// the only handler. The icons are inverted after Refresh so they pick up the newly
			// applied background colours.
			ColorsChanged += () =>
			{
				Refresh();
				InvertImages();
				
				ColGroupsView.Refresh();
				RowGroupsView.Refresh();
			};

			toolPanel.Paint += OnPaint;
			// Horizontal orientation stacks row groups above column groups, with the splitter at
			// half the height (for example, 400 px tall gives 200).
			MainSplitContainer.Orientation = Orientation.Horizontal;
			MainSplitContainer.SplitterDistance = MainSplitContainer.Height/2;
			SetModeToggleButtonIcon();
			// Both views report back to this editor, and only RowGroupsView is flagged as showing
			// row groups.
			RowGroupsView.Editor = ColGroupsView.Editor = this;
			RowGroupsView.IsRowGroups = true;
			RowGroupsIcon.Image = FlatGroupEditorResources.RowGroup;
			ColGroupsIcon.Image = FlatGroupEditorResources.ColGroup;
			RowGroupsTitle.Text = FlatGroupEditorResources.RowGroups;
			ColGroupsTitle.Text = FlatGroupEditorResources.ColumnGroups;
			// Each view re-aligns its items whenever its pane is resized, including after splitter
			// moves and orientation toggles.
			ColGroupSplitContainer.Panel2.SizeChanged += (sender, args) =>
			{
				ColGroupsView.Align();
			};
			RowGroupSplitContainer.Panel2.SizeChanged += (sender, args) =>
			{
				RowGroupsView.Align();
			};
			// Switches orientation and re-centres the splitter on the new axis (a 600 px wide
			// editor gives 300), then updates the icon and tooltip to match.
			modeToggleButton.Click += (sender, args) =>
			{
				if (MainSplitContainer.Orientation == Orientation.Horizontal)
				{
					MainSplitContainer.Orientation = Orientation.Vertical;
					MainSplitContainer.SplitterDistance = MainSplitContainer.Width/2;
				}
				else
				{
					MainSplitContainer.Orientation = Orientation.Horizontal;
					MainSplitContainer.SplitterDistance = MainSplitContainer.Height/2;
				}
				SetModeToggleButtonIcon();
			};
		}

		/// <summary>
		/// Sets the field rather than SelectedItem, so no selection event is raised while
		/// rebuilding. With no ViewModel, both views are left empty. ToList passes each view a
		/// snapshot of the members.
		/// </summary>
		protected override void UpdateItems()
		{
			_selectedItem = null;
			RowGroupsView.Reset();
			ColGroupsView.Reset();
			HierarchyItems.Clear();
			if (ViewModel == null)
				return;
			RowGroupsView.LayoutItems(ViewModel.Designer.InternalDesigner.RowHierarchy.Members.ToList());
			ColGroupsView.LayoutItems(ViewModel.Designer.InternalDesigner.ColumnHierarchy.Members.ToList());
			Invalidate();
		}

		internal override HierarchyItem SelectedItem
		{
			get { return _selectedItem; }
			// The previous item is passed to both views so they can unmark it. Listeners hear
			// about the change before the views update, and assigning the same item still raises
			// the event.
			set
			{
				var prevSelection = _selectedItem;
				_selectedItem = value;
				RaiseSelectionChanged();
				RowGroupsView.SelectionChanged(_selectedItem, prevSelection);
				ColGroupsView.SelectionChanged(_selectedItem, prevSelection);
			}
		}

		private System.Windows.Forms.SplitContainer MainSplitContainer;
		private System.Windows.Forms.SplitContainer RowGroupSplitContainer;
		private System.Windows.Forms.SplitContainer ColGroupSplitContainer;
		private HierarchyView RowGroupsView;

		/// <summary>
		/// Without InvertIcon, horizontal orientation shows the HorizontalMode image. With
		/// InvertIcon, horizontal shows the inverted VerticalMode image and vertical shows the
		/// inverted HorizontalMode image.
		/// </summary>
		private void SetModeToggleButtonIcon()
		{
			if (InvertIcon == null)
			{
				modeToggleButton.Image = MainSplitContainer.Orientation == Orientation.Horizontal ? FlatGroupEditorResources.HorizontalMode : FlatGroupEditorResources.VerticalMode;
			}
			else
			{
				modeToggleButton.Image = MainSplitContainer.Orientation == Orientation.Horizontal
					? InvertIcon(FlatGroupEditorResources.VerticalMode, modeToggleButton.BackColor)
					: InvertIcon(FlatGroupEditorResources.HorizontalMode, modeToggleButton.BackColor);
			}
			// A null MainSplitContainer falls back to the vertical tooltip.
			toolTip.SetToolTip(modeToggleButton, MainSplitContainer != null && MainSplitContainer.Orientation == Orientation.Horizontal 
				? FlatGroupEditorResources.HorizontalModeTooltip 
				: FlatGroupEditorResources.VerticalModeTooltip);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Action<IColorableControl> ReApplyColors { get; set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Action ColorsChanged { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

		/// <summary>
		/// Does nothing until InvertIcon is supplied. Each image is inverted against its
		/// PictureBox's current BackColor, so the result depends on the colours already applied.
		/// </summary>
		protected override void InvertImages()
		{
			if (InvertIcon == null)
				return;
			RowGroupsIcon.Image = InvertIcon(FlatGroupEditorResources.RowGroup, RowGroupsIcon.BackColor);
			ColGroupsIcon.Image = InvertIcon(FlatGroupEditorResources.ColGroup, ColGroupsIcon.BackColor);
			SetModeToggleButtonIcon();
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override IEnumerable<IColorableControl> GetChildControls()
		{
			// These two views are themed as children in their own right, in addition to the
			// elements listed by GetElements.
			return new IColorableControl[] { ColGroupsView, RowGroupsView };
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override IEnumerable<ColorableElement> GetElements()
		{
			// Each element links a theme colour slot to a setter that colours a header panel
			// together with its icon or title, so the two always match. ActiveCaption and Panel
			// slots appear once per group pane. The Panel border colour goes to both group split
			// containers and the editor's own background, which shows through the gaps as borders.
			return new[]
			{
				new ColorableElement
				{
					ControlType = ControlType.ActiveCaption,
					ElementType = ElementType.Background,
					ApplyColor = color => RowGroupSplitContainer.Panel1.BackColor = RowGroupsIcon.BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.ActiveCaption,
					ElementType = ElementType.Text,
					ApplyColor = color => RowGroupSplitContainer.Panel1.ForeColor = RowGroupsTitle.ForeColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Panel,
					ElementType = ElementType.Background,
					ApplyColor = color => RowGroupSplitContainer.Panel2.BackColor = RowGroupsView.BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Panel,
					ElementType = ElementType.Text,
					ApplyColor = color => RowGroupSplitContainer.Panel2.ForeColor = RowGroupsView.ForeColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Panel,
					ElementType = ElementType.Border,
					ApplyColor = color => RowGroupSplitContainer.BackColor = ColGroupSplitContainer.BackColor = BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.PanelSeparator,
					ElementType = ElementType.Background,
					ApplyColor = color => MainSplitContainer.BackColor = toolPanel.BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.ActiveCaption,
					ElementType = ElementType.Background,
					ApplyColor = color => ColGroupSplitContainer.Panel1.BackColor = ColGroupsIcon.BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.ActiveCaption,
					ElementType = ElementType.Text,
					ApplyColor = color => ColGroupSplitContainer.Panel1.ForeColor = ColGroupsTitle.ForeColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Panel,
					ElementType = ElementType.Background,
					ApplyColor = color => ColGroupSplitContainer.Panel2.BackColor = ColGroupsView.BackColor = color
				},
				new ColorableElement
				{
					ControlType = ControlType.Panel,
					ElementType = ElementType.Text,
					ApplyColor = color => ColGroupSplitContainer.Panel2.ForeColor = ColGroupsView.ForeColor = color
				}
			};
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed first, then ResetBinding runs only on an explicit
			// dispose, before the base cleanup.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				ResetBinding();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatGroupEditor));
			this.ColGroupsView = new GrapeCity.QuaveRen.Design.GroupEditor.HierarchyView();
			this.toolPanel = new System.Windows.Forms.Panel();
			this.modeToggleButton = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.MainSplitContainer = new System.Windows.Forms.SplitContainer();
			this.RowGroupSplitContainer = new System.Windows.Forms.SplitContainer();
			this.ColGroupSplitContainer = new System.Windows.Forms.SplitContainer();
			this.RowGroupsView = new GrapeCity.QuaveRen.Design.GroupEditor.HierarchyView();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.RowGroupsIcon = new System.Windows.Forms.PictureBox();
			this.RowGroupsTitle = new System.Windows.Forms.Label();
			this.ColGroupsTitle = new System.Windows.Forms.Label();
			this.ColGroupsIcon = new System.Windows.Forms.PictureBox();
			this.toolPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MainSplitContainer)).BeginInit();
			this.MainSplitContainer.Panel1.SuspendLayout();
			this.MainSplitContainer.Panel2.SuspendLayout();
			this.MainSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.RowGroupSplitContainer)).BeginInit();
			this.RowGroupSplitContainer.Panel1.SuspendLayout();
			this.RowGroupSplitContainer.Panel2.SuspendLayout();
			this.RowGroupSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ColGroupSplitContainer)).BeginInit();
			this.ColGroupSplitContainer.Panel1.SuspendLayout();
			this.ColGroupSplitContainer.Panel2.SuspendLayout();
			this.ColGroupSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.RowGroupsIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ColGroupsIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// ColGroupsView
			// 
			this.ColGroupsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.ColGroupsView.Editor = null;
			resources.ApplyResources(this.ColGroupsView, "ColGroupsView");
			this.ColGroupsView.IsRowGroups = false;
			this.ColGroupsView.Name = "ColGroupsView";
			this.ColGroupsView.ReApplyColors = null;
			// 
			// toolPanel
			// 
			this.toolPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.toolPanel.Controls.Add(this.modeToggleButton);
			resources.ApplyResources(this.toolPanel, "toolPanel");
			this.toolPanel.Name = "toolPanel";
			// 
			// modeToggleButton
			// 
			this.modeToggleButton.Active = false;
			this.modeToggleButton.ActiveColor = System.Drawing.Color.Empty;
			this.modeToggleButton.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.modeToggleButton, "modeToggleButton");
			this.modeToggleButton.HoverColor = System.Drawing.Color.Empty;
			this.modeToggleButton.HoverFontColor = System.Drawing.Color.Empty;
			this.modeToggleButton.IsTextShown = true;
			this.modeToggleButton.Name = "modeToggleButton";
			this.modeToggleButton.NonActiveColor = System.Drawing.Color.Empty;
			this.modeToggleButton.NonActiveFontColor = System.Drawing.Color.Empty;
			this.modeToggleButton.TabStop = false;
			// 
			// MainSplitContainer
			// 
			this.MainSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.MainSplitContainer, "MainSplitContainer");
			this.MainSplitContainer.Name = "MainSplitContainer";
			// 
			// MainSplitContainer.Panel1
			// 
			this.MainSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.MainSplitContainer.Panel1.Controls.Add(this.RowGroupSplitContainer);
			// 
			// MainSplitContainer.Panel2
			// 
			this.MainSplitContainer.Panel2.Controls.Add(this.ColGroupSplitContainer);
			// 
			// RowGroupSplitContainer
			// 
			this.RowGroupSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.RowGroupSplitContainer, "RowGroupSplitContainer");
			this.RowGroupSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.RowGroupSplitContainer.Name = "RowGroupSplitContainer";
			// 
			// RowGroupSplitContainer.Panel1
			// 
			this.RowGroupSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.RowGroupSplitContainer.Panel1.Controls.Add(this.RowGroupsIcon);
			this.RowGroupSplitContainer.Panel1.Controls.Add(this.RowGroupsTitle);
			// 
			// RowGroupSplitContainer.Panel2
			// 
			resources.ApplyResources(this.RowGroupSplitContainer.Panel2, "RowGroupSplitContainer.Panel2");
			this.RowGroupSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.RowGroupSplitContainer.Panel2.Controls.Add(this.RowGroupsView);
			// 
			// ColGroupSplitContainer
			// 
			this.ColGroupSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.ColGroupSplitContainer, "ColGroupSplitContainer");
			this.ColGroupSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.ColGroupSplitContainer.Name = "ColGroupSplitContainer";
			// 
			// ColGroupSplitContainer.Panel1
			// 
			this.ColGroupSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.ColGroupSplitContainer.Panel1.Controls.Add(this.ColGroupsIcon);
			this.ColGroupSplitContainer.Panel1.Controls.Add(this.ColGroupsTitle);
			// 
			// ColGroupSplitContainer.Panel2
			// 
			resources.ApplyResources(this.ColGroupSplitContainer.Panel2, "ColGroupSplitContainer.Panel2");
			this.ColGroupSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.ColGroupSplitContainer.Panel2.Controls.Add(this.ColGroupsView);
			// 
			// RowGroupsView
			// 
			this.RowGroupsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.RowGroupsView.Editor = null;
			resources.ApplyResources(this.RowGroupsView, "RowGroupsView");
			this.RowGroupsView.IsRowGroups = false;
			this.RowGroupsView.Name = "RowGroupsView";
			this.RowGroupsView.ReApplyColors = null;
			// 
			// RowGroupsIcon
			// 
			resources.ApplyResources(this.RowGroupsIcon, "RowGroupsIcon");
			this.RowGroupsIcon.Name = "RowGroupsIcon";
			this.RowGroupsIcon.TabStop = false;
			// 
			// RowGroupsTitle
			// 
			resources.ApplyResources(this.RowGroupsTitle, "RowGroupsTitle");
			this.RowGroupsTitle.ForeColor = System.Drawing.Color.Black;
			this.RowGroupsTitle.Name = "RowGroupsTitle";
			this.RowGroupsTitle.UseCompatibleTextRendering = true;
			// 
			// ColGroupsTitle
			// 
			resources.ApplyResources(this.ColGroupsTitle, "ColGroupsTitle");
			this.ColGroupsTitle.ForeColor = System.Drawing.Color.Black;
			this.ColGroupsTitle.Name = "ColGroupsTitle";
			this.ColGroupsTitle.UseCompatibleTextRendering = true;
			// 
			// ColGroupsIcon
			// 
			resources.ApplyResources(this.ColGroupsIcon, "ColGroupsIcon");
			this.ColGroupsIcon.Name = "ColGroupsIcon";
			this.ColGroupsIcon.TabStop = false;
			// 
			// FlatGroupEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.Controls.Add(this.MainSplitContainer);
			this.Controls.Add(this.toolPanel);
			this.Name = "FlatGroupEditor";
			this.toolPanel.ResumeLayout(false);
			this.MainSplitContainer.Panel1.ResumeLayout(false);
			this.MainSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.MainSplitContainer)).EndInit();
			this.MainSplitContainer.ResumeLayout(false);
			this.RowGroupSplitContainer.Panel1.ResumeLayout(false);
			this.RowGroupSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.RowGroupSplitContainer)).EndInit();
			this.RowGroupSplitContainer.ResumeLayout(false);
			this.ColGroupSplitContainer.Panel1.ResumeLayout(false);
			this.ColGroupSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ColGroupSplitContainer)).EndInit();
			this.ColGroupSplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.RowGroupsIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ColGroupsIcon)).EndInit();
			this.ResumeLayout(false);

		}
		private System.Windows.Forms.Label ColGroupsTitle;
		private System.Windows.Forms.PictureBox ColGroupsIcon;
		private System.Windows.Forms.PictureBox RowGroupsIcon;
		private System.Windows.Forms.Label RowGroupsTitle;

		#endregion

		/// <summary>
		/// Besides toggling the orientation, this button's Bottom sets the vertical position of the
		/// line drawn by OnPaint.
		/// </summary>
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton modeToggleButton;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
