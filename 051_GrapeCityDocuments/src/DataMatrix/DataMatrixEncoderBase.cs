/*
 * Holds the Data Matrix settings shared by encoders and ties buffer setup into validation.
 * Validate runs the base checks, then AllocateBuffer, then PostProcess, so a subclass can change
 * the buffer size or finish its setup once the buffer exists.
 */
namespace GrapeCity.Documents.DataMatrix
{
	internal abstract class DataMatrixEncoderBase : GrapeCity.Documents.DataMatrix.BarCodeRendererBase
	{
		#region Fields
		public bool IsEnabled;
		public int Margin;
		public byte Padding;
		public bool IsReversed;
		public GrapeCity.Documents.Barcode.DataMatrixEcc200SymbolSize SymbolSize =
			GrapeCity.Documents.Barcode.DataMatrixEcc200SymbolSize.SquareAuto;
		public GrapeCity.Documents.Barcode.DataMatrixEcc000_140SymbolSize EccSymbolSize =
			GrapeCity.Documents.Barcode.DataMatrixEcc000_140SymbolSize.Auto;
		public GrapeCity.Documents.Barcode.DataMatrixEcc200EncodingMode EncodingMode =
			GrapeCity.Documents.Barcode.DataMatrixEcc200EncodingMode.Auto;
		public GrapeCity.Documents.Barcode.DataMatrixEccMode EccMode = GrapeCity.Documents.Barcode.DataMatrixEccMode.ECC200;

		#endregion

		#region Constants
		public const int DefaultMode = 0;
		public virtual int BufferSize
		{
			get
			{
				return 4096;
			}
		}
		#endregion

		#region Methods
		protected override void Validate()
		{
			base.Validate();
			// A BarCodeException from allocation is rethrown as is, and any other exception is
			// replaced by a new BarCodeException; either way PostProcess does not run.
			try
			{
				this.AllocateBuffer();
			}
			catch (GrapeCity.Documents.Barcode.BarCodeException cc)
			{
				throw cc;
			}
			catch
			{
				throw new GrapeCity.Documents.Barcode.BarCodeException();
			}
			this.PostProcess();
		}

		protected virtual void AllocateBuffer()
		{
			// Replaced on every Validate call, sized by BufferSize, which is 4096 unless a
			// subclass overrides it.
			fallbackData = new byte[this.BufferSize];
		}

		protected virtual void PostProcess()
		{
		}
		#endregion
	}
}
