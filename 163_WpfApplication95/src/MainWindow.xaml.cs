/*
 * Puts a custom drawing-object provider on the spreadsheet control so that cells in the first
 * column show a button and cells in the second column show a check box. The window constructor
 * builds the control and then gives the provider that same control. The provider passes it on to
 * each drawing object it creates, and the button reads the anchor cell's text from it.
 */
using GrapeCity.Windows.SpreadSheet.Data;
using GrapeCity.Windows.SpreadSheet.UI;
using System.Windows;
using System.Windows.Controls;
namespace WpfApplication95
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // This must come after InitializeComponent, which creates gcSpreadSheet1.
            DrawingObjectManager.SetDrawingObjectProvider(
              gcSpreadSheet1,
              new MyDrawingObjectProvider { Spread = gcSpreadSheet1 }
            );
        }
    }

    public class MyDrawingObjectProvider : IDrawingObjectProvider
    {
        GcSpreadSheet _spread;
        /// <summary>
        /// The choice depends on the column alone, and the row only becomes the anchor. For
        /// example, row 3 in column 0 gives one button anchored at (3,0).
        /// </summary>
        public DrawingObject[] GetDrawingObjects(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            if (column == 0)
            {
                return new DrawingObject[]
                {
                    new ButtonDrawingObject(row, column){Spread= Spread}
                };
            }
            else if (column == 1)
            {
                return new DrawingObject[]
                {
                    new CheckBoxDrawingObject(row,column){ Spread= Spread }
                };
            }

            // Any column from 2 up returns null instead of an array.
            return null;
        }

        public GcSpreadSheet Spread
        {
            get { return _spread; }
            set { _spread = value; }
        }
    }

    public class ButtonDrawingObject : CustomDrawingObject
    {
        GcSpreadSheet _spread;

        public ButtonDrawingObject(int anchorRow, int anchorColumn)
            : base(anchorRow, anchorColumn)
        {
            this.ShowDrawingObjectOnly = true;
        }

        public override FrameworkElement RootElement
        {
            get
            {
                // Each read builds a new Button, so nothing is cached between reads.
                var button = new Button();
                // With hit testing off, WPF passes mouse input through to whatever lies underneath
                // instead of to the button.
                button.IsHitTestVisible = false;
                // Spread must already be set, which the provider does. The text comes from the
                // active sheet, not necessarily the sheet passed to the provider.
                button.Content = Spread.ActiveSheet.GetText(this.AnchorRow, this.AnchorColumn);
                return button;
            }
        }

        public GcSpreadSheet Spread
        {
            get { return _spread; }
            set { _spread = value; }
        }
    }


    public class CheckBoxDrawingObject : CustomDrawingObject
    {
        GcSpreadSheet _spread;

        public CheckBoxDrawingObject(int anchorRow, int anchorColumn)
            : base(anchorRow, anchorColumn)
        {
            this.ShowDrawingObjectOnly = true;
        }

        public override FrameworkElement RootElement
        {
            get
            {
                // Unlike the button, this gets no text and keeps hit testing on, and each read
                // returns a new instance.
                var checkBox = new CheckBox();
                return checkBox;
            }
        }

        public GcSpreadSheet Spread
        {
            get { return _spread; }
            set { _spread = value; }
        }
    }   
}
