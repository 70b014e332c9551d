namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource
{
    partial class JsonQueryDesignerForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TreeView jsonTree;
        private System.Windows.Forms.TextBox query;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox enableMultiDatasetsMode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JsonQueryDesignerForm));
            this.okButton = new System.Windows.Forms.Button();
            this.jsonTree = new System.Windows.Forms.TreeView();
            this.query = new System.Windows.Forms.TextBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.enableMultiDatasetsMode = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // jsonTree
            // 
            resources.ApplyResources(this.jsonTree, "jsonTree");
            this.jsonTree.Name = "jsonTree";
            this.jsonTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.jsonTree_AfterCheck);
            this.jsonTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.jsonTree_BeforeCollapse);
            this.jsonTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.jsonTree_BeforeExpand);
            this.jsonTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.jsonTree_AfterSelect);
            this.jsonTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.jsonTree_NodeMouseDoubleClick);
            this.jsonTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.jsonTree_MouseDown);
            // 
            // query
            // 
            resources.ApplyResources(this.query, "query");
            this.query.Name = "query";
            this.query.ReadOnly = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // enableMultiDatasetsMode
            // 
            resources.ApplyResources(this.enableMultiDatasetsMode, "enableMultiDatasetsMode");
            this.enableMultiDatasetsMode.Name = "enableMultiDatasetsMode";
            this.enableMultiDatasetsMode.UseVisualStyleBackColor = true;
            this.enableMultiDatasetsMode.CheckedChanged += new System.EventHandler(this.enableMultiDatasetsMode_CheckedChanged);
            // 
            // JsonQueryDesignerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.enableMultiDatasetsMode);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.query);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.jsonTree);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JsonQueryDesignerForm";
            this.Shown += new System.EventHandler(this.JsonQueryDesignerForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
