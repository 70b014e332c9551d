/*
 * Builds the 32-pixel-high toolbar for a dataset query editor, which paints a query label on its
 * left and holds right-aligned items: a separator, a hidden wait animation, a query designer
 * button, a validate button and an expression editor button. Callers reach the three buttons
 * through the item properties, and toggle the wait animation and the designer button. The designer
 * button can only become visible if the toolbar was built with design support.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Drawing;
using GrapeCity.QuaveRen.Design.Services.Images;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
	internal sealed class QueryToolbar : ToolbarEx, ILayoutElement
	{
		#region Private Fields

		/// <summary>
		/// Fixed at construction; the DesignButtonVisible setter checks it, so the designer button
		/// cannot be shown on a toolbar created without design support.
		/// </summary>
		private readonly bool _designSupport;
		private ToolbarButton _validateButton;
		private ToolbarButton _buildExpressionButton;
		private ToolbarAnimatedImageItem _waitImageItem;
		private ToolbarButton _designButton;
		#endregion

		#region Public Fields

		public ToolbarExItem ValidateItem => _validateButton;

		public ToolbarExItem BuildExpressionItem => _buildExpressionButton;

		public ToolbarExItem DesignItem => _designButton;

		internal bool DesignButtonVisible
		{
			set
			{
				// Setting true on a toolbar built with designSupport false is ignored, and the
				// button stays hidden.
				if (_designSupport)
					_designButton.Visible = value;
			}
		}
		#endregion

		#region Constructors

		public QueryToolbar(IServiceProvider serviceProvider, bool designSupport) : base(serviceProvider, null)
		{
			_designSupport = designSupport;
			// Must run after _designSupport is assigned, because InitializeComponent reads it for
			// the designer button's initial visibility.
			InitializeComponent();
		}
		#endregion

		#region Methods

		private void InitializeComponent()
		{
			Height = 32;

			//
			// _waitImageItem
			//
			_waitImageItem = new ToolbarAnimatedImageItem()
			{
				Alignment = LeftRightAlignment.Right,
				Visible = false
			};

			//
			//  _designButton
			//
			_designButton = new ToolbarButton(ServiceProvider)
			{
				Image = ImageHelper.MakeTransparentCopy(Resources.CommonResources.EditDataElement),
				Text = Resources.CommonResources.TipEditWithQueryDesigner,
				Alignment = LeftRightAlignment.Right,
				Visible = _designSupport
			};
			_designButton.Control.AccessibleName = Resources.CommonResources.QueryDesignerBtn_AccessibleName;


			//
			// _validateButton
			//
			_validateButton = new ToolbarButton(ServiceProvider)
			{
				Image = ImageHelper.MakeTransparentCopy(Resources.CommonResources.validate),
				Text = Resources.CommonResources.ToolTipValidateDataSet,
				Alignment = LeftRightAlignment.Right
			};
			_validateButton.Control.AccessibleName = Resources.CommonResources.QueryValidateBtn_AccessibleName;

			//
			// _buildExpressionButton
			//
			_buildExpressionButton = new ToolbarButton(ServiceProvider)
			{
				Image = ImageHelper.MakeTransparentCopy(Resources.CommonResources.expressionEditor),
				Text = Resources.CommonResources.ToolTipExressionEditor,
				Alignment = LeftRightAlignment.Right
			};
			_buildExpressionButton.Control.AccessibleName = Resources.CommonResources.QueryExpressionEditorBtn_AccessibleName;

			var separator = new ToolbarSeparator() { Alignment = LeftRightAlignment.Right };
			//
			// ToolbarEx
			//
			Items.Add(separator);
			Items.Add(_waitImageItem);
			Items.Add(_designButton);
			Items.Add(_validateButton);
			Items.Add(_buildExpressionButton);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string paintString = Resources.CommonResources.LabelQuery;
			// The base paints first, so the label drawn afterwards is not painted over.
			base.OnPaint(e);
			Point textpoint = ClientRectangle.Location;
			// Centers the label vertically: with ClientSize.Height 32 and Font.Height 13, integer
			// division of 19 by 2 draws it at Y + 9.
			textpoint.Y = textpoint.Y + (ClientSize.Height - Font.Height) / 2;
			e.Graphics.DrawString(paintString, Font, SystemBrushes.ControlText, textpoint);
		}

		public void ShowWaitImage(bool showImage)
		{
			// Starts hidden, as set in InitializeComponent.
			_waitImageItem.Visible = showImage;
		}

		public Size GetDesiredSize(Size availableSize)
		{
			// Takes all the available width but keeps the toolbar's own height, so a host laying
			// it out as an ILayoutElement does not stretch it vertically.
			return new Size(availableSize.Width, Height);
		}
		#endregion

		#region Internal Methods

		internal void SetDesignerTooltip(string tooltip)
		{
			// Overwrites the designer button's Text, which is first set from the query designer
			// tip resource.
			_designButton.Text = tooltip;
		}
		#endregion
	}
}
