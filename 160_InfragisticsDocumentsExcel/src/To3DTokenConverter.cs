/*
 * Turns plain cell and area reference tokens, in both offset and non-offset forms, into their 3D
 * counterparts bound to one worksheet. The address and token class are kept, and every other token
 * comes back unchanged.
 */
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
    internal class To3DTokenConverter : FormulaTokenVisitor<FormulaToken>
    {
        #region Member Vars

        /// <summary>
        /// One instance exists per thread. It is created on the first Initialize and reused
        /// afterwards, so each conversion must begin with Initialize and cannot be interleaved with
        /// another on the same thread.
        /// </summary>
        [System.ThreadStatic]
        private static To3DTokenConverter _instance;
        /// <summary>
        /// The worksheet every converted token refers to. Initialize looks it up from the context's
        /// worksheet index in the current workbook reference.
        /// </summary>
        private WorksheetReference _worksheet;

        #endregion // Member Vars

        #region Constructor

        private To3DTokenConverter()
        { }

        #endregion // Constructor

        #region Base class overrides

        public override FormulaToken DefaultVisit(FormulaToken token)
        {
            return token;
        }

        #region Visit* Methods

        public override FormulaToken VisitAreaNToken(AreaNToken token)
        {
            return new Area3DNToken(_worksheet, 
                token.CellAddressRange, 
                token.TokenClass);
        }

        public override FormulaToken VisitAreaToken(AreaToken token)
        {
            return new Area3DToken(_worksheet, 
                token.CellAddressRange, 
                token.TokenClass);
        }

        public override FormulaToken VisitRefNToken(RefNToken token)
        {
            return new Ref3DNToken(_worksheet, 
                token.CellAddress, 
                token.TokenClass);
        }

        public override FormulaToken VisitRefToken(RefToken token)
        {
            return new Ref3DToken(_worksheet, 
                token.CellAddress, 
                token.TokenClass);
        }

        #endregion // Visit* Methods

        #endregion // Base class overrides

        #region Methods

        public static To3DTokenConverter Initialize(FormulaContext context)
        {
            if (_instance == null)
                _instance = new To3DTokenConverter();

            _instance.Context = context;
            // This needs a context with a worksheet. NamedReferenceFormula calls Initialize only
            // when the source formula's sheet is a worksheet.
            _instance._worksheet = context.Workbook.CurrentWorkbookReference.GetWorksheetReference(context.Worksheet.Index);

            return _instance;
        }

        #endregion // Methods
    }
}
