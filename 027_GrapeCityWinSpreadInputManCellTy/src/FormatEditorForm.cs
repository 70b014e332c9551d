/*
 * Builds a dialog that combines a sample list, a custom format editor, a preview area and
 * OK/Cancel buttons, and keeps the sample list and custom editor in step. Format itself lives in
 * the custom format control. FormatName, Prefix, DefaultPrefix and FormatSettingName are copied
 * into both the sample control and the custom control. Picking a sample copies its format into
 * Format while _lockEvent is set. Typing in the custom control switches the sample list to its
 * custom item only when that lock is off, so a sample pick does not immediately flip the list to
 * custom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class FormatEditorForm : Form
	{
		internal virtual BaseFormatUserControl GetCustomFormatSelectUserControl
		{
			get
			{
				return customFormatSelectUserControl1;
			}
		}

		/// <summary>
		/// Called from InitializeComponent during base construction, so an override can supply a
		/// different sample control but runs before the subclass constructor body.
		/// </summary>
		protected virtual SampleGroupBoxUserControl CreateFormatSampleUserControl
		{
			get
			{
				return new SampleGroupBoxUserControl();
			}
		}

		public SampleGroupBoxUserControl GetSampleUserControl
		{
			get
			{
				return sampleGroupBoxUserControl1;
			}
		}

		/// <summary>
		/// データ形式の名称を指定します。 
		/// </summary>
		/// <seealso cref="FormatEditorForm" />
		public string FormatName
		{
			get
			{
				return sampleGroupBoxUserControl1.FormatName;
			}
			set
			{
				sampleGroupBoxUserControl1.FormatName = value;
				// The setter writes both child controls so their label lookups use the same name;
				// the getter reads only the sample control.
				this.GetCustomFormatSelectUserControl.FormatName = value;
			}
		}

		/// <summary>
		///  ユーザーリソースファイルの指定接頭語で定義されていない
		/// 　ラベル情報に対してのデフォルトの接頭語を取得、設定します。 .
		/// </summary>
		public virtual string DefaultPrefix
		{
			get
			{
				return sampleGroupBoxUserControl1.DefaultPrefix;
			}
			set
			{
				sampleGroupBoxUserControl1.DefaultPrefix = value;
				this.GetCustomFormatSelectUserControl.DefaultPrefix = value;
			}
		}

		/// <summary>
		///  ユーザーが選択したサンプルを保存するレジストリを取得、設定します。 
		/// </summary>
		public virtual string FormatSettingName
		{
			get
			{
				return sampleGroupBoxUserControl1.FormatSettingName;
			}
			set
			{
				sampleGroupBoxUserControl1.FormatSettingName = value;
				this.GetCustomFormatSelectUserControl.FormatSettingName = value;
			}
		}

		/// <summary>
		///  ユーザーリソースファイルの接頭語を取得、設定します。 
		/// </summary>
		public virtual string Prefix
		{
			get
			{
				return sampleGroupBoxUserControl1.Prefix;
			}
			set
			{
				sampleGroupBoxUserControl1.Prefix = value;
				this.GetCustomFormatSelectUserControl.Prefix = value;
			}
		}

		/// <summary>
		/// サンプルを表示するコントロールを取得、設定します。 
		/// </summary>
		public virtual Control PreviewControl
		{
			get
			{
				return formatPreviewUserControl1.PreviewControl;
			}
			set
			{
				formatPreviewUserControl1.PreviewControl = value;
			}
		}

		/// <summary>
		/// リザルト情報を取得します。 
		/// </summary>
		public virtual List<string> Result
		{
			// Wraps Format in a one-element list; the type editors pass this list to their field
			// builders and read Result[0].
			get
			{
				List<string> results = new List<string>( 1 );
				results.Add( this.Format );
				return results;
			}
		}

		/// <summary>
		/// 書式を取得、設定します。 
		/// </summary>
		public virtual string Format
		{
			get
			{
				return this.GetCustomFormatSelectUserControl.Format;
			}
			set
			{
				// Assigning the current value does nothing and raises no FormatChanged; only a
				// real change is written and announced.
				if( value != this.GetCustomFormatSelectUserControl.Format )
				{
					this.GetCustomFormatSelectUserControl.Format = value;
					OnFormatChanged( EventArgs.Empty );
				}
			}
		}

		//// Events

		public event EventHandler FormatChanged;

		protected void OnFormatChanged( EventArgs eventArgs )
		{
			if( this.FormatChanged != null )
			{
				this.FormatChanged( this, eventArgs );
			}
		}

		/// <summary>
		/// With no preview supplied, an empty Control serves as the placeholder preview.
		/// </summary>
		public FormatEditorForm()
			: this( new Control() )
		{
		}

		public FormatEditorForm( Control previewControl )
		{
			this.InitializeComponent();

			this.button2.Text = SR.GetString( "FormatEditorForm.button2" );

			this.ShowInTaskbar = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;

			// InitializeComponent already placed a default preview; assigning through the setter
			// swaps that preview out for the supplied control.
			this.formatPreviewUserControl1.PreviewControl = previewControl;

			this.StartPosition = FormStartPosition.CenterParent;

			// Guarded because GetCustomFormatSelectUserControl is virtual and an override could
			// return null.
			if( GetCustomFormatSelectUserControl != null )
			{
				GetCustomFormatSelectUserControl.FormatTextChanged += delegate( object e, EventArgs g )
				{
					if( !_lockEvent )
					{
						sampleGroupBoxUserControl1.SelectCustom();
					}
				};
			}
		}

		protected void sampleGroupBoxUserControl1_FormatModified( object sender, EventArgs e )
		{
			// While the sample list is on its custom item its format is not copied, so text the
			// user typed is not overwritten.
			if( sampleGroupBoxUserControl1.CustomItemSelected )
				return;
			// The lock stops the FormatTextChanged raised by the assignment below from selecting
			// the custom item; finally clears it even if the setter throws.
			_lockEvent = true;
			try
			{
				this.Format = sampleGroupBoxUserControl1.Format;
			}
			finally
			{
				_lockEvent = false;
			}
		}

		/// <summary>
		/// True only while sampleGroupBoxUserControl1_FormatModified is writing Format.
		/// </summary>
		protected bool _lockEvent;

		private IContainer components;
		protected SampleGroupBoxUserControl sampleGroupBoxUserControl1;
		protected FormatPreviewUserControl formatPreviewUserControl1;
		protected Button button1;
		protected Button button2;
		protected CustomFormatSelectUserControl customFormatSelectUserControl1;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// button1 returns OK and button2 returns Cancel, and they are set as AcceptButton and
		/// CancelButton, so Enter and Esc close the dialog with the results the type editors test
		/// for.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new Button();
			this.button2 = new Button();
			this.formatPreviewUserControl1 = new FormatPreviewUserControl();
			this.sampleGroupBoxUserControl1 = this.CreateFormatSampleUserControl;
			this.customFormatSelectUserControl1 = new CustomFormatSelectUserControl();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = DialogResult.OK;
			this.button1.Location = new Point( 218, 431 );
			this.button1.Name = "button1";
			this.button1.Size = new Size( 80, 25 );
			this.button1.TabIndex = 10;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.DialogResult = DialogResult.Cancel;
			this.button2.Location = new Point( 304, 431 );
			this.button2.Name = "button2";
			this.button2.Size = new Size( 80, 25 );
			this.button2.TabIndex = 11;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// formatPreviewUserControl1
			// 
			this.formatPreviewUserControl1.Location = new Point( 12, 344 );
			this.formatPreviewUserControl1.Name = "formatPreviewUserControl1";
			this.formatPreviewUserControl1.Size = new Size( 372, 57 );
			this.formatPreviewUserControl1.TabIndex = 2;
			// 
			// sampleGroupBoxUserControl1
			// 
			this.sampleGroupBoxUserControl1.DefaultPrefix = null;
			this.sampleGroupBoxUserControl1.Format = null;
			this.sampleGroupBoxUserControl1.FormatName = null;
			this.sampleGroupBoxUserControl1.FormatSettingName = "CharMaskFormatSetting";
			this.sampleGroupBoxUserControl1.Location = new Point( 12, 12 );
			this.sampleGroupBoxUserControl1.Name = "sampleGroupBoxUserControl1";
			this.sampleGroupBoxUserControl1.Prefix = null;
			this.sampleGroupBoxUserControl1.Size = new Size( 372, 259 );
			this.sampleGroupBoxUserControl1.TabIndex = 0;
			this.sampleGroupBoxUserControl1.FormatChanged += new EventHandler( this.sampleGroupBoxUserControl1_FormatModified );
			// 
			// customFormatSelectUserControl1
			// 
			this.customFormatSelectUserControl1.DefaultPrefix = null;
			this.customFormatSelectUserControl1.Format = "";
			this.customFormatSelectUserControl1.FormatName = null;
			this.customFormatSelectUserControl1.FormatSettingName = "CharMaskFormatSetting";
			this.customFormatSelectUserControl1.Location = new Point( 12, 278 );
			this.customFormatSelectUserControl1.Name = "customFormatSelectUserControl1";
			this.customFormatSelectUserControl1.Prefix = null;
			this.customFormatSelectUserControl1.Size = new Size( 372, 60 );
			this.customFormatSelectUserControl1.TabIndex = 1;
			// 
			// FormatEditorForm
			// 
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new Size( 396, 468 );
			this.Controls.Add( this.button2 );
			this.Controls.Add( this.button1 );
			this.Controls.Add( this.formatPreviewUserControl1 );
			this.Controls.Add( this.sampleGroupBoxUserControl1 );
			this.Controls.Add( this.customFormatSelectUserControl1 );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "FormatEditorForm";
			this.Text = "FormatEditorForm";
			this.ResumeLayout( false );
		}
	}
}
