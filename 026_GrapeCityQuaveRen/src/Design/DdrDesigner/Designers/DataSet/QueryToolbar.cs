/*
 * Provides the query toolbar strip: it paints a query label at its left and holds right-aligned
 * design, validate and expression editor buttons, plus a wait animation that starts hidden. The
 * buttons are exposed as ToolbarExItem properties so the owner can wire their actions. The owner
 * toggles the wait animation and the design button's tooltip at run time. The strip reports a
 * fixed height to layout.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
    internal sealed class QueryToolbar : ToolbarEx, ILayoutElement
    {
        /// <summary>
        /// Fixed at construction; when false, the design button is created hidden and stays hidden.
        /// </summary>
        private readonly bool _designSupport;
        private ToolbarButton _validateButton;
        private ToolbarButton _buildExpressionButton;
        private ToolbarAnimatedImageItem _waitImageItem;
        private ToolbarButton _designButton;

        public ToolbarExItem ValidateItem
        {
            get
            {
                return this._validateButton;
            }
        }

        public ToolbarExItem BuildExpressionItem
        {
            get
            {
                return this._buildExpressionButton;
            }
        }

        public ToolbarExItem DesignItem
        {
            get
            {
                return this._designButton;
            }
        }

        /// <summary>
        /// Ignored without design support, so callers cannot reveal a button the toolbar was built
        /// without.
        /// </summary>
        internal bool DesignButtonVisible
        {
            set
            {
                if (this._designSupport)
                    this._designButton.Visible = value;
            }
        }

        public QueryToolbar(IServiceProvider serviceProvider, bool designSupport)
          : base(serviceProvider, null)
        {
            this._designSupport = designSupport;
            this.InitializeComponent();
        }

        /// <summary>
        /// Every item is right-aligned, so their placement follows the order they are added to
        /// Items.
        /// </summary>
        private void InitializeComponent()
        {
            this.Height = 32;
            this._waitImageItem = new ToolbarAnimatedImageItem();
            this._waitImageItem.Alignment = LeftRightAlignment.Right;
            this._waitImageItem.Visible = false;
            this._designButton = new ToolbarButton(ServiceProvider)
            {
                Image = Design.Resources.Ddr.Resources.MakeTransparent((Image)CommonResources.EditDataElement),
                Text = Design.Resources.CommonResources.TipEditWithQueryDesigner,
                Alignment = LeftRightAlignment.Right,
                Visible = this._designSupport
            };
            this._designButton.Control.AccessibleName = Design.Resources.CommonResources.QueryDesignerBtn_AccessibleName;
            this._validateButton = new ToolbarButton(ServiceProvider)
            {
                Image = Design.Resources.Ddr.Resources.MakeTransparent((Image)CommonResources.validate),
                Text = Design.Resources.CommonResources.ToolTipValidateDataSet,
                Alignment = LeftRightAlignment.Right
            };
            this._validateButton.Control.AccessibleName = Design.Resources.CommonResources.QueryValidateBtn_AccessibleName;
            this._buildExpressionButton = new ToolbarButton(ServiceProvider)
            {
                Image = Design.Resources.Ddr.Resources.MakeTransparent((Image)CommonResources.expressionEditor),
                Text = Design.Resources.CommonResources.ToolTipExressionEditor,
                Alignment = LeftRightAlignment.Right
            };
            this._buildExpressionButton.Control.AccessibleName = Design.Resources.CommonResources.QueryExpressionEditorBtn_AccessibleName;
            ToolbarSeparator toolbarSeparator = new ToolbarSeparator();
            toolbarSeparator.Alignment = LeftRightAlignment.Right;
            this.Items.Add((ToolbarExItem)toolbarSeparator);
            this.Items.Add((ToolbarExItem)this._waitImageItem);
            this.Items.Add((ToolbarExItem)this._designButton);
            this.Items.Add((ToolbarExItem)this._validateButton);
            this.Items.Add((ToolbarExItem)this._buildExpressionButton);
        }

        /// <summary>
        /// The label is drawn after base painting so it stays on top of the toolbar background. It
        /// is centred vertically: with Height 32 and a 13-pixel font, Y moves down by (32 - 13) / 2
        /// = 9.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            string text = CommonResources.LabelQuery;
            base.OnPaint(e);
            Point location = this.ClientRectangle.Location;
            location.Y += (this.ClientSize.Height - this.Font.Height) / 2;
            e.Graphics.DrawString(text, this.Font, SystemBrushes.ControlText, (PointF)location);
        }

        public void ShowWaitImage(bool showImage)
        {
            this._waitImageItem.Visible = showImage;
        }

        /// <summary>
        /// The width follows whatever is offered, while the height stays at the toolbar's own
        /// Height, 32 unless changed.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, this.Height);
        }

        internal void SetDesignerTooltip(string tooltip)
        {
            this._designButton.Text = tooltip;
        }
    }
}
