using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;

namespace SpreadDemo
{
    /// <summary>Opens a form with the grid holding a small sales table, the ribbon and a few input controls.
    /// Run: mono SpreadDemo.exe [seconds to stay open]</summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var form = new Form { Text = "Spread demo", ClientSize = new Size(640, 400) };
            var spread = new RalraNo(LegacyBehaviors.None) { Dock = DockStyle.Fill };
            form.Controls.Add(spread);

            SheetView sheet = spread.ActiveSheet;
            sheet.SheetName = "Sales";
            sheet.AddSpanCell(0, 0, 1, 4);
            sheet.Cells[0, 0].Value = "Sales by quarter";
            sheet.Cells[0, 0].HorizontalAlignment = CellHorizontalAlignment.Center;
            sheet.Cells[0, 0].BackColor = Color.SteelBlue;
            sheet.Cells[0, 0].ForeColor = Color.White;
            string[] quarters = { "Q1", "Q2", "Q3", "Q4" };
            double[] sales = { 1200.5, 980, 1430.25, 1610 };
            for (int i = 0; i < quarters.Length; i++)
            {
                sheet.Cells[1, i].Value = quarters[i];
                sheet.Cells[1, i].BackColor = Color.LightSteelBlue;
                sheet.Cells[2, i].Value = sales[i];
            }
            sheet.Cells[3, 0].Formula = "=SUM(A3:D3)";
            sheet.SetActiveCell(2, 1);

            // input controls: the quarter picked in the combo box becomes the active cell; the check box shows row headers
            var inputs = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            var quarter = new GcComboBox { Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            quarter.Items.AddRange(quarters);
            quarter.SelectedIndexChanged += (s, e) => sheet.SetActiveCell(2, quarter.SelectedIndex);
            inputs.Controls.Add(new GcLabel { Text = "Quarter", AutoSize = true });
            inputs.Controls.Add(quarter);
            var headers = new GcCheckBox { Text = "Row headers", Checked = true, AutoSize = true };
            headers.CheckedChanged += (s, e) => { sheet.RowHeaderVisible = headers.Checked; spread.Invalidate(); };
            inputs.Controls.Add(headers);
            form.Controls.Add(inputs);

            // the ribbon; unlicensed its constructor refuses, and the form shows why in its place
            try
            {
                form.Controls.Add(new RibbonControl2());
            }
            catch (Exception ex) when (ex is LicenseException || ex is MissingMethodException)
            {
                form.Controls.Add(new Label { Dock = DockStyle.Top, Height = 40, Text = "Ribbon: " + ex.Message });
            }

            if (args.Length > 0 && int.TryParse(args[0], out int seconds))
            {
                var timer = new Timer { Interval = seconds * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
        }
    }
}
