using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The password eye (PasswordRevelationMode.ShowEyeButton), as the mask editor drives it: the eye button of the
    /// RevealButtonContainer holding the editor shows once a password is typed into a box that was empty when it took the
    /// focus, hides as the focus leaves, and while it is held down the text is drawn unmasked; with ShowLastTypedChar
    /// the character just typed shows for a second.
    /// </summary>
    internal partial class EditorView
    {
        private RevealButtonContainer _revealButtonContainer;
        private bool _showRealPasswordText;

        /// <summary>The editor's document: while the eye is held down it draws the real text (no mask character).</summary>
        private sealed class EditorDocument : TextEditorDocument
        {
            internal bool ShowRealText;

            /// <summary>The mask character set (the system one when UseSystemPasswordChar), whether or not it shows now.</summary>
            internal char MaskChar
            {
                get { return base.PasswordChar; }
            }

            public override char PasswordChar
            {
                get { return ShowRealText ? '\0' : base.PasswordChar; }
                set { base.PasswordChar = value; }
            }

            /// <summary>The one character shown unmasked (the last typed, ShowLastTypedChar); -1 for none.</summary>
            internal int RevealIndex = -1;

            public override string GetDisplayText(int start, int length)
            {
                string text = base.GetDisplayText(start, length);
                if (RevealIndex < start || RevealIndex >= start + length || !HasPasswordChar || text.Length != length || RevealIndex >= Text.Length)
                    return text;
                return text.Remove(RevealIndex - start, 1).Insert(RevealIndex - start, Text[RevealIndex].ToString());
            }
        }

        private System.Windows.Forms.Timer _lastTypedCharTimer;

        /// <summary>
        /// ShowLastTypedChar: the character just typed shows unmasked for a second (as the mask editor's timer keeps it);
        /// -1 masks it again at once.
        /// </summary>
        private void RevealLastTypedChar(int index)
        {
            if (_document == null || _document.PasswordRevelationMode != PasswordRevelationMode.ShowLastTypedChar)
                return;
            EditorDocument document = (EditorDocument)_document;
            if (_lastTypedCharTimer == null)
            {
                _lastTypedCharTimer = new System.Windows.Forms.Timer();
                _lastTypedCharTimer.Interval = 1000;
                _lastTypedCharTimer.Tick += delegate { RevealLastTypedChar(-1); };
            }
            _lastTypedCharTimer.Stop();
            if (document.RevealIndex != index)
            {
                document.RevealIndex = index;
                Invalidate();
            }
            if (index >= 0)
                _lastTypedCharTimer.Start();
        }

        /// <summary>The eye button's container among the editor's parents (found once).</summary>
        private RevealButtonContainer RevealButtonContainer
        {
            get
            {
                if (_revealButtonContainer == null)
                {
                    for (IElement parent = Parent; parent != null; parent = parent.Parent)
                    {
                        _revealButtonContainer = parent as RevealButtonContainer;
                        if (_revealButtonContainer != null)
                        {
                            _revealButtonContainer.RevealStateChanged += RevealButtonContainer_RevealStateChanged;
                            break;
                        }
                    }
                }
                return _revealButtonContainer;
            }
        }

        /// <summary>Whether the real password text shows (the eye held down).</summary>
        internal bool ShowRealPasswordText
        {
            get { return _showRealPasswordText; }
            set
            {
                if (_showRealPasswordText == value)
                    return;
                _showRealPasswordText = value;
                EditorDocument document = (EditorDocument)Document;
                document.ShowRealText = value;
                document.Layout();
                Invalidate();
            }
        }

        /// <summary>Whether the eye is the revelation mode (read without creating the document: a new one has none).</summary>
        private bool UsesEyeButton
        {
            get { return _document != null && _document.PasswordRevelationMode == PasswordRevelationMode.ShowEyeButton; }
        }

        private void RevealButtonContainer_RevealStateChanged(object sender, EventArgs e)
        {
            ShowRealPasswordText = _revealButtonContainer.IsRevealButtonPressed();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (UsesEyeButton && RevealButtonContainer != null)
            {
                if (CanShowPasswordEye && Text.Length != 0)
                    RevealButtonContainer.ShowRevealButton();
                else if (ContainsFocus)
                    RevealButtonContainer.HideRevealButton();
            }
            base.OnTextChanged(e);
        }

        protected override void OnFocusOut(EventArgs e)
        {
            base.OnFocusOut(e);
            ResetPasswordStateWhenLostFocus();
        }

        /// <summary>As the focus leaves (the text box also calls it while its drop-down keeps the focus): the eye hides and the password is masked whole again.</summary>
        internal void ResetPasswordStateWhenLostFocus()
        {
            RevealLastTypedChar(-1);
            if (UsesEyeButton && RevealButtonContainer != null)
                RevealButtonContainer.HideRevealButton();
            if (_showRealPasswordText)
                ShowRealPasswordText = false;
        }
    }
}
