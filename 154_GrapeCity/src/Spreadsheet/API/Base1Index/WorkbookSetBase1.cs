using System;
using System.Globalization;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Represents the interface to create new workbooks and manage cells among different workbooks.
    /// </summary>
    internal sealed class WorkbookSetBase1 : IWorkbookSet
    {
        private IWorkbookSet _workbookSet;
        public WorkbookSetBase1(IWorkbookSet workbookSet)
        {
            _workbookSet = workbookSet;
        }

        /// <summary>
        /// Gets the CalculationEngine object which provides APIs for multi-threaded calculations.
        /// </summary>
        public CalculationEngine CalculationEngine
        {
            get
            {
                return _workbookSet.CalculationEngine;
            }
        }

        /// <summary>
        /// Occurs when a cell value is changed via the API.
        /// </summary>
        public event EventHandler<CellValueChangedEventArgs> CellValueChanged
        {
            add
            {
                // Handlers are attached straight to the wrapped set, so a handler removed through
                // this adapter must be the same delegate that was added.
                _workbookSet.CellValueChanged += value;
            }
            remove
            {
                _workbookSet.CellValueChanged -= value;
            }
        }

        /// <summary>
        /// Initialize batching to start a batch update operation.
        /// </summary>
        public void InitializeBatching()
        {
            _workbookSet.InitializeBatching();
        }

        /// <summary>
        /// Terminates batching to end a batch update operation and updates all affected items.
        /// </summary>
        public void TerminateBatching()
        {
            _workbookSet.TerminateBatching();
        }

		/// <summary>
		/// Gets or sets the default behaviors.
		/// </summary>
		public Behaviors DefaultBehaviors
		{
			get
			{
				return _workbookSet.DefaultBehaviors;
			}
			set
			{
				_workbookSet.DefaultBehaviors = value;
			}
		}

		/// <summary>
		/// Gets or sets the user name for workbooks in the current <see cref="WorkbookSet"/>.
		/// </summary>
		public string UserName
		{
			get
			{
				return _workbookSet.UserName;
			}
			set
			{
				_workbookSet.UserName = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="IWorkbooks"/> collection.
		/// </summary>
		public IWorkbooks Workbooks
		{
			get
			{
				// A new wrapper on each access, so that workbook and sheet positions stay
				// one-based.
				return new WorkbooksBase1(_workbookSet.Workbooks);
			}
		}

		/// <summary>
		/// Gets the culture info associated with spreadsheet.
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				return _workbookSet.Culture;
			}
		}

		/// <summary>
		/// Gets <see cref="CommandManager"/> object which provides APIs to manage commands.
		/// </summary>
		public CommandManager CommandManager
		{
			get
			{
				return _workbookSet.CommandManager;
			}
		}

		/// <summary>
		/// Gets <see cref="ColorManager"/> object which provides APIs to query the theme color definitions.
		/// </summary>
		public ColorManager ColorManager
		{
			get
			{
				return _workbookSet.ColorManager;
			}
		}

		/// <summary>
		/// Gets or sets <see cref="LanguagePackage"/> object.
		/// </summary>
		public LanguagePackage LanguagePackage
		{
			get
			{
				return _workbookSet.LanguagePackage;
			}
			set
			{
				_workbookSet.LanguagePackage = value;
			}
		}

		/// <summary>
		/// Gets <see cref="UIManager"/> object, which provides ways to control UI due to the current host support.
		/// </summary>
		public UIManager UIManager
		{
			get
			{
				return _workbookSet.UIManager;
			}
		}

		/// <summary>
		/// Gets or sets cut/copy mode.
		/// </summary>
		public CutCopyMode CutCopyMode
		{
			get
			{
				return _workbookSet.CutCopyMode;
			}
			set
			{
				_workbookSet.CutCopyMode = value;
			}
		}

        /// <summary>
        /// Use this method to notify that a batch of changes is about to be made.
        /// </summary>
        public void BeginUpdate()
        {
            _workbookSet.BeginUpdate();
        }
        
        /// <summary>
        /// Indicates that the engine will perform the calculation.
        /// </summary>
        public void Calculate()
        {
            _workbookSet.Calculate();
        }
        
        /// <summary>
        /// Indicates that all updates have been completed.
        /// </summary>
        public void EndUpdate()
        {
            _workbookSet.EndUpdate();
        }
    }
}
