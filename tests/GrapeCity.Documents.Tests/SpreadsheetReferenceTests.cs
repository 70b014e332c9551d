using Xunit;
using Reference = GrapeCity.Spreadsheet.Reference;

namespace GrapeCity.Documents.Tests
{
    public class SpreadsheetReferenceTests
    {
        // A transposed paste turns the block's rows for columns around the source corner.
        [Fact]
        public void TransposeTurnsRowsForColumnsAtTheTargetCorner()
        {
            // Source corner B2 (1,1): block B3:C3 (2,1)-(2,2), pasted transposed at E10 (9,4).
            var block = new Reference(2, 1, 2, 2);
            Assert.Equal(new Reference(9, 5, 10, 5), block.Transpose(1, 1, 9, 4));
        }

        // A merge of several blocks is refused when any two of them share a cell.
        [Fact]
        public void IsIntersectedTellsWhetherAnyTwoBlocksShareACell()
        {
            var a = new Reference(0, 0, 1, 1);
            var b = new Reference(5, 5, 6, 6);
            Assert.False(Reference.IsIntersected(new[] { a, b, new Reference(2, 0, 2, 3) }));
            Assert.True(Reference.IsIntersected(new[] { a, b, new Reference(6, 3, 8, 5) }));
        }

        // A binary formula's area with one corner's row relative and the other's absolute is put
        // in order at the context cell; rows in order there, and columns of one kind, stay as read.
        [Fact]
        public void CorrectRelativeReferenceOrdersMixedCornersAtTheContextCell()
        {
            var rel = GrapeCity.CalcEngine.CellRelation.RowRelative;
            var abs = GrapeCity.CalcEngine.CellRelation.Absolute;
            // Row offset -3 (row 7 at context row 10) against absolute row 1: swapped.
            var range = new GrapeCity.CalcEngine.RangeReference(-3, 4, rel, 1, 2, abs);
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.CorrectRelativeReference(ref range, 10, 0);
            Assert.Equal(1, range.TopLeft.Row);
            Assert.Equal(abs, range.TopLeft.Relation);
            Assert.Equal(-3, range.BottomRight.Row);
            Assert.Equal(rel, range.BottomRight.Relation);
            Assert.Equal(4, range.TopLeft.Column);
            // At context row 3 the offset gives row 0, before row 1: left as read.
            var inOrder = new GrapeCity.CalcEngine.RangeReference(-3, 0, rel, 1, 0, abs);
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.CorrectRelativeReference(ref inOrder, 3, 0);
            Assert.Equal(-3, inOrder.TopLeft.Row);
            Assert.Equal(rel, inOrder.TopLeft.Relation);
        }

        // A fraction format's nearest fraction; one that rounds up to one is carried.
        [Fact]
        public void DoubleToFractionSplitsTheWholePartAndTheNearestFraction()
        {
            GrapeCity.CalcEngine.MathOptimizer.DoubleToFraction(2.75, 1, out long whole, out long numerator, out long denominator);
            Assert.Equal(2, whole);
            Assert.Equal(3, numerator);
            Assert.Equal(4, denominator);
            Assert.Equal(5, GrapeCity.CalcEngine.MathOptimizer.GetDecimalDigits(12345.6));
            Assert.Equal(1, GrapeCity.CalcEngine.MathOptimizer.GetDecimalDigits(0.5));
        }

        // mc:AlternateContent: only the first Choice's own elements reach the callback (not the
        // Fallback's, not deeper ones); the reader ends on the AlternateContent end tag.
        [Fact]
        public void ReadAlternateContentHandsOverTheFirstChoiceOnly()
        {
            const string xml = "<r><mc:AlternateContent xmlns:mc='m'><mc:Choice Requires='c14'><style val='102'><x/></style></mc:Choice>" +
                "<mc:Fallback><style val='2'/></mc:Fallback></mc:AlternateContent><after/></r>";
            var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml));
            reader.ReadToDescendant("AlternateContent", "m");
            var seen = new System.Collections.Generic.List<string>();
            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadAlternateContent(reader, seen, (r, list) => list.Add(r.LocalName + r.GetAttribute("val")));
            Assert.Equal(new[] { "style102" }, seen);
            Assert.Equal(System.Xml.XmlNodeType.EndElement, reader.NodeType);
            Assert.Equal("AlternateContent", reader.LocalName);
        }

        // A block copied or moved down inside one matrix ends up as its source: target rows facing
        // empty source rows (at the top, or between rows with data) are cleared, copied rows kept.
        [Fact]
        public void CopyAndMoveDownClearTheRowsFacingEmptySourceRows()
        {
            var matrix = new GrapeCity.Spreadsheet.CellMatrix<string>();
            matrix[0, 0] = "a";
            matrix[4, 0] = "b";
            for (int row = 11; row <= 13; row++)
                matrix[row, 0] = "old";
            matrix.Copy(0, 0, matrix, 10, 0, 5, 1);
            Assert.Equal(new[] { "a", null, null, null, "b" }, new[] { matrix[10, 0], matrix[11, 0], matrix[12, 0], matrix[13, 0], matrix[14, 0] });

            var top = new GrapeCity.Spreadsheet.CellMatrix<string>();
            top[2, 0] = "a";
            top[3, 0] = "old";
            top[4, 0] = "old";
            top.Copy(0, 0, top, 3, 0, 3, 1);
            Assert.Equal(new[] { null, null, "a" }, new[] { top[3, 0], top[4, 0], top[5, 0] });

            var moved = new GrapeCity.Spreadsheet.CellMatrix<string>();
            moved[0, 0] = "a";
            moved[3, 0] = "b";
            moved[5, 0] = "old";
            moved[6, 0] = "old";
            moved.Move(0, 0, moved, 4, 0, 4, 1);
            Assert.Equal(new[] { "a", null, null, "b" }, new[] { moved[4, 0], moved[5, 0], moved[6, 0], moved[7, 0] });
        }
    }
}
