/*
 * Small modal, always-on-top prompt for a style name. OK stores the text box contents in
 * NameFormResult. Cancel stores an empty string, which callers treat as no name. The form has no
 * control box, so its two buttons close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
namespace GrapeCity.QuaveRen.Chart.Win.Styling
{
  /// <summary>
  /// <b>DONOT_USE_THIS_TYPE_DIRECTLY.</b>
  /// </summary>
  internal sealed class StyleNameForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button button2;

    /// <summary>
    /// Null until one of the buttons closes the form.
    /// </summary>
    private string myResult;

    private System.Windows.Forms.ErrorProvider errorProvider;
    private System.ComponentModel.IContainer components;

    /// <include file="./../../doc_en/Win/StyleNameForm.xml" 
    /// path="//StyleNameForm/Property[@name='NameFormResult']/*"/>
    public String NameFormResult
    {
      get
      {
        return myResult;
      }
    }

    /// <include file="./../../doc_en/Win/StyleNameForm.xml" 
    /// path="//StyleNameForm/CTor1/*"/>
    public StyleNameForm( )
    {
      InitializeComponent();
    }

    #region Windows Form Designer generated code
    protected override void Dispose( bool disposing )
    {
      if(disposing && components != null)
      {
        components.Dispose( );
      }
      base.Dispose( disposing );
    }
		
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = 
        new System.ComponentModel.ComponentResourceManager( typeof (StyleNameForm ) );
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // textBox1
      // 
      resources.ApplyResources( this.textBox1, "textBox1" );
      this.textBox1.Name = "textBox1";
      this.textBox1.Validating += new System.ComponentModel.CancelEventHandler(this.textBox1_Validating);
      // 
      // label1
      // 
      resources.ApplyResources( this.label1, "label1" );
      this.label1.Name = "label1";
      // 
      // button1
      // 
      resources.ApplyResources( this.button1, "button1" );
      this.button1.Name = "button1";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // button2
      // 
      resources.ApplyResources( this.button2, "button2" );
      this.button2.CausesValidation = false;
      this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button2.Name = "button2";
      this.button2.Click += new System.EventHandler(this.button2_Click);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      resources.ApplyResources( this.errorProvider, "errorProvider" );
      // 
      // StyleNameForm
      // 
      resources.ApplyResources( this, "$this" );
      this.AcceptButton = this.button1;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.CancelButton = this.button2;
      this.ControlBox = false;
      this.Controls.Add(button2);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.textBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "StyleNameForm";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.TopMost = true;
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private void button1_Click( object sender, System.EventArgs e )
    {
      // The text is kept untrimmed, so leading or trailing spaces become part of the name.
      myResult = this.textBox1.Text;
      this.Close();
    }

    private void button2_Click( object sender, System.EventArgs e )
    {
      myResult = string.Empty;
      this.Close();
    }

    /// <summary>
    /// Rejects a name that is empty after trimming by showing the error icon and cancelling
    /// validation. button2 has CausesValidation turned off, so Cancel still works when the box is
    /// empty.
    /// </summary>
    private void textBox1_Validating( object sender, System.ComponentModel.CancelEventArgs e )
    {
      if ( this.textBox1.Text.Trim().Length == 0 )
      {
        this.errorProvider.SetError( sender as Control, string.Format( strings.StyleNameFormEmptyStyleName, this.textBox1.Text ) );
        e.Cancel = true;
      }
      else
        this.errorProvider.SetError( sender as Control, string.Empty );
    }
  }
}
