/*
 * Designer page that edits a mask cell type's field list through an embedded format editor and
 * keeps both sides in step. Editor changes go through SyncFormat, which rebuilds the cell type's
 * Fields from the editor's Format and restores the earlier fields if that fails. Assigning
 * EditComponent loads the current format string into the editor and subscribes to the Fields
 * collection, so outside changes flow back to the editor. The two flags stop each direction from
 * echoing the other's writes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// MaskCellTypePropertyPageForFormat
	/// </summary>
    internal class MaskCellTypeFormatPage : CellTypePropertyPageBase
	{

        private GcMaskFieldFormatEditor formatEditor;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
            formatEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.GcMaskFieldFormatEditor();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // formatEditor
            // 
            this.formatEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formatEditor.FormatName = null;
            this.formatEditor.FormatSettingName = "MaskFormatSetting";
            this.formatEditor.Location = new System.Drawing.Point(0, 0);
            this.formatEditor.Name = "formatEditor";
            this.formatEditor.Size = new System.Drawing.Size(600, 400);
            this.formatEditor.TabIndex = 0;
            this.formatEditor.FormatChanged += new System.EventHandler(formatEditor1_FormatChanged);
            this.formatEditor.FormatEditorTextChanged += new System.EventHandler(this.formatEditor_FormatEditorTextChanged);
            this.Controls.Add(this.formatEditor);
            this.Name = "MaskFormatPage";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		#region ctor

		/// <summary>
		/// MaskCellTypePropertyPageForFormat
		/// </summary>
		public MaskCellTypeFormatPage()
		{
			// この呼び出しは、Windows フォーム デザイナで必要です。
			InitializeComponent();
            // The settings below overwrite the designer-set FormatName, which is null there.
            this.Dock = DockStyle.Fill;

            formatEditor.FormatName = "Format";
            formatEditor.FormatSettingName = "MaskFormatSetting";

            formatEditor.SamplePrefix = "EditFormatEditor.";
            formatEditor.SampleDefaultPrefix = "FormatEditor.";

            formatEditor.CustomPrefix = "EditFormatEditor.";
            formatEditor.CustomDefaultPrefix = "FormatEditor.";
		}

		protected override void LoadComponent()
		{
			base.LoadComponent();
        }

        #endregion

        #region Event

        private void formatEditor1_FormatChanged(object sender, EventArgs e)
        {
            SyncFormat();
        }

        #endregion

        #region Method

        private void SyncFormat()
        {
            // While the editor is being loaded from the cell type, or Fields are being rewritten
            // here, editor events are ignored so the two sides don't feed each other in a loop.
            if (ValueIsChanging || RecommendedValueIsChanging)
            {
                return;
            }
            Spread.InputMan.CellType.GcMaskCellType mask = EditComponent as Spread.InputMan.CellType.GcMaskCellType;
            if (mask != null)
            {
                ValueIsChanging = true;
                RecommendedValueIsChanging = true;
                // Snapshot the current fields before clearing, so a failed AddRange can put them
                // back.
                Spread.InputMan.CellType.Fields.MaskFieldInfo[] previousFields = new Spread.InputMan.CellType.Fields.MaskFieldInfo[mask.Fields.Count];
                mask.Fields.CopyTo(previousFields, 0);
                try
                {
                    // Clear and AddRange raise CollectionChanged, and ValueIsChanging keeps
                    // Fields_CollectionChanged from pushing the half-built format back into the
                    // editor.
                    mask.Fields.Clear();
                    mask.Fields.AddRange(formatEditor.Format);
                }
                catch
                {
                    mask.Fields.Clear();
                    mask.Fields.AddRange(previousFields);
                }
                finally
                {
                    // Runs even if the restore itself throws, so later edits are not silently
                    // ignored.
                    ValueIsChanging = false;
                    RecommendedValueIsChanging = false;
                }
            }
        }

        private void formatEditor_FormatEditorTextChanged(object sender, EventArgs e)
        {
            SyncFormat();
        }

        private bool ValueIsChanging;
        private bool RecommendedValueIsChanging;

        internal override object EditComponent
        {
            get
            {
                return base.EditComponent;
            }
            set
            {
                base.EditComponent = value;
                if (value != null && value is Spread.InputMan.CellType.GcMaskCellType)
                {
                    // Suppresses SyncFormat for the editor events raised by the assignment below.
                    ValueIsChanging = true;
                    formatEditor.Format = ((Spread.InputMan.CellType.GcMaskCellType)value).Fields.GetFormatString();
                    ((Spread.InputMan.CellType.GcMaskCellType)value).Fields.CollectionChanged -= Fields_CollectionChanged;
                    ((Spread.InputMan.CellType.GcMaskCellType)value).Fields.CollectionChanged += Fields_CollectionChanged;
                    ValueIsChanging = false;
                }
            }
        }

        private void Fields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            Spread.InputMan.CellType.GcMaskCellType mask = EditComponent as Spread.InputMan.CellType.GcMaskCellType;
            // Skipped while this page is writing Fields, so only outside changes refresh the
            // editor.
            if (mask != null && !ValueIsChanging)
            {
                formatEditor.Format = mask.Fields.GetFormatString();
            }
        }
        #endregion

    }
}
