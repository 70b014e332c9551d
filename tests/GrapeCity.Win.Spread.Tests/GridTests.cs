using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    public class GridTests
    {
        [Fact]
        public void SheetHoldsValuesTextAndFormulas()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[0, 0].Value = 12.5;
                sheet.Cells[1, 0].Text = "30";
                sheet.Cells[2, 0].Text = "apples";
                sheet.Cells[3, 0].Formula = "=SUM(A1:A2)";

                Assert.Equal(12.5, sheet.GetValue(0, 0));
                Assert.Equal(30.0, sheet.Cells[1, 0].Value);
                Assert.Equal("apples", sheet.Cells[2, 0].Value);
                Assert.Equal("SUM(A1:A2)", sheet.Cells[3, 0].Formula);
                // a value replaces the formula
                sheet.Cells[3, 0].Value = 1;
                Assert.Equal(string.Empty, sheet.Cells[3, 0].Formula);
            }
        }

        [Fact]
        public void FormulasAreCalculatedFromTheSheetsCells()
        {
            var sheet = new SheetView();
            sheet.Cells[0, 0].Value = 2;
            sheet.Cells[1, 0].Value = 3.5;
            sheet.Cells[2, 0].Value = "apples";
            sheet.Cells[0, 1].Formula = "=SUM(A1:A3)*B2";
            sheet.Cells[1, 1].Formula = "A1+1";
            Assert.Equal(16.5, sheet.GetValue(0, 1));

            sheet.Cells[1, 0].Value = 4;
            Assert.Equal(18d, sheet.Cells[0, 1].Value);
        }

        [Fact]
        public void FormulaErrors()
        {
            var sheet = new SheetView();
            Assert.Throws<FormatException>(() => sheet.Cells[0, 0].Formula = "=SUM(1");
            Assert.Equal(string.Empty, sheet.Cells[0, 0].Formula);

            sheet.Cells[0, 1].Formula = "=1/A1";
            Assert.Equal(CalcError.DivideByZero, sheet.GetValue(0, 1));
            Assert.Equal("#DIV/0!", sheet.Cells[0, 1].Text);
            // an error in a summed range is the sum's result; text given directly is #VALUE!
            sheet.Cells[1, 0].Formula = "=SUM(A1:B1)";
            Assert.Equal(CalcError.DivideByZero, sheet.GetValue(1, 0));
            sheet.Cells[1, 1].Formula = "=SUM(\"a\",1)";
            Assert.Equal(CalcError.Value, sheet.GetValue(1, 1));
            // a formula that refers back to its own cell
            sheet.Cells[2, 0].Formula = "=A3+1";
            Assert.Equal(0d, sheet.GetValue(2, 0));
        }

        [Fact]
        public void CellsOutsideTheSheetAreRefused()
        {
            var sheet = new SheetView { RowCount = 3, ColumnCount = 2 };
            Assert.Throws<ArgumentOutOfRangeException>(() => sheet.Cells[3, 0]);
            Assert.Throws<ArgumentOutOfRangeException>(() => sheet.SetValue(0, 2, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => sheet.RowCount = -1);

            sheet.SetValue(2, 1, "x");
            sheet.RowCount = 2;
            sheet.RowCount = 3;
            Assert.Null(sheet.GetValue(2, 1));
        }

        [Fact]
        public void SpansJoinCellsAndMayNotOverlap()
        {
            var sheet = new SheetView();
            sheet.AddSpanCell(1, 1, 2, 3);
            Assert.Equal(2, sheet.Cells[1, 1].RowSpan);
            Assert.Equal(3, sheet.GetSpanCell(2, 3).ColumnCount);
            Assert.Null(sheet.GetSpanCell(3, 1));
            Assert.Throws<InvalidOperationException>(() => sheet.AddSpanCell(2, 3, 2, 2));

            // the active cell inside a span moves to its anchor
            sheet.SetActiveCell(2, 2);
            Assert.Equal(1, sheet.ActiveRowIndex);
            Assert.Equal(1, sheet.ActiveColumnIndex);

            sheet.Cells[1, 1].ColumnSpan = 1;
            Assert.Equal(1, sheet.GetSpanCell(2, 1).ColumnCount);
            Assert.Null(sheet.GetSpanCell(1, 2));
        }

        [Fact]
        public void CellStyleFallsBackOnTheSheetDefault()
        {
            var sheet = new SheetView();
            sheet.DefaultStyle.BackColor = Color.Linen;
            sheet.Cells[0, 1].BackColor = Color.Gold;
            Assert.Equal(Color.Linen, sheet.Cells[0, 0].BackColor);
            Assert.Equal(Color.Gold, sheet.Cells[0, 1].BackColor);
            sheet.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.Center;
            sheet.Cells[0, 1].HorizontalAlignment = CellHorizontalAlignment.Right;
            Assert.Equal(CellHorizontalAlignment.Center, sheet.Cells[0, 0].HorizontalAlignment);
            Assert.Equal(CellHorizontalAlignment.Right, sheet.Cells[0, 1].HorizontalAlignment);
        }

        [Fact]
        public void SheetsHaveUniqueNamesAndOneOwner()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var other = new RalraNo(LegacyBehaviors.None))
            {
                var second = new SheetView("Data");
                spread.Sheets.Add(second);
                spread.ActiveSheetIndex = 1;
                Assert.Same(second, spread.ActiveSheet);
                Assert.Same(second, spread.Sheets.Find("data"));
                Assert.Throws<ArgumentException>(() => spread.Sheets.Add(new SheetView("DATA")));
                Assert.Throws<InvalidOperationException>(() => other.Sheets.Add(second));
                Assert.Throws<ArgumentOutOfRangeException>(() => spread.ActiveSheetIndex = 2);

                spread.Sheets.RemoveAt(1);
                Assert.Equal(0, spread.ActiveSheetIndex);
                other.Sheets.Add(second);
            }
        }

        [Fact]
        public void EditingStoresTextOrFormulaAndKeepsBadInputOpen()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                // a mask cell: the editor's text is read through the mask fields
                var mask = new GrapeCity.Win.Spread.InputMan.CellType.GcMaskCellType();
                mask.Fields.AddRange(@"\D{3}-\D{4}");
                sheet.Cells[0, 0].CellType = mask;
                spread.StartCellEditing();
                spread.Controls[0].Text = "12a-4567";
                Assert.False(spread.StopCellEditing());
                Assert.True(spread.EditMode);
                spread.Controls[0].Text = "123-4567";
                Assert.True(spread.StopCellEditing());
                Assert.Equal("1234567", sheet.Cells[0, 0].Value);

                sheet.SetActiveCell(1, 0);
                spread.StartCellEditing();
                spread.Controls[0].Text = "=A1*2";
                Assert.True(spread.StopCellEditing());
                Assert.False(spread.EditMode);
                Assert.Equal("A1*2", sheet.Cells[1, 0].Formula);
            }
        }

        [Fact]
        public void ClickMovesTheActiveCellAndPaints()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            using (var bitmap = new Bitmap(400, 300))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Cells[0, 0].Value = "Total";
                sheet.Cells[0, 0].BackColor = Color.Red;
                Rectangle cell = spread.GetCellRectangle(2, 1);
                Assert.Equal(new Point(1, 2), spread.HitTest(new Point(cell.X + 3, cell.Y + 3)));
                Assert.Equal(new Point(-1, -1), spread.HitTest(new Point(5, 5)));

                spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                Rectangle a1 = spread.GetCellRectangle(0, 0);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(a1.Right - 4, a1.Bottom - 4).ToArgb());
            }
        }
    

        private sealed class PaintedValues : FarPoint.Win.Spread.CellType.TextCellType
        {
            public object Painted;
            public override void PaintCell(Graphics g, Rectangle r, Cell cell, object value) => Painted = value;
        }

        [Fact]
        public void FormulaErrorIsPaintedAsItsName()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            using (var bitmap = new Bitmap(400, 300))
            {
                var type = new PaintedValues();
                spread.ActiveSheet.Cells[0, 0].Formula = "1/0";
                spread.ActiveSheet.Cells[0, 0].CellType = type;
                spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                Assert.Equal("#DIV/0!", type.Painted);
            }
        }

        [Fact]
        public void BorderSideStyleSetsWidthAndDiagonalIsPainted()
        {
            Assert.Equal(0, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, Color.Red).Width);
            Assert.Equal(2, new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.MediumDashed, Color.Red).Width);
            Assert.Equal(FarPoint.Win.ComplexBorderSideStyle.ThinLine, new FarPoint.Win.ComplexBorderSide(Color.Gray).Style);

            var diagonal = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.ThinLine, Color.Blue);
            var border = new FarPoint.Win.ComplexBorder(null, null, null, null, diagonal, false, true);
            var sheet = new SheetView();
            sheet.Cells[1, 1].Border = border;
            Assert.Same(border, sheet.Cells[1, 1].Border);
            sheet.Columns[2].Border = border;
            Assert.Same(border, sheet.Cells[3, 2].Border);
            sheet.Rows[3].Border = null;
            Assert.Null(sheet.Cells[3, 2].Border);
            using (var bitmap = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                border.Paint(g, new Rectangle(0, 0, 20, 20));
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(15, 4).ToArgb());
            }
        }
    

        [Fact]
        public void OutlineAndInsideBordersSetOnlyTheirEdges()
        {
            var sheet = new SheetView();
            var side = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.ThinLine, Color.Red);
            var range = new FarPoint.Win.Spread.Model.CellRange(1, 1, 2, 2);
            sheet.SetOutlineBorder(range, new FarPoint.Win.ComplexBorder(side));
            var topLeft = (FarPoint.Win.ComplexBorder)sheet.Cells[1, 1].Border;
            Assert.Same(side, topLeft.Left);
            Assert.Same(side, topLeft.Top);
            Assert.Null(topLeft.Right);
            Assert.Null(topLeft.Bottom);

            sheet.SetInsideBorder(range, new FarPoint.Win.ComplexBorder(side));
            sheet.SetOutlineBorder(range, null);
            topLeft = (FarPoint.Win.ComplexBorder)sheet.Cells[1, 1].Border;
            Assert.Null(topLeft.Left);
            Assert.Same(side, topLeft.Right);
            Assert.Same(side, topLeft.Bottom);
            Assert.Null(sheet.Cells[0, 0].Border);
        }
    

        [Fact]
        public void ImageListManagerScalesAndKeepsIndexesOfMissingResources()
        {
            using (var manager = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false))
            {
                manager.AddImage(typeof(RalraNo).Assembly, "no such image 0.png");
                manager.AddImage(typeof(RalraNo).Assembly, "no such image 1.png");
                ImageList list = manager.GetImageList(1.5f);
                Assert.Equal(new Size(24, 24), list.ImageSize);
                Assert.Equal(2, list.Images.Count);
                Assert.Same(list, manager.GetImageList(1.5f));
            }
        }

        [Fact]
        public void MissingIconResourceGivesNull()
        {
            Assert.Null(FarPoint.Win.DPISupporting.DPIUtils.GetIcon(typeof(GridTests).Assembly, "No.Such.ico", 16, 16));
        }

        private sealed class SetValueAction : FarPoint.Win.Spread.UndoRedo.UndoAction
        {
            private readonly object value;
            private object old;

            public SetValueAction(object value) { this.value = value; }

            public override void PerformAction(object sender)
            {
                var sheet = ((SpreadView)sender).Sheet;
                old = sheet.Cells[0, 0].Value;
                sheet.Cells[0, 0].Value = value;
            }

            public override bool Undo(object sender)
            {
                ((SpreadView)sender).Sheet.Cells[0, 0].Value = old;
                return true;
            }
        }

        [Fact]
        public void UndoManagerUndoesRedoesAndANewActionClearsRedo()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var undo = spread.UndoManager;
                var cell = spread.ActiveSheet.Cells[0, 0];
                Assert.False(undo.Undo());
                // a plain grid action runs but is not kept
                Assert.True(undo.Perform(spread.GetRootWorkbook().GetActionMap().Get(SpreadActions.MoveToNextColumnWrap)));
                Assert.Empty(undo.UndoList);

                undo.Perform(new SetValueAction(1));
                undo.Perform(new SetValueAction(2));
                undo.Perform(new SetValueAction(3));
                Assert.True(undo.Undo(1));
                Assert.Equal(1, cell.Value);
                Assert.Equal(2, undo.RedoList.Count);
                Assert.True(undo.Redo());
                Assert.Equal(2, cell.Value);
                undo.Perform(new SetValueAction(4));
                Assert.Empty(undo.RedoList);
                Assert.False(undo.Redo());
                Assert.Equal(3, undo.UndoList.Count);
            }
        }

        [Fact]
        public void FractionalSizesAreKeptAndPaintedInWholePixels()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.Columns[0].Width = 22.6F;
                sheet.Rows[0].Height = 7.4F;
                Assert.Equal(22.6F, sheet.Columns[0].Width);
                Assert.Equal(7.4F, sheet.Rows[0].Height);
                Rectangle a1 = spread.GetCellRectangle(0, 0);
                Assert.Equal(new Size(23, 7), a1.Size);
            }
        }

        [Fact]
        public void ReadOnlySheetIsNotEditedAndResetRestoresDefaults()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.OperationMode = OperationMode.ReadOnly;
                spread.StartCellEditing();
                Assert.False(spread.EditMode);
                sheet.OperationMode = OperationMode.RowMode;
                spread.StartCellEditing();
                Assert.True(spread.EditMode);
                spread.CancelCellEditing();

                sheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                Assert.Equal("3", sheet.Columns[2].Label);
                sheet.RowHeader.Visible = false;
                sheet.ColumnHeader.Visible = false;
                sheet.Cells[1, 1].Value = "x";
                sheet.Columns[1].Width = 10;
                sheet.HorizontalGridLine = new GridLine(GridLineType.None);
                sheet.Reset();
                Assert.Null(sheet.Cells[1, 1].Value);
                Assert.Equal(64F, sheet.Columns[1].Width);
                Assert.Equal("C", sheet.Columns[2].Label);
                Assert.True(sheet.RowHeader.Visible && sheet.ColumnHeader.Visible);
                Assert.Equal(OperationMode.Normal, sheet.OperationMode);
                Assert.Equal(GridLineType.Flat, sheet.HorizontalGridLine.Type);

                var more = new[] { new SheetView("B"), new SheetView("C") };
                spread.Sheets.AddRange(more);
                Assert.Equal(3, spread.Sheets.Count);
                Assert.Same(spread, more[1].Parent);
            }
        }

        [Fact]
        public void GridLinesOfTypeNoneAreNotPainted()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 300) })
            using (var bitmap = new Bitmap(400, 300))
            {
                SheetView sheet = spread.ActiveSheet;
                sheet.VerticalGridLine = new GridLine(GridLineType.Flat, Color.Blue, Color.White, Color.Gray);
                sheet.HorizontalGridLine = new GridLine(GridLineType.None);
                spread.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
                Rectangle c3 = spread.GetCellRectangle(2, 2);
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(c3.Right - 1, c3.Y + 5).ToArgb());
                Assert.Equal(sheet.Cells[2, 2].BackColor.ToArgb(), bitmap.GetPixel(c3.X + 5, c3.Bottom - 1).ToArgb());
            }
        }

        [Fact]
        public void MissingFormResourceGivesTheNameBack()
        {
            var resources = new FarPoint.MultilingualResourcesManager(typeof(GridTests));
            Assert.Equal("okButton.Text", resources.GetString("okButton.Text"));
        }

        [Fact]
        public void CustomFocusFrameTilesItsOwnCopyOfTheImageOnTheAskedSides()
        {
            CustomFocusIndicatorRenderer renderer;
            using (var pattern = new Bitmap(1, 1))
            {
                pattern.SetPixel(0, 0, Color.Red);
                renderer = new CustomFocusIndicatorRenderer(pattern, 3);
            }
            using (var bitmap = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                renderer.Paint(g, 0, 0, 20, 20, true, true, false, true);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(2, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(10, 18).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(18, 10).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void FlatFocusFrameWithoutBackColorLeavesTheBandEmptyBetweenDots()
        {
            var renderer = new FlatFocusIndicatorRenderer(2, Color.Blue, Color.Empty);
            using (var bitmap = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                renderer.Paint(g, 0, 0, 20, 20, false, true, false, false);
                Assert.Equal(0, bitmap.GetPixel(0, 10).ToArgb());
                int blue = 0, empty = 0;
                for (int x = 0; x < 20; x++)
                    if (bitmap.GetPixel(x, 0).ToArgb() == Color.Blue.ToArgb()) blue++; else if (bitmap.GetPixel(x, 0).A == 0) empty++;
                Assert.True(blue > 0 && empty > 0);
                renderer.BackColor = Color.Yellow;
                renderer.Paint(g, 0, 0, 20, 20, false, true, false, false);
                for (int x = 0; x < 20; x++)
                    Assert.NotEqual(0, bitmap.GetPixel(x, 1).A);
            }
        }

        private sealed class KeyGrid : RalraNo
        {
            public KeyGrid() : base(LegacyBehaviors.None) { }
            public bool InputKey(Keys keys) => IsInputKey(keys);
            public void KeyDown(Keys keys) => OnKeyDown(new KeyEventArgs(keys));
        }

        [Fact]
        public void KeysMappedToNoActionAreLeftToTheFormAndMappedActionsRun()
        {
            using (var spread = new KeyGrid())
            {
                SheetView sheet = spread.ActiveSheet;
                InputMap map = spread.GetInputMap(InputMapMode.WhenFocused);
                Assert.Same(map, spread.GetInputMap(InputMapMode.WhenFocused, OperationMode.Normal));
                map.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
                Assert.False(spread.InputKey(Keys.Tab));
                Assert.True(spread.InputKey(Keys.Tab | Keys.Shift));
                spread.KeyDown(Keys.Tab);
                Assert.Equal(0, sheet.ActiveColumnIndex);

                map.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextColumnWrap);
                spread.KeyDown(Keys.Enter);
                Assert.Equal(0, sheet.ActiveRowIndex);
                Assert.Equal(1, sheet.ActiveColumnIndex);

                spread.SetInputMap(InputMapMode.WhenFocused, OperationMode.Normal, null);
                Assert.Null(spread.GetInputMap(InputMapMode.WhenFocused));
                Assert.True(spread.InputKey(Keys.Tab));
            }
        }

        [Fact]
        public void ExecuteRunsTheActionAKeyMapGivesTheKeystroke()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                SheetView sheet = spread.ActiveSheet;
                spread.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.N, Keys.Control), SpreadActions.MoveToNextColumnWrap);
                spread.GetRootWorkbook().Execute(new Keystroke(Keys.N, Keys.Control));
                Assert.Equal(1, sheet.ActiveColumnIndex);
                spread.GetRootWorkbook().Execute(new Keystroke(Keys.N, Keys.None));
                Assert.Equal(1, sheet.ActiveColumnIndex);
            }
        }
    }
}
