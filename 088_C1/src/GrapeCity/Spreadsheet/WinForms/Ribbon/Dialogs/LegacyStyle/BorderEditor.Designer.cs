namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle;
// GrapeCity.Spreadsheet's own Color would hide the GDI+ one the controls take
using Color = System.Drawing.Color;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal partial class BorderEditor : Form
{

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
            this.components = new Container();
            var resources = new FarPoint.MultilingualResourcesManager(typeof(BorderEditor));
            ComplexBorder ComplexBorder1 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder2 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder3 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder4 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder5 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder6 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder7 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder8 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder9 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder10 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder11 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder12 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder13 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder14 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder15 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder16 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder17 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder18 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder19 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder20 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder21 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder22 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder23 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder24 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder25 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder26 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray));
            ComplexBorder ComplexBorder27 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder28 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder29 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder30 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder31 = new ComplexBorder(new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            ComplexBorder ComplexBorder32 = new ComplexBorder(new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Gray), new ComplexBorderSide(Color.Empty, 0), new ComplexBorderSide(Color.Empty, 0));
            this.BorderLabel_Presets = new Label();
            this.BorderLabel_Presets.Paint += this.Label_Paint;
            this.BorderLineGroupBox = new GroupBox();
            this.StyleColorSelect = new Button();
            this.StyleColorSelect.Click += this.StyleColorSelect_Click;
            this.StyleColor = new PictureBox();
            this.ListView_Style = new ListView();
            this.ListView_Style.SelectedIndexChanged += this.ListView_Style_SelectedIndexChanged;
            this.BorderLabel_Color = new Label();
            this.BorderLabel_Style = new Label();
            this.Preset_None = new Button();
            this.Preset_None.Click += this.Preset_None_Click;
            this.Preset_Outline = new Button();
            this.Preset_Outline.Click += this.Preset_Outline_Click;
            this.Preset_Inside = new Button();
            this.Preset_Inside.Click += this.Preset_Inside_Click;
            this.BorderLabel_Border = new Label();
            this.BorderLabel_Border.Paint += this.Label_Paint;
            this.Border_Preview = new PictureBox();
            this.Border_Top = new Button();
            this.Border_Top.Click += this.Border_Top_Click;
            this.Border_Horizontal = new Button();
            this.Border_Horizontal.Click += this.Border_Horizontal_Click;
            this.Border_Bottom = new Button();
            this.Border_Bottom.Click += this.Border_Bottom_Click;
            this.Border_Left = new Button();
            this.Border_Left.Click += this.Border_Left_Click;
            this.Border_Vertical = new Button();
            this.Border_Vertical.Click += this.Border_Vertical_Click;
            this.Border_Right = new Button();
            this.Border_Right.Click += this.Border_Right_Click;
            this.Border_DiagonalUp = new Button();
            this.Border_DiagonalUp.Click += this.Border_DiagonalUp_Click;
            this.Border_DiagonalDown = new Button();
            this.Border_DiagonalDown.Click += this.Border_DiagonalDown_Click;
            this.BorderLabel_None = new Label();
            this.BorderLabel_Outline = new Label();
            this.BorderLabel_Inside = new Label();
            this.BorderLabel_Notes = new Label();
            this.BorderOkBtn = new Button();
            this.BorderOkBtn.Click += this.OkButton_Click;
            this.BorderCancelBtn = new Button();
            this.BorderCustom_Border = new Button();
            this.BorderCustom_Border.Click += this.Custom_Border_Click;
            this.BorderClear_BorderBtn = new Button();
            this.BorderClear_BorderBtn.Click += this.Clear_Border_Click;
            this.RalraNo1 = new RalraNo();
            this.RalraNo1_Sheet1 = new SheetView();
            this.RalraNo1_Sheet2 = new SheetView();
            this.RalraNo1_Sheet3 = new SheetView();
            this.RalraNo1_Sheet4 = new SheetView();
            this.BorderHelpBtn = new Button();
            this.BorderHelpBtn.Click += this.BorderHelpBtn_Click;
            this.BorderLineGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.StyleColor).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.Border_Preview).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet4).BeginInit();
            this.SuspendLayout();
            // 
            // BorderLabel_Presets
            // 
            this.BorderLabel_Presets.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Presets.Location = new Point(11, 8);
            this.BorderLabel_Presets.Name = "BorderLabel_Presets";
            this.BorderLabel_Presets.Size = new Size(245, 21);
            this.BorderLabel_Presets.TabIndex = 0;
            this.BorderLabel_Presets.Text = "Presets";
            this.BorderLabel_Presets.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // BorderLineGroupBox
            // 
            this.BorderLineGroupBox.Controls.Add(this.StyleColorSelect);
            this.BorderLineGroupBox.Controls.Add(this.StyleColor);
            this.BorderLineGroupBox.Controls.Add(this.ListView_Style);
            this.BorderLineGroupBox.Controls.Add(this.BorderLabel_Color);
            this.BorderLineGroupBox.Controls.Add(this.BorderLabel_Style);
            this.BorderLineGroupBox.Location = new Point(278, 8);
            this.BorderLineGroupBox.Name = "BorderLineGroupBox";
            this.BorderLineGroupBox.Size = new Size(204, 303);
            this.BorderLineGroupBox.TabIndex = 0;
            this.BorderLineGroupBox.TabStop = false;
            this.BorderLineGroupBox.Text = "Line";
            // 
            // StyleColorSelect
            // 
            this.StyleColorSelect.ImeMode = ImeMode.NoControl;
            this.StyleColorSelect.Location = new Point(162, 261);
            this.StyleColorSelect.Name = "StyleColorSelect";
            this.StyleColorSelect.Size = new Size(30, 32);
            this.StyleColorSelect.TabIndex = 3;
            this.StyleColorSelect.Text = "...";
            // 
            // StyleColor
            // 
            this.StyleColor.BorderStyle = BorderStyle.Fixed3D;
            this.StyleColor.ImeMode = ImeMode.NoControl;
            this.StyleColor.Location = new Point(8, 261);
            this.StyleColor.Name = "StyleColor";
            this.StyleColor.Size = new Size(145, 32);
            this.StyleColor.TabIndex = 20;
            this.StyleColor.TabStop = false;
            // 
            // ListView_Style
            // 
            this.ListView_Style.FullRowSelect = true;
            this.ListView_Style.HeaderStyle = ColumnHeaderStyle.None;
            this.ListView_Style.LabelWrap = false;
            this.ListView_Style.Location = new Point(7, 33);
            this.ListView_Style.MultiSelect = false;
            this.ListView_Style.Name = "ListView_Style";
            this.ListView_Style.Size = new Size(183, 197);
            this.ListView_Style.TabIndex = 1;
            this.ListView_Style.UseCompatibleStateImageBehavior = false;
            this.ListView_Style.View = View.List;
            // 
            // BorderLabel_Color
            // 
            this.BorderLabel_Color.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Color.Location = new Point(7, 236);
            this.BorderLabel_Color.Name = "BorderLabel_Color";
            this.BorderLabel_Color.Size = new Size(182, 21);
            this.BorderLabel_Color.TabIndex = 18;
            this.BorderLabel_Color.Text = "Color:";
            // 
            // BorderLabel_Style
            // 
            this.BorderLabel_Style.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Style.Location = new Point(7, 15);
            this.BorderLabel_Style.Name = "BorderLabel_Style";
            this.BorderLabel_Style.Size = new Size(182, 22);
            this.BorderLabel_Style.TabIndex = 0;
            this.BorderLabel_Style.Text = "Style:";
            // 
            // Preset_None
            // 
            this.Preset_None.ImageIndex = 0;
            this.Preset_None.ImeMode = ImeMode.NoControl;
            this.Preset_None.Location = new Point(29, 34);
            this.Preset_None.Name = "Preset_None";
            this.Preset_None.Size = new Size(39, 40);
            this.Preset_None.TabIndex = 2;
            // 
            // Preset_Outline
            // 
            this.Preset_Outline.ImageIndex = 1;
            this.Preset_Outline.ImeMode = ImeMode.NoControl;
            this.Preset_Outline.Location = new Point(117, 34);
            this.Preset_Outline.Name = "Preset_Outline";
            this.Preset_Outline.Size = new Size(42, 40);
            this.Preset_Outline.TabIndex = 4;
            // 
            // Preset_Inside
            // 
            this.Preset_Inside.ImageIndex = 3;
            this.Preset_Inside.ImeMode = ImeMode.NoControl;
            this.Preset_Inside.Location = new Point(197, 34);
            this.Preset_Inside.Name = "Preset_Inside";
            this.Preset_Inside.Size = new Size(38, 40);
            this.Preset_Inside.TabIndex = 6;
            // 
            // BorderLabel_Border
            // 
            this.BorderLabel_Border.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Border.Location = new Point(7, 110);
            this.BorderLabel_Border.Name = "BorderLabel_Border";
            this.BorderLabel_Border.Size = new Size(256, 22);
            this.BorderLabel_Border.TabIndex = 7;
            this.BorderLabel_Border.Text = "Border";
            this.BorderLabel_Border.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // Border_Preview
            // 
            this.Border_Preview.BackColor = Color.White;
            this.Border_Preview.BorderStyle = BorderStyle.Fixed3D;
            this.Border_Preview.ImeMode = ImeMode.NoControl;
            this.Border_Preview.Location = new Point(55, 140);
            this.Border_Preview.Name = "Border_Preview";
            this.Border_Preview.Size = new Size(149, 124);
            this.Border_Preview.TabIndex = 6;
            this.Border_Preview.TabStop = false;
            this.Border_Preview.Visible = false;
            // 
            // Border_Top
            // 
            this.Border_Top.ImageIndex = 0;
            this.Border_Top.ImeMode = ImeMode.NoControl;
            this.Border_Top.Location = new Point(ImageList2Count, 140);
            this.Border_Top.Name = "Border_Top";
            this.Border_Top.Size = new Size(31, 33);
            this.Border_Top.TabIndex = 7;
            // 
            // Border_Horizontal
            // 
            this.Border_Horizontal.ImageIndex = 6;
            this.Border_Horizontal.ImeMode = ImeMode.NoControl;
            this.Border_Horizontal.Location = new Point(ImageList2Count, 186);
            this.Border_Horizontal.Name = "Border_Horizontal";
            this.Border_Horizontal.Size = new Size(31, 33);
            this.Border_Horizontal.TabIndex = 8;
            // 
            // Border_Bottom
            // 
            this.Border_Bottom.ImageIndex = 2;
            this.Border_Bottom.ImeMode = ImeMode.NoControl;
            this.Border_Bottom.Location = new Point(ImageList2Count, 231);
            this.Border_Bottom.Name = "Border_Bottom";
            this.Border_Bottom.Size = new Size(31, 33);
            this.Border_Bottom.TabIndex = 9;
            // 
            // Border_Left
            // 
            this.Border_Left.ImageIndex = 3;
            this.Border_Left.ImeMode = ImeMode.NoControl;
            this.Border_Left.Location = new Point(55, 276);
            this.Border_Left.Name = "Border_Left";
            this.Border_Left.Size = new Size(31, 34);
            this.Border_Left.TabIndex = ImageList2Count;
            // 
            // Border_Vertical
            // 
            this.Border_Vertical.ImageIndex = 7;
            this.Border_Vertical.ImeMode = ImeMode.NoControl;
            this.Border_Vertical.Location = new Point(114, 276);
            this.Border_Vertical.Name = "Border_Vertical";
            this.Border_Vertical.Size = new Size(33, 34);
            this.Border_Vertical.TabIndex = 11;
            // 
            // Border_Right
            // 
            this.Border_Right.ImageIndex = 5;
            this.Border_Right.ImeMode = ImeMode.NoControl;
            this.Border_Right.Location = new Point(180, 276);
            this.Border_Right.Name = "Border_Right";
            this.Border_Right.Size = new Size(32, 34);
            this.Border_Right.TabIndex = 12;
            // 
            // Border_DiagonalUp
            // 
            this.Border_DiagonalUp.ImageIndex = 9;
            this.Border_DiagonalUp.ImeMode = ImeMode.NoControl;
            this.Border_DiagonalUp.Location = new Point(ImageList2Count, 276);
            this.Border_DiagonalUp.Name = "Border_DiagonalUp";
            this.Border_DiagonalUp.Size = new Size(32, 34);
            this.Border_DiagonalUp.TabIndex = 13;
            // 
            // Border_DiagonalDown
            // 
            this.Border_DiagonalDown.ImageIndex = 8;
            this.Border_DiagonalDown.ImeMode = ImeMode.NoControl;
            this.Border_DiagonalDown.Location = new Point(225, 276);
            this.Border_DiagonalDown.Name = "Border_DiagonalDown";
            this.Border_DiagonalDown.Size = new Size(32, 34);
            this.Border_DiagonalDown.TabIndex = ImageList3Count;
            // 
            // BorderLabel_None
            // 
            this.BorderLabel_None.ImeMode = ImeMode.NoControl;
            this.BorderLabel_None.Location = new Point(29, 80);
            this.BorderLabel_None.Name = "BorderLabel_None";
            this.BorderLabel_None.Size = new Size(63, 21);
            this.BorderLabel_None.TabIndex = 1;
            this.BorderLabel_None.Text = "None";
            // 
            // BorderLabel_Outline
            // 
            this.BorderLabel_Outline.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Outline.Location = new Point(117, 80);
            this.BorderLabel_Outline.Name = "BorderLabel_Outline";
            this.BorderLabel_Outline.Size = new Size(63, 21);
            this.BorderLabel_Outline.TabIndex = 3;
            this.BorderLabel_Outline.Text = "Outline";
            // 
            // BorderLabel_Inside
            // 
            this.BorderLabel_Inside.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Inside.Location = new Point(197, 80);
            this.BorderLabel_Inside.Name = "BorderLabel_Inside";
            this.BorderLabel_Inside.Size = new Size(63, 21);
            this.BorderLabel_Inside.TabIndex = 5;
            this.BorderLabel_Inside.Text = "Inside";
            // 
            // BorderLabel_Notes
            // 
            this.BorderLabel_Notes.ImeMode = ImeMode.NoControl;
            this.BorderLabel_Notes.Location = new Point(8, 316);
            this.BorderLabel_Notes.Name = "BorderLabel_Notes";
            this.BorderLabel_Notes.Size = new Size(460, 43);
            this.BorderLabel_Notes.TabIndex = ImageList3Count;
            // 
            // BorderOkBtn
            // 
            this.BorderOkBtn.DialogResult = DialogResult.OK;
            this.BorderOkBtn.ImeMode = ImeMode.NoControl;
            this.BorderOkBtn.Location = new Point(230, 364);
            this.BorderOkBtn.Name = "BorderOkBtn";
            this.BorderOkBtn.Size = new Size(80, 24);
            this.BorderOkBtn.TabIndex = 16;
            this.BorderOkBtn.Text = "Ok";
            // 
            // BorderCancelBtn
            // 
            this.BorderCancelBtn.DialogResult = DialogResult.Cancel;
            this.BorderCancelBtn.ImeMode = ImeMode.NoControl;
            this.BorderCancelBtn.Location = new Point(315, 364);
            this.BorderCancelBtn.Name = "BorderCancelBtn";
            this.BorderCancelBtn.Size = new Size(80, 24);
            this.BorderCancelBtn.TabIndex = 17;
            this.BorderCancelBtn.Text = "Cancel";
            // 
            // BorderCustom_Border
            // 
            this.BorderCustom_Border.ImeMode = ImeMode.NoControl;
            this.BorderCustom_Border.Location = new Point(278, 318);
            this.BorderCustom_Border.Name = "BorderCustom_Border";
            this.BorderCustom_Border.Size = new Size(201, 24);
            this.BorderCustom_Border.TabIndex = ImageList3Count;
            this.BorderCustom_Border.Text = "Custom Border...";
            // 
            // BorderClear_BorderBtn
            // 
            this.BorderClear_BorderBtn.ImeMode = ImeMode.NoControl;
            this.BorderClear_BorderBtn.Location = new Point(8, 364);
            this.BorderClear_BorderBtn.Name = "BorderClear_BorderBtn";
            this.BorderClear_BorderBtn.Size = new Size(80, 24);
            this.BorderClear_BorderBtn.TabIndex = 15;
            this.BorderClear_BorderBtn.Text = "Clear Border";
            // 
            // RalraNo1
            // 
            this.RalraNo1.AutoClipboard = false;
            this.RalraNo1.SpreadScaleMode = ScaleMode.Legacy;
            this.RalraNo1.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
            this.RalraNo1.Location = new Point(55, 140);
            this.RalraNo1.MoveActiveOnFocus = false;
            this.RalraNo1.Name = "RalraNo1";
            this.RalraNo1.RetainSelectionBlock = false;
            this.RalraNo1.SelectionBlockOptions = SelectionBlockOptions.None;
            this.RalraNo1.Sheets.AddRange(new SheetView[] { this.RalraNo1_Sheet1, this.RalraNo1_Sheet2, this.RalraNo1_Sheet3, this.RalraNo1_Sheet4 });
            this.RalraNo1.Size = new Size(150, 120);
            this.RalraNo1.TabIndex = 13;
            this.RalraNo1.TabStop = false;
            this.RalraNo1.TabStripPolicy = TabStripPolicy.Always;
            this.RalraNo1.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
            this.RalraNo1.ActiveSheetIndex = 3;
            // 
            // RalraNo1_Sheet1
            // 
            this.RalraNo1_Sheet1.Reset();
            this.RalraNo1_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.RalraNo1_Sheet1.ReferenceStyle = ReferenceStyle.R1C1;
            this.RalraNo1_Sheet1.ColumnCount = 5;
            this.RalraNo1_Sheet1.RowCount = 5;
            this.RalraNo1_Sheet1.Cells.Get(0, 0).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(0, 1).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(0, 2).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(0, 3).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(0, 4).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(1, 0).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(1, 1).Border = ComplexBorder1;
            this.RalraNo1_Sheet1.Cells.Get(1, 1).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(1, 2).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(1, 3).Border = ComplexBorder2;
            this.RalraNo1_Sheet1.Cells.Get(1, 3).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(1, 4).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(2, 0).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(2, 1).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(2, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet1.Cells.Get(2, 2).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(2, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet1.Cells.Get(2, 2).Value = "Text";
            this.RalraNo1_Sheet1.Cells.Get(2, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet1.Cells.Get(2, 3).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(2, 4).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(3, 0).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(3, 1).Border = ComplexBorder3;
            this.RalraNo1_Sheet1.Cells.Get(3, 1).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(3, 2).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(3, 3).Border = ComplexBorder4;
            this.RalraNo1_Sheet1.Cells.Get(3, 3).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(3, 4).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(4, 0).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(4, 1).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(4, 2).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(4, 3).Locked = true;
            this.RalraNo1_Sheet1.Cells.Get(4, 4).Locked = true;
            this.RalraNo1_Sheet1.ColumnHeader.Visible = false;
            this.RalraNo1_Sheet1.Columns.Get(0).Width = 4F;
            this.RalraNo1_Sheet1.Columns.Get(1).Width = 7F;
            this.RalraNo1_Sheet1.Columns.Get(2).Width = 129F;
            this.RalraNo1_Sheet1.Columns.Get(3).Width = 7F;
            this.RalraNo1_Sheet1.Columns.Get(4).Width = 4F;
            this.RalraNo1_Sheet1.HorizontalGridLine = new GridLine(GridLineType.None);
            this.RalraNo1_Sheet1.OperationMode = OperationMode.ReadOnly;
            this.RalraNo1_Sheet1.RowHeader.Visible = false;
            this.RalraNo1_Sheet1.Rows.Get(0).Height = 4F;
            this.RalraNo1_Sheet1.Rows.Get(1).Height = 7F;
            this.RalraNo1_Sheet1.Rows.Get(2).Height = 99F;
            this.RalraNo1_Sheet1.Rows.Get(3).Height = 7F;
            this.RalraNo1_Sheet1.Rows.Get(4).Height = 4F;
            this.RalraNo1_Sheet1.VerticalGridLine = new GridLine(GridLineType.None);
            // Restore the default reference style
            this.RalraNo1_Sheet1.ReferenceStyle = ReferenceStyle.A1;
            // 
            // RalraNo1_Sheet2
            // 
            this.RalraNo1_Sheet2.Reset();
            this.RalraNo1_Sheet2.SheetName = "Sheet2";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.RalraNo1_Sheet2.ReferenceStyle = ReferenceStyle.R1C1;
            this.RalraNo1_Sheet2.ColumnCount = 5;
            this.RalraNo1_Sheet2.RowCount = 8;
            this.RalraNo1_Sheet2.Cells.Get(0, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(0, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(0, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(0, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(0, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(1, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(1, 1).Border = ComplexBorder5;
            this.RalraNo1_Sheet2.Cells.Get(1, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(1, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(1, 3).Border = ComplexBorder6;
            this.RalraNo1_Sheet2.Cells.Get(1, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(1, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(2, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(2, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(2, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet2.Cells.Get(2, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(2, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet2.Cells.Get(2, 2).RowSpan = 2;
            this.RalraNo1_Sheet2.Cells.Get(2, 2).Value = "Text";
            this.RalraNo1_Sheet2.Cells.Get(2, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet2.Cells.Get(2, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(2, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(3, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(3, 1).Border = ComplexBorder7;
            this.RalraNo1_Sheet2.Cells.Get(3, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(3, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(3, 3).Border = ComplexBorder8;
            this.RalraNo1_Sheet2.Cells.Get(3, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(3, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(4, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(4, 1).Border = ComplexBorder9;
            this.RalraNo1_Sheet2.Cells.Get(4, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(4, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet2.Cells.Get(4, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(4, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet2.Cells.Get(4, 2).RowSpan = 2;
            this.RalraNo1_Sheet2.Cells.Get(4, 2).Value = "Text";
            this.RalraNo1_Sheet2.Cells.Get(4, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet2.Cells.Get(4, 3).Border = ComplexBorder10;
            this.RalraNo1_Sheet2.Cells.Get(4, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(4, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(5, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(5, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(5, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(5, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(5, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(6, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(6, 1).Border = ComplexBorder11;
            this.RalraNo1_Sheet2.Cells.Get(6, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(6, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(6, 3).Border = ComplexBorder12;
            this.RalraNo1_Sheet2.Cells.Get(6, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(6, 4).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(7, 0).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(7, 1).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(7, 2).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(7, 3).Locked = true;
            this.RalraNo1_Sheet2.Cells.Get(7, 4).Locked = true;
            this.RalraNo1_Sheet2.ColumnHeader.Visible = false;
            this.RalraNo1_Sheet2.Columns.Get(0).Width = 4F;
            this.RalraNo1_Sheet2.Columns.Get(1).Width = 7F;
            this.RalraNo1_Sheet2.Columns.Get(2).Width = 128F;
            this.RalraNo1_Sheet2.Columns.Get(3).Width = 7F;
            this.RalraNo1_Sheet2.Columns.Get(4).Width = 4F;
            this.RalraNo1_Sheet2.HorizontalGridLine = new GridLine(GridLineType.None);
            this.RalraNo1_Sheet2.OperationMode = OperationMode.ReadOnly;
            this.RalraNo1_Sheet2.RowHeader.Visible = false;
            this.RalraNo1_Sheet2.Rows.Get(0).Height = 4F;
            this.RalraNo1_Sheet2.Rows.Get(1).Height = 7F;
            this.RalraNo1_Sheet2.Rows.Get(2).Height = 44F;
            this.RalraNo1_Sheet2.Rows.Get(3).Height = 5F;
            this.RalraNo1_Sheet2.Rows.Get(4).Height = 4F;
            this.RalraNo1_Sheet2.Rows.Get(5).Height = 44F;
            this.RalraNo1_Sheet2.Rows.Get(6).Height = 7F;
            this.RalraNo1_Sheet2.Rows.Get(7).Height = 4F;
            this.RalraNo1_Sheet2.VerticalGridLine = new GridLine(GridLineType.None);
            // Restore the default reference style
            this.RalraNo1_Sheet2.ReferenceStyle = ReferenceStyle.A1;
            // 
            // RalraNo1_Sheet3
            // 
            this.RalraNo1_Sheet3.Reset();
            this.RalraNo1_Sheet3.SheetName = "Sheet3";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.RalraNo1_Sheet3.ReferenceStyle = ReferenceStyle.R1C1;
            this.RalraNo1_Sheet3.ColumnCount = 8;
            this.RalraNo1_Sheet3.RowCount = 5;
            this.RalraNo1_Sheet3.Cells.Get(0, 0).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 1).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 2).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 3).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 4).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 5).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 6).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(0, 7).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 0).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 1).Border = ComplexBorder13;
            this.RalraNo1_Sheet3.Cells.Get(1, 1).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 2).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 3).Border = ComplexBorder14;
            this.RalraNo1_Sheet3.Cells.Get(1, 3).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 4).Border = ComplexBorder15;
            this.RalraNo1_Sheet3.Cells.Get(1, 4).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 5).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 6).Border = ComplexBorder16;
            this.RalraNo1_Sheet3.Cells.Get(1, 6).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(1, 7).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 0).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 1).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 2).ColumnSpan = 2;
            this.RalraNo1_Sheet3.Cells.Get(2, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet3.Cells.Get(2, 2).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet3.Cells.Get(2, 2).Value = "Text";
            this.RalraNo1_Sheet3.Cells.Get(2, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet3.Cells.Get(2, 3).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 4).ColumnSpan = 2;
            this.RalraNo1_Sheet3.Cells.Get(2, 4).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet3.Cells.Get(2, 4).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 4).ParseFormatString = "G";
            this.RalraNo1_Sheet3.Cells.Get(2, 4).Value = "Text";
            this.RalraNo1_Sheet3.Cells.Get(2, 4).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet3.Cells.Get(2, 5).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 6).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(2, 7).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 0).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 1).Border = ComplexBorder17;
            this.RalraNo1_Sheet3.Cells.Get(3, 1).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 2).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 3).Border = ComplexBorder18;
            this.RalraNo1_Sheet3.Cells.Get(3, 3).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 4).Border = ComplexBorder19;
            this.RalraNo1_Sheet3.Cells.Get(3, 4).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 5).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 6).Border = ComplexBorder20;
            this.RalraNo1_Sheet3.Cells.Get(3, 6).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(3, 7).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 0).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 1).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 2).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 3).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 4).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 5).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 6).Locked = true;
            this.RalraNo1_Sheet3.Cells.Get(4, 7).Locked = true;
            this.RalraNo1_Sheet3.ColumnHeader.Visible = false;
            this.RalraNo1_Sheet3.Columns.Get(0).Width = 4F;
            this.RalraNo1_Sheet3.Columns.Get(1).Width = 7F;
            this.RalraNo1_Sheet3.Columns.Get(3).Width = 5F;
            this.RalraNo1_Sheet3.Columns.Get(4).Width = 4F;
            this.RalraNo1_Sheet3.Columns.Get(6).Width = 7F;
            this.RalraNo1_Sheet3.Columns.Get(7).Width = 4F;
            this.RalraNo1_Sheet3.HorizontalGridLine = new GridLine(GridLineType.None);
            this.RalraNo1_Sheet3.OperationMode = OperationMode.ReadOnly;
            this.RalraNo1_Sheet3.RowHeader.Visible = false;
            this.RalraNo1_Sheet3.Rows.Get(0).Height = 4F;
            this.RalraNo1_Sheet3.Rows.Get(1).Height = 7F;
            this.RalraNo1_Sheet3.Rows.Get(2).Height = 100F;
            this.RalraNo1_Sheet3.Rows.Get(3).Height = 7F;
            this.RalraNo1_Sheet3.Rows.Get(4).Height = 4F;
            this.RalraNo1_Sheet3.VerticalGridLine = new GridLine(GridLineType.None);
            // Restore the default reference style
            this.RalraNo1_Sheet3.ReferenceStyle = ReferenceStyle.A1;
            // 
            // RalraNo1_Sheet4
            // 
            this.RalraNo1_Sheet4.Reset();
            this.RalraNo1_Sheet4.SheetName = "Sheet4";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.RalraNo1_Sheet4.ReferenceStyle = ReferenceStyle.R1C1;
            this.RalraNo1_Sheet4.ColumnCount = 8;
            this.RalraNo1_Sheet4.RowCount = 8;
            this.RalraNo1_Sheet4.Cells.Get(0, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(0, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 1).Border = ComplexBorder21;
            this.RalraNo1_Sheet4.Cells.Get(1, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 3).Border = ComplexBorder22;
            this.RalraNo1_Sheet4.Cells.Get(1, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 4).Border = ComplexBorder23;
            this.RalraNo1_Sheet4.Cells.Get(1, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 6).Border = ComplexBorder24;
            this.RalraNo1_Sheet4.Cells.Get(1, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(1, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 2).ColumnSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(2, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(2, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet4.Cells.Get(2, 2).RowSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(2, 2).Value = "Text";
            this.RalraNo1_Sheet4.Cells.Get(2, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(2, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 4).ColumnSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(2, 4).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(2, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 4).ParseFormatString = "G";
            this.RalraNo1_Sheet4.Cells.Get(2, 4).RowSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(2, 4).Value = "Text";
            this.RalraNo1_Sheet4.Cells.Get(2, 4).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(2, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(2, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 1).Border = ComplexBorder25;
            this.RalraNo1_Sheet4.Cells.Get(3, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 6).Border = ComplexBorder26;
            this.RalraNo1_Sheet4.Cells.Get(3, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(3, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 1).Border = ComplexBorder27;
            this.RalraNo1_Sheet4.Cells.Get(4, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 2).ColumnSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(4, 2).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(4, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 2).ParseFormatString = "G";
            this.RalraNo1_Sheet4.Cells.Get(4, 2).RowSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(4, 2).Value = "Text";
            this.RalraNo1_Sheet4.Cells.Get(4, 2).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(4, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 4).ColumnSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(4, 4).HorizontalAlignment = CellHorizontalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(4, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 4).ParseFormatString = "G";
            this.RalraNo1_Sheet4.Cells.Get(4, 4).RowSpan = 2;
            this.RalraNo1_Sheet4.Cells.Get(4, 4).Value = "Text";
            this.RalraNo1_Sheet4.Cells.Get(4, 4).VerticalAlignment = CellVerticalAlignment.Center;
            this.RalraNo1_Sheet4.Cells.Get(4, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 6).Border = ComplexBorder28;
            this.RalraNo1_Sheet4.Cells.Get(4, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(4, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(5, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 1).Border = ComplexBorder29;
            this.RalraNo1_Sheet4.Cells.Get(6, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 3).Border = ComplexBorder30;
            this.RalraNo1_Sheet4.Cells.Get(6, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 4).Border = ComplexBorder31;
            this.RalraNo1_Sheet4.Cells.Get(6, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 6).Border = ComplexBorder32;
            this.RalraNo1_Sheet4.Cells.Get(6, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(6, 7).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 0).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 1).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 2).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 3).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 4).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 5).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 6).Locked = true;
            this.RalraNo1_Sheet4.Cells.Get(7, 7).Locked = true;
            this.RalraNo1_Sheet4.ColumnHeader.Visible = false;
            this.RalraNo1_Sheet4.Columns.Get(0).Width = 4F;
            this.RalraNo1_Sheet4.Columns.Get(1).Width = 7F;
            this.RalraNo1_Sheet4.Columns.Get(3).Width = 5F;
            this.RalraNo1_Sheet4.Columns.Get(4).Width = 4F;
            this.RalraNo1_Sheet4.Columns.Get(6).Width = 7F;
            this.RalraNo1_Sheet4.Columns.Get(7).Width = 4F;
            this.RalraNo1_Sheet4.HorizontalGridLine = new GridLine(GridLineType.None);
            this.RalraNo1_Sheet4.OperationMode = OperationMode.ReadOnly;
            this.RalraNo1_Sheet4.RowHeader.Visible = false;
            this.RalraNo1_Sheet4.Rows.Get(0).Height = 4F;
            this.RalraNo1_Sheet4.Rows.Get(1).Height = 7F;
            this.RalraNo1_Sheet4.Rows.Get(2).Height = 45F;
            this.RalraNo1_Sheet4.Rows.Get(3).Height = 5F;
            this.RalraNo1_Sheet4.Rows.Get(4).Height = 4F;
            this.RalraNo1_Sheet4.Rows.Get(5).Height = 45F;
            this.RalraNo1_Sheet4.Rows.Get(6).Height = 7F;
            this.RalraNo1_Sheet4.Rows.Get(7).Height = 4F;
            this.RalraNo1_Sheet4.SelectionBackColor = Color.White;
            this.RalraNo1_Sheet4.SelectionForeColor = Color.White;
            this.RalraNo1_Sheet4.VerticalGridLine = new GridLine(GridLineType.None);
            // Restore the default reference style
            this.RalraNo1_Sheet4.ReferenceStyle = ReferenceStyle.A1;
            // 
            // BorderHelpBtn
            // 
            this.BorderHelpBtn.ImeMode = ImeMode.NoControl;
            this.BorderHelpBtn.Location = new Point(400, 364);
            this.BorderHelpBtn.Name = "BorderHelpBtn";
            this.BorderHelpBtn.Size = new Size(80, 24);
            this.BorderHelpBtn.TabIndex = 18;
            this.BorderHelpBtn.Text = "Help";
            // 
            // BorderEditor
            // 
            this.AcceptButton = this.BorderOkBtn;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.BorderCancelBtn;
            this.ClientSize = new Size(491, 400);
            this.Controls.Add(this.BorderHelpBtn);
            this.Controls.Add(this.RalraNo1);
            this.Controls.Add(this.BorderClear_BorderBtn);
            this.Controls.Add(this.BorderCustom_Border);
            this.Controls.Add(this.BorderCancelBtn);
            this.Controls.Add(this.BorderOkBtn);
            this.Controls.Add(this.BorderLabel_Notes);
            this.Controls.Add(this.BorderLabel_Inside);
            this.Controls.Add(this.BorderLabel_Outline);
            this.Controls.Add(this.BorderLabel_None);
            this.Controls.Add(this.Border_Right);
            this.Controls.Add(this.Border_DiagonalUp);
            this.Controls.Add(this.Border_DiagonalDown);
            this.Controls.Add(this.Border_Vertical);
            this.Controls.Add(this.Border_Left);
            this.Controls.Add(this.Border_Bottom);
            this.Controls.Add(this.Border_Horizontal);
            this.Controls.Add(this.Border_Top);
            this.Controls.Add(this.Border_Preview);
            this.Controls.Add(this.BorderLabel_Border);
            this.Controls.Add(this.Preset_Inside);
            this.Controls.Add(this.Preset_Outline);
            this.Controls.Add(this.Preset_None);
            this.Controls.Add(this.BorderLineGroupBox);
            this.Controls.Add(this.BorderLabel_Presets);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BorderEditor";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Border Editor";
            this.BorderLineGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.StyleColor).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.Border_Preview).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.RalraNo1_Sheet4).EndInit();
            this.ResumeLayout(false);
    }
}
