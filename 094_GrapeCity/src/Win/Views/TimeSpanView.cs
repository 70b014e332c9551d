/*
 * Wraps a TimeSpanEditor in an InputContainer, supplying the inner editor, a border and
 * spin-button handling. The container's factory overrides create the editor and a border whose
 * thickness follows BorderStyle. Editor casts InnerEditor back to TimeSpanEditor. Spin-button
 * events reach the editor only while its Spin.AllowSpin is set.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Windows.Forms;
    using FC = GrapeCity.Framework.Spread.InputMan.CellType;

    /// <summary>
    /// TimeSpan編集コントローラ。
    /// </summary>
    internal class TimeSpanView : InputContainer
    {
        /// <summary>
        /// <see cref="TimeSpanView"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TimeSpanView()
        {
        }

        /// <inheritdoc/>
        protected override ControlBorder CreateEditorBorder()
        {
            return new TimeSpanBorder();
        }

        /// <inheritdoc/>
        public new TimeSpanEditor Editor
        {
            // The as-cast yields null if InnerEditor is not a TimeSpanEditor.
            get { return InnerEditor as TimeSpanEditor; }
        }

        /// <inheritdoc/>
        protected override FC.Views.Controls.Control CreateInnerEditor()
        {
            return new TimeSpanEditor();
        }

        /// <inheritdoc/>
        protected override void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
        {
            // When spinning is disallowed, the button press is silently ignored.
            if (this.Editor.Spin.AllowSpin)
                this.Editor.DoSpinDown();
        }

        /// <inheritdoc/>
        protected override void SpinButtonDefaultBehavior_SpinUp(object sender, EventArgs e)
        {
            if (this.Editor.Spin.AllowSpin)
                this.Editor.DoSpinUp();
        }

        /// <summary>枠の定義。</summary>
        private class TimeSpanBorder : ControlBorder
        {
            /// <inheritdoc/>
            public override Padding BorderSize
            {
                get
                {
                    switch (BorderStyle)
                    {
                        case BorderStyle.None:
                            return Padding.Empty;

                        case BorderStyle.FixedSingle:
                            return new Padding(1);

                        case BorderStyle.Fixed3D:
                            // The 3D style reserves the combo border line width plus one pixel on
                            // every side, so a line width of 2 gives Padding(3).
                            return new Padding(Drawing.BorderDrawHelper.ComboBorderLineWidth + 1);

                        // Any unrecognized style reserves no border space, the same as None.
                        default:
                            return Padding.Empty;
                    }
                }
            }
        }
    }
}
