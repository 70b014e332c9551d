using System;
using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class DataMatrixSymbol : BarcodeBase
	{
		#region Public Property
		/// <summary>
		/// 最大コードワード数を返します
		/// </summary>
		public virtual int MaxCodeWords
		{
			get
			{
				return 4096;
			}
		}
		#endregion

		#region オーバーライド処理
		/// <summary>
		/// 値を検証し、コードワードを準備します
		/// </summary>
		protected override void PrepareValue()
		{
			base.PrepareValue();
			// Any failure while allocating, other than a BarCodeException, is reported as
			// BadValue. EncodeCodeWords runs outside this try block, so its exceptions are not
			// converted.
			try
			{
				AllocateCodeWords();
			}
			catch (BarCodeException) { throw; }
			catch (Exception)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}
			EncodeCodeWords();
		}

		/// <summary>
		/// コードワード用の領域を確保します
		/// </summary>
		protected virtual void AllocateCodeWords()
		{
			// The buffer has MaxCodeWords bytes, 4096 by default, and subclasses can override the
			// size.
			this.RawBytes = new byte[this.MaxCodeWords];
		}

		/// <summary>
		/// 確保後のコードワードを処理します
		/// </summary>
		protected virtual void EncodeCodeWords()
		{
		}
		#endregion

		#region 定数
		/// <summary>
		/// 外側の空白（マージン）
		/// </summary>
		public const int QuietZone = 0;
		#endregion

		#region Public Fields
		/// <summary>
		/// 分割印刷するかしないか
		/// </summary>
		public bool StructuredAppend = false;

		/// <summary>
		/// 分割時のシンボル番号
		/// </summary>
		public int StructureNumber = 0;

		/// <summary>
		/// 分割時のファイル識別子
		/// </summary>
		public byte FileIdentifier = 0;

		/// <summary>
		/// ISO標準配置を使用するか
		/// </summary>
		public bool UseISOStandardPlacement = false;

		/// <summary>
		/// Ecc200時のシンボルサイズを設定または取得を行います。
		/// </summary>
		public BarCodes.DataMatrixEcc200SymbolSize Ecc200SymbolSize =
			BarCodes.DataMatrixEcc200SymbolSize.SquareAuto;

		/// <summary>
		/// Ecc000～140時の、シンボルサイズを
		/// 設定または取得を行います。
		/// </summary>
		public BarCodes.DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize =
			BarCodes.DataMatrixEcc000_140SymbolSize.Auto;

		/// <summary>
		/// Ecc200の符号化モードを設定または取得を行います。
		/// </summary>
		public BarCodes.DataMatrixEcc200EncodingMode Ecc200EncodingMode =
			BarCodes.DataMatrixEcc200EncodingMode.Auto;


		/// <summary>
		/// エラー修正コードモデルを設定または取得を行います。
		/// </summary>
		public BarCodes.DataMatrixEccMode EccMode =
			BarCodes.DataMatrixEccMode.ECC200;

		#endregion
	}
}
