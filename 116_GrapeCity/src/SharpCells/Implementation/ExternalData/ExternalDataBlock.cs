/*
 * Keeps a registry of linked external sheets keyed by a lower-case uniform id, beside the
 * BIFF-level tables held in BiffExternalData. Index-based lookups first turn a BIFF index into
 * that id through BiffExternalData, while string lookups parse the reference with ExternalPart.
 * The constructor subscribes to the provider's rename events and Dispose unsubscribes them, so the
 * block stays attached to the provider until it is disposed. The rename handlers rewrite each
 * stored ExternalPart and recompute its UniformId so that later lookups by the new name succeed.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;
using System.Text;
using System.Globalization;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.ExternalData
{
	class ExternalDataBlock : System.IDisposable
	{
		public ExternalSheetCollection Sheets = new ExternalSheetCollection();
		/// <summary>
		/// Not assigned here, and it must be set before any index-based lookup,
		/// CreateExternalSheet, or sheet deletion.
		/// </summary>
		public BiffExternalData BiffExternalData;
		IWorkbookDataProvider provider;

		public ExternalDataBlock(IWorkbookDataProvider provider)
		{
			this.provider = provider;
			ConnectEvents();
		}

		void ConnectEvents()
		{
			provider.NameNameChanged += OnOwnNameNameChanged;
			provider.SheetNameChanged += OnOwnSheetNameChanged;
		}

		public ExternalName GetExternalName(string externalName)
		{
			// The whole string goes to GetExternalSheet, whose parse cuts at '!'. For
			// "Sheet1!Total" the sheet is found from "Sheet1" and the name looked up is "Total";
			// an unknown sheet makes .Names throw NullReferenceException.
			int nameSeparatorIndex = externalName.IndexOf('!');
			return GetExternalSheet(externalName).Names[externalName.Substring(nameSeparatorIndex + 1)];
		}

		public ExternalName GetExternalName(int externSheetIndex, int nameIndex)
		{
			// Both the sheet id and the name text come from the BIFF tables; the result is null
			// when no ExternalName with that text is registered.
			string sheetId = BiffExternalData.GetUniformString(externSheetIndex, provider);
			string name = BiffExternalData.GetName(externSheetIndex, nameIndex, provider);
			return Sheets[sheetId].Names[name];
		}

		public ExternalSheet GetExternalSheet(int biffIndex)
		{
			string sheetId = BiffExternalData.GetUniformString(biffIndex, provider);
			return Sheets[sheetId];
		}

		public ExternalSheet GetExternalSheet(string externalReference)
		{
			ExternalPart externalPart = ExternalPart.Parse(externalReference);
			string sheetId = externalPart.ToUniformString();
			return Sheets[sheetId];
		}

		/// <summary>
		/// Creates a new link to the external sheet.
		/// </summary>
		/// <param name="externalReference"></param>
		/// <returns></returns>
		public ExternalSheet CreateExternalSheet(string externalReference)
		{
			ExternalPart reference = ExternalPart.Parse(externalReference);
			int biffIndex = BiffExternalData.CreateExternalSheet(reference, provider);
			// A negative index means BiffExternalData created no entry, so nothing is added to
			// Sheets.
			if (biffIndex < 0)
				return null;

			ExternalSheet result = new ExternalSheet();
			result.BiffIndex = biffIndex;
			result.ExternalPart = reference;
			result.UniformId = reference.ToUniformString();

			// Throws ArgumentException if a sheet with the same uniform id is already registered.
			Sheets.Add(result);
			return result;
		}

		/// <summary>
		/// Returns the ToString form, which is quoted when needed and not lower-cased, unlike the
		/// ids used as keys in Sheets.
		/// </summary>
		public static string UniformString(string externalPart)
		{
			return ExternalPart.Parse(externalPart).ToString();
		}

		public void Dispose()
		{
			DisconnectEvents();
		}


		void DisconnectEvents()
		{
			provider.SheetNameChanged -= OnOwnSheetNameChanged;
			provider.NameNameChanged -= OnOwnNameNameChanged;
		}

		void OnOwnNameNameChanged(object source, NameChangedEventArgs e)
		{
			// The old name must resolve to a registered name; only the part after '!' of the new
			// name is stored.
			ExternalName name = GetExternalName(e.OldName);
			int nameSeparatorIndex = e.NewName.IndexOf('!');
			name.Name = e.NewName.Substring(nameSeparatorIndex + 1);
		}

		void OnOwnSheetNameChanged(object source, NameChangedEventArgs e)
		{
			// An event with no old name reports a new sheet, and no link refers to it yet.
			if (e.OldName == null)
				return; // Not used

			if (e.NewName == null)
			{
				// Sheet Deleted
				ExternalSheet externalSheet = GetExternalSheet(e.OldName);
				if (externalSheet != null)
				{
					// The link is kept but now points at the DeletedSheet marker, and its
					// BiffIndex is taken from the deletion result.
					externalSheet.BiffIndex = BiffExternalData.DeleteExternalSheet(ExternalPart.Parse(e.OldName), provider);
					externalSheet.ExternalPart.Sheet1 = ExternalPart.DeletedSheet;
					externalSheet.ExternalPart.Sheet2 = ExternalPart.DeletedSheet;
					externalSheet.UniformId = externalSheet.ExternalPart.ToUniformString();
				}
			}
			else
			{
				((WorkbookData)source).OnSheetNameChanged(e.OldName, e.NewName);

				foreach (ExternalSheet sheet in Sheets)
				{
					// Both ends of a range are checked: renaming Sheet3 to Data turns
					// "Sheet1:Sheet3" into "Sheet1:Data". The comparison is case-sensitive.
					if (sheet.ExternalPart.Sheet1 == e.OldName || sheet.ExternalPart.Sheet2 == e.OldName)
					// Have to change this name in this sheet
					{
						if (sheet.ExternalPart.Sheet1 == e.OldName)
							sheet.ExternalPart.Sheet1 = e.NewName;
						if (sheet.ExternalPart.Sheet2 == e.OldName)
							sheet.ExternalPart.Sheet2 = e.NewName;
						// Recomputed so that lookups through the new name find this entry; Add's
						// uniqueness check is not run here.
						sheet.UniformId = sheet.ExternalPart.ToUniformString();
					}
				}
			}
		}
			
		/// <summary>
		/// A class that wraps up an ArrayList of ExternalSheet.
		/// It's here to be sure that all UniqueIDs remain unique.
		/// </summary>
		internal class ExternalSheetCollection : IEnumerable
		{
			System.Collections.ArrayList sheets = new ArrayList();

			public void Add(ExternalSheet sheet)
			{
				// Uniqueness is checked through the indexer, a linear scan of ids, before
				// appending.
				if (this[sheet.UniformId] == null)
					sheets.Add(sheet);
				else
					throw new ArgumentException(
						string.Format(CultureInfo.InvariantCulture, Resources.GetString("AlreadyAdded"), "External Sheet with id " + sheet.UniformId.ToString()));
			}

			public ExternalSheet this[string uniformId]
			{
				get
				{
					foreach (ExternalSheet sheet in sheets)
						if (sheet.UniformId == uniformId)
							return sheet;

					return null;
				}
			}

			public	IEnumerator GetEnumerator()
			{
				return sheets.GetEnumerator();
			}

			public int Count
			{
				get
				{
					return sheets.Count;
				}
			}
		}
	}
}
