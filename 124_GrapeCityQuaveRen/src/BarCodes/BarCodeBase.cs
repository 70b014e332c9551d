/*
 * Stores a barcode's input and settings, and builds the concrete encoder only when it is needed.
 * Setters and both Init overloads set a dirty flag only when the stored value actually changes,
 * and option callbacks through INotify.ChangeValue set it too. Every read of data, label, binary
 * value or size, and every render, first calls InitBarCode. InitBarCode rebuilds from the
 * subclass's OnCreateBarCode when nothing is built yet or the flag is set, so encoding errors
 * appear at that read rather than at assignment.
 */
using System;
using System.Drawing;
using System.Text;
using BarEngine;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal abstract class BarCodeBase : IBarCode, INotify
	{
		/// <summary>
		/// Called on each rebuild; InitBarCode then sets sizing, value and check digit on whatever
		/// this returns.
		/// </summary>
		protected abstract InnerBarCodeBase OnCreateBarCode();

		public string Data
		{
			get
			{
				InitBarCode();
				return m_BarCode.Data;
			}
		}

		public string CaptionLabel
		{
			get
			{
				InitBarCode();
				return m_BarCode.Label;
			}
		}

		public bool HasFnc1Support
		{
			get
			{
				InitBarCode();
				return m_BarCode.HasFnc1Support;
			}
		}

		public BarCodeOptionsBase Options => m_Options;

		public GS1CompositeType GS1CompositeType
		{
			get => m_GS1CompositeType;
			set
			{
				if (m_GS1CompositeType == value)
				{
					return;
				}
				m_GS1CompositeType = value;
				NotifyChangeValue(this);
			}
		}

		public bool IsAutoModuleSize
		{
			get => m_IsAutoModuleSize;
			set
			{
				if (m_IsAutoModuleSize == value)
				{
					return;
				}
				m_IsAutoModuleSize = value;
				NotifyChangeValue(this);
			}
		}

		public double FixedModuleSize
		{
			get => m_FixedModuleSize;
			set
			{
				// double.Epsilon is the smallest positive double, so only an exactly equal value
				// is skipped; 1.0 followed by 1.0000001 still marks dirty.
				if (Math.Abs(m_FixedModuleSize - value) < double.Epsilon)
				{
					return;
				}
				m_FixedModuleSize = value;
				NotifyChangeValue(this);
			}
		}

		public EncodingMode Mode
		{
			get => _mode;
			set
			{
				if (_mode == value)
				{
					return;
				}
				_mode = value;
				NotifyChangeValue(this);
			}
		}

		public byte[] BinaryData
		{
			get
			{
				InitBarCode();
				return m_BarCode.BinaryValue;
			}
		}

		public void Init(byte[] binaryValue, bool checkDigit)
		{
			// The array is compared by reference: a new array with the same bytes marks dirty,
			// while changing bytes inside the stored array does not.
			if (_binaryValue == binaryValue && m_CheckDigit == checkDigit)
			{
				return;
			}
			_binaryValue = binaryValue;
			m_CheckDigit = checkDigit;
			NotifyChangeValue(this);
		}

		public void Init(string value, bool checkDigit)
		{
			if (m_Value == value && m_CheckDigit == checkDigit)
			{
				return;
			}
			m_Value = value;
			m_CheckDigit = checkDigit;
			NotifyChangeValue(this);
		}

		public void Render(IDrawingDevice dc, PointF location)
		{
			InitBarCode();
			m_BarCode.Render(dc, new PointF(location.X, location.Y));
		}

		public SizeF CalculateSize(SizeF desiredSize)
		{
			InitBarCode();
			m_BarCode.ClipSize = (desiredSize.IsEmpty ? new SizeF(-1f, -1f) : desiredSize);
			SizeF sizeF = m_BarCode.CalculateSize();
			if (sizeF.Width == -1f)
			{
				sizeF.Width = desiredSize.Width;
			}
			// Gives back the desired size when it is non-empty and both dimensions match within
			// 0.005: desired 100×50 with computed 100.003×50 returns 100×50, while computed
			// 100.01×50 is returned as is.
			if (desiredSize == SizeF.Empty || Math.Abs(desiredSize.Width - sizeF.Width) > 0.005 || Math.Abs(desiredSize.Height - sizeF.Height) > 0.005)
			{
				return sizeF;
			}
			return desiredSize;
		}

		void INotify.ChangeValue(object sender)
		{
			NotifyChangeValue(this);
		}

		private void NotifyChangeValue(object sender)
		{
			m_IsDirty = true;
		}

		internal void InitBarCode()
		{
			if (m_BarCode != null && !m_IsDirty)
			{
				return;
			}
			// Kept set until the rebuild below finishes, so if a step throws, the next call
			// tries again instead of reusing the partly set up barcode.
			m_IsDirty = true;
			m_BarCode = OnCreateBarCode();
			m_BarCode.IsAutoModuleSize = IsAutoModuleSize;
			m_BarCode.FixedMoudleSize = FixedModuleSize;
			// Splitting into connected symbols happens only for QRCodeOptions with Connection on;
			// more than 16 parts throws OverConnection before any value is assigned.
			var options = Options as QRCodeOptions;
			if (options != null && options.Connection)
			{
				var innerQRCode = m_BarCode as InnerQRCode;
				var values = QrCodeDividerManager.CreateCoding(m_Value, (QrCodeVersion)options.Version, options.ErrorLevel, options.Encoding, innerQRCode.ForceBinaryMode);
				if (values.Count > 16)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.OverConnection);
				}
				innerQRCode.ConnectedValues = values;
			}
			// Mode picks which stored input reaches the encoder; the other input is kept but not
			// passed.
			if (Mode == EncodingMode.Binary)
			{
				m_BarCode.BinaryValue = _binaryValue;
			}
			else
			{
				m_BarCode.Value = m_Value;
			}
			m_BarCode.CheckDigit = m_CheckDigit;
			m_BarCode.ConvertCode();
			m_IsDirty = false;
		}

		private string m_Value = string.Empty;

		private byte[] _binaryValue;

		private bool m_CheckDigit = true;

		private bool m_IsAutoModuleSize = true;

		private bool m_IsDirty;

		private InnerBarCodeBase m_BarCode;

		protected BarCodeOptionsBase m_Options;

		private GS1CompositeType m_GS1CompositeType;

		private double m_FixedModuleSize;

		private EncodingMode _mode;
	}
}
