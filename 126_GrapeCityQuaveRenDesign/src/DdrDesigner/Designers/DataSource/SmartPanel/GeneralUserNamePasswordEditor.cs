/*
 * Lets the user edit the user name, the password and the save-password flag of a connection
 * builder, and keeps them in sync both ways. When the text boxes are validated, their values are
 * written to the builder's "User Id" and "Password" keys, and the checkbox sets SavePassword.
 * Change events from the builder read the values back through UpdateUI. _suppressUIUpdate is set
 * while the editor writes its own values, so the events those writes cause do not overwrite the
 * controls. DoLayout positions the controls by hand and caches the resulting size until the next
 * OnLayout. GetDesiredSize returns that cached size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class GeneralUserNamePasswordEditor : DesignerActionContainer
	{
		private readonly IAdvancedConnectionBuilder _connectionBuilder;
		ControlGroupHeadingLabel _labelLogonCaption;
		LabelEx _labelUserName;
		TextBoxEx _textBoxUserName;
		LabelEx _labelPassword;
		TextBoxEx _textBoxPassword;
		CheckBoxEx _checkBoxSaveMyPassword;
		/// <summary>
		/// Stays false while the controls are being created, so any layout that runs early skips
		/// positioning.
		/// </summary>
		bool _isInitialized;
		/// <summary>
		/// Size.Empty means the layout must be computed again.
		/// </summary>
		Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// While true, UpdateUI and SetInitialSavePasswordState return without touching the
		/// controls.
		/// </summary>
		public bool _suppressUIUpdate;

		public GeneralUserNamePasswordEditor(IServiceProvider serviceProvider, IAdvancedConnectionBuilder connectionBuilder)
			: base(serviceProvider, false)
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException("connectionBuilder");
			}

			_connectionBuilder = connectionBuilder;
			// Both handlers are removed in Dispose. Removing with a new delegate works because
			// delegates compare equal when their target and method match.
			_connectionBuilder.ConnectionStringChanged += new EventHandler(OnConnectionStringChanged);
			_connectionBuilder.ConnectionPropertyChanged += new EventHandler(OnConnectionPropertyChanged);

			InitializeComponents();

			// The fields are filled from the builder only when its connection string is constant,
			// both here and in OnConnectionStringChanged.
			if (_connectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
				// This runs after UpdateUI, so it overrides the checkbox state that Persist
				// Security Info produced.
				SetInitialSavePasswordState();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _connectionBuilder != null)
			{
				_connectionBuilder.ConnectionStringChanged -= new EventHandler(OnConnectionStringChanged);
				_connectionBuilder.ConnectionPropertyChanged -= new EventHandler(OnConnectionPropertyChanged);
			}

			base.Dispose(disposing);
		}

		private void InitializeComponents()
		{
			_isInitialized = false;
			_labelLogonCaption = new ControlGroupHeadingLabel(ServiceProvider);
			_textBoxUserName = new TextBoxEx(ServiceProvider, null);
			_labelUserName = new LabelEx(ServiceProvider, null);
			_textBoxPassword = new TextBoxEx(ServiceProvider, null);
			_labelPassword = new LabelEx(ServiceProvider, null);
			_checkBoxSaveMyPassword = new CheckBoxEx(this.ServiceProvider);

			// All children are added while layout is suspended, so DoLayout runs once the set is
			// complete.
			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();

				_labelLogonCaption.Dock = DockStyle.Top;
				_labelLogonCaption.Text = DataSourceSmartPanel.LogonToServer;
				_labelUserName.Text = DataSourceSmartPanel.UserName;
				_labelUserName.AutoSize = true;
				_labelUserName.TextAlign = ContentAlignment.MiddleRight;
				_labelUserName.Indentions = 1;
				((Control)_textBoxUserName).Validated += new EventHandler(OnControlValidated);
				_labelPassword.Text = DataSourceSmartPanel.Password;
				_labelPassword.AutoSize = true;
				_labelPassword.TextAlign = ContentAlignment.MiddleRight;
				_labelPassword.Indentions = 1;
				_textBoxPassword.PasswordChar = '*';
				((Control)_textBoxPassword).Validated += new EventHandler(OnControlValidated);
				_checkBoxSaveMyPassword.Text = DataSourceSmartPanel.SaveMyPassword;
				_checkBoxSaveMyPassword.CheckedChanged += new EventHandler(OnCheckboxCheckedChanged);

				this.Controls.Add(_labelLogonCaption);
				this.Controls.Add(_labelUserName);
				this.Controls.Add(_textBoxUserName);
				this.Controls.Add(_labelPassword);
				this.Controls.Add(_textBoxPassword);
				this.Controls.Add(_checkBoxSaveMyPassword);
			}

			_isInitialized = true;
		}

		/// <summary>
		/// Validated fires for both text boxes, and each time both values are written back to the
		/// builder.
		/// </summary>
		private void OnControlValidated(object sender, EventArgs e)
		{
			UpdateLogonInfo();
		}

		void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_connectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		/// <summary>
		/// Unlike connection string changes, property changes refresh the fields even when the
		/// string is not constant.
		/// </summary>
		void OnConnectionPropertyChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// The flag stops the setter's change events from re-reading Persist Security Info into the
		/// checkbox while it is being changed. The finally block clears the flag even if the setter
		/// throws.
		/// </summary>
		void OnCheckboxCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				this._suppressUIUpdate = true;
				_connectionBuilder.SavePassword = _checkBoxSaveMyPassword.Checked;
			}
			finally
			{
				this._suppressUIUpdate = false;
			}
		}

		private void UpdateUI()
		{
			if (_suppressUIUpdate)
			{
				return;
			}

			_textBoxUserName.Text = _connectionBuilder["User Id"];
			_textBoxPassword.Text = _connectionBuilder["Password"];
			// The comparison ignores case and uses the invariant culture, so "true" or "TRUE"
			// check the box. A null value or any other value unchecks it.
			if (String.Compare(_connectionBuilder["Persist Security Info"], "True", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				_checkBoxSaveMyPassword.Checked = true;
			}
			else
			{
				_checkBoxSaveMyPassword.Checked = false;
			}
		}

		void SetInitialSavePasswordState()
		{
			if (_suppressUIUpdate)
			{
				return;
			}

			// The loop body runs only when the password is non-empty, so the box ends up checked
			// only if both the password and the user name are non-empty. For example, password
			// "abc" with an empty user name goes through three iterations without any effect and
			// then unchecks the box.
			for (int i = _textBoxPassword.Text.Length; i > 0; i--)
			{
				if (_textBoxUserName.Text.Length > 0)
				{
					_checkBoxSaveMyPassword.Checked = true;
					return;
				}
			}

			_checkBoxSaveMyPassword.Checked = false;
		}

		private void UpdateLogonInfo()
		{
			try
			{
				this._suppressUIUpdate = true;
				// Each assignment can raise builder events. The flag keeps them from reloading the
				// text boxes between the two writes.
				_connectionBuilder["User Id"] = _textBoxUserName.Text;
				_connectionBuilder["Password"] = _textBoxPassword.Text;
			}
			finally
			{
				this._suppressUIUpdate = false;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clearing the cache makes DoLayout compute the layout again for the new bounds.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		Size DoLayout()
		{
			SuspendLayout();

			// Before initialization this does nothing and returns Size.Empty.
			if (_cachedLayoutSize.IsEmpty && _isInitialized)
			{
				using (new SuspendLayoutTransaction(this, suppressParentLayout: true))
				{
					int y;

					// Logon to server caption
					int x = _labelLogonCaption.GetIndention(ControlRendering);
					int w = ClientSize.Width;
					// Only X and Width are applied, so the caption keeps its own height and stays
					// at the top.
					_labelLogonCaption.SetBounds(x, y = 0, w - x, 0, BoundsSpecified.X | BoundsSpecified.Width);

					int gap = _labelLogonCaption.GetGap(ControlRendering, _labelUserName);

					// User name caption
					y = _labelLogonCaption.Bottom + gap;
					x = _labelUserName.GetIndention(ControlRendering);
					int gutter = _labelUserName.GetGutter(ControlRendering, _textBoxUserName);
					// Each label takes half of the width to the right of its indention, minus half
					// the gutter. For example, with width 300, indention 10 and gutter 8, the
					// label gets (290)/2 - 4 = 141. If the label keeps that width, the text box
					// starts at 10 + 141 + 8 = 159 and is 141 wide.
					int _w = (ClientSize.Width - x) / 2 - gutter / 2;
					_labelUserName.SetBounds(x, y, _w, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					// User name value
					_textBoxUserName.SetBounds(_labelUserName.Right + gutter, y, w - (_labelUserName.Right + gutter), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = _labelUserName.GetGap(ControlRendering, _labelPassword);

					// Password caption
					y = _textBoxUserName.Bottom + gap;
					// The password row uses the user name label's indention and gutter, and its
					// text box starts at _labelUserName.Right, so both text boxes line up.
					x = _labelUserName.GetIndention(ControlRendering);
					gutter = _labelUserName.GetGutter(ControlRendering, _textBoxUserName);
					_w = (ClientSize.Width - x) / 2 - gutter / 2;
					_labelPassword.SetBounds(x, y, _w, _labelPassword.Height, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					// Password value
					_textBoxPassword.SetBounds(_labelUserName.Right + gutter, y, w - (_labelUserName.Right + gutter), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = _labelPassword.GetGap(ControlRendering, _checkBoxSaveMyPassword);

					// Save my password caption
					y = _textBoxPassword.Bottom + gap;
					// The checkbox starts at the password box's left edge, so it sits under the
					// input column.
					_checkBoxSaveMyPassword.SetBounds(_textBoxPassword.Left, y, w - _textBoxPassword.Left, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					y = _checkBoxSaveMyPassword.Bottom;
					// The cached height is the checkbox's bottom, which is the total content
					// height. The width is the control's current width.
					_cachedLayoutSize = new Size(this.Width, y);
				}
			}

			ResumeLayout(false);
			return _cachedLayoutSize;
		}

		/// <summary>
		/// availableSize is ignored, and the size comes from the cache or from a fresh layout.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
