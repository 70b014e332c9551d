/*
 * Wraps a barcode engine object behind IBarCode and rebuilds it lazily. Property setters, Init and
 * INotify.ChangeValue only raise a dirty flag. CaptionLabel, HasFnc1Support, Render and
 * CalculateSize first call InitBarCode. When no engine exists or the flag is set, InitBarCode asks
 * the subclass for a fresh engine through OnCreateBarCode, copies the shared settings into it and
 * converts the value. Subclass constructors supply m_Options and register with it.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Options;
using BarEngine;

#pragma warning disable 0618

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// BarCodeクラスの基本クラス(abstruct)
	/// </summary>
	internal abstract class BarCodeBase : IBarCode , INotify
    {
        #region Private members
        /// <summary>
        /// Set by any change to the value or settings, and cleared only after InitBarCode finishes
        /// ConvertCode.
        /// </summary>
        private bool m_IsDirty;
		private InnerBarCodeBase m_BarCode;

		/// <summary>
		/// Assigned in subclass constructors, and stays null in subclasses that never assign it.
		/// </summary>
		protected BarCodeOptionsBase m_Options;

        private GS1CompositeType m_GS1CompositeType;
		private bool m_IsAutoModuleSize = true;
		private double m_FixedModuleSize;

		private EncodingMode _mode;
        #endregion

        #region Protected
        /// <summary>
        /// Called on every rebuild and must return a new engine built from the current options.
        /// InitBarCode then sets the value and module-size settings on it.
        /// </summary>
        protected abstract InnerBarCodeBase OnCreateBarCode();
        #endregion
        #region Implementing IBarCode

        /// <summary>バーコードの表示値を取得します</summary>
        public string CaptionLabel
		{
			get
			{
				InitBarCode();
				return m_BarCode.Label;
			}
		}

		/// <summary>FNC1対応のバーコードかどうかを取得します</summary>
		public bool HasFnc1Support
		{
			get
			{
				InitBarCode();
				return m_BarCode.HasFnc1Support;
			}
		}

        /// <summary>Options</summary>
        public BarCodeOptionsBase Options
        {
            get { return m_Options; }
        }

        /// <summary>GS1Composite(RSS14)のタイプを指定します</summary>
        public GS1CompositeType GS1CompositeType
		{
			get { return m_GS1CompositeType; }
			set
			{
				if (m_GS1CompositeType == value)
					return;
				m_GS1CompositeType = value;
				NotifyChangeValue(this);
			}
		}

		/// <summary>モジュールサイズを自動調整するかどうか</summary>
		public bool IsAutoModuleSize
		{
			get { return m_IsAutoModuleSize; }
			set
			{
				if (m_IsAutoModuleSize == value)
					return;
				m_IsAutoModuleSize = value;
				NotifyChangeValue(this);
			}
		}

		/// <summary>モジュールサイズを指定する</summary>
		public double FixedModuleSize
		{
			get { return m_FixedModuleSize; }
			set
			{
				// The absolute difference is below Double.Epsilon only when it is zero, so only an
				// exactly equal value is skipped.
				if (Math.Abs(m_FixedModuleSize - value) < Double.Epsilon)
					return;
				m_FixedModuleSize = value;
				NotifyChangeValue(this);
			}
		}
		
		/// <summary>エンコードオプションを取得または設定します</summary>
		public EncodingMode Mode {
			get { return _mode; }
			set
			{
				if (_mode == value)
					return;
				_mode = value;
				NotifyChangeValue(this);
			}
		}

		/// <summary>
		/// Initを行います
		/// </summary>
		/// <param name="value">値</param>
		/// <param name="checkDigit">チェックデジットを追加するか</param>
		public void Init(string value, bool checkDigit)
		{
			// Unchanged input keeps the cached engine and avoids a rebuild.
			if (m_Value == value && m_CheckDigit == checkDigit)
				return;

			m_Value = value;
			m_CheckDigit = checkDigit;
			NotifyChangeValue(this);
		}

		/// <summary>
		/// レンダリング
		/// </summary>
		/// <param name="dc">Contextを指定します</param>
		/// <param name="location">描画するバーコードの左上の座標を指定します</param>
		public void Render(IDrawingDevice dc, PointF location)
		{
			InitBarCode();
			m_BarCode.Render(dc, new PointF(location.X, location.Y));
		}

		/// <summary>
		/// バーコードを指定したサイズのSizeを返します。
		/// </summary>
		/// <param name="desiredSize">指定サイズ</param>
		/// <returns>サイズ</returns>
		public SizeF CalculateSize(SizeF desiredSize)
		{
			InitBarCode();
			// An empty desired size is passed to the engine as (-1, -1).
			m_BarCode.ClipSize = (desiredSize.IsEmpty) ? new SizeF(-1, -1) : desiredSize;
			SizeF size = m_BarCode.CalculateSize();

			// A width of -1 from the engine is replaced by the requested width.
			if (size.Width == -1)
				size.Width = desiredSize.Width;

			// desiredSize - 浮動小数点演算による誤差を考慮して0.005以下の差は無視
			if (desiredSize != SizeF.Empty && (
				Math.Abs(desiredSize.Width - size.Width) <= 0.005 && 
				Math.Abs(desiredSize.Height - size.Height) <= 0.005))
				return desiredSize;

			// For example, a request of 100×50 with a result of 100.003×50 returns the request
			// itself above. Any larger difference returns the computed size.
			return size;
		}

		#endregion Implementing IBarCode

		#region Implementing INotity
		/// <summary>
		/// Entry point for option objects registered through SetNotify. It only marks the engine
		/// stale.
		/// </summary>
		void INotify.ChangeValue(object sender)
		{
			NotifyChangeValue(this);
		}
		#endregion Implementing INotify

		private void NotifyChangeValue(object sender)
		{
			m_IsDirty = true;
		}
        /// <summary>バーコードを初期化します。</summary>
        private void InitBarCode()
		{
			if (m_BarCode != null && !m_IsDirty)
				return;

			// The flag is set before rebuilding, so if OnCreateBarCode or ConvertCode throws, the
			// next access rebuilds again.
			m_IsDirty = true;
			m_BarCode = OnCreateBarCode();
			m_BarCode.IsAutoModuleSize = IsAutoModuleSize;
			m_BarCode.FixedMoudleSize = FixedModuleSize;
			m_BarCode.Value = m_Value;
			m_BarCode.CheckDigit = m_CheckDigit;
			// GS1CompositeType and Mode are not copied here. Subclasses that need them read them
			// in OnCreateBarCode.
			m_BarCode.ConvertCode();
			m_IsDirty = false;
		}

		/// <summary>
		/// Until Init is called, the value is empty and the check digit is enabled.
		/// </summary>
		private string m_Value = string.Empty;
		private bool m_CheckDigit = true;
	}
}
