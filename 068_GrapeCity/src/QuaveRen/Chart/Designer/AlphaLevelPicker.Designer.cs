namespace GrapeCity.QuaveRen.Chart.Designer
{
  partial class AlphaLevelPicker
  {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
    private System.ComponentModel.Container components = null;

		#region Vendor designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlphaLevelPicker));
      this.tbAlpha = new System.Windows.Forms.TrackBar();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.panelSample = new FlickerFreePanel();
      this.label3 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.tbAlpha)).BeginInit();
      this.SuspendLayout();
      // 
      // tbAlpha
      // 
      resources.ApplyResources(this.tbAlpha, "tbAlpha");
      this.tbAlpha.LargeChange = 32;
      this.tbAlpha.Maximum = 255;
      this.tbAlpha.Name = "tbAlpha";
      this.tbAlpha.SmallChange = 16;
      this.tbAlpha.TickFrequency = 0;
      this.tbAlpha.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
      this.tbAlpha.Scroll += new System.EventHandler(this.tbAlpha_Scroll);
      this.tbAlpha.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbAlpha_MouseUp);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // panelSample
      // 
      resources.ApplyResources(this.panelSample, "panelSample");
      this.panelSample.Name = "panelSample";
      this.panelSample.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSample_Paint);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // AlphaLevelPicker
      // 
      this.Controls.Add(this.panelSample);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.tbAlpha);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label3);
      this.Name = "AlphaLevelPicker";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.tbAlpha)).EndInit();
      this.ResumeLayout(false);

    }
		#endregion

    private System.Windows.Forms.TrackBar tbAlpha;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private FlickerFreePanel panelSample;
  }
}
