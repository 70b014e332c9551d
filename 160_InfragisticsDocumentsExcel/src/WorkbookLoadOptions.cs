/*
 * Collects the settings that control how a workbook is loaded: an open password, user-defined
 * functions, calculation resumption, duplicate-formula parsing, culture and screen DPI. The plain
 * and SecureString password forms are mutually exclusive, since each setter clears the other. The
 * internal methods turn the password into key bytes or copy it onto a workbook. The function lists
 * are created on first access, and HasUserDefinedFunctions counts only non-empty ones.
 */
namespace Infragistics.Documents.Excel
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Security;
    using System.Text;
    using Infragistics.Documents.Excel.CalcEngine;
    using System.Drawing;
    using Infragistics.Documents.Excel.Serialization;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Core.Packaging;

    public class WorkbookLoadOptions : WorkbookOptionsBase
    {
        #region Private members

        private string _openPassword;
        private SecureString _openPasswordSecure;

        private List<Assembly> _userDefinedFunctionLibraries;
        private List<ExcelCalcFunction> _userDefinedFunctions;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool _autoResumeCalculations = true;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool _isDuplicateFormulaParsingOptimized = true;

        /// <summary>
        /// Starts as SizeF.Empty.
        /// </summary>
        private SizeF _screenDpi = SizeF.Empty;

        #endregion

        #region Constructor(s)

        public WorkbookLoadOptions(string openPassword, IPackageFactory packageFactory = null)
            : base(packageFactory)
        {
            this.OpenPassword = openPassword;
        }

        public WorkbookLoadOptions(SecureString openPasswordSecure, IPackageFactory packageFactory = null, bool verifyExcel2007Xml = true)
            : base(packageFactory)
        {
            this.OpenPasswordSecure = openPasswordSecure;
        }

        #endregion

        #region Internal and Private Methods


        /// <summary>
        /// Returns the UTF-16 bytes of whichever password form is set. With none set, it returns
        /// the UTF-16 bytes of a fixed built-in string, so callers always get a key.
        /// </summary>
        internal byte[] GetOpenPasswordUnicode()
        {
            if (this.HasOpenPassword)
            {
                return Utilities.GetPasswordUnicode(OpenPassword, OpenPasswordSecure);
            }
            else
            {
                return Encoding.Unicode.GetBytes("VelvetSweatshop");
            }
        }

        /// <summary>
        /// Because the two password setters clear each other, at most one of these branches runs.
        /// </summary>
        internal void SetOpenPasswordOnWorkbook(Workbook workbook)
        {
            if (OpenPassword != null)
                workbook.SetOpenPassword(OpenPassword);

            if (OpenPasswordSecure != null)
                workbook.SetOpenPassword(OpenPasswordSecure);
        }

        #endregion

        #region Internal and Private Properties

        internal bool HasOpenPassword
        {
            // True if either form is set; an empty string still counts.
            get { return _openPassword != null || _openPasswordSecure != null; }
        }

        #endregion

        #region Public Properties

        public string OpenPassword
        {
            get
            {
                return _openPassword;
            }

            set
            {
                _openPassword = value;
                _openPasswordSecure = null;
            }
        }

        public SecureString OpenPasswordSecure
        {
            get
            {
                return _openPasswordSecure;
            }

            set
            {
                _openPassword = null;
                _openPasswordSecure = value;
            }
        }

        public WorkbookLoadOptions(IPackageFactory packageFactory = null)
            : base(packageFactory)
        {      
        }

        public bool AutoResumeCalculations
        {
            get
            {
                return _autoResumeCalculations;
            }
            set
            {
                _autoResumeCalculations = value;
            }
        }

        public CultureInfo Culture { get; set; }

        internal bool HasUserDefinedFunctions
        {
            // Requires a non-empty list, so merely reading UserDefinedFunctions, which creates an
            // empty list, does not make this true.
            get { return (_userDefinedFunctionLibraries != null && _userDefinedFunctionLibraries.Count > 0)
                        || (_userDefinedFunctions != null && _userDefinedFunctions.Count > 0); }
        }

        public bool IsDuplicateFormulaParsingOptimized
        {
            get
            {
                return _isDuplicateFormulaParsingOptimized;
            }
            set
            {
                _isDuplicateFormulaParsingOptimized = value;
            }
        }

        public SizeF ScreenDpi
        {
            get
            {
                    return _screenDpi;
            }
            set
            {
                // Equal values return early, so setting the current value again skips
                // ValidateScreenDpi.
                if (_screenDpi == value)
                {
                    return;
                }
                Workbook.ValidateScreenDpi(value);
                    _screenDpi = value;
            }
        }

        /// <summary>
        /// Created on first read and returned live, so callers add assemblies to it directly; the
        /// same holds for UserDefinedFunctions.
        /// </summary>
        public IList<Assembly> UserDefinedFunctionLibraries
        {
            get
            {
                if (_userDefinedFunctionLibraries == null)
                    _userDefinedFunctionLibraries = new List<Assembly>();

                return _userDefinedFunctionLibraries;
            }
        }

        public IList<ExcelCalcFunction> UserDefinedFunctions
        {
            get
            {
                if (_userDefinedFunctions == null)
                    _userDefinedFunctions = new List<ExcelCalcFunction>();

                return _userDefinedFunctions;
            }
        }

        #endregion
    }
}
