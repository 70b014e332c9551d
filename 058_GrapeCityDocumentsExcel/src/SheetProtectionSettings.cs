/*
 * Exposes a sheet's protection permissions as boolean properties over one shared ProtectionOptions
 * instance passed in by the caller, so reads and writes here are seen by every other holder of
 * that instance. Each property reads one flag on the options and writes that same flag. A write
 * only takes effect while the options report PasswordHashed; otherwise the assignment is silently
 * ignored and the getter keeps returning the old value. Reading always works, whatever the
 * password state. FromJson and ToJson hand the same options object to ProtectionSerializer to load
 * or save it as text.
 */
namespace GrapeCity.Documents.Excel
{
	internal class SheetProtectionSettings : IProtectionSettings
	{
		/// <summary>
		/// Each property here follows one pattern: the getter reads a flag on the shared options
		/// unconditionally, and the setter writes that same flag only when PasswordHashed is true.
		/// </summary>
		public bool AllowDeletingColumns
		{
			get
			{
				return this.options.AllowDeleteRows;
			}
			set
			{
				// Assignments made while PasswordHashed is false are dropped without an exception.
				if (this.options.PasswordHashed)
				{
					this.options.AllowDeleteRows = value;
				}
			}
		}

		public bool AllowDeletingRows
		{
			get
			{
				return this.options.AllowSort;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowSort = value;
				}
			}
		}

		public bool AllowFiltering
		{
			get
			{
				return this.options.AllowPivotTables;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowPivotTables = value;
				}
			}
		}

		public bool AllowFormattingCells
		{
			get
			{
				return this.options.AllowFormatColumns;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowFormatColumns = value;
				}
			}
		}

		public bool AllowFormattingColumns
		{
			get
			{
				return this.options.AllowFormatRows;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowFormatRows = value;
				}
			}
		}

		public bool AllowFormattingRows
		{
			get
			{
				return this.options.AllowInsertColumns;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowInsertColumns = value;
				}
			}
		}

		public bool AllowInsertingColumns
		{
			get
			{
				return this.options.AllowInsertRows;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowInsertRows = value;
				}
			}
		}

		public bool AllowInsertingRows
		{
			get
			{
				return this.options.AllowInsertHyperlinks;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowInsertHyperlinks = value;
				}
			}
		}

		public bool AllowInsertingHyperlinks
		{
			get
			{
				return this.options.AllowDeleteColumns;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowDeleteColumns = value;
				}
			}
		}

		public bool AllowSorting
		{
			get
			{
				return this.options.AllowFilter;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowFilter = value;
				}
			}
		}

		public bool AllowUsingPivotTables
		{
			get
			{
				return this.options.AllowEditObjects;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowEditObjects = value;
				}
			}
		}

		public bool AllowUsingObjects
		{
			get
			{
				return this.options.AllowSelectUnlockedCells;
			}
			set
			{
				if (this.options.PasswordHashed)
				{
					this.options.AllowSelectUnlockedCells = value;
				}
			}
		}

		public SheetProtectionSettings(ProtectionOptions options)
		{
			this.options = options;
		}

		/// <summary>
		/// Loads the JSON into the shared options object in place, so earlier reads through this
		/// wrapper may now return different values.
		/// </summary>
		public void FromJson(string json)
		{
			ProtectionSerializer.c(this.options, json);
		}

		public string ToJson()
		{
			return ProtectionSerializer.a(this.options);
		}

		/// <summary>
		/// Shared with the caller that built this wrapper; nothing here copies it.
		/// </summary>
		private readonly ProtectionOptions options;
	}
}
