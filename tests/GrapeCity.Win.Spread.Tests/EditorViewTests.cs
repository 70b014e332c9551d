using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.Documents;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 094's plain editor (GcTextBox's): MaxLength in bytes keeps what fits of a typed text, and a smaller limit cuts the text;
    // the format and space rules keep the accepted characters, converting widths with AutoConvert; typed keys go through them
    // (overwriting replaces the next character, never a line break).
    public class EditorViewTests
    {
        [Fact]
        public void ByteMaxLengthKeepsWhatFitsAndCutsOnChange()
        {
            var editor = new EditorView { LengthUnit = LengthUnit.Byte, MaxLength = 5, Text = "ab" };
            editor.Select(2, 0);
            editor.SelectedText = "\u3042\u3044";
            Assert.Equal("ab\u3042", editor.Text);
            editor.MaxLength = 3;
            Assert.Equal("ab", editor.Text);
        }

        [Fact]
        public void FormatAndAllowSpaceFilterTypedTextConvertingWidths()
        {
            var editor = new EditorView { Format = "9", AllowSpace = AllowSpace.Narrow };
            editor.SelectedText = "1\uff41\uff12\u3000";
            Assert.Equal("12 ", editor.Text);
            editor.AutoConvert = false;
            editor.AllowSpace = AllowSpace.Wide;
            Assert.Equal("12", editor.Text);
        }

        [Fact]
        public void TypedKeysAreRefusedOrTakenByTheFormatAndBackspaceDeletes()
        {
            var editor = new EditorView { Format = "9" };
            int refused = 0;
            editor.InvalidInput += delegate { refused++; };
            IInputable input = editor;
            foreach (char c in "1a\uff12")
                input.KeyPress(new KeyPressEventArgs(c), new ElementMessageContext { Destination = editor });
            Assert.Equal("12", editor.Text);
            Assert.Equal(1, refused);
            input.KeyDown(new KeyEventArgs(Keys.Back), new ElementMessageContext { Destination = editor });
            Assert.Equal("1", editor.Text);
        }

        [Fact]
        public void OverwriteReplacesTheNextCharacterButNotALineBreak()
        {
            var editor = new EditorView { AcceptsCrLf = CrLfMode.NoControl, Text = "ab\r\nc", EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode.Overwrite };
            IInputable input = editor;
            editor.Select(1, 0);
            input.KeyPress(new KeyPressEventArgs('x'), new ElementMessageContext { Destination = editor });
            input.KeyPress(new KeyPressEventArgs('y'), new ElementMessageContext { Destination = editor });
            Assert.Equal("axy\r\nc", editor.Text);
        }

        [Fact]
        public void UndoMergesAdjacentChangingsAndAReplaceBeforeADeleteMovesItsStart()
        {
            var merged = Undo.MergeChangings(new[] { new TextInputCommand.TextChanging(0, 0, "a"), new TextInputCommand.TextChanging(1, 0, "b") });
            Assert.Equal("ab", merged.Text);

            // a deletion of "cd" at 5, then "ab" replaced just before it: the one undo step starts at 3
            var undo = new Undo();
            undo.Push(UndoActionType.Delete, 5, 2, "cd");
            undo.Push(UndoActionType.Replace, 3, 2, "ab");
            UndoAction step = undo.Pop();
            Assert.Equal(3, step.Start);
            Assert.Equal("abcd", step.Text);
        }

        [Fact]
        public void TrackedChangeEndsTheSamePrefixAtTheFirstDifference()
        {
            var tracker = new TextChangedTracker("abcd", 4, 0);
            tracker.Update("xbcd", 4, 0);
            Assert.Equal("abcd", tracker.ChangedOldText);
            Assert.Equal("xbcd", tracker.ChangedNewText);
        }

        private class FixedRoller : Roller
        {
            public int Distance;
            protected override int GetVerticalDistance() { return Distance; }
            public void Tick() { OnTick(); }
        }

        [Fact]
        public void NonSmoothRollGoesUpForANegativeDistance()
        {
            var roller = new FixedRoller { Distance = -7, VerticalStepSpace = 10, VerticalSmooth = false, HorizontalRollEnabled = false };
            int steps = 0;
            roller.Roll += (sender, e) => steps = e.VerticalRollSteps;
            roller.Tick();
            Assert.Equal(-1, steps);
        }

        [Fact]
        public void HalfWidthVoicedKanaAfterAnotherCharIsPickedAsOneCharacter()
        {
            int start, length;
            Assert.True(GrapeCity.Framework.Spread.InputMan.CellType.StringHelper.PickUpCharacter("a\uff76\uff9e", 1, out start, out length));
            Assert.Equal(1, start);
            Assert.Equal(2, length);
        }
    }
}
