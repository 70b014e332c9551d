/*
 * Hosts one replaceable preview control docked to fill a captioned group box. Setting
 * PreviewControl removes the current control from the group box, docks the new one to Fill, and
 * adds it in its place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class FormatPreviewUserControl : UserControl
	{
		private IContainer components;
		private GroupBox previewGroupBox;
		private Control preview;

		public Control PreviewControl
		{
			get
			{
				return preview;
			}
			set
			{
				// Assigning the same control again is ignored; otherwise the old control is
				// removed before the new one is added, so the group box holds only one preview.
				if( preview != value )
				{
					this.previewGroupBox.Controls.Remove( preview );
					this.preview = value;
					this.preview.Dock = DockStyle.Fill;
					this.previewGroupBox.Controls.Add( preview );
				}
			}
		}

		public FormatPreviewUserControl()
		{
			InitializeComponent();
			// The resource caption replaces the "Preview" text set in InitializeComponent.
			this.previewGroupBox.Text = SR.GetString( "FormatPreviewUserControl.previewGroupBox" );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.previewGroupBox = new GroupBox();
			this.preview = new Control();
			this.previewGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// previewGroupBox
			// 
			this.previewGroupBox.Controls.Add( this.preview );
			this.previewGroupBox.Dock = DockStyle.Fill;
			this.previewGroupBox.Location = new Point( 0, 0 );
			this.previewGroupBox.Name = "previewGroupBox";
			this.previewGroupBox.Padding = new Padding( 10 );
			this.previewGroupBox.Size = new Size( 380, 57 );
			this.previewGroupBox.TabIndex = 0;
			this.previewGroupBox.TabStop = false;
			this.previewGroupBox.Text = "Preview";
			// 
			// preview
			// 
			this.preview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.preview.Location = new Point( 13, 19 );
			this.preview.Name = "preview";
			this.preview.Size = new Size( 297, 25 );
			this.preview.TabIndex = 0;
			// 
			// FormatPreviewUserControl
			// 
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add( this.previewGroupBox );
			this.Name = "FormatPreviewUserControl";
			this.Size = new Size( 380, 57 );
			this.previewGroupBox.ResumeLayout( false );
			this.ResumeLayout( false );
		}
	}
}
