namespace Infragistics.Documents.Excel.Serialization.BIFF8.BiffRecords
{
	using System;
	using Infragistics.Documents.Core;
	using Infragistics.Documents.Excel.FormulaUtilities;

	#region EOFRecord Class

	/// <summary>
	/// Defines a record in a biff8 file.
	/// </summary>
	internal class EOFRecord : Biff8RecordBase
	{
		#region Methods

		#region Public Methods

		/// <summary>
		/// Loads the record into the specified workbook's load manager.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override void Load( WorkbookLoadManagerExcel2003 loadManager )
		{
			// Empty method
		}

		/// <summary>
		/// Loads the record into the specified workbook's load manager asynchronously.
		/// </summary>
		/// <param name="loadManager">The load manager.</param>
		public override WorkItem LoadAsync( WorkbookLoadManagerExcel2003 loadManager )
		{
			// EOF ends either the global section or a sheet; the popped context tells which.
			object currentContext = loadManager.ContextStack.Pop();
			return Async.If( currentContext is Workbook,

				() =>
				{
					// Global settings are applied only after all formats have been loaded.
					return loadManager.VerifyFormatsLoaded()
						.Then( () =>
						{
							loadManager.OnAfterLoadGlobalSettings();
						} );
				},

				() =>
				{
					Worksheet worksheet = currentContext as Worksheet;
					if ( worksheet != null )
						worksheet.Shapes.RemoveInvalidShapes();

					// Two more entries are popped for a sheet, so the stack must hold them beneath
					// the sheet.
					loadManager.ContextStack.Pop();
					loadManager.ContextStack.Pop();
					loadManager.NextWorksheetIndex++;
					// Shared formula state is per sheet and is cleared so it cannot leak into the
					// next one.
					loadManager.SharedFormulasInCurrentWorksheet.Clear();
					loadManager.PendingSharedFormulaRoots.Clear();

					return null;
				} );
		}

		/// <summary>
		/// Saves the record into the workbook's save manager.
		/// </summary>
		/// <param name="saveManager">The workbook's save manager.</param>
		public override void Save( WorkbookSaveManagerExcel2003 saveManager )
		{
			// Empty method
		}
		#endregion // Public Methods

		#endregion // Methods

		#region Properties

		#region Public Properties


		/// <summary>
		/// Gets the type of this record.
		/// </summary>
		public override BIFF8RecordType Type
		{
			get { return BIFF8RecordType.EOF; }
		}

		public override bool IsAsyncLoadingSupported
		{
			get { return true; }
		}

		#endregion // Public Properties

		#endregion // Properties
	}

	#endregion // EOFRecord Class
}
