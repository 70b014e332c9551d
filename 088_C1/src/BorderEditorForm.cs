internal partial class BorderEditorForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Builds the dialog's controls, wires their handlers, and fills four read-only preview sheets,
	/// starting on the fourth.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.

		this.components = new System.ComponentModel.Container();
		FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(BorderEditorForm));
		FarPoint.Win.ComplexBorder complexBorder1 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder2 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder3 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder4 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder5 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder6 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder7 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder8 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder9 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder10 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder11 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder12 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder13 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder14 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder15 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder16 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder17 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder18 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder19 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder20 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder21 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder22 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder23 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder24 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder25 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder26 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray));
		FarPoint.Win.ComplexBorder complexBorder27 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder28 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder29 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder30 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder31 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		FarPoint.Win.ComplexBorder complexBorder32 = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Gray), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0), new FarPoint.Win.ComplexBorderSide(System.Drawing.Color.Empty, 0));
		this.presetsLabel = new System.Windows.Forms.Label();
		this.presetsLabel.Paint += new System.Windows.Forms.PaintEventHandler(OnPreviewPaint);
		this.lineGroupBox = new System.Windows.Forms.GroupBox();
		this.colorPickerButton = new System.Windows.Forms.Button();
		this.colorPickerButton.Click += new System.EventHandler(OnColorClicked);
		this.colorSwatch = new System.Windows.Forms.PictureBox();
		this.lineStyleList = new System.Windows.Forms.ListView();
		this.lineStyleList.SelectedIndexChanged += new System.EventHandler(OnLineStyleSelected);
		this.colorLabel = new System.Windows.Forms.Label();
		this.styleLabel = new System.Windows.Forms.Label();
		this.AllBordersButton = new System.Windows.Forms.Button();
		this.AllBordersButton.Click += new System.EventHandler(ClearBorders);
		this.DiagonalDownButton = new System.Windows.Forms.Button();
		this.DiagonalDownButton.Click += new System.EventHandler(ApplyCurrentStyleToAll);
		this.DiagonalUpButton = new System.Windows.Forms.Button();
		this.DiagonalUpButton.Click += new System.EventHandler(ApplyInsideStyle);
		this.borderLabel = new System.Windows.Forms.Label();
		this.borderLabel.Paint += new System.Windows.Forms.PaintEventHandler(OnPreviewPaint);
		this.PreviewAnchor = new System.Windows.Forms.PictureBox();
		this.LeftBorderButton = new System.Windows.Forms.Button();
		this.LeftBorderButton.Click += new System.EventHandler(ToggleTopBorder);
		this.OutlineButton = new System.Windows.Forms.Button();
		this.OutlineButton.Click += new System.EventHandler(ToggleHorizontalInside);
		this.RightBorderButton = new System.Windows.Forms.Button();
		this.RightBorderButton.Click += new System.EventHandler(ToggleRightBorder);
		this.TopBorderButton = new System.Windows.Forms.Button();
		this.TopBorderButton.Click += new System.EventHandler(ToggleBottomBorder);
		this.InsideButton = new System.Windows.Forms.Button();
		this.InsideButton.Click += new System.EventHandler(ToggleVerticalInside);
		this.BottomBorderButton = new System.Windows.Forms.Button();
		this.BottomBorderButton.Click += new System.EventHandler(ToggleLeftBorder);
		this.InsideHorizontalButton = new System.Windows.Forms.Button();
		this.InsideHorizontalButton.Click += new System.EventHandler(ToggleDiagonalUp);
		this.InsideVerticalButton = new System.Windows.Forms.Button();
		this.InsideVerticalButton.Click += new System.EventHandler(ToggleDiagonalDown);
		this.noneLabel = new System.Windows.Forms.Label();
		this.outlineLabel = new System.Windows.Forms.Label();
		insideLabel = new System.Windows.Forms.Label();
		this.notesLabel = new System.Windows.Forms.Label();
		this.applyButton = new System.Windows.Forms.Button();
		this.applyButton.Click += new System.EventHandler(OnOkClicked);
		this.cancelButton = new System.Windows.Forms.Button();
		this.customBorderButton = new System.Windows.Forms.Button();
		this.customBorderButton.Click += new System.EventHandler(OnCustomBorderClicked);
		this.clearBorderButton = new System.Windows.Forms.Button();
		this.clearBorderButton.Click += new System.EventHandler(OnCancelClicked);
		this.SpreadView = new FarPoint.Win.Spread.RalraNo();
		this.singleCellSheet = new FarPoint.Win.Spread.SheetView();
		this.twoRowSheet = new FarPoint.Win.Spread.SheetView();
		this.twoColumnSheet = new FarPoint.Win.Spread.SheetView();
		this.fourCellSheet = new FarPoint.Win.Spread.SheetView();
		this.helpButton = new System.Windows.Forms.Button();
		this.helpButton.Click += new System.EventHandler(ShowHelp);
		this.lineGroupBox.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.colorSwatch)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.PreviewAnchor)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.SpreadView)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.singleCellSheet)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.twoRowSheet)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.twoColumnSheet)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.fourCellSheet)).BeginInit();
		this.SuspendLayout();
		// 
		// BorderLabel_Presets
		// 
		this.presetsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.presetsLabel.Location = new System.Drawing.Point(11, 8);
		this.presetsLabel.Name = "BorderLabel_Presets";
		this.presetsLabel.Size = new System.Drawing.Size(245, 21);
		this.presetsLabel.TabIndex = 0;
		this.presetsLabel.Text = "Presets";
		this.presetsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// BorderLineGroupBox
		// 
		this.lineGroupBox.Controls.Add(this.colorPickerButton);
		this.lineGroupBox.Controls.Add(this.colorSwatch);
		this.lineGroupBox.Controls.Add(this.lineStyleList);
		this.lineGroupBox.Controls.Add(this.colorLabel);
		this.lineGroupBox.Controls.Add(this.styleLabel);
		this.lineGroupBox.Location = new System.Drawing.Point(278, 8);
		this.lineGroupBox.Name = "BorderLineGroupBox";
		this.lineGroupBox.Size = new System.Drawing.Size(204, 303);
		this.lineGroupBox.TabIndex = 0;
		this.lineGroupBox.TabStop = false;
		this.lineGroupBox.Text = "Line";
		// 
		// StyleColorSelect
		// 
		this.colorPickerButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.colorPickerButton.Location = new System.Drawing.Point(162, 261);
		this.colorPickerButton.Name = "StyleColorSelect";
		this.colorPickerButton.Size = new System.Drawing.Size(30, 32);
		this.colorPickerButton.TabIndex = 3;
		this.colorPickerButton.Text = "...";
		this.colorPickerButton.AutoSize = true;
		// 
		// StyleColor
		// 
		this.colorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.colorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.colorSwatch.Location = new System.Drawing.Point(8, 261);
		this.colorSwatch.Name = "StyleColor";
		this.colorSwatch.Size = new System.Drawing.Size(145, 32);
		this.colorSwatch.TabIndex = 20;
		this.colorSwatch.TabStop = false;
		// 
		// ListView_Style
		// 
		this.lineStyleList.FullRowSelect = true;
		this.lineStyleList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.lineStyleList.LabelWrap = false;
		this.lineStyleList.Location = new System.Drawing.Point(7, 33);
		this.lineStyleList.MultiSelect = false;
		this.lineStyleList.Name = "ListView_Style";
		this.lineStyleList.Size = new System.Drawing.Size(183, 197);
		this.lineStyleList.TabIndex = 1;
		this.lineStyleList.UseCompatibleStateImageBehavior = false;
		this.lineStyleList.View = System.Windows.Forms.View.List;
		// 
		// BorderLabel_Color
		// 
		this.colorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.colorLabel.Location = new System.Drawing.Point(7, 236);
		this.colorLabel.Name = "BorderLabel_Color";
		this.colorLabel.Size = new System.Drawing.Size(182, 21);
		this.colorLabel.TabIndex = 18;
		this.colorLabel.Text = "Color:";
		// 
		// BorderLabel_Style
		// 
		this.styleLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.styleLabel.Location = new System.Drawing.Point(7, 15);
		this.styleLabel.Name = "BorderLabel_Style";
		this.styleLabel.Size = new System.Drawing.Size(182, 22);
		this.styleLabel.TabIndex = 0;
		this.styleLabel.Text = "Style:";
		// 
		// Preset_None
		// 
		this.AllBordersButton.ImageIndex = 0;
		this.AllBordersButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.AllBordersButton.Location = new System.Drawing.Point(29, 34);
		this.AllBordersButton.Name = "Preset_None";
		this.AllBordersButton.Size = new System.Drawing.Size(39, 40);
		this.AllBordersButton.TabIndex = 2;
		// 
		// Preset_Outline
		// 
		this.DiagonalDownButton.ImageIndex = 1;
		this.DiagonalDownButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.DiagonalDownButton.Location = new System.Drawing.Point(117, 34);
		this.DiagonalDownButton.Name = "Preset_Outline";
		this.DiagonalDownButton.Size = new System.Drawing.Size(42, 40);
		this.DiagonalDownButton.TabIndex = 4;
		// 
		// Preset_Inside
		// 
		this.DiagonalUpButton.ImageIndex = 3;
		this.DiagonalUpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.DiagonalUpButton.Location = new System.Drawing.Point(197, 34);
		this.DiagonalUpButton.Name = "Preset_Inside";
		this.DiagonalUpButton.Size = new System.Drawing.Size(38, 40);
		this.DiagonalUpButton.TabIndex = 6;
		// 
		// BorderLabel_Border
		// 
		this.borderLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.borderLabel.Location = new System.Drawing.Point(7, 110);
		this.borderLabel.Name = "BorderLabel_Border";
		this.borderLabel.Size = new System.Drawing.Size(256, 22);
		this.borderLabel.TabIndex = 7;
		this.borderLabel.Text = "Border";
		this.borderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// Border_Preview
		// 
		this.PreviewAnchor.BackColor = System.Drawing.Color.White;
		this.PreviewAnchor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.PreviewAnchor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.PreviewAnchor.Location = new System.Drawing.Point(55, 140);
		this.PreviewAnchor.Name = "Border_Preview";
		this.PreviewAnchor.Size = new System.Drawing.Size(149, 124);
		this.PreviewAnchor.TabIndex = 6;
		this.PreviewAnchor.TabStop = false;
		this.PreviewAnchor.Visible = false;
		// 
		// Border_Top
		// 
		this.LeftBorderButton.ImageIndex = 0;
		this.LeftBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.LeftBorderButton.Location = new System.Drawing.Point(BorderEditorForm.MediumDashedIndex, 140);
		this.LeftBorderButton.Name = "Border_Top";
		this.LeftBorderButton.Size = new System.Drawing.Size(31, 33);
		this.LeftBorderButton.TabIndex = 7;
		// 
		// Border_Horizontal
		// 
		this.OutlineButton.ImageIndex = 6;
		this.OutlineButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.OutlineButton.Location = new System.Drawing.Point(BorderEditorForm.MediumDashedIndex, 186);
		this.OutlineButton.Name = "Border_Horizontal";
		this.OutlineButton.Size = new System.Drawing.Size(31, 33);
		this.OutlineButton.TabIndex = 8;
		// 
		// Border_Bottom
		// 
		this.RightBorderButton.ImageIndex = 2;
		this.RightBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.RightBorderButton.Location = new System.Drawing.Point(BorderEditorForm.MediumDashedIndex, 231);
		this.RightBorderButton.Name = "Border_Bottom";
		this.RightBorderButton.Size = new System.Drawing.Size(31, 33);
		this.RightBorderButton.TabIndex = 9;
		// 
		// Border_Left
		// 
		this.TopBorderButton.ImageIndex = 3;
		this.TopBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.TopBorderButton.Location = new System.Drawing.Point(55, 276);
		this.TopBorderButton.Name = "Border_Left";
		this.TopBorderButton.Size = new System.Drawing.Size(31, 34);
		this.TopBorderButton.TabIndex = BorderEditorForm.MediumDashedIndex;
		// 
		// Border_Vertical
		// 
		this.InsideButton.ImageIndex = 7;
		this.InsideButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.InsideButton.Location = new System.Drawing.Point(114, 276);
		this.InsideButton.Name = "Border_Vertical";
		this.InsideButton.Size = new System.Drawing.Size(33, 34);
		this.InsideButton.TabIndex = 11;
		// 
		// Border_Right
		// 
		this.BottomBorderButton.ImageIndex = 5;
		this.BottomBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.BottomBorderButton.Location = new System.Drawing.Point(180, 276);
		this.BottomBorderButton.Name = "Border_Right";
		this.BottomBorderButton.Size = new System.Drawing.Size(32, 34);
		this.BottomBorderButton.TabIndex = 12;
		// 
		// Border_DiagonalUp
		// 
		this.InsideHorizontalButton.ImageIndex = 9;
		this.InsideHorizontalButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.InsideHorizontalButton.Location = new System.Drawing.Point(BorderEditorForm.MediumDashedIndex, 276);
		this.InsideHorizontalButton.Name = "Border_DiagonalUp";
		this.InsideHorizontalButton.Size = new System.Drawing.Size(32, 34);
		this.InsideHorizontalButton.TabIndex = 13;
		// 
		// Border_DiagonalDown
		// 
		this.InsideVerticalButton.ImageIndex = 8;
		this.InsideVerticalButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.InsideVerticalButton.Location = new System.Drawing.Point(225, 276);
		this.InsideVerticalButton.Name = "Border_DiagonalDown";
		this.InsideVerticalButton.Size = new System.Drawing.Size(32, 34);
		this.InsideVerticalButton.TabIndex = BorderEditorForm.AlternateIndex;
		// 
		// BorderLabel_None
		// 
		this.noneLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.noneLabel.Location = new System.Drawing.Point(29, 80);
		this.noneLabel.Name = "BorderLabel_None";
		this.noneLabel.Size = new System.Drawing.Size(63, 21);
		this.noneLabel.TabIndex = 1;
		this.noneLabel.Text = "None";
		// 
		// BorderLabel_Outline
		// 
		this.outlineLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.outlineLabel.Location = new System.Drawing.Point(117, 80);
		this.outlineLabel.Name = "BorderLabel_Outline";
		this.outlineLabel.Size = new System.Drawing.Size(63, 21);
		this.outlineLabel.TabIndex = 3;
		this.outlineLabel.Text = "Outline";
		// 
		// BorderLabel_Inside
		// 
		insideLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		insideLabel.Location = new System.Drawing.Point(197, 80);
		insideLabel.Name = "BorderLabel_Inside";
		insideLabel.Size = new System.Drawing.Size(63, 21);
		insideLabel.TabIndex = 5;
		insideLabel.Text = "Inside";
		// 
		// BorderLabel_Notes
		// 
		this.notesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.notesLabel.Location = new System.Drawing.Point(8, 316);
		this.notesLabel.Name = "BorderLabel_Notes";
		this.notesLabel.Size = new System.Drawing.Size(460, 43);
		this.notesLabel.TabIndex = BorderEditorForm.AlternateIndex;
		// 
		// BorderOkBtn
		// 
		this.applyButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.applyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.applyButton.Location = new System.Drawing.Point(230, 364);
		this.applyButton.Name = "BorderOkBtn";
		this.applyButton.Size = new System.Drawing.Size(80, 24);
		this.applyButton.TabIndex = 16;
		this.applyButton.Text = "Ok";
		// 
		// BorderCancelBtn
		// 
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.cancelButton.Location = new System.Drawing.Point(315, 364);
		this.cancelButton.Name = "BorderCancelBtn";
		this.cancelButton.Size = new System.Drawing.Size(80, 24);
		this.cancelButton.TabIndex = 17;
		this.cancelButton.Text = "Cancel";
		// 
		// BorderCustom_Border
		// 
		this.customBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.customBorderButton.Location = new System.Drawing.Point(278, 318);
		this.customBorderButton.Name = "BorderCustom_Border";
		this.customBorderButton.Size = new System.Drawing.Size(201, 24);
		this.customBorderButton.TabIndex = BorderEditorForm.AlternateIndex;
		this.customBorderButton.Text = "Custom Border...";
		// 
		// BorderClear_BorderBtn
		// 
		this.clearBorderButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.clearBorderButton.Location = new System.Drawing.Point(8, 364);
		this.clearBorderButton.Name = "BorderClear_BorderBtn";
		this.clearBorderButton.Size = new System.Drawing.Size(80, 24);
		this.clearBorderButton.TabIndex = 15;
		this.clearBorderButton.Text = "Clear Border";
		// 
		// RalraNo1
		// 
		this.SpreadView.AutoClipboard = false;
		this.SpreadView.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.Legacy;
		this.SpreadView.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
		this.SpreadView.Location = new System.Drawing.Point(55, 140);
		this.SpreadView.MoveActiveOnFocus = false;
		this.SpreadView.Name = "RalraNo1";
		this.SpreadView.RetainSelectionBlock = false;
		this.SpreadView.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.None;
		this.SpreadView.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
						this.singleCellSheet,
						this.twoRowSheet,
						this.twoColumnSheet,
						this.fourCellSheet});
		this.SpreadView.Size = new System.Drawing.Size(150, 120);
		this.SpreadView.TabIndex = 13;
		this.SpreadView.TabStop = false;
		this.SpreadView.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Always;
		this.SpreadView.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
		this.SpreadView.ActiveSheetIndex = 3;
		// 
		// Sheet1
		// 
		this.singleCellSheet.Reset();
		this.singleCellSheet.SheetName = "Sheet1";
		// Formulas and custom names must be loaded with R1C1 reference style
		this.singleCellSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.singleCellSheet.ColumnCount = 5;
		this.singleCellSheet.RowCount = 5;
		this.singleCellSheet.Cells.Get(0, 0).Locked = true;
		this.singleCellSheet.Cells.Get(0, 1).Locked = true;
		this.singleCellSheet.Cells.Get(0, 2).Locked = true;
		this.singleCellSheet.Cells.Get(0, 3).Locked = true;
		this.singleCellSheet.Cells.Get(0, 4).Locked = true;
		this.singleCellSheet.Cells.Get(1, 0).Locked = true;
		this.singleCellSheet.Cells.Get(1, 1).Border = complexBorder1;
		this.singleCellSheet.Cells.Get(1, 1).Locked = true;
		this.singleCellSheet.Cells.Get(1, 2).Locked = true;
		this.singleCellSheet.Cells.Get(1, 3).Border = complexBorder2;
		this.singleCellSheet.Cells.Get(1, 3).Locked = true;
		this.singleCellSheet.Cells.Get(1, 4).Locked = true;
		this.singleCellSheet.Cells.Get(2, 0).Locked = true;
		this.singleCellSheet.Cells.Get(2, 1).Locked = true;
		this.singleCellSheet.Cells.Get(2, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.singleCellSheet.Cells.Get(2, 2).Locked = true;
		this.singleCellSheet.Cells.Get(2, 2).ParseFormatString = "G";
		this.singleCellSheet.Cells.Get(2, 2).Value = "Text";
		this.singleCellSheet.Cells.Get(2, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.singleCellSheet.Cells.Get(2, 3).Locked = true;
		this.singleCellSheet.Cells.Get(2, 4).Locked = true;
		this.singleCellSheet.Cells.Get(3, 0).Locked = true;
		this.singleCellSheet.Cells.Get(3, 1).Border = complexBorder3;
		this.singleCellSheet.Cells.Get(3, 1).Locked = true;
		this.singleCellSheet.Cells.Get(3, 2).Locked = true;
		this.singleCellSheet.Cells.Get(3, 3).Border = complexBorder4;
		this.singleCellSheet.Cells.Get(3, 3).Locked = true;
		this.singleCellSheet.Cells.Get(3, 4).Locked = true;
		this.singleCellSheet.Cells.Get(4, 0).Locked = true;
		this.singleCellSheet.Cells.Get(4, 1).Locked = true;
		this.singleCellSheet.Cells.Get(4, 2).Locked = true;
		this.singleCellSheet.Cells.Get(4, 3).Locked = true;
		this.singleCellSheet.Cells.Get(4, 4).Locked = true;
		this.singleCellSheet.ColumnHeader.Visible = false;
		this.singleCellSheet.Columns.Get(0).Width = 4F;
		this.singleCellSheet.Columns.Get(1).Width = 7F;
		this.singleCellSheet.Columns.Get(2).Width = 129F;
		this.singleCellSheet.Columns.Get(3).Width = 7F;
		this.singleCellSheet.Columns.Get(4).Width = 4F;
		this.singleCellSheet.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		this.singleCellSheet.OperationMode = FarPoint.Win.Spread.OperationMode.ReadOnly;
		this.singleCellSheet.RowHeader.Visible = false;
		this.singleCellSheet.Rows.Get(0).Height = 4F;
		this.singleCellSheet.Rows.Get(1).Height = 7F;
		this.singleCellSheet.Rows.Get(2).Height = 99F;
		this.singleCellSheet.Rows.Get(3).Height = 7F;
		this.singleCellSheet.Rows.Get(4).Height = 4F;
		this.singleCellSheet.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		// Restore normal A1 reference style
		this.singleCellSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		// 
		// Sheet2
		// 
		this.twoRowSheet.Reset();
		this.twoRowSheet.SheetName = "Sheet2";
		// Formulas and custom names must be loaded with R1C1 reference style
		this.twoRowSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.twoRowSheet.ColumnCount = 5;
		this.twoRowSheet.RowCount = 8;
		this.twoRowSheet.Cells.Get(0, 0).Locked = true;
		this.twoRowSheet.Cells.Get(0, 1).Locked = true;
		this.twoRowSheet.Cells.Get(0, 2).Locked = true;
		this.twoRowSheet.Cells.Get(0, 3).Locked = true;
		this.twoRowSheet.Cells.Get(0, 4).Locked = true;
		this.twoRowSheet.Cells.Get(1, 0).Locked = true;
		this.twoRowSheet.Cells.Get(1, 1).Border = complexBorder5;
		this.twoRowSheet.Cells.Get(1, 1).Locked = true;
		this.twoRowSheet.Cells.Get(1, 2).Locked = true;
		this.twoRowSheet.Cells.Get(1, 3).Border = complexBorder6;
		this.twoRowSheet.Cells.Get(1, 3).Locked = true;
		this.twoRowSheet.Cells.Get(1, 4).Locked = true;
		this.twoRowSheet.Cells.Get(2, 0).Locked = true;
		this.twoRowSheet.Cells.Get(2, 1).Locked = true;
		this.twoRowSheet.Cells.Get(2, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.twoRowSheet.Cells.Get(2, 2).Locked = true;
		this.twoRowSheet.Cells.Get(2, 2).ParseFormatString = "G";
		this.twoRowSheet.Cells.Get(2, 2).RowSpan = 2;
		this.twoRowSheet.Cells.Get(2, 2).Value = "Text";
		this.twoRowSheet.Cells.Get(2, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.twoRowSheet.Cells.Get(2, 3).Locked = true;
		this.twoRowSheet.Cells.Get(2, 4).Locked = true;
		this.twoRowSheet.Cells.Get(3, 0).Locked = true;
		this.twoRowSheet.Cells.Get(3, 1).Border = complexBorder7;
		this.twoRowSheet.Cells.Get(3, 1).Locked = true;
		this.twoRowSheet.Cells.Get(3, 2).Locked = true;
		this.twoRowSheet.Cells.Get(3, 3).Border = complexBorder8;
		this.twoRowSheet.Cells.Get(3, 3).Locked = true;
		this.twoRowSheet.Cells.Get(3, 4).Locked = true;
		this.twoRowSheet.Cells.Get(4, 0).Locked = true;
		this.twoRowSheet.Cells.Get(4, 1).Border = complexBorder9;
		this.twoRowSheet.Cells.Get(4, 1).Locked = true;
		this.twoRowSheet.Cells.Get(4, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.twoRowSheet.Cells.Get(4, 2).Locked = true;
		this.twoRowSheet.Cells.Get(4, 2).ParseFormatString = "G";
		this.twoRowSheet.Cells.Get(4, 2).RowSpan = 2;
		this.twoRowSheet.Cells.Get(4, 2).Value = "Text";
		this.twoRowSheet.Cells.Get(4, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.twoRowSheet.Cells.Get(4, 3).Border = complexBorder10;
		this.twoRowSheet.Cells.Get(4, 3).Locked = true;
		this.twoRowSheet.Cells.Get(4, 4).Locked = true;
		this.twoRowSheet.Cells.Get(5, 0).Locked = true;
		this.twoRowSheet.Cells.Get(5, 1).Locked = true;
		this.twoRowSheet.Cells.Get(5, 2).Locked = true;
		this.twoRowSheet.Cells.Get(5, 3).Locked = true;
		this.twoRowSheet.Cells.Get(5, 4).Locked = true;
		this.twoRowSheet.Cells.Get(6, 0).Locked = true;
		this.twoRowSheet.Cells.Get(6, 1).Border = complexBorder11;
		this.twoRowSheet.Cells.Get(6, 1).Locked = true;
		this.twoRowSheet.Cells.Get(6, 2).Locked = true;
		this.twoRowSheet.Cells.Get(6, 3).Border = complexBorder12;
		this.twoRowSheet.Cells.Get(6, 3).Locked = true;
		this.twoRowSheet.Cells.Get(6, 4).Locked = true;
		this.twoRowSheet.Cells.Get(7, 0).Locked = true;
		this.twoRowSheet.Cells.Get(7, 1).Locked = true;
		this.twoRowSheet.Cells.Get(7, 2).Locked = true;
		this.twoRowSheet.Cells.Get(7, 3).Locked = true;
		this.twoRowSheet.Cells.Get(7, 4).Locked = true;
		this.twoRowSheet.ColumnHeader.Visible = false;
		this.twoRowSheet.Columns.Get(0).Width = 4F;
		this.twoRowSheet.Columns.Get(1).Width = 7F;
		this.twoRowSheet.Columns.Get(2).Width = 128F;
		this.twoRowSheet.Columns.Get(3).Width = 7F;
		this.twoRowSheet.Columns.Get(4).Width = 4F;
		this.twoRowSheet.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		this.twoRowSheet.OperationMode = FarPoint.Win.Spread.OperationMode.ReadOnly;
		this.twoRowSheet.RowHeader.Visible = false;
		this.twoRowSheet.Rows.Get(0).Height = 4F;
		this.twoRowSheet.Rows.Get(1).Height = 7F;
		this.twoRowSheet.Rows.Get(2).Height = 44F;
		this.twoRowSheet.Rows.Get(3).Height = 5F;
		this.twoRowSheet.Rows.Get(4).Height = 4F;
		this.twoRowSheet.Rows.Get(5).Height = 44F;
		this.twoRowSheet.Rows.Get(6).Height = 7F;
		this.twoRowSheet.Rows.Get(7).Height = 4F;
		this.twoRowSheet.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		// Restore normal A1 reference style
		this.twoRowSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		// 
		// Sheet3
		// 
		this.twoColumnSheet.Reset();
		this.twoColumnSheet.SheetName = "Sheet3";
		// Formulas and custom names must be loaded with R1C1 reference style
		this.twoColumnSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.twoColumnSheet.ColumnCount = 8;
		this.twoColumnSheet.RowCount = 5;
		this.twoColumnSheet.Cells.Get(0, 0).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 1).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 2).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 3).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 4).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 5).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 6).Locked = true;
		this.twoColumnSheet.Cells.Get(0, 7).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 0).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 1).Border = complexBorder13;
		this.twoColumnSheet.Cells.Get(1, 1).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 2).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 3).Border = complexBorder14;
		this.twoColumnSheet.Cells.Get(1, 3).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 4).Border = complexBorder15;
		this.twoColumnSheet.Cells.Get(1, 4).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 5).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 6).Border = complexBorder16;
		this.twoColumnSheet.Cells.Get(1, 6).Locked = true;
		this.twoColumnSheet.Cells.Get(1, 7).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 0).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 1).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 2).ColumnSpan = 2;
		this.twoColumnSheet.Cells.Get(2, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.twoColumnSheet.Cells.Get(2, 2).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 2).ParseFormatString = "G";
		this.twoColumnSheet.Cells.Get(2, 2).Value = "Text";
		this.twoColumnSheet.Cells.Get(2, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.twoColumnSheet.Cells.Get(2, 3).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 4).ColumnSpan = 2;
		this.twoColumnSheet.Cells.Get(2, 4).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.twoColumnSheet.Cells.Get(2, 4).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 4).ParseFormatString = "G";
		this.twoColumnSheet.Cells.Get(2, 4).Value = "Text";
		this.twoColumnSheet.Cells.Get(2, 4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.twoColumnSheet.Cells.Get(2, 5).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 6).Locked = true;
		this.twoColumnSheet.Cells.Get(2, 7).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 0).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 1).Border = complexBorder17;
		this.twoColumnSheet.Cells.Get(3, 1).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 2).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 3).Border = complexBorder18;
		this.twoColumnSheet.Cells.Get(3, 3).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 4).Border = complexBorder19;
		this.twoColumnSheet.Cells.Get(3, 4).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 5).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 6).Border = complexBorder20;
		this.twoColumnSheet.Cells.Get(3, 6).Locked = true;
		this.twoColumnSheet.Cells.Get(3, 7).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 0).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 1).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 2).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 3).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 4).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 5).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 6).Locked = true;
		this.twoColumnSheet.Cells.Get(4, 7).Locked = true;
		this.twoColumnSheet.ColumnHeader.Visible = false;
		this.twoColumnSheet.Columns.Get(0).Width = 4F;
		this.twoColumnSheet.Columns.Get(1).Width = 7F;
		this.twoColumnSheet.Columns.Get(3).Width = 5F;
		this.twoColumnSheet.Columns.Get(4).Width = 4F;
		this.twoColumnSheet.Columns.Get(6).Width = 7F;
		this.twoColumnSheet.Columns.Get(7).Width = 4F;
		this.twoColumnSheet.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		this.twoColumnSheet.OperationMode = FarPoint.Win.Spread.OperationMode.ReadOnly;
		this.twoColumnSheet.RowHeader.Visible = false;
		this.twoColumnSheet.Rows.Get(0).Height = 4F;
		this.twoColumnSheet.Rows.Get(1).Height = 7F;
		this.twoColumnSheet.Rows.Get(2).Height = 100F;
		this.twoColumnSheet.Rows.Get(3).Height = 7F;
		this.twoColumnSheet.Rows.Get(4).Height = 4F;
		this.twoColumnSheet.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		// Restore normal A1 reference style
		this.twoColumnSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		// 
		// Sheet4
		// 
		this.fourCellSheet.Reset();
		this.fourCellSheet.SheetName = "Sheet4";
		// Formulas and custom names must be loaded with R1C1 reference style
		this.fourCellSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
		this.fourCellSheet.ColumnCount = 8;
		this.fourCellSheet.RowCount = 8;
		this.fourCellSheet.Cells.Get(0, 0).Locked = true;
		this.fourCellSheet.Cells.Get(0, 1).Locked = true;
		this.fourCellSheet.Cells.Get(0, 2).Locked = true;
		this.fourCellSheet.Cells.Get(0, 3).Locked = true;
		this.fourCellSheet.Cells.Get(0, 4).Locked = true;
		this.fourCellSheet.Cells.Get(0, 5).Locked = true;
		this.fourCellSheet.Cells.Get(0, 6).Locked = true;
		this.fourCellSheet.Cells.Get(0, 7).Locked = true;
		this.fourCellSheet.Cells.Get(1, 0).Locked = true;
		this.fourCellSheet.Cells.Get(1, 1).Border = complexBorder21;
		this.fourCellSheet.Cells.Get(1, 1).Locked = true;
		this.fourCellSheet.Cells.Get(1, 2).Locked = true;
		this.fourCellSheet.Cells.Get(1, 3).Border = complexBorder22;
		this.fourCellSheet.Cells.Get(1, 3).Locked = true;
		this.fourCellSheet.Cells.Get(1, 4).Border = complexBorder23;
		this.fourCellSheet.Cells.Get(1, 4).Locked = true;
		this.fourCellSheet.Cells.Get(1, 5).Locked = true;
		this.fourCellSheet.Cells.Get(1, 6).Border = complexBorder24;
		this.fourCellSheet.Cells.Get(1, 6).Locked = true;
		this.fourCellSheet.Cells.Get(1, 7).Locked = true;
		this.fourCellSheet.Cells.Get(2, 0).Locked = true;
		this.fourCellSheet.Cells.Get(2, 1).Locked = true;
		this.fourCellSheet.Cells.Get(2, 2).ColumnSpan = 2;
		this.fourCellSheet.Cells.Get(2, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.fourCellSheet.Cells.Get(2, 2).Locked = true;
		this.fourCellSheet.Cells.Get(2, 2).ParseFormatString = "G";
		this.fourCellSheet.Cells.Get(2, 2).RowSpan = 2;
		this.fourCellSheet.Cells.Get(2, 2).Value = "Text";
		this.fourCellSheet.Cells.Get(2, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fourCellSheet.Cells.Get(2, 3).Locked = true;
		this.fourCellSheet.Cells.Get(2, 4).ColumnSpan = 2;
		this.fourCellSheet.Cells.Get(2, 4).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.fourCellSheet.Cells.Get(2, 4).Locked = true;
		this.fourCellSheet.Cells.Get(2, 4).ParseFormatString = "G";
		this.fourCellSheet.Cells.Get(2, 4).RowSpan = 2;
		this.fourCellSheet.Cells.Get(2, 4).Value = "Text";
		this.fourCellSheet.Cells.Get(2, 4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fourCellSheet.Cells.Get(2, 5).Locked = true;
		this.fourCellSheet.Cells.Get(2, 6).Locked = true;
		this.fourCellSheet.Cells.Get(2, 7).Locked = true;
		this.fourCellSheet.Cells.Get(3, 0).Locked = true;
		this.fourCellSheet.Cells.Get(3, 1).Border = complexBorder25;
		this.fourCellSheet.Cells.Get(3, 1).Locked = true;
		this.fourCellSheet.Cells.Get(3, 2).Locked = true;
		this.fourCellSheet.Cells.Get(3, 3).Locked = true;
		this.fourCellSheet.Cells.Get(3, 4).Locked = true;
		this.fourCellSheet.Cells.Get(3, 5).Locked = true;
		this.fourCellSheet.Cells.Get(3, 6).Border = complexBorder26;
		this.fourCellSheet.Cells.Get(3, 6).Locked = true;
		this.fourCellSheet.Cells.Get(3, 7).Locked = true;
		this.fourCellSheet.Cells.Get(4, 0).Locked = true;
		this.fourCellSheet.Cells.Get(4, 1).Border = complexBorder27;
		this.fourCellSheet.Cells.Get(4, 1).Locked = true;
		this.fourCellSheet.Cells.Get(4, 2).ColumnSpan = 2;
		this.fourCellSheet.Cells.Get(4, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.fourCellSheet.Cells.Get(4, 2).Locked = true;
		this.fourCellSheet.Cells.Get(4, 2).ParseFormatString = "G";
		this.fourCellSheet.Cells.Get(4, 2).RowSpan = 2;
		this.fourCellSheet.Cells.Get(4, 2).Value = "Text";
		this.fourCellSheet.Cells.Get(4, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fourCellSheet.Cells.Get(4, 3).Locked = true;
		this.fourCellSheet.Cells.Get(4, 4).ColumnSpan = 2;
		this.fourCellSheet.Cells.Get(4, 4).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
		this.fourCellSheet.Cells.Get(4, 4).Locked = true;
		this.fourCellSheet.Cells.Get(4, 4).ParseFormatString = "G";
		this.fourCellSheet.Cells.Get(4, 4).RowSpan = 2;
		this.fourCellSheet.Cells.Get(4, 4).Value = "Text";
		this.fourCellSheet.Cells.Get(4, 4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
		this.fourCellSheet.Cells.Get(4, 5).Locked = true;
		this.fourCellSheet.Cells.Get(4, 6).Border = complexBorder28;
		this.fourCellSheet.Cells.Get(4, 6).Locked = true;
		this.fourCellSheet.Cells.Get(4, 7).Locked = true;
		this.fourCellSheet.Cells.Get(5, 0).Locked = true;
		this.fourCellSheet.Cells.Get(5, 1).Locked = true;
		this.fourCellSheet.Cells.Get(5, 2).Locked = true;
		this.fourCellSheet.Cells.Get(5, 3).Locked = true;
		this.fourCellSheet.Cells.Get(5, 4).Locked = true;
		this.fourCellSheet.Cells.Get(5, 5).Locked = true;
		this.fourCellSheet.Cells.Get(5, 6).Locked = true;
		this.fourCellSheet.Cells.Get(5, 7).Locked = true;
		this.fourCellSheet.Cells.Get(6, 0).Locked = true;
		this.fourCellSheet.Cells.Get(6, 1).Border = complexBorder29;
		this.fourCellSheet.Cells.Get(6, 1).Locked = true;
		this.fourCellSheet.Cells.Get(6, 2).Locked = true;
		this.fourCellSheet.Cells.Get(6, 3).Border = complexBorder30;
		this.fourCellSheet.Cells.Get(6, 3).Locked = true;
		this.fourCellSheet.Cells.Get(6, 4).Border = complexBorder31;
		this.fourCellSheet.Cells.Get(6, 4).Locked = true;
		this.fourCellSheet.Cells.Get(6, 5).Locked = true;
		this.fourCellSheet.Cells.Get(6, 6).Border = complexBorder32;
		this.fourCellSheet.Cells.Get(6, 6).Locked = true;
		this.fourCellSheet.Cells.Get(6, 7).Locked = true;
		this.fourCellSheet.Cells.Get(7, 0).Locked = true;
		this.fourCellSheet.Cells.Get(7, 1).Locked = true;
		this.fourCellSheet.Cells.Get(7, 2).Locked = true;
		this.fourCellSheet.Cells.Get(7, 3).Locked = true;
		this.fourCellSheet.Cells.Get(7, 4).Locked = true;
		this.fourCellSheet.Cells.Get(7, 5).Locked = true;
		this.fourCellSheet.Cells.Get(7, 6).Locked = true;
		this.fourCellSheet.Cells.Get(7, 7).Locked = true;
		this.fourCellSheet.ColumnHeader.Visible = false;
		this.fourCellSheet.Columns.Get(0).Width = 4F;
		this.fourCellSheet.Columns.Get(1).Width = 7F;
		this.fourCellSheet.Columns.Get(3).Width = 5F;
		this.fourCellSheet.Columns.Get(4).Width = 4F;
		this.fourCellSheet.Columns.Get(6).Width = 7F;
		this.fourCellSheet.Columns.Get(7).Width = 4F;
		this.fourCellSheet.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		this.fourCellSheet.OperationMode = FarPoint.Win.Spread.OperationMode.ReadOnly;
		this.fourCellSheet.RowHeader.Visible = false;
		this.fourCellSheet.Rows.Get(0).Height = 4F;
		this.fourCellSheet.Rows.Get(1).Height = 7F;
		this.fourCellSheet.Rows.Get(2).Height = 45F;
		this.fourCellSheet.Rows.Get(3).Height = 5F;
		this.fourCellSheet.Rows.Get(4).Height = 4F;
		this.fourCellSheet.Rows.Get(5).Height = 45F;
		this.fourCellSheet.Rows.Get(6).Height = 7F;
		this.fourCellSheet.Rows.Get(7).Height = 4F;
		this.fourCellSheet.SelectionBackColor = System.Drawing.Color.White;
		this.fourCellSheet.SelectionForeColor = System.Drawing.Color.White;
		this.fourCellSheet.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.None);
		// Restore normal A1 reference style
		this.fourCellSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
		// 
		// BorderHelpBtn
		// 
		this.helpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
		this.helpButton.Location = new System.Drawing.Point(400, 364);
		this.helpButton.Name = "BorderHelpBtn";
		this.helpButton.Size = new System.Drawing.Size(80, 24);
		this.helpButton.TabIndex = 18;
		this.helpButton.Text = "Help";
		// 
		// BorderEditor
		// 
		this.AcceptButton = this.applyButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(491, 400);
		this.Controls.Add(this.helpButton);
		this.Controls.Add(this.SpreadView);
		this.Controls.Add(this.clearBorderButton);
		this.Controls.Add(this.customBorderButton);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.applyButton);
		this.Controls.Add(this.notesLabel);
		this.Controls.Add(insideLabel);
		this.Controls.Add(this.outlineLabel);
		this.Controls.Add(this.noneLabel);
		this.Controls.Add(this.BottomBorderButton);
		this.Controls.Add(this.InsideHorizontalButton);
		this.Controls.Add(this.InsideVerticalButton);
		this.Controls.Add(this.InsideButton);
		this.Controls.Add(this.TopBorderButton);
		this.Controls.Add(this.RightBorderButton);
		this.Controls.Add(this.OutlineButton);
		this.Controls.Add(this.LeftBorderButton);
		this.Controls.Add(this.PreviewAnchor);
		this.Controls.Add(this.borderLabel);
		this.Controls.Add(this.DiagonalUpButton);
		this.Controls.Add(this.DiagonalDownButton);
		this.Controls.Add(this.AllBordersButton);
		this.Controls.Add(this.lineGroupBox);
		this.Controls.Add(this.presetsLabel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "BorderEditor";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Border Editor";
		this.lineGroupBox.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.colorSwatch)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.PreviewAnchor)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.SpreadView)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.singleCellSheet)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.twoRowSheet)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.twoColumnSheet)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.fourCellSheet)).EndInit();
		this.ResumeLayout(false);
	}
}
