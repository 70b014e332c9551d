using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // GcMask and its editing control lay out through gdi32, which Mono does not serve: the test types into the mask
    // editor they edit through, one key at a time as the editor takes typed text.
    public class MaskInputTests
    {
        [Fact]
        public void TypedDigitsFillThePatternFieldsPastTheLiteralAndLettersAreRefused()
        {
            var editor = new MaskEditor();
            editor.SuspendLayout();
            foreach (var info in MaskFieldInfosBuilder.BuildFields(@"\D{3}-\D{4}"))
            {
                var field = info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.Fields.Add(field.FieldImp);
            }

            foreach (char c in "123x4567")
                new CharKeyCommand(editor, c.ToString()).Run();

            Assert.Equal("1234567", editor.Value);
            Assert.Equal("123-4567", editor.Text);
        }

        [Fact]
        public void PasswordRevelationModeChangesOnAnEditorWithoutRevealButton()
        {
            var editor = new MaskEditor();
            editor.PasswordRevelationMode = PasswordRevelationMode.ShowEyeButton;
            editor.PasswordRevelationMode = PasswordRevelationMode.None;
            Assert.Equal(PasswordRevelationMode.None, editor.PasswordRevelationMode);
        }
    }
}
