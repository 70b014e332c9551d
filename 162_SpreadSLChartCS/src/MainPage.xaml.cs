/*
 * Builds a page whose constructor fills the first sheet of the spreadsheet control with a small
 * table: product names across row 0 from column 1, month labels down column 0 from row 1, and the
 * numbers 1 to 18 in the 6-by-3 block beneath. A button click then adds a pie chart whose source
 * range covers exactly that table, header row and label column included.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GrapeCity.Windows.SpreadSheet.Data;
using GrapeCity.Windows.SpreadSheet.UI;
using System.IO.IsolatedStorage;
using System.Windows.Threading;
using System.Windows.Browser;
using System.Runtime.Serialization.Json;

namespace SpreadSLChart_CS
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();

            FillData(gcSpreadSheet1);
        }

        /// <summary>
        /// The parameter shares the field's name, so this method writes to whichever control is
        /// passed in, always on Sheets[0]. Cell [0, 0] is left empty as the corner of the table.
        /// </summary>
        public void FillData(GcSpreadSheet gcSpreadSheet1)
        {
            gcSpreadSheet1.Sheets[0].Cells[0, 1].Value = "Laptops";
            gcSpreadSheet1.Sheets[0].Cells[0, 2].Value = "Mobiles";
            gcSpreadSheet1.Sheets[0].Cells[0, 3].Value = "Tablets";

            gcSpreadSheet1.Sheets[0].Cells[1, 0].Value = "Jan";
            gcSpreadSheet1.Sheets[0].Cells[2, 0].Value = "Feb";
            gcSpreadSheet1.Sheets[0].Cells[3, 0].Value = "Mar";
            gcSpreadSheet1.Sheets[0].Cells[4, 0].Value = "Apr";
            gcSpreadSheet1.Sheets[0].Cells[5, 0].Value = "May";
            gcSpreadSheet1.Sheets[0].Cells[6, 0].Value = "Jun";

            // Values run down each product column and continue into the next one: Laptops hold 1
            // to 6, Mobiles 7 to 12 and Tablets 13 to 18.
            gcSpreadSheet1.Sheets[0].Cells[1, 1].Value = 1;
            gcSpreadSheet1.Sheets[0].Cells[2, 1].Value = 2;
            gcSpreadSheet1.Sheets[0].Cells[3, 1].Value = 3;
            gcSpreadSheet1.Sheets[0].Cells[4, 1].Value = 4;
            gcSpreadSheet1.Sheets[0].Cells[5, 1].Value = 5;
            gcSpreadSheet1.Sheets[0].Cells[6, 1].Value = 6;

            gcSpreadSheet1.Sheets[0].Cells[1, 2].Value = 7;
            gcSpreadSheet1.Sheets[0].Cells[2, 2].Value = 8;
            gcSpreadSheet1.Sheets[0].Cells[3, 2].Value = 9;
            gcSpreadSheet1.Sheets[0].Cells[4, 2].Value = 10;
            gcSpreadSheet1.Sheets[0].Cells[5, 2].Value = 11;
            gcSpreadSheet1.Sheets[0].Cells[6, 2].Value = 12;


            gcSpreadSheet1.Sheets[0].Cells[1, 3].Value = 13;
            gcSpreadSheet1.Sheets[0].Cells[2, 3].Value = 14;
            gcSpreadSheet1.Sheets[0].Cells[3, 3].Value = 15;
            gcSpreadSheet1.Sheets[0].Cells[4, 3].Value = 16;
            gcSpreadSheet1.Sheets[0].Cells[5, 3].Value = 17;
            gcSpreadSheet1.Sheets[0].Cells[6, 3].Value = 18;

        }

        private void btn_AddChart_Click(object sender, RoutedEventArgs e)
        {
            // "Sheet1!$A$1:$D$7" spans rows 0 to 6 and columns 0 to 3, which is the block FillData
            // writes. Each click calls AddChart again with the same name "Chart".
            gcSpreadSheet1.Sheets[0].AddChart("Chart",SpreadChartType.Pie, "Sheet1!$A$1:$D$7",0,140, 400,200);
        }

    }
}
