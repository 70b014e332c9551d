/*
 * A borderless, themed find dialog that builds its layout in code, binds its controls to a
 * FindDialogViewModel, and shows or hides itself when the model's IsVisible changes. Set
 * OwnerControl and call BindToModel after construction, because the visibility listener calls
 * OwnerControl.FindForm. A close request only hides the form through the view model, so the same
 * instance is shown again later. The header panel works as a drag handle by sending a native
 * caption message.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal class FindDialogForm : Form
	{
		private UITheme _mode = UITheme.Dark;
		private FindDialogViewModel _viewModel;

		private TableLayoutPanel tableLayoutPanel;
		private System.ComponentModel.IContainer components;
		private Label lblError;
		private CheckBox cbMatchCase;
		private CheckBox cbMatchWholeWord;
		private ModernUIButton btnCancel;
		private ModernUIButton btnNext;
		private Label lblFind;
		private ComboBox tbSearch;
		private ModernUIButton btnPrev;
		private ErrorProvider errorProvider;
		private CloseButton btnClose;
		private Label formLabel;
		private Panel headerPanel = new Panel();
		private Panel searchPanel = new Panel();
		private Panel searchSettings = new Panel();

		public const int WM_NCLBUTTONDOWN = 0xA1;
		public const int HT_CAPTION = 0x2;

		[DllImportAttribute("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImportAttribute("user32.dll")]
		public static extern bool ReleaseCapture();

		/// <summary>
		/// Holds every subscription made in BindToModel, so disposing the form also detaches it
		/// from the view model.
		/// </summary>
		private readonly DisposablesCollection _listeners = new DisposablesCollection();

		public FindDialogForm(UITheme mode)
		{
			_mode = mode;
			InitializeComponent();
			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			// This taking place here because in the initializecomponent 
			//localizing the strings from resource file performed in the end
			this.LocalizeComponent();
			// This is the header panel created inside InitializeComponent, which replaces the
			// field's initial instance, so the drag handler goes on the panel that is actually
			// shown.
			headerPanel.MouseDown += MouseDownDrag;
			btnClose.Click += (x, y) => { Close(); };
			WindowsShadow.ApplyShadows(this);
		}

		/// <summary>
		/// Builds a seven-row table with the header in row 0, search in row 2, options in row 3,
		/// error text in row 4 and cancel in row 5. Rows 1 and 6 stay empty as spacers. Row heights
		/// are percentages (15/5/20/15/20/20/5). The dark theme uses a white body with a
		/// ModernColors.Main header, and the light theme uses the system control colour.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FindDialogForm));
			lblError = new Label();
			cbMatchCase = new CheckBox();
			cbMatchWholeWord = new CheckBox();
			btnCancel = new ModernUIButton();
			btnNext = new ModernUIButton();
			lblFind = new Label();
			tbSearch = new ComboBox();
			btnPrev = new ModernUIButton();
			btnClose = new CloseButton(_mode);
			errorProvider = new ErrorProvider(components);
			((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();

			resources.ApplyResources(lblError, "lblError");
			lblError.Name = "lblError";

			resources.ApplyResources(cbMatchCase, "cbMatchCase");
			cbMatchCase.Name = "cbMatchCase";

			resources.ApplyResources(cbMatchWholeWord, "cbMatchWholeWord");
			cbMatchWholeWord.Name = "cbMatchWholeWord";

			btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(btnCancel, "btnCancel");
			btnCancel.Name = "btnCancel";

			btnNext.DialogResult = DialogResult.OK;
			resources.ApplyResources(btnNext, "btnNext");
			btnNext.Name = "btnNext";

			resources.ApplyResources(lblFind, "lblFind");
			lblFind.Name = "lblFind";

			resources.ApplyResources(tbSearch, "tbSearch");
			tbSearch.Name = "tbSearch";

			btnPrev.DialogResult = DialogResult.OK;
			resources.ApplyResources(btnPrev, "btnPrev");
			btnPrev.Name = "btnPrev";

			errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			errorProvider.ContainerControl = this;

			AcceptButton = btnNext;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.None;
			ShowIcon = false;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FindDialogForm";
			ShowInTaskbar = false;
			this.Text = string.Empty;

			tableLayoutPanel = new TableLayoutPanel();
			tableLayoutPanel.BackColor = Color.White;
			tableLayoutPanel.Dock = DockStyle.Fill;
			tableLayoutPanel.ColumnCount = 3;
			tableLayoutPanel.RowCount = 7;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 15f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 5f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 20f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 15f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 20f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 20f });
			tableLayoutPanel.RowStyles.Add(new RowStyle { SizeType = SizeType.Percent, Height = 5f });

			headerPanel = new Panel();
			headerPanel.Dock = DockStyle.Fill;
			headerPanel.Margin = new Padding(0);
			headerPanel.Name = "headerPanel";

			btnClose.Dock = DockStyle.Right;
			btnClose.FlatAppearance.BorderSize = 0;
			btnClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(199, 64, 49);
			btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(196, 43, 28);
			btnClose.FlatStyle = FlatStyle.Flat;
			btnClose.Location = new Point(213, 0);
			btnClose.Name = "close";
			btnClose.Size = new Size(40, 40);

			formLabel = new Label
			{
				ForeColor = _mode == UITheme.Dark ? Color.White : Color.Black,
				Font = DefaultFontFactory.DefaultWinFormsFont,
				Text = strings.FindDialogForm_Text,
				TextAlign = ContentAlignment.MiddleLeft,
				Dock = DockStyle.Left,
				Margin = System.Windows.Forms.Padding.Empty,
				AutoSize = true,
				Padding = new System.Windows.Forms.Padding(10, 5, 0, 0)
			};
			headerPanel.Controls.Add(formLabel);
			headerPanel.Controls.Add(btnClose);

			searchPanel = new Panel();
			searchPanel.Dock = DockStyle.Fill;
			searchPanel.Padding = new Padding(10, 0, 10, 0);
			searchPanel.Name = "searchPanel";

			var searchBoxPanel = new Panel();
			searchBoxPanel.Dock = DockStyle.Fill;
			searchBoxPanel.Padding = new Padding(0, 4, 20, 0);
			searchBoxPanel.Name = "searchPanel";
			searchBoxPanel.Controls.Add(tbSearch);
			searchBoxPanel.Controls.Add(lblFind);
			lblFind.Dock = DockStyle.Left;
			tbSearch.Dock = DockStyle.Left;
			btnNext.Dock = DockStyle.Right;
			btnPrev.Dock = DockStyle.Right;
			searchPanel.Controls.Add(btnNext);
			searchPanel.Controls.Add(btnPrev);
			searchPanel.Controls.Add(searchBoxPanel);

			searchSettings = new Panel();
			searchSettings.Dock = DockStyle.Fill;
			searchSettings.Padding = new Padding(12, 0, 10, 1);
			searchSettings.Name = "searchSettings";
			cbMatchCase.Dock = DockStyle.Left;
			cbMatchWholeWord.Dock = DockStyle.Left;
			searchSettings.Controls.Add(cbMatchCase);
			searchSettings.Controls.Add(cbMatchWholeWord);

			btnCancel.Dock = DockStyle.Right;
			var cancelPanel = new Panel();
			cancelPanel.Dock = DockStyle.Fill;
			cancelPanel.Padding = new Padding(10, 0, 10, 0);
			cancelPanel.Name = "cancelPanel";
			cancelPanel.Controls.Add(btnCancel);

			var errorPanel = new Panel();
			errorPanel.Dock = DockStyle.Fill;
			errorPanel.Padding = new Padding(10, 0, 25, 0);
			errorPanel.Name = "errorPanel";
			errorPanel.Controls.Add(lblError);
			lblError.Dock = DockStyle.Fill;

			if (_mode == UITheme.Dark)
			{
				tableLayoutPanel.BackColor = Color.White;
				headerPanel.BackColor = ModernColors.Main;
				searchPanel.BackColor = Color.White;
				searchSettings.BackColor = Color.White;
				cancelPanel.BackColor = Color.White;
				searchBoxPanel.BackColor = Color.White;
			}
			else
			{
				headerPanel.BackColor = Color.FromArgb(240, 243, 249);
				searchPanel.BackColor = SystemColors.Control;
				tableLayoutPanel.BackColor = SystemColors.Control;
				searchSettings.BackColor = SystemColors.Control;
				cancelPanel.BackColor = SystemColors.Control;
				searchBoxPanel.BackColor = SystemColors.Control;
			}

			btnCancel.SetMode(_mode);
			btnNext.SetMode(_mode);
			btnPrev.SetMode(_mode);

			tableLayoutPanel.Controls.Add(headerPanel, 0, 0);
			tableLayoutPanel.Controls.Add(searchPanel, 0, 2);
			tableLayoutPanel.Controls.Add(searchSettings, 0, 3);
			tableLayoutPanel.Controls.Add(errorPanel, 0, 4);
			tableLayoutPanel.Controls.Add(cancelPanel, 0, 5);
			Controls.Add(tableLayoutPanel);

			((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			formLabel.Text = strings.FindDialogForm_Text;
			btnCancel.Text = strings.FindDialogForm_btnCancelText;
			btnNext.Text = strings.FindDialogForm_btnNextText;
			btnPrev.Text = strings.FindDialogForm_btnPrevText;
			cbMatchCase.Text = strings.FindDialogForm_cbMatchCaseText;
			cbMatchWholeWord.Text = strings.FindDialogForm_cbMatchWholeWordText;
			lblFind.Text = strings.FindDialogForm_lblFindText;
			this.Text = strings.FindDialogForm_Text;
		}

		internal sealed class CloseButton : Button
		{
			private UITheme _mode = UITheme.Dark;
			public CloseButton(UITheme mode)
			{
				_mode = mode;
			}
			protected override void OnPaint(PaintEventArgs pevent)
			{
				base.OnPaint(pevent);
                // Half the length of each stroke of the X. On a 40x40 button the lines run from
                // (15,15) to (25,25) and from (15,25) to (25,15).
                var shift = 5;
				Pen blackPen = new Pen(new SolidBrush(_mode == UITheme.Dark ? Color.White : Color.Black), 1);
				Rectangle r = new Rectangle(0, 0, Width, Height);
				pevent.Graphics.DrawLine(blackPen, r.X + r.Width / 2 - shift, r.Y + r.Height / 2 - shift, r.X + r.Width / 2 + shift, r.Y + r.Height / 2 + shift);
				pevent.Graphics.DrawLine(blackPen, r.X + r.Width / 2 - shift, r.Y + r.Height / 2 + shift, r.X + r.Width / 2 + shift, r.Y + r.Height / 2 - shift);
			}
		}
		public Control OwnerControl { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_listeners.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public void BindToModel(FindDialogViewModel viewModel)
		{
			// A null model throws here, before any binding is made.
			_viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

			_listeners.Add(
				_viewModel.Listen(m => m.IsVisible, () =>
				{
					if (_viewModel.IsVisible)
					{
						// If the owner sits inside a form, the dialog is owned by that form and
						// centred on it. Otherwise OwnerControl becomes the owner and the dialog
						// is centred on the screen.
						var top = OwnerControl.FindForm();
						if (top != null)
						{
							Show(top);
							base.CenterToParent();
							return;
						}
						Show(OwnerControl);
                        base.CenterToScreen();
                    }
					else
					{
						Hide();
						// After hiding, the owner's form is brought forward so focus returns to
						// the viewer.
						var top = OwnerControl.FindForm();
						if (top != null)
							((Control)top).BringToFront();
					}
				}),
				tbSearch.TwoWayBind(_viewModel, m => m.SearchString, (m, s) => m.SearchString = s, new ComboBoxTextAdapter(tbSearch)),
				btnNext.Bind(_viewModel.FindNext),
				btnPrev.Bind(_viewModel.FindPrevious),
				btnCancel.Bind(_viewModel.Close),
				cbMatchWholeWord.TwoWayBind(_viewModel, vm => vm.MatchWholeWord, (m, b) => m.MatchWholeWord = b, new CheckBoxAdapter(cbMatchWholeWord)),
				cbMatchCase.TwoWayBind(_viewModel, vm => vm.MatchCase, (m, b) => m.MatchCase = b, new CheckBoxAdapter(cbMatchCase)),
				lblError.Bind(_viewModel, (model) => model.Status, (lbl, status) =>
				{
					// NotFind shows the beginning-of-pages message and EndOfPage shows the
					// end-of-pages message, each also as an error icon. Any other status clears
					// both.
					switch (status)
					{
						case FindStatus.NotFind:
							lbl.Text = strings.FindDialogViewModel_BeginninOfPages;
							errorProvider.SetError(lbl, strings.FindDialogViewModel_BeginninOfPages);
							break;
						case FindStatus.EndOfPage:
							lbl.Text = strings.FindDialogViewModel_EndOfPages;
							errorProvider.SetError(lbl, strings.FindDialogViewModel_EndOfPages);
							break;
						default:
							lbl.Text = string.Empty;
							errorProvider.SetError(lbl, null);
							break;
					}
				}),
				_viewModel.ListenCollection(m => m.SearchHistory, args =>
				{
					SyncSearchHistory();
				})
			);

			// Fills the combo box with any history that existed before the collection listener was
			// attached.
			SyncSearchHistory();
		}

		/// <summary>
		/// load items from view model to combo box
		/// </summary>
		private void SyncSearchHistory()
		{
			// Clears the list before the null check, so an unbound form shows an empty list. Each
			// change rebuilds the whole list.
			tbSearch.Items.Clear();
			if (_viewModel == null)
				return;
			foreach (var item in _viewModel.SearchHistory)
			{
				tbSearch.Items.Add(item);
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps the form alive. Setting IsVisible to false makes the listener hide
			// the form instead.
			e.Cancel = true;
			base.OnClosing(e);
			_viewModel.IsVisible = false;
		}

		private void MouseDownDrag(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ReleaseCapture();
				// Releasing capture and then posting a caption mouse-down makes Windows start its
				// native window move, as if the title bar had been pressed.
				SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
			}
		}

		protected override void WndProc(ref Message m)
		{
			// Non-client hit-test messages are returned before base processing, so the default
			// handler never classifies points on this borderless form.
			if (m.Msg == 0x0084/*NCHITTEST*/) return;
			base.WndProc(ref m);
		}
	}
}
