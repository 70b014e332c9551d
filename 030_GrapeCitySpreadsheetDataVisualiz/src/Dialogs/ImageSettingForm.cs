/*
 * Edits the arguments of a GC.IMAGE cell formula through a WinForms dialog built on
 * InputFormulaForm. InitComponent lays out ten input controls in a four-column table, and
 * InitializeMainControl returns that table. On Load the form localizes labels and fills the choice
 * lists. Then, if the active cell's formula starts with the function name, it parses the formula
 * and evaluates each argument in the cell's context. It copies the results into the controls and
 * keeps each argument's text in sFormulas. GetParameter later rebuilds each argument by index,
 * reading the control when its ModifyFlags bit is set and the saved text otherwise.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
	using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
	/// <summary>
	/// Hidden from editor IntelliSense listings. The form collects one value per GC.IMAGE argument,
	/// indexes 0 through 9, in the order URL, mode, height, width, clip X, clip Y, clip height,
	/// clip width, vertical and horizontal alignment.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImageSettingForm : InputFormulaForm
	{
		#region Demand Create Winform Controls

		private Label lblHeight;
		private Label lblClipY;
		private Label lblClipH;
		private Label lblVAlign;
		private Label lblWidth;
		private Label lblHAlign;
		private TableLayoutPanel tableLayoutPanel1;
		private Label lblURL;
		private Label lblMode;
		private Label lblClipX;
		private Label lblClipW;
		private ModelessTextBox mbURL;
		private ComboBox cbMode;
		private ComboBox cbHAlign;
		private ComboBox cbVAlign;
		/// <summary>
		/// Height spinner, used only when the mode list is on its fourth entry (index 3).
		/// </summary>
		private UnitNumericUpDown nuHeight;
		private TextBox tbClipY;
		private TextBox tbClipX;
		private TextBox tbClipH;
		private TextBox tbClipW;
		/// <summary>
		/// Width spinner, the partner of nuHeight. It is enabled and read under the same mode rule.
		/// </summary>
		private UnitNumericUpDown nuWidht;

		/// <summary>
		/// Creates and places every control. It must run before the Load handler and GetParameter,
		/// because both read these fields directly.
		/// </summary>
		private void InitComponent()
		{
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.lblURL = new Label();
			this.lblHeight = new Label();
			this.lblClipY = new Label();
			this.lblClipH = new Label();
			this.lblVAlign = new Label();
			this.lblMode = new Label();
			this.lblWidth = new Label();
			this.lblClipX = new Label();
			this.lblClipW = new Label();
			this.lblHAlign = new Label();
			this.mbURL = new ModelessTextBox();
			this.cbMode = new ComboBox();
			this.cbHAlign = new ComboBox();
			this.cbVAlign = new ComboBox();
			this.nuHeight = new UnitNumericUpDown(string.Empty);
			this.tbClipY = new TextBox();
			this.tbClipX = new TextBox();
			this.tbClipH = new TextBox();
			this.tbClipW = new TextBox();
			this.nuWidht = new UnitNumericUpDown(string.Empty);
			// SuspendLayout and the BeginInit calls pair with ResumeLayout, PerformLayout and
			// EndInit at the end. This lets the whole grid be built without a relayout per
			// property.
			this.tableLayoutPanel1.SuspendLayout();
			this.nuHeight.BeginInit();
			this.nuWidht.BeginInit();

			//
			// tableLayoutPanel1
			//
			this.tableLayoutPanel1.AutoSize = true;
			// Four columns: the label columns auto-size, and the two input columns split the
			// remaining width 50/50. Labels sit in columns 0 and 2, and their inputs in columns 1
			// and 3 of the same row.
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.lblURL, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblHeight, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblClipY, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblClipH, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblVAlign, 0, 4);

			this.tableLayoutPanel1.Controls.Add(this.lblMode, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblWidth, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblClipX, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblClipW, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.lblHAlign, 2, 4);

			this.tableLayoutPanel1.Controls.Add(this.mbURL, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.cbMode, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.cbHAlign, 3, 4);
			this.tableLayoutPanel1.Controls.Add(this.cbVAlign, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.nuHeight, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.tbClipY, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.tbClipX, 3, 2);
			this.tableLayoutPanel1.Controls.Add(this.tbClipH, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.tbClipW, 3, 3);
			this.tableLayoutPanel1.Controls.Add(this.nuWidht, 3, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// Five fixed rows of 29 pixels hold URL/Mode, Height/Width, ClipY/ClipX, ClipH/ClipW
			// and VAlign/HAlign.
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(530, 151);
			this.tableLayoutPanel1.TabIndex = 0;
			//
			// lblURL
			//
			this.lblURL.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblURL.AutoSize = true;
			this.lblURL.Location = new System.Drawing.Point(10, 7);
			this.lblURL.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.lblURL.Name = "lblURL";
			this.lblURL.Size = new System.Drawing.Size(58, 13);
			this.lblURL.TabIndex = 0;
			// The ampersand makes U the access key. This label is the only one the Load handler
			// does not replace with a localized string.
			this.lblURL.Text = "&URL";
			this.lblURL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblHeight
			//
			this.lblHeight.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblHeight.AutoSize = true;
			this.lblHeight.Location = new System.Drawing.Point(10, 34);
			this.lblHeight.Margin = new Padding(10, 0, 10, 0);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(58, 13);
			// Tab indexes run left to right across each row, label then input: 0 URL, 1 its box, 2
			// Mode, 3 its list, and so on up to 19 for the HAlign list.
			this.lblHeight.TabIndex = 4;
			this.lblHeight.Text = "Height";
			this.lblHeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblClipY
			//
			this.lblClipY.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblClipY.AutoSize = true;
			this.lblClipY.Location = new System.Drawing.Point(10, 60);
			this.lblClipY.Margin = new Padding(10, 0, 10, 0);
			this.lblClipY.Name = "lblClipY";
			this.lblClipY.Size = new System.Drawing.Size(58, 13);
			this.lblClipY.TabIndex = 8;
			this.lblClipY.Text = "ClipY";
			this.lblClipY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblClipH
			//
			this.lblClipH.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblClipH.AutoSize = true;
			this.lblClipH.Location = new System.Drawing.Point(10, 86);
			this.lblClipH.Margin = new Padding(10, 0, 10, 0);
			this.lblClipH.Name = "lblClipH";
			this.lblClipH.Size = new System.Drawing.Size(58, 13);
			this.lblClipH.TabIndex = 12;
			this.lblClipH.Text = "Clip Height";
			this.lblClipH.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblVAlign
			//
			this.lblVAlign.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblVAlign.AutoSize = true;
			this.lblVAlign.Location = new System.Drawing.Point(10, 113);
			this.lblVAlign.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.lblVAlign.Name = "lblVAlign";
			this.lblVAlign.Size = new System.Drawing.Size(58, 13);
			this.lblVAlign.TabIndex = 16;
			this.lblVAlign.Text = "VAlign";
			this.lblVAlign.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblMode
			//
			this.lblMode.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblMode.AutoSize = true;
			this.lblMode.Location = new System.Drawing.Point(276, 7);
			this.lblMode.Margin = new Padding(10, 0, 10, 0);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(55, 13);
			this.lblMode.TabIndex = 2;
			this.lblMode.Text = "Mode";
			this.lblMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblWidth
			//
			this.lblWidth.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblWidth.AutoSize = true;
			this.lblWidth.Location = new System.Drawing.Point(276, 34);
			this.lblWidth.Margin = new Padding(10, 0, 10, 0);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(55, 13);
			this.lblWidth.TabIndex = 6;
			this.lblWidth.Text = "Width";
			this.lblWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblClipX
			//
			this.lblClipX.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblClipX.AutoSize = true;
			this.lblClipX.Location = new System.Drawing.Point(276, 60);
			this.lblClipX.Margin = new Padding(10, 0, 10, 0);
			this.lblClipX.Name = "lblClipX";
			this.lblClipX.Size = new System.Drawing.Size(55, 13);
			this.lblClipX.TabIndex = 10;
			this.lblClipX.Text = "ClipX";
			this.lblClipX.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblClipW
			//
			this.lblClipW.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblClipW.AutoSize = true;
			this.lblClipW.Location = new System.Drawing.Point(276, 86);
			this.lblClipW.Margin = new Padding(10, 0, 10, 0);
			this.lblClipW.Name = "lblClipW";
			this.lblClipW.Size = new System.Drawing.Size(55, 13);
			this.lblClipW.TabIndex = 14;
			this.lblClipW.Text = "Clip Width";
			this.lblClipW.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// lblHAlign
			//
			this.lblHAlign.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.lblHAlign.AutoSize = true;
			this.lblHAlign.Location = new System.Drawing.Point(276, 113);
			this.lblHAlign.Margin = new Padding(10, 0, 10, 0);
			this.lblHAlign.Name = "lblHAlign";
			this.lblHAlign.Size = new System.Drawing.Size(55, 13);
			this.lblHAlign.TabIndex = 18;
			this.lblHAlign.Text = "HAlign";
			this.lblHAlign.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// mbURL
			//
			this.mbURL.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.mbURL.AutoExcludeSheetName = true;
			this.mbURL.AutoIncludeEqualSign = true;
			this.mbURL.DisableText = "";
			this.mbURL.FormulaAsRelative = true;
			this.mbURL.IsCompact = false;
			this.mbURL.LastText = "";
			this.mbURL.Location = new System.Drawing.Point(81, 3);
			this.mbURL.Name = "mbURL";
			this.mbURL.Size = new System.Drawing.Size(182, 22);
			this.mbURL.TabIndex = 1;
			//
			// cbMode
			//
			this.cbMode.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.cbMode.FormattingEnabled = true;
			this.cbMode.Location = new System.Drawing.Point(344, 3);
			this.cbMode.Name = "cbMode";
			this.cbMode.Size = new System.Drawing.Size(183, 21);
			this.cbMode.TabIndex = 3;
			//
			// cbVAlign
			//
			this.cbVAlign.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.cbVAlign.FormattingEnabled = true;
			this.cbVAlign.Location = new System.Drawing.Point(81, 109);
			this.cbVAlign.Name = "cbVAlign";
			this.cbVAlign.Size = new System.Drawing.Size(182, 21);
			this.cbVAlign.TabIndex = 17;
			//
			// cbHAlign
			//
			this.cbHAlign.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.cbHAlign.FormattingEnabled = true;
			this.cbHAlign.Location = new System.Drawing.Point(344, 109);
			this.cbHAlign.Name = "cbHAlign";
			this.cbHAlign.Size = new System.Drawing.Size(183, 21);
			this.cbHAlign.TabIndex = 19;
			//
			// nuHeight
			//
			this.nuHeight.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.nuHeight.Location = new System.Drawing.Point(81, 31);
			this.nuHeight.Name = "nuHeight";
			this.nuHeight.Size = new System.Drawing.Size(182, 20);
			this.nuHeight.TabIndex = 5;
			//
			// tbClipY
			//
			this.tbClipY.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.tbClipY.Location = new System.Drawing.Point(81, 57);
			this.tbClipY.Name = "tbClipY";
			this.tbClipY.Size = new System.Drawing.Size(182, 20);
			this.tbClipY.TabIndex = 9;
			//
			// tbClipX
			//
			this.tbClipX.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.tbClipX.Location = new System.Drawing.Point(344, 57);
			this.tbClipX.Name = "tbClipX";
			this.tbClipX.Size = new System.Drawing.Size(183, 20);
			this.tbClipX.TabIndex = 11;
			//
			// tbClipH
			//
			this.tbClipH.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.tbClipH.Location = new System.Drawing.Point(81, 83);
			this.tbClipH.Name = "tbClipH";
			this.tbClipH.Size = new System.Drawing.Size(182, 20);
			this.tbClipH.TabIndex = 13;
			//
			// tbClipW
			//
			this.tbClipW.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.tbClipW.Location = new System.Drawing.Point(344, 83);
			this.tbClipW.Name = "tbClipW";
			this.tbClipW.Size = new System.Drawing.Size(183, 20);
			this.tbClipW.TabIndex = 15;
			//
			// nuWidht
			//
			this.nuWidht.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.nuWidht.Location = new System.Drawing.Point(344, 31);
			// The Load handler later replaces these bounds with 0 to 100000000, the same range it
			// gives nuHeight.
			this.nuWidht.MaximumValue = 100;
			this.nuWidht.MinimumValue = 0;
			this.nuWidht.Name = "nuWidht";
			this.nuWidht.Size = new System.Drawing.Size(183, 20);
			this.nuWidht.TabIndex = 7;

			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.nuHeight.EndInit();
			this.nuWidht.EndInit();
		}

		/// <summary>
		/// Win32 SendMessage with a wide-string lParam. Here it is used only to set cue-banner
		/// placeholder text on the clip text boxes.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		static private extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

		#endregion Demand Create Winform Controls

		/// <summary>
		/// Used as the prefix test on the active cell's formula. The Load handler prefills the
		/// dialog only when the formula text begins with this name followed by "(".
		/// </summary>
		protected override string FunctionName => "GC.IMAGE";

		/// <summary>
		/// Unparsed text of each argument found in the existing formula, one slot per argument
		/// index. Slots past the formula's argument count stay null, so GetParameter reports them
		/// as absent.
		/// </summary>
		string[] sFormulas;

		/// <summary>
		/// EM_SETCUEBANNER: shows grey hint text in an empty edit control. The text is never part
		/// of the box's Text value.
		/// </summary>
		const int EM_SETCUEBANNER = 0x1501;

		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the ImageSettingForm class.
		/// </summary>
		/// <param Name="spread">The spread.</param>
		public ImageSettingForm(RalraNo spread)
			: base(spread)
		{
			// Ten arguments. sFormulas is sized from this, so both must agree with the ten cases
			// in the Load loop and in GetParameter.
			MaxArgs = 10;
			this.sFormulas = new string[MaxArgs];

			Load += delegate (object sender, EventArgs e)
			{
				// Every later string in this handler comes from this resource manager, keyed by
				// the names passed to GetString.
				MultilingualResourcesManager _resourceManager = new MultilingualResourcesManager(typeof(ImageSettingForm));
				lblMode.Text = _resourceManager.GetString("txtMode");
				lblHeight.Text = _resourceManager.GetString("txtHeight");
				lblWidth.Text = _resourceManager.GetString("txtWidth");
				lblClipY.Text = _resourceManager.GetString("txtClipY");
				lblClipX.Text = _resourceManager.GetString("txtClipX");
				lblClipH.Text = _resourceManager.GetString("txtClipHeight");
				lblClipW.Text = _resourceManager.GetString("txtClipWidth");
				lblVAlign.Text = _resourceManager.GetString("txtVAlign");
				lblHAlign.Text = _resourceManager.GetString("txtHAlign");

				Text = _resourceManager.GetString("txtImageSparklineSetting");

				// A wParam of 1 keeps the hint visible while the box has focus. ClipX and ClipY
				// hint "0", and the clip sizes hint at the whole image. An empty box still yields
				// an empty argument.
				SendMessage(tbClipX.Handle, EM_SETCUEBANNER, 1, "0");
				SendMessage(tbClipY.Handle, EM_SETCUEBANNER, 1, "0");
				SendMessage(tbClipH.Handle, EM_SETCUEBANNER, 1, _resourceManager.GetString("txtEntireImageHeight"));
				SendMessage(tbClipW.Handle, EM_SETCUEBANNER, 1, _resourceManager.GetString("txtEntireImageWidth"));

				// List position plus one is the mode number written to the formula. For example,
				// index 3, the fourth entry, becomes 4, and only that entry enables the size
				// spinners.
				cbMode.DropDownStyle = ComboBoxStyle.DropDownList;
				cbMode.Items.Add(_resourceManager.GetString("txtKeepScale(1)"));
				cbMode.Items.Add(_resourceManager.GetString("txtStretch(2)"));
				cbMode.Items.Add(_resourceManager.GetString("txtOriginalSize(3)"));
				cbMode.Items.Add(_resourceManager.GetString("txtCustomSize(4)"));
				cbMode.SelectedIndex = 0;


				cbVAlign.DropDownStyle = ComboBoxStyle.DropDownList;
				cbVAlign.Items.Add(_resourceManager.GetString("txtTop"));
				cbVAlign.Items.Add(_resourceManager.GetString("txtCenterV"));
				cbVAlign.Items.Add(_resourceManager.GetString("txtBottom"));

				// Both alignment lists default to their middle entry (index 1). Unlike the mode,
				// their index is written to the formula unchanged, as 0 to 2.
				cbVAlign.SelectedIndex = 1;

				cbHAlign.DropDownStyle = ComboBoxStyle.DropDownList;
				cbHAlign.Items.Add(_resourceManager.GetString("txtLeft"));
				cbHAlign.Items.Add(_resourceManager.GetString("txtCenter"));
				cbHAlign.Items.Add(_resourceManager.GetString("txtRight"));

				cbHAlign.SelectedIndex = 1;

				// ResetText clears the spinner's display so it starts empty, not showing a number.
				nuHeight.MinimumValue = 0;
				nuHeight.MaximumValue = 100000000m;
				nuHeight.ResetText();

				nuWidht.MinimumValue = 0;
				nuWidht.MaximumValue = 100000000m;
				nuWidht.ResetText();

				SetIsFormulaSparklineCheckBox(false, false, false);

				// The active cell is read through the workbook API for its formula and through the
				// worksheet view for its row and column.
				Workbook workbook = (Workbook)spread.AsWorkbook();
				Worksheet worksheet = workbook.ActiveSheet;
				FarPoint.Win.Spread.SheetView sheetview = spread.ActiveSheet;
				var context = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
				var activeCell = worksheet.ActiveCell;
				if(activeCell != null)
				{
					WorksheetView viewSheet = worksheet.View;
					int row, column;
					viewSheet.GetActiveCell(out row, out column);
					// Argument evaluation needs the cell as context. The finally block makes
					// ExitContext run even when parsing or evaluation throws.
					context.EnterContext(worksheet, row, column);
					try
					{
						// The sheet's reference style selects A1 or R1C1 text. The same flag is
						// passed to ParseFormula and UnparseFormula, so argument text comes back
						// in the style the user sees.
						bool useA1Style = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
						string formular = useA1Style ? activeCell.Formula : activeCell.FormulaR1C1;
						// TargetCell is set for any non-null active cell, even one without this
						// function. GetParameter uses it to check URL references relative to that
						// cell.
						TargetCell = new CellReference(row, column);
						if(formular.StartsWith(FunctionName + "("))
						{
							var expression = worksheet.ParseFormula(formular, row, column, useA1Style, false);
							// A null parse result counts as zero arguments, so every index takes
							// the empty branch below.
							int nodeCount = expression == null ? 0 : expression.NodeCount;

							for (int i = 0; i < MaxArgs; i++)
							{
								bool isValid;

								//value string
								string exprValue;

								//calculate value
								IValue value = null;

								if (i < nodeCount)
								{
									var node = expression.GetNode(i);

									// Each argument node is turned back into text and also
									// evaluated. The text feeds the URL and clip boxes; the value
									// feeds the numeric controls.
									sFormulas[i] = exprValue = worksheet.UnparseFormula(node, row, column, useA1Style);
									worksheet.Evaluate(row, column, node, out value, true);

									// isValid is true when the argument evaluated to Empty or is
									// absent. Only non-empty values, where isValid is false, are
									// read as numbers below.
									isValid = value.ValueType == GrapeCity.CalcEngine.ValueType.Empty;
								}
								else
								{
									isValid = true;
									exprValue = string.Empty;
									value = null;
								}

								// The loop visits index 1 before 2 and 3. That order matters
								// because the height and width cases check cbMode.SelectedIndex,
								// which the mode case has just set.
								switch (i)
								{
									//Url
									case 0:
										// Surrounding double quotes are stripped, so a string
										// literal shows as its bare text, while a reference shows
										// as written.
										mbURL.Text = exprValue.Trim('"');
										break;

									//Mode
									case 1:
										if (!isValid)
										{
											// The number is truncated by the int cast, and only 1
											// to 4 are accepted. For example, 4 selects index 3,
											// custom size; 2.7 becomes 2, stretch; 0 or 5 leaves
											// the default index 0.
											int idx = (int)((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true);
											if (0 < idx && idx < 5)
												cbMode.SelectedIndex = idx - 1;
										}
										break;

									//Height
									case 2:
										// Height is filled only in custom-size mode. Otherwise the
										// spinner stays empty and disabled.
										if (cbMode.SelectedIndex == 3)
										{
											decimal height;
											if (!isValid)
											{
												// A value between 0 and 100000000 is shown, and the
												// inner break leaves the switch before the reset. An
												// out-of-range or empty value falls through to
												// ResetText. For example, 50 shows 50, and -3 leaves
												// the box blank.
												var d = Convert.ToDecimal(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true));
												if (d <= nuHeight.MaximumValue && d >= nuHeight.MinimumValue)
												{
													height = d;
													nuHeight.Value = height;
													break;
												}
											}
											nuHeight.ResetText();
										}
										break;

									//Width
									case 3:
										if (cbMode.SelectedIndex == 3)
										{
											decimal width;
											if (!isValid)
											{
												var d = Convert.ToDecimal(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true));
												if (d <= nuWidht.MaximumValue && d >= nuWidht.MinimumValue)
												{
													width = d;
													nuWidht.Value = width;
													break;
												}
											}
											nuWidht.ResetText();
										}
										break;

									//ClipX
									case 4:
										// Clip arguments keep their unparsed text, so a reference
										// or expression shows as written, not as its computed
										// value.
										tbClipX.Text = exprValue;
										break;

									//ClipY
									case 5:
										tbClipY.Text = exprValue;
										break;

									//ClipH
									case 6:
										tbClipH.Text = exprValue;
										break;

									//ClipW
									case 7:
										tbClipW.Text = exprValue;
										break;

									//VAlign
									case 8:
										if (!isValid)
										{
											// Alignment values are accepted only in 0 to 2 and
											// used directly as the list index. Any other number
											// keeps the default middle entry.
											int idx = (int)((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true);
											if (-1 < idx && idx < 3)
												cbVAlign.SelectedIndex = idx;
										}
										break;

									//HAlign
									case 9:
										if (!isValid)
										{
											int idx = (int)((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true);
											if (-1 < idx && idx < 3)
												cbHAlign.SelectedIndex = idx;
										}
										break;
								}
							}

						}
					}
					finally
					{
						context.ExitContext();
					}
				}

				// The handlers are attached only after the prefill above. The control order here
				// matches argument indexes 0 through 9 in GetParameter, with the spinners' inner
				// text boxes standing in for the spinners.
				AttachValueChangedEvent(mbURL, cbMode, nuHeight.InnerTextBox, nuWidht.InnerTextBox, tbClipX, tbClipY, tbClipH, tbClipW, cbVAlign, cbHAlign);

				nuWidht.Enabled = nuHeight.Enabled = (cbMode.SelectedIndex == 3);
				// This handler is added after the prefill, so a mode read from the formula does
				// not clear the prefilled sizes. Any later mode change empties both spinners, and
				// sizes typed in custom mode are lost on leaving it.
				cbMode.SelectedIndexChanged += delegate (object sender2, EventArgs e2)
				{
					nuHeight.ResetText();
					nuWidht.ResetText();
					if (cbMode.SelectedIndex == 3)
					{
						nuWidht.Enabled = nuHeight.Enabled = true;
					}
					else
					{
						nuWidht.Enabled = nuHeight.Enabled = false;
					}
				};
			};
			// Sets automatic equal-sign insertion off for the URL box. InitComponent sets the same
			// property to true, so whichever assignment runs last wins.
			mbURL.AutoIncludeEqualSign = false;
		}

		/// <summary>
		/// Returns true only when param ends up non-empty, so an empty or null result marks the
		/// argument as absent.
		/// </summary>
		protected override bool GetParameter(int index, out string param)
		{
			param = string.Empty;
			// Bit n of ModifyFlags selects the control for argument n; for example, index 3 tests
			// mask 8. With the bit clear, the argument's original text from sFormulas is reused.
			if ((ModifyFlags & (1 << index)) != 0)
			{
				Workbook _workbook = (Workbook)spread.AsWorkbook();

				switch (index)
				{
					case 0:
						RangeReference range;
						// URL text that forms a valid reference relative to TargetCell is passed
						// through unquoted. Other text is trimmed of quotes and wrapped in one
						// pair. For example, a.png becomes "a.png", and empty text gives an empty
						// argument.
						if (IsValidReferenceFormula(mbURL.Text, TargetCell.Row, TargetCell.Column, out range))
						{
							param = string.Format("{0}", mbURL.Text);
						}
						else
						{
							param = string.IsNullOrEmpty(mbURL.Text) ? string.Empty : string.Format("\"{0}\"", mbURL.Text.Trim('"'));
						}
						break;

					case 1:
						// List index 0 to 3 becomes mode number 1 to 4, the reverse of the mapping
						// used when prefilling.
						param = (cbMode.SelectedIndex + 1).ToString();
						break;

					case 2:
						// Outside custom-size mode, height and width return empty, which marks the
						// argument as absent.
						if (cbMode.SelectedIndex == 3)
							param = nuHeight.Value.ToString();
						break;

					case 3:
						if (cbMode.SelectedIndex == 3)
							param = nuWidht.Value.ToString();
						break;

					// Clip text is passed through exactly as typed, so it may be a number, a
					// reference or a formula. An empty box means no argument.
					case 4:
						param = tbClipX.Text;
						break;

					case 5:
						param = tbClipY.Text;
						break;

					case 6:
						param = tbClipH.Text;
						break;

					case 7:
						param = tbClipW.Text;
						break;

					// Alignments are written as list indexes 0 to 2, the same range the prefill
					// accepts.
					case 8:
						param = cbVAlign.SelectedIndex.ToString();
						break;

					case 9:
						param = cbHAlign.SelectedIndex.ToString();
						break;
				}
			}
			else
			{
				// This is null for indexes beyond the original formula's argument count, or when
				// no formula was prefilled. The method then returns false.
				param = sFormulas[index];
			}

			return !string.IsNullOrEmpty(param);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		/// <summary>
		/// Disposes the component container when one is set, then lets the base form release the
		/// rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and returns the filled table panel to the caller of this override.
		/// </summary>
		protected override Control InitializeMainControl()
		{
			InitComponent();
			return tableLayoutPanel1;
		}
	}
}
