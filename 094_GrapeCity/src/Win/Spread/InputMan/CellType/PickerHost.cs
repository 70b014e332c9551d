/*
 * Wraps a PickerControl so it can sit in a ToolStrip, passing its selected index through and
 * re-raising its SelectedIndexChanged event from the host.
 */
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    class PickerHost : ToolStripControlHost
    {
		#region コンストラクタ

		public PickerHost(Control c) : base(c)
        {
        }
        #endregion //コンストラクタ

        #region Property

        public int SelectedIndex
        {
            get { return this.PickerControl.SelectedIndex; }
            set { this.PickerControl.SelectedIndex = value; }
        }

        public PickerControl PickerControl
        {
            // The as cast gives null when the hosted control is some other type.
            get { return Control as PickerControl; }
        }

        #endregion Property

        #region Event
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            // Unlike the property's as cast, this hard cast throws InvalidCastException for a
            // control that is not a PickerControl.
            PickerControl pickerControl = (PickerControl)control;
            pickerControl.SelectedIndexChanged += new ClickedEventHandler(pickerControl_SelectedIndexChanged);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            PickerControl pickerControl = (PickerControl)control;
            // A new delegate still removes the earlier handler, because delegates for the same
            // method and target compare equal.
            pickerControl.SelectedIndexChanged -= new ClickedEventHandler(pickerControl_SelectedIndexChanged);
        }

        private void pickerControl_SelectedIndexChanged(object sender, ClickedEventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                // Subscribers see the host as sender but get the inner control's ClickedEventArgs
                // unchanged.
                SelectedIndexChanged(this, e);
            }
        }

        public event ClickedEventHandler SelectedIndexChanged;

        #endregion
    }
}
