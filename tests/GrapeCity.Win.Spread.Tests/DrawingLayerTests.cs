using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The grid's drawing layer (FarPoint.Win.Spread.DrawingSpace), its annotation mode and the shape state notices of 154.
    public class DrawingLayerTests
    {
        [Fact]
        public void ShapesMoveToTheFrontAndBackOfTheSheetsDrawingLayer()
        {
            var sheet = new SheetView();
            PSShape a = new PSShape(), b = new PSShape(), c = new PSShape();
            sheet.DrawingContainer.ContainedObjects.AddRange(new[] { a, b, c });

            sheet.DrawingContainer.BringToFront(a);
            Assert.Equal(new object[] { b, c, a }, sheet.DrawingContainer.ContainedObjects.ToArray());
            sheet.DrawingContainer.SendBackward(a);
            Assert.Equal(new object[] { b, a, c }, sheet.DrawingContainer.ContainedObjects.ToArray());
            sheet.DrawingContainer.SendToBack(c);
            Assert.Equal(new object[] { c, b, a }, sheet.DrawingContainer.ContainedObjects.ToArray());
            // the front one stays in front, the back one at the back
            sheet.DrawingContainer.BringForward(a);
            sheet.DrawingContainer.SendBackward(c);
            Assert.Equal(new object[] { c, b, a }, sheet.DrawingContainer.ContainedObjects.ToArray());
        }

        private sealed class StickyNote : StickyNoteCommentBase
        {
        }

        [Fact]
        public void ANotesShapeIsFoundByItsCellAndShapesAreRemovedByName()
        {
            var sheet = new SheetView();
            var note = new StickyNote { Row = 2, Column = 1, Name = "Note 1" };
            var shape = new PSShape { Name = "Rectangle 1" };
            sheet.DrawingContainer.ContainedObjects.AddRange(new object[] { shape, note });

            Assert.Same(note, sheet.GetCellNoteInternal(2, 1));
            Assert.Null(sheet.GetCellNoteInternal(1, 2));
            Assert.Equal(2, sheet.GetNoteRowIndex(note));

            sheet.RemoveShape("Rectangle 1");
            sheet.RemoveShape("Oval 9");
            Assert.Equal(new object[] { note }, sheet.DrawingContainer.ContainedObjects.ToArray());
        }

        [Fact]
        public void APointOfTheControlIsMappedFromTheViewportToTheSheet()
        {
            var sheet = new SheetView();
            SpreadShapesContainer container = sheet.DrawingContainer;
            container.XOffset = 40;
            container.YOffset = 20;
            container.LeftColumn = 2;
            container.TopRow = 1;

            sheet.Columns[0].Width = 30;
            sheet.Columns[1].Width = 50;
            sheet.Rows[0].Height = 15;
            // 10 right of the viewport's left, past the two columns before its first one
            Assert.Equal(new Point(90, 20), container.AdjustPointForViewport(new Point(50, 25)));
        }

        [Fact]
        public void LeavingAnAnnotationModeTellsTheModeThatEnds()
        {
            using (var spread = new RalraNo())
            {
                AnnotationMode ended = AnnotationMode.None;
                int count = 0;
                spread.AnnotationModeEnding += (s, e) => { ended = e.Mode; count++; };

                spread.StopAnnotationMode();
                Assert.Equal(0, count);

                spread.StartAnnotationMode((AnnotationMode)3);
                // starting another mode leaves the first
                spread.StartAnnotationMode(AnnotationMode.Hyperlink);
                Assert.Equal(1, count);
                Assert.Equal((AnnotationMode)3, ended);

                spread.StopAnnotationMode();
                Assert.Equal(2, count);
                Assert.Equal(AnnotationMode.Hyperlink, ended);
                Assert.Equal(AnnotationMode.None, spread.AnnotationMode);
            }
        }

        [Fact]
        public void AShapeNoticeTakesTheDrawingObjectFlagsOfAnotherInto()
        {
            var notice = new ShapeStateEventArgs { PictureFormat = true };
            var other = new DrawingObjectStateEventArgs { Selection = true };

            Assert.Same(notice, notice.Combine(other));
            Assert.True(notice.Selection);
            Assert.True(notice.PictureFormat);
            Assert.False(notice.Layout);

            notice.Combine(new ShapeStateEventArgs { DataChanged = true });
            Assert.True(notice.DataChanged);
            Assert.Equal(StateType.Shape, notice.Type);
        }

        [Fact]
        public void ARecolourPresetReadsBackAsItselfAndUndoTakesItOff()
        {
            string file = Path.Combine(Path.GetTempPath(), "layout_recolour.png");
            using (var bitmap = new Bitmap(4, 4))
                bitmap.Save(file, ImageFormat.Png);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var book = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
                var picture = (Picture)WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, book.ActiveSheet, true);
                picture.PictureBrush = new GrapeCity.Drawing.ImageBrush(new MemoryStream(File.ReadAllBytes(file)), "image/png");
                var presets = new[]
                {
                    PictureCommand.RecolorPreset.Grayscale, PictureCommand.RecolorPreset.Washout, PictureCommand.RecolorPreset.BlackWhite75,
                    PictureCommand.RecolorPreset.Sepia, PictureCommand.RecolorPreset.BlueGrayTextColor2Dark, (PictureCommand.RecolorPreset)10,
                    PictureCommand.RecolorPreset.LightGrayBackgroundColor2Light, (PictureCommand.RecolorPreset)20,
                };
                foreach (var preset in presets)
                {
                    PictureCommand command = PictureCommand.Recolor(preset, picture);
                    Assert.True(command.Execute(book).Success);
                    Assert.Equal(preset, UIHelper.GetPictureRecolorPreset(picture));
                    Assert.True(command.Undo().Success);
                    Assert.Equal(PictureCommand.RecolorPreset.NoRecolor, UIHelper.GetPictureRecolorPreset(picture));
                }
            }
        }

        [Fact]
        public void APictureStyleTakesTheFormerStyleOffAndUndoPutsItBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "layout_style.png");
            using (var bitmap = new Bitmap(4, 4))
                bitmap.Save(file, ImageFormat.Png);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var book = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
                var picture = (Picture)((GrapeCity.Spreadsheet.IWorksheet)book.ActiveSheet).Shapes.AddPicture(file, false, true, 10, 10, 40, 30);
                IShape shape = picture;
                shape.Line.Visible = true;
                shape.Shadow.Visible = true;
                PictureCommand command = PictureCommand.PictureStyle(PictureCommand.PictureStylePreset.Style2, picture);
                Assert.True(command.Execute(book).Success);
                Assert.False(shape.Line.Visible);
                Assert.False(shape.Shadow.Visible);
                Assert.True(command.Undo().Success);
                Assert.True(shape.Line.Visible);
                Assert.True(shape.Shadow.Visible);
            }
        }

        [Fact]
        public void AnOuterCentredShadowReplacesAnInnerShadow()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None))
            {
                var book = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
                IShape shape = WorksheetDrawing.CreateNewShape(AutoShapeType.RectangleShape, book.ActiveSheet, false);
                shape.Shadow.Visible = true;
                shape.Shadow.Style = ShadowStyle.Inner;
                Assert.Equal(ShadowStyle.Inner, shape.Shadow.Style);
                shape.Shadow.Style = ShadowStyle.OuterCenter;
                Assert.Equal(ShadowStyle.Outer, shape.Shadow.Style);
            }
        }

        [Fact]
        public void ShowingAShapeScrollsItsTopLeftCellIntoTheViewport()
        {
            using (var spread = new RalraNo(LegacyBehaviors.None) { Size = new Size(400, 200) })
            {
                spread.ActiveSheet.RowCount = 100;
                var shape = (Shape)spread.ActiveSheet.AsWorksheet().Shapes.AddShapeToCell(AutoShapeType.Rectangle, 60, 0, 20, 20);
                Assert.False(spread.IsCellInView(0, 0, 60, 0));
                spread.ShowShape(shape, 0, 0);
                Assert.True(spread.IsCellInView(0, 0, 60, 0));
            }
        }
    }
}
