/*
 * Rewrites cell and area reference tokens between two forms, chosen by the flag passed to
 * Initialize. When getSharedTokens is true, RefToken, AreaToken, Ref3DToken and Area3DToken with
 * relative addresses become their N counterparts, holding offsets computed against the context.
 * When it is false, the four N token kinds become plain tokens with absolute addresses again.
 * Tokens that need no change, and every other token kind, come back as they are. One instance
 * exists per thread and is reused, so each use must start with Initialize. Two conversions on the
 * same thread cannot be interleaved, because they share Context and the flag.
 */
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
    internal class SharedTokenConverter : FormulaTokenVisitor<FormulaToken>
    {
        #region Member Vars

        /// <summary>
        /// ThreadStatic gives each thread its own lazily created instance, so no locking is needed.
        /// A value set on one thread is not seen on another.
        /// </summary>
        [System.ThreadStatic]
        private static SharedTokenConverter _instance;
        /// <summary>
        /// True converts toward offset (N) tokens and false converts back to absolute tokens; only
        /// Initialize sets it.
        /// </summary>
        private bool _getSharedTokens;

        #endregion // Member Vars

        #region Constructor

        private SharedTokenConverter()
        { }

        #endregion // Constructor

        #region Base class overrides

        #region DefaultVisit

        // We cannot use all the ec-based references. In order to shift references, we need
        // to create n-version references. These can be added in the conversion to the extra 
        // data or postfix tokens.
        //
        public override FormulaToken DefaultVisit(FormulaToken token)
        {
            return token;
        }
        #endregion // DefaultVisit

        #region VisitArea3DNToken
        /// <summary>
        /// In shared mode an N token is already in the wanted form. Otherwise ToAbsolute resolves
        /// its range against the context, and the token's AreRelativeAddressesOffsets flag is
        /// passed along.
        /// </summary>
        public override FormulaToken VisitArea3DNToken(Area3DNToken token)
        {
            if (_getSharedTokens == false)
                return new Area3DToken(token.WorksheetReference, token.CellAddressRange.ToAbsolute(this.Context, token.AreRelativeAddressesOffsets), token.TokenClass);

            return token;
        } 
        #endregion // VisitArea3DNToken

        #region VisitArea3DToken
        public override FormulaToken VisitArea3DToken(Area3DToken token)
        {
            // Only ranges with relative addresses become offsets; a fully absolute range is
            // returned unchanged as an Area3DToken.
            if (_getSharedTokens == true && token.CellAddressRange.HasRelativeAddresses == true)
                return new Area3DNToken(token.WorksheetReference, token.CellAddressRange.ToOffset(this.Context), token.TokenClass);

            return token;
        } 
        #endregion // VisitArea3DToken

        #region VisitAreaNToken
        public override FormulaToken VisitAreaNToken(AreaNToken token)
        {
            if (_getSharedTokens == false)
            {
                return new AreaToken(
                    token.CellAddressRange.ToAbsolute(this.Context, token.AreRelativeAddressesOffsets), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitAreaNToken

        #region VisitAreaToken
        public override FormulaToken VisitAreaToken(AreaToken token)
        {
            if (_getSharedTokens == true && token.CellAddressRange.HasRelativeAddresses == true)
            {
                return new AreaNToken(
                    token.CellAddressRange.ToOffset(this.Context), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitAreaToken

        #region VisitRef3DNToken
        public override FormulaToken VisitRef3DNToken(Ref3DNToken token)
        {
            if (_getSharedTokens == false)
            {
                return new Ref3DToken(
                    token.WorksheetReference, 
                    token.CellAddress.ToAbsolute(this.Context, token.AreRelativeAddressesOffsets), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitRef3DNToken

        #region VisitRef3DToken
        public override FormulaToken VisitRef3DToken(Ref3DToken token)
        {
            if (_getSharedTokens == true && token.CellAddress.HasRelativeAddresses == true)
            {
                return new Ref3DNToken(
                    token.WorksheetReference, 
                    token.CellAddress.ToOffset(this.Context), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitRef3DToken

        #region VisitRefNToken
        public override FormulaToken VisitRefNToken(RefNToken token)
        {
            if (_getSharedTokens == false)
            {
                return new RefToken(
                    token.CellAddress.ToAbsolute(this.Context, token.AreRelativeAddressesOffsets), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitRefNToken

        #region VisitRefToken
        public override FormulaToken VisitRefToken(RefToken token)
        {
            if (_getSharedTokens == true && token.CellAddress.HasRelativeAddresses == true)
            {
                return new RefNToken(
                    token.CellAddress.ToOffset(this.Context), 
                    token.TokenClass);
            }
            return token;
        }
        #endregion // VisitRefToken

        #endregion // Base class overrides

        #region Methods

        /// <summary>
        /// Creates the thread's instance on the first call and afterwards only overwrites Context
        /// and the flag. The returned object is therefore the same one every earlier caller on this
        /// thread received.
        /// </summary>
        public static SharedTokenConverter Initialize(FormulaContext context, bool getSharedTokens)
        {
            if (_instance == null)
                _instance = new SharedTokenConverter();

            _instance.Context = context;
            _instance._getSharedTokens = getSharedTokens;

            return _instance;
        }

        #endregion // Methods
    }
}
