/*
 * Builds Windows Forms controls and table layouts that share one set of fonts, paddings, margins
 * and colors. Most control helpers come in pairs: a base overload creates the control with fixed
 * styling, and an overload taking a callback runs it on the new control before returning it, so
 * the callback's settings win. TableLayoutEditors and VStack then place those controls into grids
 * of editor rows or single-column stacks. The one piece of lazily built state is the
 * ControlRendering instance behind Colors, which reads ServiceProvider when first created, so
 * ServiceProvider should be set before Colors is read.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class AdvancedQueryOptions
	{
		/// <summary>
		/// Assigned by FocusedTextBox, so that text box can be found by this name.
		/// </summary>
		public const string FocusedControlName = "DefaultFocus";

		static public readonly Size DefaultAdvancedSize = new Size(514, 422);
		private readonly Font _labelFont = DefaultFontFactory.DefaultWinFormsFont;
		/// <summary>
		/// Same family as the default font but at size 10; unlike the other fonts this is a new
		/// Font instance rather than the shared default.
		/// </summary>
		private readonly Font _titleFont = new Font(DefaultFontFactory.DefaultWinFormsFont.FontFamily, 10);
		private readonly Font _textFont = DefaultFontFactory.DefaultWinFormsFont;
		private readonly Font _buttonFont = DefaultFontFactory.DefaultWinFormsFont;
		private readonly Font _linkFont = DefaultFontFactory.DefaultWinFormsFont;
		public Font TextFont => _textFont;
		public Font TitleFont => _titleFont;
		public IServiceProvider ServiceProvider { get; set; }
		public Color ValidBorderColor { get; set; } = ColumnWidth.DefaultTextBoxValidBorderColor;
		public Color InvalidBorderColor { get; set; } = ColumnWidth.DefaultTextBoxInvalidBorderColor;
		public Color ValidBackgroundColor { get; set; } = ColumnWidth.DefaultTextBoxValidBackgroundColor;
		public Color InvalidBackgroundColor { get; set; } = ColumnWidth.DefaultTextBoxInvalidBackgroundColor;
		public Color ButtonsPanelBackColor = Color.FromArgb(0xee, 0xee, 0xee);
		public Color ButtonsPanelToBorderColor = Color.FromArgb(0xdf, 0xdf, 0xdf);
		public int RowHeight = 42;
		public ControlColors Colors => ControlRendering.Colors;

		private ControlRendering? _controlRendering;

		/// <summary>
		/// Created on first access and then reused, so changing ServiceProvider afterwards does not
		/// affect the colors already obtained.
		/// </summary>
		private ControlRendering ControlRendering =>
			_controlRendering ?? (_controlRendering = new ControlRendering(ServiceProvider, null));
		/// <summary>
		/// The callback runs after the default styling, so it can override any of it; a null
		/// callback throws here, unlike Link.
		/// </summary>
		public Label Label(string text, Action<Label> setProperties)
		{
			var newLabel = Label(text);
			setProperties(newLabel);
			return newLabel;
		}
		public Label Label(string text)
		{
			return new Label()
			{
				Font = _labelFont,
				Text = text,
				TextAlign = ContentAlignment.BottomLeft,
				Dock = DockStyle.Fill,
				Margin = System.Windows.Forms.Padding.Empty,
				AutoSize = true,
				Padding = ColumnWidth.TextBoxPadding
			};
		}
		/// <summary>
		/// The name and tab index are set before the optional callback runs, so a callback can
		/// still change them.
		/// </summary>
		public TextBox FocusedTextBox(Action<TextBox>? setProperties = null, bool verticalScrollbar = false)
		{
			var res = TextBox(verticalScrollbar);
			res.Name = FocusedControlName;
			res.TabIndex = 0;
			if (setProperties != null)
				setProperties(res);
			return res;
		}
		public TextBox TextBox(Action<TextBox> setProperties, bool verticalScrollbar = false)
		{
			var newTextbox = TextBox(verticalScrollbar);
			setProperties(newTextbox);
			return newTextbox;
		}
		/// <summary>
		/// Multiline without word wrap; with verticalScrollbar set, the scrollbar starts hidden and
		/// is only toggled by Textbox_TextChanged once the text changes.
		/// </summary>
		public TextBox TextBox(bool verticalScrollbar = false)
		{
			var tb = new TextBox()
			{
				Margin = System.Windows.Forms.Padding.Empty,
				Padding = ColumnWidth.TextBoxPadding,
				Font = _textFont,
				Multiline = true,
				WordWrap = false
			};
			if (verticalScrollbar)
				tb.TextChanged += Textbox_TextChanged;
			return tb;
		}

		/// <summary>
		/// Shows the vertical scrollbar only when the measured text is taller than the box; for
		/// example, text measuring 60 px high in a 50 px box gets ScrollBars.Vertical, and
		/// shrinking it back to 40 px hides it again.
		/// </summary>
		private void Textbox_TextChanged(object sender, EventArgs e)
		{
			var sz = sender as TextBox;
			if (sz == null)
				return;

			var dims = GetTextDimensions(sz);
			if (dims.Height > sz.Height)
				sz.ScrollBars = ScrollBars.Vertical;
			else
				sz.ScrollBars = ScrollBars.None;
		}

		/// <summary>
		/// Measures with the box's current width as the layout width and rounds each dimension up,
		/// so 120.2 by 30.1 becomes 121 by 31; a null box yields Size.Empty, and the Graphics
		/// object is disposed after measuring.
		/// </summary>
		public static Size GetTextDimensions(TextBox textBox)
		{
			if (textBox == null)
				return Size.Empty;

			var font = textBox.Font;
			var text = textBox.Text;
			var width = textBox.Width;

			using (var g = textBox.CreateGraphics())
			{
				var sizeFloat = g.MeasureString(text, font, width);
				return new Size((int)Math.Ceiling(sizeFloat.Width), (int)Math.Ceiling(sizeFloat.Height));
			}
		}
		/// <summary>
		/// A null configure is allowed here and simply skipped.
		/// </summary>
		public LinkLabel Link(string text, Action<LinkLabel> configure)
		{
			var link = Link(text);
			if (configure != null)
				configure(link);
			return link;
		}
		public LinkLabel Link(string text)
		{
			return new LinkLabel()
			{
				Text = text,
				Font = _linkFont,
				TextAlign = ContentAlignment.BottomLeft,
				Dock = DockStyle.Fill,
				AutoSize = true,
				Margin = System.Windows.Forms.Padding.Empty,
				Padding = ColumnWidth.TextBoxPadding
			};
		}
		public Button Button(string text)
		{
			return new Button()
			{
				Text = text,
				Font = _buttonFont,
				TextAlign = ContentAlignment.MiddleCenter,
				UseVisualStyleBackColor = true,
				Margin = System.Windows.Forms.Padding.Empty,
				Padding = ColumnWidth.ButtonPadding
			};
		}
		public Button Button(string text, Action<Button> configure)
		{
			var button = Button(text);
			configure(button);
			return button;
		}
		/// <summary>
		/// Same as Button but with its width fixed at 125 px.
		/// </summary>
		public Button WideButton(string text)
		{
			var button = Button(text);
			button.Width = 125;
			return button;
		}

		public RadioButton RadioButton(string text, Action<RadioButton> setup)
		{
			var btn = RadioButton(text);
			setup(btn);
			return btn;
		}

		public RadioButton RadioButton(string text)
		{
			return new RadioButton()
			{
				Text = text,
				Font = _textFont,
				AutoSize = true
			};
		}

		/// <summary>
		/// Plain CheckBox, unlike CheckBox, which returns a CheckBoxEx built with ServiceProvider.
		/// </summary>
		public CheckBox DefaultCheckBox(string text)
		{
			return new CheckBox()
			{
				Font = _textFont,
				Text = text,
				TextAlign = ContentAlignment.BottomLeft,
				AutoSize = true,
				Dock = DockStyle.Fill
			};
		}

		public CheckBoxEx CheckBox(string text)
		{
			return new CheckBoxEx(ServiceProvider)
			{
				Font = _textFont,
				Text = text,
				Dock = DockStyle.Fill,
				FlatStyle = FlatStyle.System
			};
		}

		/// <summary>
		/// When formattingEnabled is true the text is editable (DropDown); otherwise the user can
		/// only pick from the list (DropDownList).
		/// </summary>
		public ComboBox ComboBox(bool formattingEnabled = false)
		{
			return new ComboBox()
			{
				Font = _textFont,
				BackColor = Color.White,
				Dock = DockStyle.Fill,
				DropDownStyle = formattingEnabled
					? ComboBoxStyle.DropDown
					: ComboBoxStyle.DropDownList,
				FlatStyle = FlatStyle.Standard
			};
		}
		/// <summary>
		/// Docked to the top with a 20 px bottom margin, so groups stacked in one container keep a
		/// gap between them.
		/// </summary>
		public GroupBox Group(string title, Action<GroupBox>? config = null)
		{
			var group = new GroupBox
			{
				Text = title,
				AutoSize = true,
				Padding = ColumnWidth.GroupPaddings,
				Dock = DockStyle.Top,
				Margin = new Padding(1, 3, 1, 20)
			};
			config?.Invoke(group);
			return group;
		}

		public GroupBox Group(string title, Control ctrl)
		{
			var group = Group(title);
			group.Controls.Add(ctrl);
			return group;
		}

		/// <summary>
		/// A 6 px fixed column, used to separate editor columns.
		/// </summary>
		public ColumnStyle ColumnGap()
		{
			return new ColumnStyle(SizeType.Absolute, 6f);
		}
		public ColumnStyle ColumnFill()
		{
			return new ColumnStyle(SizeType.Percent, 100f);
		}

		public ColumnStyle ColumnPercent(int width)
		{
			return new ColumnStyle(SizeType.Percent, width);
		}
		public ColumnStyle ColumnAuto()
		{
			return new ColumnStyle(SizeType.AutoSize);
		}
		public ColumnStyle Column(int widthPx)
		{
			return new ColumnStyle(SizeType.Absolute, widthPx);
		}
		/// <summary>
		/// Each inner array is one row, and a control's position in it is its column; null entries
		/// leave that cell empty. The column count comes from columnStyles, so rows should not hold
		/// more controls than there are styles.
		/// </summary>
		public TableLayoutPanel TableLayoutEditors(ColumnStyle[] columnStyles, params Control[][] controls)
		{
			var t = new TableLayoutPanel();
			t.RowCount = controls.Length;
			t.ColumnCount = columnStyles.Length;
			t.Dock = DockStyle.Top;
			t.AutoSize = true;
			t.Padding = Padding.Empty;
			t.Margin = Padding.Empty;
			t.Font = _textFont;

			//fill columns
			foreach (var columnStyle in columnStyles)
				t.ColumnStyles.Add(columnStyle);

			//fill rows
			for (int rowIdx = 0, rowNum = 0; rowIdx < controls.Length; rowIdx++, rowNum++)
			{
				// Adds a 4 px gap row before every row except the first, and rowNum follows the
				// real grid row; three rows give styles 25, 4, 25, 4, 25 with controls placed in
				// grid rows 0, 2 and 4.
				if (t.RowStyles.Count > 0)
				{
					t.RowStyles.Add(new RowStyle(SizeType.Absolute, 4f)); //gap row
					rowNum++;
				}
				t.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f)); //label\editor

				for (int colIdx = 0; colIdx < controls[rowIdx].Length; colIdx++)
				{
					var control = controls[rowIdx][colIdx];
					if (control == null)
						continue;

					// Each control is forced to fill its cell, then type-specific padding and
					// margins replace those set when it was created.
					control.Dock = DockStyle.Fill;
					if (control is Label label)
					{
						label.Padding = new Padding(4, 4, 4, 6);
						label.TextAlign = ContentAlignment.TopLeft;
					}
					else if (control is Button button)
					{
						button.Padding = new Padding(4, 0, 4, 0);
						button.TextAlign = ContentAlignment.TopCenter;
						// Buttons get 6 px more on the left unless in the first column and 6 px
						// more on the right unless in the last; with three buttons the first gains
						// right, the middle both, the last left. "Last" counts null entries too.
						if (colIdx != 0)
							button.Margin = new Padding(button.Margin.Left + 6, button.Margin.Top, button.Margin.Right, button.Margin.Bottom);
						if (colIdx < controls[rowIdx].Length - 1)
							button.Margin = new Padding(button.Margin.Left, button.Margin.Top, button.Margin.Right + 6, button.Margin.Bottom);
					}
					else if (control is TextBox tb)
					{
						tb.Margin = new Padding(1);
					}
					else if (control is ComboBox cb)
					{
						cb.Margin = new Padding(1, 0, 1, 0);
					}
					t.Controls.Add(control, colIdx, rowNum);
				}
			}
			return t;
		}

		public Label Header(string text)
		{
			return Label(text, l =>
			{
				l.Dock = DockStyle.Top;
				l.Font = TitleFont;
				l.Padding = new Padding(0, 9, 0, 14);
				l.Margin = Padding.Empty;
			}
			);
		}

		/// <summary>
		/// Lays the controls out in one full-width column, one row each.
		/// </summary>
		public TableLayoutPanel VStack(params Control[] controls)
		{
			var stack = new TableLayoutPanel() { ColumnCount = 1 };
			stack.ColumnStyles.Add(new ColumnStyle() { SizeType = SizeType.Percent, Width = 100 });
			stack.Dock = DockStyle.Fill;
			stack.AutoSize = false;
			stack.RowCount = controls.Length;
			stack.Margin = Padding.Empty;
			stack.Padding = Padding.Empty;
			stack.Font = _textFont;
			for (var i = 0; i < controls.Length; i++)
			{
				var control = controls[i];
				// A childless Panel, such as one from RowGap, becomes a fixed row of its own
				// height and is not added to the stack, so it acts only as spacing.
				if (control is Panel panel && !control.HasChildren)
				{
					stack.RowStyles.Add(new RowStyle(SizeType.Absolute, panel.Height));
				}
				else
				{
					// Fill-docked controls share the remaining height as 100 percent rows; all
					// others size to their content.
					stack.RowStyles.Add(control.Dock == DockStyle.Fill
						? new RowStyle(SizeType.Percent, 100)
						: new RowStyle(SizeType.AutoSize));
					stack.Controls.Add(control, 0, i);
				}
			}

			return stack;
		}

		public DataGridView DataGridView(object dataSource, Action<DataGridView> setProperties)
		{
			var grid = DataGridView(dataSource);
			setProperties(grid);
			return grid;
		}
		/// <summary>
		/// The data source is bound at creation, rows default to 25 px, and there is no border.
		/// </summary>
		public DataGridView DataGridView(object dataSource)
		{
			return new DataGridView()
			{
				BackgroundColor = SystemColors.ControlLight,
				BorderStyle = BorderStyle.None,
				ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
				DataSource = dataSource,
				Dock = DockStyle.Fill,
				RowTemplate = new DataGridViewRow() { Height = 25 },
				Font = _textFont
			};
		}

		/// <summary>
		/// Only its height matters: inside VStack it becomes a 6 px empty row.
		/// </summary>
		public Control RowGap()
		{
			return new Panel()
			{
				Height = 6
			};
		}
		/// <summary>
		/// Its color is read from ButtonsPanelToBorderColor when created, so later changes to that
		/// field do not recolor existing splitters.
		/// </summary>
		public Control HorizontalSplitter()
		{
			return new Panel()
			{
				Dock = DockStyle.Fill,
				BackColor = this.ButtonsPanelToBorderColor,
				Padding = Padding.Empty,
				Margin = Padding.Empty
			};
		}
	}
}
