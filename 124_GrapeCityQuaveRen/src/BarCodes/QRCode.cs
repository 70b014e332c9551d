/*
 * Builds a QR Code encoder: InnerQRCodeMode1 for Model1 and InnerQRCodeMode2 for any other model.
 * Options and binary mode are then copied through SetProperties, and the last encoder created is
 * kept for GetCodedValue.
 */
using BarEngine;
using GrapeCity.QuaveRen.BarCodes.GC;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class QRCode : BarCodeBase
	{
		public QRCode()
		{
			var qrcodeOptions = new QRCodeOptions();
			qrcodeOptions.SetNotify(this);
			m_Options = qrcodeOptions;
		}

		protected void SetProperties(InnerQRCode QrCode, QRCodeOptions options)
		{
			// A null encoder or null options leaves everything unset instead of throwing.
			if (QrCode == null)
			{
				return;
			}
			if (options == null)
			{
				return;
			}
			QrCode.ErrorLevel = options.ErrorLevel;
			QrCode.Version = options.Version;
			QrCode.Mask = options.Mask;
			QrCode.Connection = options.Connection;
			QrCode.ConnectionNo = options.ConnectionNumber;
			QrCode.Encoding = options.Encoding;
			QrCode.ForceBinaryMode = Mode == EncodingMode.Binary;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var qrcodeOptions = (QRCodeOptions) Options;
			if (qrcodeOptions.Model == QRCodeModel.Model1)
			{
				QrCode = new InnerQRCodeMode1();
			}
			else
			{
				QrCode = new InnerQRCodeMode2();
			}
			SetProperties(QrCode, qrcodeOptions);
			return QrCode;
		}

		internal byte[] GetCodedValue()
		{
			// Reuses the encoder from the latest OnCreateBarCode call, which after InitBarCode is
			// the configured one; if none exists yet, one is made with only the options copied.
			if (QrCode == null)
			{
				QrCode = (InnerQRCode) OnCreateBarCode();
			}
			return QrCode.GetCodedValue();
		}

		private InnerQRCode QrCode;
	}
}
