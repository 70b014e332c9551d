/*
 * Converts the barcode value in two steps: Encode runs first, then PlaceModule, which runs only if
 * Encode returned normally. The public fields hold the symbol size, encoding mode, ECC mode and
 * structured-append settings, which derived types can read during these steps. Derived types
 * override both steps.
 */
using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    internal abstract class InnerDataMatrix : InnerBarCodeBase
    {
        #region Fields

        public DataMatrixEcc200SymbolSize Ecc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;

        public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;

        public DataMatrixEcc200EncodingMode Ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;

        public DataMatrixEccMode EccMode = DataMatrixEccMode.ECC200;

        public bool StructuredAppend;

        public int StructureNumber;

        public byte FileIdentifier;

        public bool UseISOStandardPlacement;

        public const int QuietZone = 0;
        #endregion

        #region genproperties

        public virtual int MaxCodeWords => 4096;

        #endregion

        /// <summary>
        /// The OnConvertCode
        /// </summary>
        protected override void OnConvertCode()
        {
            base.OnConvertCode();

            // A BarCodeException from Encode passes through unchanged, and any other exception
            // becomes BadValue; exceptions from PlaceModule are not wrapped.
            try
            {
                Encode();
            }
            catch (BarCodeException)
            {
                throw;
            }
            catch (Exception)
            {
                throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
            }
            PlaceModule();
        }

        /// <summary>
        /// The Encode
        /// </summary>
        protected virtual void Encode()
        {
            // Each call replaces bkf with a new zeroed buffer of MaxCodeWords bytes, 4096 unless a
            // derived type overrides it.
            bkf = new byte[MaxCodeWords];
        }

        /// <summary>
        /// The PlaceModule
        /// </summary>
        protected virtual void PlaceModule()
        {
        }
    }
}
