/*
 * Provides a design-time dialog for editing a GradientEffect through an embedded preview control.
 * Start clones the incoming value and hands the clone to the preview control. OnOkButtonClick
 * makes a clone of the preview's effect the dialog's Value when the result is OK. It then clears
 * the preview effect whether or not OK was confirmed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class GradientEffectUI : FormUIDialog
    {
        #region フィールド

        private GradientEffectPreviewControl _previewControl;
        #endregion

        #region コンストラクタ
        public GradientEffectUI(GradientEffectEditor editor)
            : base()
        {
            InitializeComponent ();
            this.Text = SR.GetString ( "GradientEffectUI.Text" );
        }
        public GradientEffectUI()
            : this ( null )
        {
        }
        #endregion

        protected override void OnLoad ( EventArgs e )
        {
            base.OnLoad ( e );
            // These high tab indices put OK and No after the preview control, which has TabIndex
            // 2, in the tab order.
            this.OkButton.TabIndex = 100;
            this.NoButton.TabIndex = 101;
        }

        #region コンポーネント デザイナで生成されたコード

        private void InitializeComponent()
        {
            this._previewControl = new GradientEffectPreviewControl ();
            this.ShowInTaskbar = false;
            this.SuspendLayout ();
            // 
            // _previewControl
            // 
            this._previewControl.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Bottom )
                        | AnchorStyles.Left )
                        | AnchorStyles.Right ) );
            this._previewControl.Location = new Point ( 12, 12 );
            this._previewControl.Name = "gradientEffectPreviewControl1";
            this._previewControl.Size = new Size ( 498, 276 );
            this._previewControl.TabIndex = 2;
            // 
            // GradientEffectUI
            // 
            this.AutoScaleDimensions = new SizeF ( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size ( 518, 330 );
            this.Controls.Add ( this._previewControl );
            this.Name = "GradientEffectUI";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GradientEffect Dialog";
            this.Controls.SetChildIndex ( this._previewControl, 0 );
            this.ResumeLayout ( false );
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._previewControl != null)
                {
                    this._previewControl.Dispose ();
                }
            }
            base.Dispose ( disposing );
        }

        #endregion

        public override void Start ( ITypeDescriptorContext context, IWindowsFormsEditorService editorService, object value )
        {
            this.SetDefaultValue ( ( GradientEffect ) value );
            base.Start ( context, editorService, value );
        }

        internal void SetDefaultValue( GradientEffect value )
        {
            // A null value is passed to the preview control unchanged.
            if ( value != null )
            {
                // for can not load binding source case
                value = ( GradientEffect ) value.Clone ();
            }
            _previewControl.SetDefaultValue ( value );
        }

        internal override void OnOkButtonClick ()
        {
            base.OnOkButtonClick ();
            if ( this.DialogResult == DialogResult.OK )
            {
                // The clone is read before the next line clears the preview effect, and later
                // changes to the preview's object cannot reach Value.
                GradientEffect gradientEffect = ( GradientEffect ) this._previewControl.PreviewEffect.Clone ();
                this.Value = gradientEffect;
            }
            // This runs for every result of the base handler, so a cancelled dialog also drops its
            // preview effect.
            this._previewControl.PreviewEffect = null;
        }
    }
}
