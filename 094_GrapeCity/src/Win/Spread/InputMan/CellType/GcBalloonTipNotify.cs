/*
 * Shows a balloon tip over the control that failed validation and hides it once validation passes.
 * The constructor sets shadow, fading and position, and the shadow and fading values live on a
 * BalloonTipWindow that TipWindow creates on first use, so building the notifier already creates
 * that window. On each failed validation, DoAction copies a clone of the configured
 * BalloonTipInformation into the window and fills in error text when the clone has neither text
 * nor a custom control. ShouldSerializeBalloonTipInformation and ResetBalloonTipInformation follow
 * the ShouldSerialize/Reset naming convention, comparing against and restoring a freshly
 * constructed default instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    #region >>> GcBalloonTipNotify<<<
    /// <summary>
    /// バリデートのエビデンスをバルーンヒントで表示する機能を提供します。
    /// </summary>
    [DefaultProperty("BalloonTipInformation")]
    internal class GcBalloonTipNotify : ValidateAction
    {
        /// <summary>
        /// Set only by the TipWindow getter; ShowShadow and UseFading have no fields of their own
        /// and read and write this window.
        /// </summary>
        BalloonTipWindow _tipWindow;
        BalloonTipInformation _tipInfo;
        TipPosition _tipPosition;

        #region >>> GcBalloonTipNotify()<<<
        /// <summary>
        /// ユーザによるバルーンヒントを有効にして、<see cref="GcBalloonTipNotify.GcBalloonTipNotify()">GcBalloonTipNotify</see>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public GcBalloonTipNotify()
            : this(new BalloonTipInformation())
        {
        }
        #endregion

        #region >>> GcBalloonTipNotify(BalloonTipInformation)<<<
        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.BalloonTipInformation">BalloonTipInformation</see>をもって、<see cref="GcBalloonTipNotify.GcBalloonTipNotify(BalloonTipInformation)">GcBalloonTipNotify</see>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="balloonTipInformation">すぐに<see cref="GrapeCity.Win.Spread.InputMan.CellType.GcBalloonTipNotify.BalloonTipInformation">BalloonTipInformation</see>プロパティに設定される<see cref="GrapeCity.Win.Spread.InputMan.CellType.BalloonTipInformation">BalloonTipInformation</see>。</param>
        public GcBalloonTipNotify(BalloonTipInformation balloonTipInformation)
        {
            // These two setters go through TipWindow, so the window is created here rather than at
            // the first validation.
            ShowShadow = true;
            UseFading = false;
            // Goes through the validating setter; BottomCenter is a defined member, so it passes
            // the check.
            TipPosition = TipPosition.BottomCenter;
            // Stored as given, null included; when it is null, DoAction shows nothing for a failed
            // validation.
            _tipInfo = balloonTipInformation;
        }
        #endregion

        #region >>> TipWindow<<<
        BalloonTipWindow TipWindow
        {
            get
            {
                // The first access creates the window, and every later access returns that same
                // instance.
                if (_tipWindow == null)
                    _tipWindow = new BalloonTipWindow();
                return _tipWindow;
            }
        }
        #endregion

        #region >>> ShowShadow<<<
        /// <summary>
        /// Windowsのドロップシャドーを有効にします。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcBalloonTip.ShowShadow")]
        [DefaultValue(true)]
        public bool ShowShadow
        {
            get { return TipWindow.ShowShadow; }
            set { TipWindow.ShowShadow = value; }
        }

        #endregion

        #region >>> UseFading<<<
        /// <summary>
        /// 表示の際にフェードイン（out）の効果が使用されます。
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcBalloonTip.UseFading")]
        [DefaultValue(false)]
        public bool UseFading
        {
            get { return TipWindow.UseFading; }
            set { TipWindow.UseFading = value; }
        }
        #endregion

        #region >>> BalloonTipInformation<<<
        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.BalloonTipInformation">BalloonTipInformation</see>オブジェクトを取得または、設定します。
        /// </summary>
        [SRCategory("Category.Data")]
        [SRDescription("GcBalloonTip.BalloonTipInfo")]
        public BalloonTipInformation BalloonTipInformation
        {
            get { return _tipInfo; }
            set { _tipInfo = value; }
        }

        #endregion

        #region >>> TipPosition<<<
        /// <summary>
        /// バルーンヒントの表示位置を取得または、設定します。
        /// </summary>
        [SRCategory("Category.Layout")]
        [SRDescription("GcBalloonTip.TipPosition")]
        [DefaultValue(TipPosition.BottomCenter)]
        public TipPosition TipPosition
        {
            get { return _tipPosition; }
            set
            {
                // Rejects any integer cast to TipPosition that matches no declared member, leaving
                // the stored position unchanged.
                if (!Enum.IsDefined(typeof(TipPosition), value))
                {
                    throw new InvalidEnumArgumentException(nameof(TipPosition), Convert.ToInt32(value), typeof(TipPosition));
                }
                _tipPosition = value;
            }
        }
        #endregion
        #region >>> DoAction<<<
        /// <include file='CommonDoc.xml' path='CommonDoc/Method[@name="DoAction"]/Desc'/>
        protected override void DoAction(ValidateContext context)
        {
            // sets parameters
            if (context is InternalValidateContext)
            {
                var vc = (InternalValidateContext)context;
                // A failed validation shows the tip; a passed one only hides a tip that is already
                // visible.
                if (vc.IsValid == false)
                {
                    vc.CheckEvidence();
                    if (vc.Target == null)
                    {
                        // A failed validation that has no target control throws, because the tip
                        // is placed relative to that control.
                        throw (new ArgumentNullException("control"));
                    }
                    if (this.BalloonTipInformation != null)
                    {
                        // Each show gets a fresh clone, and the default text set below is written
                        // to this clone rather than to the BalloonTipInformation property.
                        TipWindow.TipInfo = this.BalloonTipInformation.Clone() as BalloonTipInformation;
                        if (ShouldUseDefaultText())
                        {
                            // Uses the context's invalid messages when there are any, and
                            // otherwise a resource string.
                            TipWindow.TipInfo.Text = string.IsNullOrEmpty(vc.InvalidMessages) ? SR.GetString("Validator.DefaultErroInformation") : vc.InvalidMessages;
                        }
                        // Fading is turned off only while an already visible tip is hidden, then
                        // restored, so the next show runs with the configured UseFading value.
                        bool used = TipWindow.UseFading;
                        if (((System.Windows.Forms.Control)TipWindow).Visible)
                        {
                            TipWindow.UseFading = false;
                            TipWindow.HideTip();
                        }
                        // The rectangle covers the whole target in its own coordinates; for a
                        // 100×20 control it is (0,0) to (100,20), passed along with TipPosition.
                        TipWindow.Show(vc.Target, new Rectangle(Point.Empty, vc.Target.Size), TipPosition);
                        TipWindow.UseFading = used;
                    }
                }
                else
                {
                    // Hiding is skipped when no tip is on screen.
                    if (((System.Windows.Forms.Control)TipWindow).Visible)
                    {
                        TipWindow.HideTip();
                    }
                }
            }
        }
        #endregion

        #region -- ShouldUseDefaultText --
        /// <summary>
        /// Textは空であるか?
        /// </summary>
        /// <returns> Textは空である場合はTrue</returns>
        private bool ShouldUseDefaultText()
        {
            // Returns true only when the clone has empty or null text and no custom control;
            // either one alone means the caller's content is kept.
            if (!string.IsNullOrEmpty(TipWindow.TipInfo.Text))
            {
                return false;
            }
            if (TipWindow.TipInfo.CustomControl != null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region ShouldSerializeBalloonTipInformation
        /// <summary>
        /// Returns true as soon as one property differs from a new default BalloonTipInformation
        /// and false when all listed properties match. Fonts and GradientEffect are compared with
        /// object.Equals, so equal values held in different instances count as unchanged; the other
        /// members use != as their types define it.
        /// </summary>
        private bool ShouldSerializeBalloonTipInformation()
        {
            var thisValue = this.BalloonTipInformation;
            var defaultValue = new BalloonTipInformation();
            if (thisValue.AutoSize != defaultValue.AutoSize)
                return true;
            if (thisValue.BackColor != defaultValue.BackColor)
                return true;
            if (thisValue.Caption != defaultValue.Caption)
                return true;
            if (!object.Equals(thisValue.CaptionFont, defaultValue.CaptionFont))
                return true;
            if (thisValue.CaptionForeColor != defaultValue.CaptionForeColor)
                return true;
            if (thisValue.CustomControl != defaultValue.CustomControl)
                return true;
            if (thisValue.CustomIcon != defaultValue.CustomIcon)
                return true;
            if (thisValue.Delay != defaultValue.Delay)
                return true;
            if (!object.Equals(thisValue.GradientEffect, defaultValue.GradientEffect))
                return true;
            if (thisValue.Height != defaultValue.Height)
                return true;
            if (thisValue.IconType != defaultValue.IconType)
                return true;
            if (thisValue.MaxHeight != defaultValue.MaxHeight)
                return true;
            if (thisValue.MaxWidth != defaultValue.MaxWidth)
                return true;
            if (thisValue.Shape != defaultValue.Shape)
                return true;
            if (thisValue.ShowCloseButton != defaultValue.ShowCloseButton)
                return true;
            if (thisValue.Size != defaultValue.Size)
                return true;
            if (thisValue.Text != defaultValue.Text)
                return true;
            if (!object.Equals(thisValue.TextFont, defaultValue.TextFont))
                return true;
            if (thisValue.TextForeColor != defaultValue.TextForeColor)
                return true;
            if (thisValue.UseVisualStyleBackColor != defaultValue.UseVisualStyleBackColor)
                return true;
            if (thisValue.Width != defaultValue.Width)
                return true;
            return false;
        }
        #endregion
        #region ResetBalloonTipInformation
        private void ResetBalloonTipInformation()
        {
            // Replaces the object with a new default instance rather than changing the existing
            // one, so any reference a caller kept to the old one is left untouched.
            this.BalloonTipInformation = new BalloonTipInformation();
        }
        #endregion
    }
    #endregion
}
