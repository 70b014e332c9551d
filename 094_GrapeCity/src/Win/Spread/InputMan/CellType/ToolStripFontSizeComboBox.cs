/*
 * Provides a tool-strip combo box for choosing a font size from a fixed list of 17 float values or
 * typing one in. The hosted ComboBox is owner-drawn with variable item heights, and items grow by
 * a scale factor while a touch device is in use. A NativeWindow subclass watches the inner
 * window's messages and resizes the drop-down list when one message arrives. Entered text is
 * checked when focus leaves: values outside 1 to 72 revert to the text captured on Enter. Pressing
 * Enter raises PressEnterKey and tries to commit the typed or selected size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Windows.Forms;
using GrapeCity.Win.Core;
using GrapeCity.Win.MultiTouch;
using FarPoint.Win.Touch;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	[System.Windows.Forms.Design.ToolStripItemDesignerAvailability(System.Windows.Forms.Design.ToolStripItemDesignerAvailability.None)]
	[System.ComponentModel.Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.ToolStripItemDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    class ToolStripFontSizeComboBox : ToolStripComboBox
    {
		/// <summary>
		/// Raised from KeyDown only when KeyData is exactly Enter, so Enter with Shift or Ctrl does
		/// not raise it.
		/// </summary>
		internal event EventHandler PressEnterKey;

		private InnerComboBoxSubClass _subclass;
        /// <summary>
        /// Filled into Items as floats by InitControl, so the SelectedFontSize getter can cast a
        /// selected item straight to float.
        /// </summary>
        private float[] _fontSizeCollection = new float[] { 6f, 8f, 9f, 10f, 11f, 12f, 14f, 16f, 18f, 20f, 22f, 24f, 26f, 28f, 36f, 48f, 72f };
        /// <summary>
        /// Text captured when the inner control gains focus; Leave restores it when the edited text
        /// is not a size from 1 to 72.
        /// </summary>
        private string _cacheFontSize = string.Empty;
        private MouseTapStylusStatusTracker _deviceTracker = new MouseTapStylusStatusTracker();
        /// <summary>
        /// Multiplier applied to item heights in touch mode; the TouchDropDownScale setter keeps it
        /// between 1 and 4.
        /// </summary>
        private float _touchDropDownScale = 1.5f;

        public ToolStripFontSizeComboBox()
            : base()
        {
            InnerComboBox.Enter += InnerComboBox_Enter;
            InnerComboBox.Leave += InnerComboBox_Leave;
            InnerComboBox.KeyDown += InnerComboBox_KeyDown;
            InnerComboBox.LostFocus += InnerComboBox_LostFocus;
            // OwnerDrawVariable makes MeasureItem fire for each item, which is where the touch
            // scaling is applied.
            InnerComboBox.DrawMode = DrawMode.OwnerDrawVariable;
            InnerComboBox.DrawItem += InnerComboBox_DrawItem;
            InnerComboBox.IntegralHeight = true;
            InnerComboBox.HandleCreated += InnerComboBox_HandleCreated;
            InnerComboBox.MeasureItem +=InnerComboBox_MeasureItem;
            InitControl();
        }

        private void InnerComboBox_HandleCreated(object sender, EventArgs e)
        {
            // The subclass exists once InitControl has run, so a recreated handle is attached
            // again here.
            if (this._subclass != null)
            {
                this._subclass.AssignHandle(InnerComboBox.Handle);
            }
        }

        private void InnerComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (this._deviceTracker.DeviceType == User32.MessageDeviceType.Touch)
            {
                // The result is truncated to an int, e.g. a height of 15 at scale 1.5 becomes 22.
                e.ItemHeight = (int)(e.ItemHeight * this._touchDropDownScale);
                return;
            }
            e.ItemHeight = InnerComboBox.ItemHeight;
        }

        private void InnerComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index can arrive when there is no item to paint, so nothing is drawn.
            if (e.Index < 0)
                return;
            string text = Convert.ToString(this.Items[e.Index]);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter);
                return;
            }
            if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, SystemColors.GrayText, TextFormatFlags.VerticalCenter);
                return;
            }
            // The brush is built from this item's BackColor and disposed right after filling the
            // bounds.
            using (SolidBrush backColor = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(backColor, e.Bounds);
            TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, this.ForeColor, TextFormatFlags.VerticalCenter);
        }

        private void InitControl()
        {
            this._subclass = new InnerComboBoxSubClass(this);
            // If the handle already exists, HandleCreated will not fire for it, so it is attached
            // here.
            if (InnerComboBox.IsHandleCreated)
            {
                this._subclass.AssignHandle(InnerComboBox.Handle);
            }
            this._deviceTracker.Attach();
            this._deviceTracker.DeviceTypeChanged += new EventHandler(this._deviceTracker_DeviceTypeChanged);

            this.Items.Clear(); 
            foreach (float v in this._fontSizeCollection)
            {
                this.Items.Add(v);
            }
        }

        private void _deviceTracker_DeviceTypeChanged(object sender, EventArgs e)
        {
            this.UpdatetItemHeightCache();
        }

        /// <summary>
        /// Invokes ComboBox's non-public UpdateItemHeight on the inner control through reflection,
        /// so item heights follow a switch between touch and other input.
        /// </summary>
        private void UpdatetItemHeightCache()
        {
            typeof(ComboBox).GetMethod("UpdateItemHeight", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this.InnerComboBox, null);
        }

        private void UpdateDropDownHeight()
        {
            // Reads ComboBox's private dropDownHandle field; it stays zero until the list window
            // exists, and then nothing is resized.
            IntPtr handle = (IntPtr)typeof(ComboBox).GetField("dropDownHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(InnerComboBox);
            if (handle != IntPtr.Zero)
            {
                int height = InnerComboBox.DropDownHeight;
                // Only this exact DropDownHeight is replaced by a height computed from the items;
                // any other value is applied unchanged.
                if (height == 106)
                {
                    int num = InnerComboBox.Items.Count;
                    int itemHeight = InnerComboBox.ItemHeight;
                    if (this._deviceTracker.DeviceType == User32.MessageDeviceType.Touch)
                    {
                        itemHeight = (int)(itemHeight * this._touchDropDownScale);
                    }
                    // Example: 17 items, item height 15 scaled to 22 in touch mode,
                    // MaxDropDownItems of 8 gives 22 * 8 + 2 = 178. An empty list still counts as
                    // one row.
                    height = itemHeight * Math.Min(Math.Max(num, 1), InnerComboBox.MaxDropDownItems) + 2;
                }
                UnsafeNativeMethods.SetWindowPos(handle, IntPtr.Zero, 0, 0, DropDownWidth, height,
                    NativeConstants.SWP_NOZORDER | NativeConstants.SWP_NOMOVE);
            }
        }

		/// <summary>
		/// Removes the handlers added in the constructor and detaches the device tracker before the
		/// base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && this.InnerComboBox != null)
            {
                InnerComboBox.Enter -= InnerComboBox_Enter;
                InnerComboBox.Leave -= InnerComboBox_Leave;
                InnerComboBox.KeyDown -= InnerComboBox_KeyDown;
                InnerComboBox.LostFocus -= InnerComboBox_LostFocus;
                InnerComboBox.DrawItem -= InnerComboBox_DrawItem;
                this._deviceTracker.DeviceTypeChanged -= new EventHandler(this._deviceTracker_DeviceTypeChanged);
                this._deviceTracker.Detach();
            }
            base.Dispose(disposing);
		}

		#region InnerComboBoxSubClass

		private class InnerComboBoxSubClass : NativeWindow
		{
			private ToolStripFontSizeComboBox _owner;

			public InnerComboBoxSubClass(ToolStripFontSizeComboBox owner)
			{
				_owner = owner;
			}

			protected override void WndProc(ref Message m)
			{
				// The handle is released before the message is passed on, so this NativeWindow is
				// not left attached to a destroyed window.
				if (m.Msg == (int)NativeConstants.WM_DESTROY)
				{
					base.ReleaseHandle();
				}
				base.WndProc(ref m);
				// Checked after base processing, so the drop-down height is set once the default
				// handling of this message is done.
				if (m.Msg == 0x2111 && NativeMethods.HiWord(m.WParam) == 0x0007)
				{
					_owner.UpdateDropDownHeight();
				}
			}
		}

		#endregion

		[SRDescription("EditBase.TouchDropDownScale")]
		[SRCategory("Behavior")]
		[DefaultValue(1.5f)]
		[TypeConverter(typeof(Design.PercentageFloatConverter))]
		public float TouchDropDownScale
		{
			get { return _touchDropDownScale; }
			set
			{
				// Values below 1 or above 4 throw; there is no clamping.
				if (value < 1f || value > 4f)
				{
					throw new ArgumentOutOfRangeException("TouchDropDownScale", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "TouchDropDownScale", value.ToString(), 1f, 4f));
				}
				if (value != _touchDropDownScale)
				{
					_touchDropDownScale = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		[Browsable(false)]
		public new ComboBox.ObjectCollection Items
		{
			get { return base.Items; }
		}

        internal float SelectedFontSize
        {
            get 
            {
                float result = 0;
                // With no selection, the typed text is parsed; unparsable text gives 0.
                if (this.SelectedIndex == -1 || this.Items.Count == 0)
                {
                    float.TryParse(this.Text, out result);
                    return result;
                }
                else
                {
                    return (float)this.Items[this.SelectedIndex];
                }
            }
            set 
            {
                // The lookup text uses the current culture, e.g. 10.5 becomes "10,5" under a
                // culture with a comma separator.
                int findStringIndex = this.FindStringExact(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
                // When the value is not in the list, the selection is cleared before Text is set.
                // When it is already selected, only Text is rewritten.
                if (findStringIndex == -1 || findStringIndex == this.SelectedIndex)
                {
                    if (findStringIndex == -1)
                    {
                        this.SelectedIndex = -1;
                    }
                    this.Text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    this.SelectedIndex = findStringIndex;
                }
            }
        }

        private ComboBox InnerComboBox
        {
            get { return this.ComboBox; }
        }

        private void InnerComboBox_LostFocus(object sender, EventArgs e)
        {
            // Looks up the non-public MouseIsOver property and sets it to false on the inner
            // ComboBox. If the property is not found, nothing happens.
            System.Reflection.PropertyInfo property = typeof(ComboBox).GetProperty("MouseIsOver",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty);
            if (property != null)
            {
                property.SetValue(this.InnerComboBox, false, null);
            }   
        }

        private void InnerComboBox_Leave(object sender, EventArgs e)
        {
            // A size in range keeps the text. Failed parses make SelectedFontSize 0, so they fall
            // through to the stricter checks below.
            if (this.SelectedFontSize >= 1 && this.SelectedFontSize <= 72)
            {
                return;
            }
            else
            {
                double result = 0;
                if (!double.TryParse(this.Text, out result))
                {
                    this.Text = this._cacheFontSize;
                    return;
                }
                // Example: typing 100 on an unselected list parses to 100, which is above 72, so
                // the text captured on Enter comes back.
                if (result < 1 || result > 72)
                {
                    this.Text = this._cacheFontSize;
                }
            }
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
        {
            // Always returns 50 by 18 scaled for DPI; constrainingSize is not used.
            return DpiHelper.Scale(new System.Drawing.Size(50, 18));
        }

        private void InnerComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                if (this.PressEnterKey != null)
                {
                    this.PressEnterKey(this, EventArgs.Empty);
                }
            }
        }

        private void InnerComboBox_Enter(object sender, EventArgs e)
        {
            this._cacheFontSize = this.Text;
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The index is read before base handling, so the selection from before this keystroke
            // can be restored.
            int cacheSelectedIndex = this.SelectedIndex;
            base.OnKeyPress(e);
            if (e.KeyChar == 13)//keypress enter
            {
                float currentValue = this.SelectedFontSize;
                // NaN, infinity or sizes below 1 leave the selection and text untouched.
                if (float.IsNaN(currentValue) || float.IsInfinity(currentValue) || currentValue < 1)
                {
                    return;
                }
                if (cacheSelectedIndex!=-1)
                {
                    this.SelectedIndex = cacheSelectedIndex;
                }
                else
                {
                    // Selects an item only if the typed text matches one; if none does, the inner
                    // control is repainted.
                    this.SelectedItem = this.Text;
                    if (this.SelectedIndex == -1)
                    {
                        this.InnerComboBox.Refresh();
                    }
                }
            }
        }

    }
}
