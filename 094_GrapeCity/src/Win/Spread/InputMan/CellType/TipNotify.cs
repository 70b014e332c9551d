/*
 * Shows a tip under a control when validation fails, and removes it when validation passes or is
 * reset. DoAction sends each context down one of two paths by IsValid. On failure, any earlier tip
 * for that control is disposed, and a new ToolTipAssistant is built from the four tip properties
 * and stored in a per-control dictionary. On success or reset, the tip is taken out of the
 * dictionary and disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class TipNotify : ValidateAction
    {
        const int DefaultToolTipSpan = 5000;
        string _toolTipTitle = string.Empty;
        ToolTipIcon _toolTipIcon = ToolTipIcon.Info;
        int _toolTipSpan = DefaultToolTipSpan;
        string _toolTipText = string.Empty;
        /// <summary>
        /// Holds at most one live tip per control, and each entry is removed before its tip is
        /// disposed.
        /// </summary>
        Dictionary<Control, ToolTipAssistant> _tipSetting = new Dictionary<Control, ToolTipAssistant>();

        public TipNotify()
        {
        }

        void ValidateFail(ValidateContext sender)
        {
            Control control = sender.Target;
            if (control == null)
            {
                return;
            }
            // Places the tip at the middle of the control's bottom edge, in control coordinates: a
            // 100x20 control gives the point (50, 20).
            Point p = Point.Empty;
            p.Offset(control.Width / 2, control.Height);
            string message = string.Empty;
            InternalValidateContext context = sender as InternalValidateContext;
            if (context != null)
            {
                // A non-empty ToolTipText wins over the context's messages. Only an
                // InternalValidateContext supplies messages, so any other context falls through to
                // the resource default unless ToolTipText is set.
                message = string.IsNullOrEmpty(ToolTipText) ? context.InvalidMessages : ToolTipText;
            }
            message = string.IsNullOrEmpty(message) ? SR.GetString("Validator.DefaultErroInformation") : message;
            ToolTipAssistant toolTip = null;
            // An existing tip is disposed and replaced rather than reused, and its entry must be
            // removed first because Dictionary.Add throws on a duplicate key.
            this._tipSetting.TryGetValue(control, out toolTip);
            if (toolTip != null)
            {
                this._tipSetting.Remove(control);
                toolTip.Dispose();
            }
            toolTip = this.CreateTip();
            this._tipSetting.Add(control, toolTip);
            toolTip.TopLevelControl = control;
            toolTip.Show(control, p, message);
        }

        void ValidateSucess(ValidateContext sender)
        {
            // A null Target is harmless here, since ClearTipInfo returns early.
            ClearTipInfo(sender.Target);
        }

        void ClearTipInfo(Control control)
        {
            if (control == null)
            {
                return;
            }
            ToolTipAssistant toolTip;
            //Remove Tip
            this._tipSetting.TryGetValue(control, out toolTip);
            if (toolTip != null)
            {
                this._tipSetting.Remove(control);
                toolTip.Dispose();
            }
        }

        protected override void DoAction(ValidateContext context)
        {
            if (context != null)
            {
                if (context.IsValid)
                {
                    this.ValidateSucess(context);
                }
                else
                {
                    this.ValidateFail(context);
                }
            }
        }

        protected override void ResetAction(ValidateContext context)
        {
            // Reset clears the control's tip the same way success does, whatever the context's
            // IsValid value.
            this.ClearTipInfo(context.Target);
        }

        [DefaultValue("")]
        [SRDescription("TipNotify.ToolTipText")]
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        [DefaultValue(DefaultToolTipSpan)]
        [SRDescription("TipNotify.ToolTipSpan")]
        public int ToolTipSpan
        {
            get { return _toolTipSpan; }
            set
            {
                // Zero is allowed and means "use the default", because CreateTip maps it to
                // DefaultToolTipSpan; only negative values are rejected.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _toolTipSpan = value;
            }
        }

        [SRDescription("TipNotify.ToolTipIcon")]
        [DefaultValue(ToolTipIcon.Info)]
        public ToolTipIcon ToolTipIcon
        {
            get { return _toolTipIcon; }
            set { _toolTipIcon = value; }
        }

        [DefaultValue("")]
        [SRDescription("TipNotify.ToolTipTitle")]
        public string ToolTipTitle
        {
            get { return _toolTipTitle; }
            set { _toolTipTitle = value; }
        }

        ToolTipAssistant CreateTip()
        {
            ToolTipAssistant tip = new ToolTipAssistant();
            tip.ToolTipTitle = ToolTipTitle;
            tip.Icon = ToolTipIcon;
            // A span of 0 becomes 5000, while a span of 3000 stays 3000.
            tip.ToolTipSpan = ToolTipSpan == 0 ? DefaultToolTipSpan : ToolTipSpan;
            tip.ToolTipText = ToolTipText;
            return tip;
        }
    }
}
