// Stand-in for the spreadsheet UI control (GrapeCity.Windows.SpreadSheet.UI.GcSpreadSheet) that the
// sample applications host: it holds the sheets and shows the active sheet's populated cells in a
// plain grid, with the drawing objects a provider gives in place of cells. It is not the product's
// control: no editing, scrolling, styles or charts are drawn.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Windows.SpreadSheet.Data;

namespace GrapeCity.Windows.SpreadSheet.UI
{
    public class GcSpreadSheet : Control
    {
        private readonly Grid grid = new Grid();

        public GcSpreadSheet()
        {
            Sheets = new WorksheetCollection { new Worksheet("Sheet1") };
            Sheets[0].CellChanged += (s, e) => Refresh();
            Template = CreateTemplate();
        }

        public WorksheetCollection Sheets { get; private set; }

        public int ActiveSheetIndex { get; set; }

        public Worksheet ActiveSheet { get { return Sheets[ActiveSheetIndex]; } }

        internal IDrawingObjectProvider DrawingObjectProvider { get; set; }

        // The template shows the grid the control fills from its active sheet.
        private ControlTemplate CreateTemplate()
        {
            var template = new ControlTemplate(typeof(GcSpreadSheet));
            template.VisualTree = new FrameworkElementFactory(typeof(ContentPresenter));
            template.VisualTree.SetValue(ContentPresenter.ContentProperty, grid);
            return template;
        }

        /// <summary>Lays the active sheet's cells out again: a text block or the provider's drawing object a cell.</summary>
        public void Refresh()
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            Worksheet sheet = ActiveSheet;

            var cells = new List<Cell>();
            int rows = 0, columns = 0;
            for (int row = 0; row < 100; row++)
            {
                for (int column = 0; column < 26; column++)
                {
                    if (sheet.GetValue(row, column) == null)
                        continue;
                    cells.Add(sheet.Cells[row, column]);
                    rows = System.Math.Max(rows, row + 1);
                    columns = System.Math.Max(columns, column + 1);
                }
            }

            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

            foreach (Cell cell in cells)
            {
                DrawingObject[] drawingObjects = DrawingObjectProvider?.GetDrawingObjects(sheet, cell.Row, cell.Column, 1, 1);
                UIElement element = null;
                if (drawingObjects != null && drawingObjects.Length > 0)
                    element = drawingObjects[0].RootElement;
                if (element == null || (drawingObjects != null && drawingObjects.Length > 0 && !drawingObjects[0].ShowDrawingObjectOnly))
                {
                    var text = new TextBlock { Text = cell.Text, Margin = new Thickness(2) };
                    Grid.SetRow(text, cell.Row);
                    Grid.SetColumn(text, cell.Column);
                    grid.Children.Add(text);
                }
                if (element != null)
                {
                    Grid.SetRow(element, cell.Row);
                    Grid.SetColumn(element, cell.Column);
                    grid.Children.Add(element);
                }
            }
        }
    }

    /// <summary>Gives the drawing objects shown over a block of cells, or null for none.</summary>
    public interface IDrawingObjectProvider
    {
        DrawingObject[] GetDrawingObjects(Worksheet sheet, int row, int column, int rowCount, int columnCount);
    }

    /// <summary>Connects a drawing object provider to a spreadsheet control.</summary>
    public static class DrawingObjectManager
    {
        public static void SetDrawingObjectProvider(GcSpreadSheet spreadSheet, IDrawingObjectProvider provider)
        {
            spreadSheet.DrawingObjectProvider = provider;
            spreadSheet.Refresh();
        }

        public static IDrawingObjectProvider GetDrawingObjectProvider(GcSpreadSheet spreadSheet)
        {
            return spreadSheet.DrawingObjectProvider;
        }
    }

    /// <summary>Something drawn over a cell, anchored at its row and column.</summary>
    public abstract class DrawingObject
    {
        protected DrawingObject(int anchorRow, int anchorColumn)
        {
            AnchorRow = anchorRow;
            AnchorColumn = anchorColumn;
        }

        public int AnchorRow { get; private set; }

        public int AnchorColumn { get; private set; }

        /// <summary>When true the cell's own content is not shown under the object.</summary>
        public bool ShowDrawingObjectOnly { get; set; }

        public abstract FrameworkElement RootElement { get; }
    }

    /// <summary>A drawing object whose element the application builds.</summary>
    public abstract class CustomDrawingObject : DrawingObject
    {
        protected CustomDrawingObject(int anchorRow, int anchorColumn)
            : base(anchorRow, anchorColumn)
        {
        }
    }
}
