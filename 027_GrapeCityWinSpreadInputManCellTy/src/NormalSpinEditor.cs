/*
 * A UserControl that edits the Increment, AllowSpin, Wrap, SpinOnKeys and SpinOnWheel settings of
 * a Spin object and reports each edit through its own event. Assigning EditSpin copies the Spin's
 * values into the controls while the flag is off. After that, each control's change handler writes
 * its value back to that same Spin and raises the matching Edit…Changed event. Increment is edited
 * in a NumberEditor and checked through the error provider. A failed assignment shows the
 * exception message, and leaving the field restores the value it had before it gained focus. The
 * checkbox handlers write through EditSpin, so a Spin has to be assigned before the user edits
 * them.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// SpinのEditorクラス。
    /// </summary>
    internal partial class NormalSpinEditor : UserControl
    {
        /// <summary>
        /// While this is false, the checkbox handlers return without touching the Spin or raising
        /// events.
        /// </summary>
        private bool ValueIsChangedByUser = true;
        public NormalSpinEditor()
        {
            this.InitializeComponent();
            // When SR.GetString returns null, the caption from InitializeComponent stays and the
            // control's text turns red. The same pattern repeats for every caption below.
            string spinGroup = SR.GetString("NormalSpinEditor.grpSpin");
            if (null != spinGroup)
                this.grpSpin.Text = spinGroup;
            else
                this.grpSpin.ForeColor = System.Drawing.Color.Red;

            string allowSpinCheckBox = SR.GetString("NormalSpinEditor.ckbAllowSpin");
            if (null != allowSpinCheckBox)
                this.ckbAllowSpin.Text = allowSpinCheckBox;
            else
                this.ckbAllowSpin.ForeColor = System.Drawing.Color.Red;

            string incrementLabel = SR.GetString("NormalSpinEditor.lblIncrement");
            if (null != incrementLabel)
                this.lblIncrement.Text = incrementLabel;
            else
                this.lblIncrement.ForeColor = System.Drawing.Color.Red;

            string wrapCheckBox = SR.GetString("NormalSpinEditor.ckbWrap");
            if (null != wrapCheckBox)
                this.ckbWrap.Text = wrapCheckBox;
            else
                this.ckbWrap.ForeColor = System.Drawing.Color.Red;

            string spinOnKeysCheckBox = SR.GetString("NormalSpinEditor.ckbSpinOnKeys");
            if (null != spinOnKeysCheckBox)
                this.ckbSpinOnKeys.Text = spinOnKeysCheckBox;
            else
                this.ckbSpinOnKeys.ForeColor = System.Drawing.Color.Red;

            string spinOnWheelCheckBox = SR.GetString("NormalSpinEditor.ckbSpinOnWheel");
            if (null != spinOnWheelCheckBox)
                this.ckbSpinOnWheel.Text = spinOnWheelCheckBox;
            else
                this.ckbSpinOnWheel.ForeColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// リソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合は true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the error provider created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Increment値変更イベント
        /// </summary>
        public event EventHandler EditIncrementChanged;

        /// <summary>
        /// AllowSpin値変更イベント
        /// </summary>
        public event EventHandler EditAllowSpinChanged;

        /// <summary>
        /// SpinOnKeys値変更イベント
        /// </summary>
        public event EventHandler EditSpinOnKeysChanged;

        /// <summary>
        /// SpinOnWheel値変更イベント
        /// </summary>
        public event EventHandler EditSpinOnWheelChanged;

        /// <summary>
        /// Wrap値変更イベント
        /// </summary>
        public event EventHandler EidtWrapChanged;
        
        /// <summary>
        /// EditSpinのセッター
        /// </summary>
        internal Spin EditSpin
        {
            get
            {
                return this._spin;
            }
            set
            {
                // Null and the Spin already assigned are ignored, so assigning the same instance
                // again does not refresh the controls.
                if (null != value && value != this._spin)
                {
                    this._spin = value;
                    // This makes the checkbox handlers ignore the CheckedChanged events caused by
                    // the assignments below. numIncrement suppresses its own ValueChanged while
                    // its Value is being set.
                    this.ValueIsChangedByUser = false;

                    //セルのプロパティをコントロールにバインド
                    this.numIncrement.Value = (decimal)value.Increment;
                    this.ckbAllowSpin.Checked = value.AllowSpin;
                    this.ckbSpinOnKeys.Checked = value.SpinOnKeys;
                    this.ckbWrap.Checked = value.Wrap;
                    this.ckbSpinOnWheel.Checked = value.SpinOnWheel;

                    this.ValueIsChangedByUser = true;
                }
            }
        }

        /// <summary>
        /// An error is only present if the last Increment assignment failed. In that case, the
        /// field is reset to the value saved when it gained focus and the message is cleared. This
        /// reset goes through the Value setter, so it raises no ValueChanged and writes nothing to
        /// the Spin.
        /// </summary>
        private void numIncrement_Leave(object sender, EventArgs e)
        {
            if (this.errorProvider.GetError(numIncrement) != String.Empty)
            {
                this.numIncrement.Value = this.numIncrement.RestoredValue;
                this.errorProvider.SetError(this.numIncrement, String.Empty);
            }
        }

        /// <summary>
        /// EditIncrementChangedイベントを発生させます
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnEditIncrementChanged(EventArgs e)
        {
            if (EditIncrementChanged != null)
            {
                EditIncrementChanged(this, e);
            }
        }

        /// <summary>
        /// EditAllowSpinChangedイベントを発生させます
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnEditAllowSpinChanged(EventArgs e)
        {
            if (EditAllowSpinChanged != null)
            {
                EditAllowSpinChanged(this, e);
            }
        }

        /// <summary>
        /// EditSpinOnKeysChangedイベントを発生させます
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnEditSpinOnKeysChanged(EventArgs e)
        {
            if (EditSpinOnKeysChanged != null)
            {
                EditSpinOnKeysChanged(this, e);
            }
        }

        /// <summary>
        /// EditSpinOnWheelChangedイベントを発生させます
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnEditSpinOnWheelChanged(EventArgs e)
        {
            if (EditSpinOnWheelChanged != null)
            {
                EditSpinOnWheelChanged(this, e);
            }
        }

        /// <summary>
        /// EidtWrapChangedイベントを発生させます
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnEidtWrapChanged(EventArgs e)
        {
            if (EidtWrapChanged != null)
            {
                EidtWrapChanged(this, e);
            }
        }

        /// <summary>
        /// There is no ValueIsChangedByUser check here, because NumberEditor raises ValueChanged
        /// only for edits made in the control. The error is cleared first so that a message left by
        /// an earlier failure disappears once a value is accepted.
        /// </summary>
        private void numIncrement_ValueChanged(object sender, EventArgs e)
        {
            //Exceptionを投げなければ設定成功
            this.errorProvider.SetError(this.numIncrement, String.Empty);
            try
            {
                // For example, typing 10 sets Increment to 10 and then raises
                // EditIncrementChanged. If Convert.ToInt32 or the Increment setter throws, the
                // message goes to the error provider and no event is raised.
                this.EditSpin.Increment = Convert.ToInt32(this.numIncrement.Value);
            }
            catch (Exception ex)
            {
                this.errorProvider.SetError(this.numIncrement, ex.Message);
                return;
            }

            this.OnEditIncrementChanged(System.EventArgs.Empty);
        }

        private void ckbAllowSpin_CheckedChanged(object sender, EventArgs e)
        {
            // This skips the write-back and the event when the change came from the EditSpin
            // setter.
            if (!this.ValueIsChangedByUser)
                return;

            this.EditSpin.AllowSpin = this.ckbAllowSpin.Checked;
            this.OnEditAllowSpinChanged(System.EventArgs.Empty);
        }

        private void ckbWrap_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.ValueIsChangedByUser)
                return;

            this.EditSpin.Wrap = this.ckbWrap.Checked;
            this.OnEidtWrapChanged(System.EventArgs.Empty);
        }

        private void ckbSpinOnKeys_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.ValueIsChangedByUser)
                return;

            this.EditSpin.SpinOnKeys = this.ckbSpinOnKeys.Checked;
            this.OnEditSpinOnKeysChanged(System.EventArgs.Empty);
        }

        private void ckbSpinOnWheel_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.ValueIsChangedByUser)
                return;

            this.EditSpin.SpinOnWheel = this.ckbSpinOnWheel.Checked;
            this.OnEditSpinOnWheelChanged(System.EventArgs.Empty);
        }
    }
}
