using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  partial class ToolStripAnnotationDropDown
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private ToolStripButton tbTextAnnotation;
    private ToolStripButton tbCircleAnnotation;
    private ToolStripButton tbSquareAnnotation;
    private ToolStripButton tbArrowAnnotation;
    private ToolStripButton tbLineAnnotation;
    private ToolStripButton tbBalloonAnnotation;
    private ToolStripButton tbImageAnnotation;


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolStripAnnotationDropDown));
      this.tbBalloonAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbImageAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbTextAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbCircleAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbSquareAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbArrowAnnotation = new System.Windows.Forms.ToolStripButton();
      this.tbLineAnnotation = new System.Windows.Forms.ToolStripButton();
      this.SuspendLayout();
      // 
      // tbBalloonAnnotation
      // 
      this.tbBalloonAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbBalloonAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Balloon;
      resources.ApplyResources(this.tbBalloonAnnotation, "tbBalloonAnnotation");
      this.tbBalloonAnnotation.Name = "tbBalloonAnnotation";
      // 
      // tbImageAnnotation
      // 
      this.tbImageAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbImageAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.ImageAnnotation;
      resources.ApplyResources(this.tbImageAnnotation, "tbImageAnnotation");
      this.tbImageAnnotation.Name = "tbImageAnnotation";
      // 
      // tbTextAnnotation
      // 
      this.tbTextAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbTextAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Text;
      resources.ApplyResources(this.tbTextAnnotation, "tbTextAnnotation");
      this.tbTextAnnotation.Name = "tbTextAnnotation";
      // 
      // tbCircleAnnotation
      // 
      this.tbCircleAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbCircleAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Circle;
      resources.ApplyResources(this.tbCircleAnnotation, "tbCircleAnnotation");
      this.tbCircleAnnotation.Name = "tbCircleAnnotation";
      // 
      // tbSquareAnnotation
      // 
      this.tbSquareAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbSquareAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Square;
      resources.ApplyResources(this.tbSquareAnnotation, "tbSquareAnnotation");
      this.tbSquareAnnotation.Name = "tbSquareAnnotation";
      // 
      // tbArrowAnnotation
      // 
      this.tbArrowAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbArrowAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Arrow;
      resources.ApplyResources(this.tbArrowAnnotation, "tbArrowAnnotation");
      this.tbArrowAnnotation.Name = "tbArrowAnnotation";
      // 
      // tbLineAnnotation
      // 
      this.tbLineAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbLineAnnotation.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_Line;
      resources.ApplyResources(this.tbLineAnnotation, "tbLineAnnotation");
      this.tbLineAnnotation.Name = "tbLineAnnotation";
      // 
      // ToolStripAnnotationDropDown
      // 
      this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbTextAnnotation,
            this.tbCircleAnnotation,
            this.tbSquareAnnotation,
            this.tbArrowAnnotation,
            this.tbBalloonAnnotation,
            this.tbLineAnnotation,
            this.tbImageAnnotation});
      this.ResumeLayout(false);

    }

    #endregion
  }
}
