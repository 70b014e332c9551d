/*
 * Toolbar above the connection string box: it paints a title on its left and holds right-aligned
 * items for editing the string, a wait animation, validation and the expression editor. Owners
 * identify a clicked item through the Is...Item checks and toggle buttons and the animation with
 * the Show, Enable and Disable methods; the edit button and the animation start hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class ConnectionStringToolbar : ToolbarEx
	{
		private ToolbarButton _editButton;
		private ToolbarButton _validateButton;

		private ToolbarButton _buildExpressionButton;
		private ToolbarAnimatedImageItem _waitImageItem;

		private const int ToolbarHeight = 32;

		public void DisableValidateButton()
		{
			_validateButton.Enabled = false;
		}

		public void EnabledValidateButton()
		{
			_validateButton.Enabled = true;
		}

		public void DisableBuildExpressionButton()
		{
			_buildExpressionButton.Enabled = false;
		}

		public void EnableBuildExpressionButton()
		{
			_buildExpressionButton.Enabled = true;
		}

		public bool IsBuildExpressionItem(ToolbarExItem item)
		{
			return item == _buildExpressionButton;
		}

		public bool IsValidateItem(ToolbarExItem item)
		{
			return item == _validateButton;
		}

		public bool IsEditItem(ToolbarExItem item)
		{
			return item == _editButton;
		}
		public ConnectionStringToolbar(IServiceProvider serviceProvider)
			: base(serviceProvider, null)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			//
			// waitImageItem
			//
			_waitImageItem = new ToolbarAnimatedImageItem { Alignment = LeftRightAlignment.Right, Visible = false };

			//
			// validateButton
			//
			_validateButton = new ToolbarButton(ServiceProvider)
			{
				Image = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.validate),
				Text = DataSourceSmartPanel.ToolTipValidateDataSource
			};
			_validateButton.Control.AccessibleName = DataSourceSmartPanel.ValidateDataSourceBtn_AccessibleName;
			_validateButton.Alignment = LeftRightAlignment.Right;

			//
			// buildExpressionButton
			//
			_buildExpressionButton = new ToolbarButton(ServiceProvider)
			{
				Image = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.expressionEditor),
				Text = DataSourceSmartPanel.ToolTipExressionEditor,
				Alignment = LeftRightAlignment.Right
			};

			_buildExpressionButton.Control.AccessibleName = DataSourceSmartPanel.DataSourceExpressionEditorBtn_AccessibleName;

			//
			//EditButton
			//
			_editButton = new ToolbarButton(ServiceProvider)
			{
				Text = DataSourceSmartPanel.BuidConnectionStringButton,
				Image = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.EditDataElement),
				Alignment = LeftRightAlignment.Right,
				Visible = false,
				Enabled = true
			};
			_editButton.Control.AccessibleName = DataSourceSmartPanel.BuidConnectionStringBtn_AccessibleName;
			var toolbarSeparator = new ToolbarSeparator
			{
				Alignment = LeftRightAlignment.Right
			};

			Items.Add(toolbarSeparator);
			Items.Add(_editButton);
			Items.Add(_waitImageItem);
			Items.Add(_validateButton);
			Items.Add(_buildExpressionButton);
			

			Height = ToolbarHeight;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string text = DataSourceSmartPanel.ConnectionStringToolbarTitle;

			base.OnPaint(e);

			// The title is drawn after the base paint so it sits on top of the background; with a
			// 32-pixel client height and a 13-pixel font the integer centring puts it 9 pixels
			// down.
			var origin = ClientRectangle.Location;

			//draw description on Toolbar control
			origin.Y = origin.Y + (ClientSize.Height - Font.Height) / 2;
			e.Graphics.DrawString(text, Font, SystemBrushes.ControlText, origin);
		}

		public void ShowEditButton()
		{
			_editButton.Visible = true;
		}

		public void ShowWaitImage(bool showImage)
		{
			_waitImageItem.Visible = showImage;
		}
	}
}
