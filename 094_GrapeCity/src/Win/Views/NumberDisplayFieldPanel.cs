/*
 * Display panel for a number editor that can replace its field-based content with a plain output
 * string. ShowOutputText and HideOutputText switch this mode on and off. While it is on, the panel
 * counts as simple and not empty and shows the string instead of the joined fields. A handler
 * subscribed in the constructor and removed in Dispose lays the panel out again after segment
 * actions that change the text or announce a change. The rendered fore color chooses among
 * disabled, alternate-text, output, negative, active and read-only colors.
 */
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Drawing;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    class NumberDisplayFieldPanel : DisplayFieldPanel
    {
        public NumberDisplayFieldPanel(NumberEditor owner) : base(owner)
        {
            owner.SegmentsActionExecutor.AfterExecuteAction += SegmentsActionExecutor_AfterExecuteAction;
        }

        protected override void Dispose(bool disposing)
        {
            // Owner and its executor may be null here; the handler is removed only when both
            // exist, and before the base disposes.
            if (disposing && Owner != null && Owner.SegmentsActionExecutor != null)
            {
                Owner.SegmentsActionExecutor.AfterExecuteAction -= SegmentsActionExecutor_AfterExecuteAction;
            }
            base.Dispose(disposing);
        }

        public NumberEditor NumberEditor
        {
            get
            {
                return Owner as NumberEditor;
            }
        }

        public override bool IsSimpleMode
        {
            get
            {
                if (IsShowOutputText)
                {
                    return true;
                }
                return base.IsSimpleMode;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                if (IsShowOutputText)
                {
                    return false;
                }
                return base.IsEmpty;
            }
        }

        public override string DisplayText
        {
            get
            {
                if (IsShowOutputText)
                {
                    return OutputText;
                }
                return base.DisplayText;
            }
        }

        public bool IsShowOutputText
        {
            get
            {
                return _isShowOutputText;
            }
        }

        public string OutputText
        {
            get
            {
                return _outPutText;
            }
        }

        public void ShowOutputText(string outputText)
        {
            // A null string is stored as empty, so OutputText does not return null after this
            // call.
            _outPutText = outputText ?? string.Empty;

            // A hidden panel is shown; one that is already shown is only repainted.
            if (IsShow == false)
            {
                Show();
            }
            else
            {
                Refresh();
            }
            _isShowOutputText = true;
        }

        public void HideOutputText()
        {
            if (_isShowOutputText)
            {
                _isShowOutputText = false;
                // Once output mode is off, emptiness comes from the fields again, so a panel with
                // no fields is hidden.
                if (IsEmpty)
                {
                    Hide();
                }
                else
                {
                    Refresh();
                }
            }
        }

        protected override Color GetRenderedForeColor()
        {
            // The disabled color applies whenever the panel is disabled. When it is enabled, the
            // first matching case wins: alternate text, then output text, then a negative sign,
            // then the plain fore color. Focus and then read-only may replace that plain color
            // when their own colors are set.
            Color foreColor = this.DisabledForeColor;
            if (Enabled)
            {
                if (this.IsShowAlternateText)
                {
                    foreColor = AlternateText.ForeColor;
                }
                else if (IsShowOutputText)
                {
                    foreColor = SystemColors.WindowText;
                }
                else if (NumberEditor.SignState == SignState.Negative)
                {
                    foreColor = NumberEditor.GetRenderedNegativeColor();
                }
                else
                {
                    foreColor = ForeColor;
                    if (NumberEditor.ContainsFocus && NumberEditor.ActiveForeColor != Color.Empty)
                    {
                        foreColor = NumberEditor.ActiveForeColor;
                    }
                    else if (NumberEditor.ReadOnly && NumberEditor.ReadOnlyForeColor != Color.Empty)
                    {
                        foreColor = NumberEditor.ReadOnlyForeColor;
                    }
                }
            }
            if (foreColor == Color.Transparent)
            {
                // Transparent goes through the Win32 round trip, which drops the alpha, so an
                // opaque color with the same red, green and blue is returned.
                return ColorTranslator.FromWin32(ColorTranslator.ToWin32(foreColor));
            }
            return foreColor;
        }

        private void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e)
        {
            if (IsShow)
            {
                // Layout is redone only while the panel is shown. It also needs the action to have
                // asked for text-change notification or to have left the text different from
                // before.
                if (e.OperationContext.NotifyTextChanging || e.OperationContext.OriginalText != Owner.Segments.Text)
                {
                    PerformLayout();
                }
            }
        }

        protected override DisplayFieldCollection CreateDisplayFieldCollection()
        {
            return new NumberDisplayFieldCollection(this);
        }

        private string _outPutText;
        private bool _isShowOutputText;
    }
}
