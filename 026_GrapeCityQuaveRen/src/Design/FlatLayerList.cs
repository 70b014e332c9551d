/*
 * Hosts a layer list grid under a 45-pixel toolbar of four icon buttons (add, remove, bring to
 * front, send to back) and hands most behaviour to an inner LayerListBase. The grid shows the
 * layer name plus two image columns whose checkbox pictures are derived from hidden boolean
 * visible and lock columns; clicking an image toggles the boolean, then redraws the picture. Each
 * button runs a designer action through the inner list's DesignerService and then re-queries that
 * service for every button's enabled state. Designer, selection-changed and theming members are
 * passed straight through to the inner list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Design
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public sealed class FlatLayerList : UserControl, IObservableColorableControl
	{
		private LayerListBase listBase;
		private TooltipPanel _toolsPanel;
		private HoverButton _btnNew;
		private HoverButton _btnRemove;
		private HoverButton _btnSendToBack;
		private HoverButton _btnBringToFront;

		[DllImport("User32.dll", EntryPoint = "GetDCEx")]
		internal static extern IntPtr GetDCEx(IntPtr hWnd, IntPtr hRgn, int flags);

		[DllImport("User32.dll", EntryPoint = "ReleaseDC")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Draws a light separator line across the toolbar at the buttons' bottom edge (y = 40) on
		/// a device context fetched for this control's own window handle rather than on e.Graphics.
		/// The toolbar sits at (0,0), so its coordinates match this control's. ReleaseDC runs in
		/// finally so the context is returned even if drawing throws.
		/// </summary>
		private void separatorPaint(object sender, PaintEventArgs e)
		{
			var lightGray = Color.FromArgb(224, 224, 224); // #E0E0E0
			var screen = Handle;
			var hdc = GetDCEx(screen,
				IntPtr.Zero, (int)(DeviceContextValues.LockWindowUpdate | DeviceContextValues.Window | DeviceContextValues.Cache));
			try
			{
				using (var graph = Graphics.FromHdc(hdc))
				{
					using (var pen = new Pen(lightGray, 1f))
					{
						graph.DrawLine(pen, new Point(4, _btnNew.Bottom), new Point(_toolsPanel.Right - 4, _btnNew.Bottom));
					}
				}
			}
			finally
			{
				ReleaseDC(screen, hdc);
			}
		}

		/// <summary>
		/// The paint handler is attached only after InitializeComponent, because that is where
		/// _toolsPanel is created.
		/// </summary>
		public FlatLayerList()
		{
			InitializeComponent();

			_toolsPanel.Paint += separatorPaint;
		}

		[ComVisible(false)]
		[DescriptionRes("Desc_ReportExplorer_ReportDesigner")]
		[Category("Designer")]
		public Designer ReportDesigner { get => listBase.ReportDesigner;
			set => listBase.ReportDesigner = value;
		}

		/// <summary>
		/// Occurs when the layer selection has been changed.
		/// </summary>
		public event Action<LayerSelectionChangedEventArgs> SelectionChanged
		{
			add => listBase.SelectionChanged += value;
			remove => listBase.SelectionChanged -= value;
		}

		internal void UpdateSizeOfDataGrid()
			=> listBase.UpdateSizeOfDataGrid();

		/// <summary>
		/// Column descriptors are keyed by column name. The two image columns are added by hand.
		/// The grid is placed at y = 45, directly below the 45-pixel-high toolbar. UpdateUIAction
		/// gives the inner list a callback into UpdateUI.
		/// </summary>
		private void InitializeComponent()
		{
			var currentLayerToolTip = new ToolTip();
			var columnsDescriptors = new Dictionary<string, CustomGridViewColumnDescriptor>
			{
				{ LayerListBase.LayerNameProperty, new CustomGridViewColumnDescriptor
				{
					HeaderText = CommonResources.LayerNameColumnHeader,
					Alignment = DataGridViewContentAlignment.MiddleLeft
				}},
				{ "Visibility", new CustomGridViewColumnDescriptor
				{
					HeaderText = CommonResources.LayerVisibilityColumnHeader,
					Alignment = DataGridViewContentAlignment.MiddleCenter
				}},
				{ "Lock", new CustomGridViewColumnDescriptor
				{
					HeaderText = CommonResources.LayerLockColumnHeader,
					Alignment = DataGridViewContentAlignment.MiddleCenter
				}},
			};
			listBase = new LayerListBase(columnsDescriptors) { UpdateUIAction = UpdateUI };
			listBase.Dock = DockStyle.None;
			listBase.Location = new Point(3, 45);
			listBase.Name = "listBase";
			listBase.TabIndex = 0;

			var visibilityColumn = new DataGridViewImageColumn { Name = "Visibility", HeaderText = CommonResources.LayerVisibilityColumnHeader };
			listBase.DataGridView.Columns.Add(visibilityColumn);
			var lockColumn = new DataGridViewImageColumn { Name = "Lock", HeaderText = CommonResources.LayerLockColumnHeader };
			listBase.DataGridView.Columns.Add(lockColumn);

			listBase.DataGridView.BackgroundColor = Color.FromArgb(241, 241, 241); // #F1F1F1
			listBase.DataGridView.BorderStyle = BorderStyle.None;
			listBase.DataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
			listBase.DataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;

			listBase.DataGridView.EnableHeadersVisualStyles = false;
			listBase.DataGridView.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(216, 216, 216); // #D8D8D8
			listBase.DataGridView.ColumnHeadersHeight = 40;
			listBase.DataGridView.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			listBase.DataGridView.ForeColor = Color.Black;
			listBase.DataGridView.GridColor = Color.FromArgb(224, 224, 224); // #E0E0E0
			listBase.DataGridView.RowsDefaultCellStyle.BackColor = Color.FromArgb(241, 241, 241); // #F1F1F1
			listBase.DataGridView.DefaultCellStyle.SelectionBackColor = Color.FromArgb(175, 175, 175); // #AFAFAF
			listBase.DataGridView.RowTemplate.Height = 28;
			listBase.DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

			listBase.DataGridView.ColumnAdded += DataGridView_ColumnAdded;
			listBase.DataGridView.CellFormatting += DataGridView_CellFormatting;
			listBase.DataGridView.RowsAdded += DataGridView_RowsAdded;
			listBase.DataGridView.CellContentClick += DataGridView_CellContentClick;

			//
			// _toolsPanel
			//

			_toolsPanel = new TooltipPanel(currentLayerToolTip);
			_toolsPanel.Name = "_toolsPanel";
			_toolsPanel.Location = new Point(0, 0);
			_toolsPanel.Size = new Size(150, 45);
			_toolsPanel.Dock = DockStyle.Top;
			_toolsPanel.AccessibleName = CommonSmartPanel.ToolbarName;
			_toolsPanel.BackColor = Color.FromArgb(241, 241, 241); // #F1F1F1

			//
			// _btnNew
			//

			_btnNew = new HoverButton
			{
				Image = FlatDesignerResources.AddButtonIcon,
				Anchor = AnchorStyles.Top | AnchorStyles.Left,
				Size = new Size(40, 40),
				FlatStyle = FlatStyle.Flat
			};
			_btnNew.FlatAppearance.BorderSize = 0;
			_btnNew.Location = new Point(0, 0);
			_btnNew.Click += AddNewLayer;
			_btnNew.AccessibleName = CommonSmartPanel.NewButtonName;
			currentLayerToolTip.SetToolTip(_btnNew, CommonSmartPanel.NewButtonText);

			_btnRemove = new HoverButton
			{
				Image = FlatDesignerResources.RemoveButtonIcon,
				Anchor = AnchorStyles.Top | AnchorStyles.Left,
				Size = new Size(40, 40),
				FlatStyle = FlatStyle.Flat
			};
			_btnRemove.Location = new Point(40, 0);
			_btnRemove.FlatAppearance.BorderSize = 0;
			_btnRemove.Click += RemoveLayer;
			_btnRemove.AccessibleName = CommonSmartPanel.RemoveButtonName;
			currentLayerToolTip.SetToolTip(_btnRemove, CommonSmartPanel.RemoveButtonText);

			_btnBringToFront = new HoverButton
			{
				Image = FlatDesignerResources.BringToFront,
				Anchor = AnchorStyles.Top | AnchorStyles.Left,
				Size = new Size(40, 40),
				FlatStyle = FlatStyle.Flat
			};
			_btnBringToFront.Location = new Point(80, 0);
			_btnBringToFront.FlatAppearance.BorderSize = 0;
			_btnBringToFront.Click += BringLayerToFront;
			_btnBringToFront.AccessibleName = CommonSmartPanel.BringToFrontButtonName;
			currentLayerToolTip.SetToolTip(_btnBringToFront, CommonResources.cbBringToFront);

			_btnSendToBack = new HoverButton
			{
				Image = FlatDesignerResources.SendToBack,
				Anchor = AnchorStyles.Top | AnchorStyles.Left,
				Size = new Size(40, 40),
				FlatStyle = FlatStyle.Flat
			};
			_btnSendToBack.Location = new Point(120, 0);
			_btnSendToBack.FlatAppearance.BorderSize = 0;
			_btnSendToBack.Click += SendLayerToBack;
			_btnSendToBack.AccessibleName = CommonSmartPanel.SendToBackButtonName;
			currentLayerToolTip.SetToolTip(_btnSendToBack, CommonResources.cbSendToBack);

			_toolsPanel.Controls.Add(_btnSendToBack);
			_toolsPanel.Controls.Add(_btnBringToFront);
			_toolsPanel.Controls.Add(_btnRemove);
			_toolsPanel.Controls.Add(_btnNew);

			EnableAllButtons(false);

			listBase.Size = new Size(Width, Height - _toolsPanel.Height);
			listBase.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			//
			// FlatLayerList
			//

			BackColor = Color.FromArgb(241, 241, 241); // #F1F1F1
			Controls.Add(listBase);
			Controls.Add(_toolsPanel);
		}

		/// <summary>
		/// A row index below zero means the header was clicked, so nothing is toggled. Example: a
		/// visible value of true becomes false, and SetVisibilityImage then shows
		/// UncheckedCheckBox.
		/// </summary>
		private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;
			if (listBase.DataGridView.Columns[e.ColumnIndex].Name == "Visibility")
			{
				var newValue = !Convert.ToBoolean(listBase.DataGridView.Rows[e.RowIndex].Cells[LayerListBase.LayerDesignerVisibleProperty].Value);
				listBase.DataGridView.Rows[e.RowIndex].Cells[LayerListBase.LayerDesignerVisibleProperty].Value = newValue;
				SetVisibilityImage(e.RowIndex);
			}
			if (listBase.DataGridView.Columns[e.ColumnIndex].Name == "Lock")
			{
				var newValue = !Convert.ToBoolean(listBase.DataGridView.Rows[e.RowIndex].Cells[LayerListBase.LayerDesignerLockProperty].Value);
				listBase.DataGridView.Rows[e.RowIndex].Cells[LayerListBase.LayerDesignerLockProperty].Value = newValue;
				SetLockImage(e.RowIndex);
			}
		}

		/// <summary>
		/// Fills an image only when the cell is still null. Cells that already hold an image are
		/// left alone.
		/// </summary>
		private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (listBase.DataGridView.Columns[e.ColumnIndex].Name == "Visibility" && listBase.DataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
			{
				SetVisibilityImage(e.RowIndex);
			}
			if (listBase.DataGridView.Columns[e.ColumnIndex].Name == "Lock" && listBase.DataGridView.Rows[e.RowIndex].Cells["Lock"].Value == null)
			{
				SetLockImage(e.RowIndex);
			}
		}

		/// <summary>
		/// Visits each new row, for example RowIndex 2 with RowCount 3 gives rows 2, 3 and 4.
		/// Images are set only when the boolean source column exists, because SetVisibilityImage
		/// and SetLockImage read from it.
		/// </summary>
		private void DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			for (var index = e.RowIndex; index < e.RowIndex + e.RowCount; index++)
			{
				if (listBase.DataGridView.Columns[LayerListBase.LayerDesignerVisibleProperty] != null)
				{
					SetVisibilityImage(index);
				}
				if (listBase.DataGridView.Columns[LayerListBase.LayerDesignerLockProperty] != null)
				{
					SetLockImage(index);
				}
			}
		}

		/// <summary>
		/// A true value shows CheckBox. False or a null value shows UncheckedCheckBox, since
		/// Convert.ToBoolean(null) is false.
		/// </summary>
		private void SetVisibilityImage(int rowIndex)
		{
			listBase.DataGridView.Rows[rowIndex].Cells["Visibility"].Value = Convert.ToBoolean(listBase.DataGridView.Rows[rowIndex].Cells[LayerListBase.LayerDesignerVisibleProperty].Value)
				? FlatDesignerResources.CheckBox
				: FlatDesignerResources.UncheckedCheckBox;
		}

		private void SetLockImage(int rowIndex)
		{
			listBase.DataGridView.Rows[rowIndex].Cells["Lock"].Value = Convert.ToBoolean(listBase.DataGridView.Rows[rowIndex].Cells[LayerListBase.LayerDesignerLockProperty].Value)
				? FlatDesignerResources.CheckBox
				: FlatDesignerResources.UncheckedCheckBox;
		}

		/// <summary>
		/// Moves the layer-name column to display position 0 whenever it is added, whatever order
		/// the columns arrive in.
		/// </summary>
		private void DataGridView_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
		{
			if (e.Column.Name == LayerListBase.LayerNameProperty)
			{
				e.Column.DisplayIndex = 0;
			}
		}

		/// <summary>
		/// Called by the inner list: all buttons are first enabled only when a report is present,
		/// then each is narrowed per action.
		/// </summary>
		private void UpdateUI()
		{
			EnableAllButtons(listBase.Report != null);
			UpdateButtonState();
		}

		/// <summary>
		/// Each button handler re-queries button states after running its action, since the action
		/// can change which layer actions are allowed.
		/// </summary>
		private void SendLayerToBack(object sender, EventArgs e)
		{
			listBase.DesignerService?.ExecuteAction(DesignerAction.LayerSendToBack);
			UpdateButtonState();
		}

		private void BringLayerToFront(object sender, EventArgs e)
		{
			listBase.DesignerService?.ExecuteAction(DesignerAction.LayerBringToFront);
			UpdateButtonState();
		}

		private void RemoveLayer(object sender, EventArgs e)
		{
			listBase.DesignerService?.ExecuteAction(DesignerAction.DeleteLayer);
			UpdateButtonState();
		}

		private void AddNewLayer(object sender, EventArgs e)
		{
			listBase.DesignerService?.ExecuteAction(DesignerAction.AddLayer);
			UpdateButtonState();
		}

		/// <summary>
		/// UpdateButtonState runs right after the blanket assignment, so the final enabled values
		/// come from the per-action queries.
		/// </summary>
		private void EnableAllButtons(bool enable)
		{
			_btnNew.Enabled = _btnRemove.Enabled = _btnSendToBack.Enabled = _btnBringToFront.Enabled = enable;
			UpdateButtonState();
		}

		private void UpdateButtonState()
		{
			_btnNew.Enabled = QueryActionEnabled(DesignerAction.AddLayer);
			_btnRemove.Enabled = QueryActionEnabled(DesignerAction.DeleteLayer);
			_btnBringToFront.Enabled = QueryActionEnabled(DesignerAction.LayerBringToFront);
			_btnSendToBack.Enabled = QueryActionEnabled(DesignerAction.LayerSendToBack);
		}

		/// <summary>
		/// Returns the service's answer when a DesignerService is set. The null case is left to
		/// IfNotNull.
		/// </summary>
		private bool QueryActionEnabled(DesignerAction action)
			=> GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull(listBase.DesignerService, x => x.QueryActionEnabled(action));

		#region FOR_TESTS_ONLY
		internal LayerDesigner SelectedLayer => listBase.SelectedLayer;
		internal ICoreSelectionTrackService SelectionService => listBase.SelectionService;
		internal CustomGridView FOR_TESTS_ONLY_DataGrid => listBase.DataGridView;
		internal bool FOR_TESTS_ONLY_Visible => listBase._visible;
		#endregion

		#region IObservableColorableControl

		/// <summary>
		/// These theming members forward to the inner list, so colour changes apply to the grid it
		/// owns.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action ColorsChanged
		{
			get => ((IObservableColorableControl) listBase).ColorsChanged;
			set => ((IObservableColorableControl) listBase).ColorsChanged = value;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Action<IColorableControl> ReApplyColors
		{
			get => ((IColorableControl) listBase).ReApplyColors;
			set => ((IColorableControl) listBase).ReApplyColors = value;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<IColorableControl> GetChildControls() => ((IColorableControl) listBase).GetChildControls();

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<ColorableElement> GetElements() => ((IColorableControl)listBase).GetElements();

		#endregion
	}
}
