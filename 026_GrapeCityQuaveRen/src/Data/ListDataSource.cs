using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// ListDataSource is used internaly in DataLayer class 
	/// </summary>
	public class ListDataSource : IDataReader
	{
		IList listSource;
		int index;
		/// <summary>
		/// One row per public property of the first list item, in GetProperties order; GetValue(i)
		/// reads the column name from row i.
		/// </summary>
		DataTable schemaTable = new DataTable();
		bool isSchemaTablePopulated = false;
		bool isDisposed = false;
		Type type;

		/// <summary>
		/// Initializes a new instance of the ListDataSource class
		/// </summary>
		public ListDataSource(IList list)
		{
			listSource = list;
			// Starts before the first item, so the first Read moves to item 0.
			index = -1;
			Init();
		}

		/// <summary>
		/// Gets the original specified list source
		/// </summary>
		public System.Collections.IList List
		{
			get
			{
				return listSource;
			}
		}

		private void Init()
		{
			PopulateSchemaTable();
		}
		private bool EOF
		{
			get
			{
				if (listSource == null)
					return true;
				else if (index >= listSource.Count)
					return true;
				else
					return false;
			}
		}

		private void PopulateSchemaTable()
		{

			if (listSource == null)
			{
				// With no list or an empty list the schema has no rows, so FieldCount is 0.
				isSchemaTablePopulated = true;
				return;
			}
			else if (listSource.Count < 1)
			{
				isSchemaTablePopulated = true;
				return;
			}

			if (schemaTable.Columns.IndexOf("ColumnName") == -1)
				schemaTable.Columns.Add("ColumnName", Type.GetType("System.String"));

			var obj = listSource[0];
			// The type of the first item fixes the columns; GetValue returns null for items of any
			// other type.
			type = obj.GetType();

			var infos = obj.GetType().GetProperties();

			for (int i = 0, pcount = infos.Length; i < pcount; i++)
			{
				var pi = infos[i];
				if (pi == null)
					continue;
				var rowData = schemaTable.NewRow();
				rowData["ColumnName"] = pi.Name;
				schemaTable.Rows.Add(rowData);
			}
			isSchemaTablePopulated = true;
		}

		/// <summary>
		/// Releases resources before the objec being reclaimed by GC.
		/// </summary>        
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases listSource and schemaTable when necessary.
		/// </summary>
		/// <param name="bdisposing">Whether the instance is being disposed by user code (True), or by the garbage collector from within its finalizer (False).</param>
		protected virtual void Dispose(bool bdisposing)
		{
			if (!isDisposed)
			{
				if (bdisposing)
				{
					if (listSource != null)
					{
						// The list passed in is disposed with this reader when it is disposable.
						if (listSource is IDisposable)
						{
							((IDisposable)listSource).Dispose();
						}
						listSource = null;
					}
					schemaTable.Dispose();
				}
			}
			isDisposed = true;
		}


		/// <summary>
		/// Gets the number of records affected 
		/// </summary>
		public int RecordsAffected
		{
			get { return -1; }
		}

		/// <summary>
		/// Gets the state of the datasource
		/// </summary>
		public bool IsClosed
		{
			get
			{
				// Closed means past the end; after the last Read returns false this stays true.
				return EOF;
			}
		}

		/// <summary>
		/// Advances to the next record of the list.
		/// </summary>
		public bool NextResult()
		{
			// Moves the same cursor as Read; the bound is Count, so the cursor can pass the last
			// item by one.
			if (listSource != null)
				if (index < (listSource.Count))
				{
					index++;
					return true;
				}
			return false;
		}

		/// <summary>
		/// Closes the current source
		/// </summary>
		public void Close()
		{
		}

		/// <summary>
		/// Moves data to the next record.
		/// </summary>
		public bool Read()
		{
			index++;

			if ((EOF))
				return false;

			return true;
		}

		/// <summary>
		/// The depth of recursion
		/// </summary>
		public int Depth
		{
			get { return 0; }
		}
		/// <summary>
		/// Gets the table that describes the column metadata of the IDataReader.
		/// </summary>
		public DataTable GetSchemaTable()
		{
			// Returns null once the cursor has passed the end, even though the schema is already
			// built.
			if (IsClosed)
				return null;

			if (isSchemaTablePopulated == true)
				return schemaTable;
			PopulateSchemaTable();

			return schemaTable;
		}

		/// <summary>
		/// Returns a signed 32-bit integer for the specified column index
		/// </summary>
		public int GetInt32(int i)
		{
			return 0;
		}

		/// <summary>
		/// Returns the value of the specified column.
		/// </summary>
		public object this[string name]
		{
			get
			{
				return null;
			}
		}

		object System.Data.IDataRecord.this[int i]
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the value of the specified column
		/// </summary>
		/// <param name="i">Zero-based column ordinal</param>
		public object GetValue(int i)
		{
			if (EOF)
				return null;

			var obj = listSource[index];
			if (obj == null)
				return null;

			//all the objects in the collection must be of the same type!
			if (type != obj.GetType())
			{
				return null;
			}

			object getValue = null;
			var colName = schemaTable.Rows[i]["ColumnName"].ToString();
			var infos = obj.GetType().GetProperties();

			for (int j = 0, pcount = infos.Length; j < pcount; j++)
			{
				var pi = infos[j];
				if (pi == null)
				{
					//we cannot get any associated property for the field, leave it
					return null;
				}

				try
				{
					if ((colName != null) && (pi.Name == colName))
					{
						getValue = pi.GetValue(obj, null);
						break;
					}
				}
				catch (TargetParameterCountException)
				{
					// An indexed property matching the column name returns the whole item instead
					// of a property value.
					return obj;

				}
				catch (Exception)
				{
					return null;
				}
			}

			return getValue;
		}

		/// <summary>
		/// Returns the value of the specified column
		/// </summary>
		/// <param name="fieldName">The dotted property path of the field.</param>
		/// <param name="iDontUseThisOne">Not used.</param>
		public object GetValue(string fieldName, int iDontUseThisOne)
		{

			int ICount = -1;
			string[] propertiesStrings = null;
			// A text like "Order.Total, 2" is split: the part before the comma is the dotted path,
			// and the rest, read from two characters after the comma, is parsed as a count.
			var iParam = fieldName.IndexOf(",");
			if (iParam == -1)
			{
				ICount = -1;
				propertiesStrings = fieldName.Split('.');
			}

			else
			{
				var countArg = fieldName.Substring(iParam + 2);

				fieldName = fieldName.Substring(0, iParam);

				propertiesStrings = fieldName.Split('.');

				if (countArg != null)
				{
					countArg = countArg.Trim();

				}

				try
				{
					ICount = int.Parse(countArg, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					ICount = -1;
				}
			}


			object target = null;
			var i = 0;
			if (propertiesStrings.Length == 1)
				return GetTargetObject(null, propertiesStrings[0], -1);
			// Resolves each path segment in turn from the current item; the loop stops early when
			// the second-to-last segment gives an object.
			while (i < propertiesStrings.Length)
			{
				target = GetTargetObject(target, propertiesStrings[i], -1);
				i++;
				if (target != null && i == (propertiesStrings.Length - 1))
					break;
			}

			var finalField = propertiesStrings[propertiesStrings.Length - 1];
			if (finalField == null)
				return null;
			else if (target == null)
				return null;
			// The parsed count is always reset here, so the last segment is matched by name.
			ICount = -1;

			// The last path segment is read again from the object reached.
			return GetTargetObject(target, finalField, ICount);

		}

		/// <summary>
		/// Returns the value of the specified field.
		/// </summary>
		/// <param name="splitString">the specified field.</param>
		/// <param name="level">the index of array.</param>
		/// <returns>the value of the specified column.</returns>
		public object GetTargetObject(object target, string splitString, int level)
		{
			//Data cannot be get
			if (EOF)
				return null;

			//Get target source
			object obj = null;
			// A null target starts from the current list item.
			if (target == null)
				obj = listSource[index];
			else
				obj = target;


			//Get the value of field from obj with level 
			var infos = obj.GetType().GetProperties();
			for (int j = 0, pcount = infos.Length; j < pcount; j++)
			{
				var pi = infos[j];
				if (pi == null)
				{
					//we cannot get any associated property for the field, leave it
					return null;
				}

				try
				{
					// Level -1 matches by property name; any other level picks the property at
					// that position in GetProperties order.
					if (level == -1)
					{
						if (pi.Name == splitString)
						{
							return pi.GetValue(obj, null);
						}
					}
					else if (level == j)
					{
						return pi.GetValue(obj, null);
					}
				}
				catch (TargetParameterCountException)
				{
					return null;

				}
				catch (Exception)
				{
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Check wheter a specified column is null
		/// </summary>
		public bool IsDBNull(int i)
		{
			return false;
		}

		/// <summary>
		/// Reads a stream of bytes from the specified column
		/// </summary>
		/// <param name="i">Zero-based column ordinal</param>
		/// <param name="fieldOffset">The index within the field from which to begin the read operation.</param>
		/// <param name="buffer">The buffer into which to copy the data.</param>
		/// <param name="bufferoffset">The index with the buffer to which the data is copied.</param>
		/// <param name="length">The maximum length to copy into the buffer.</param>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			return 0;
		}

		/// <summary>
		/// Returns an 8-bit unsigned integer for the specified column index
		/// </summary>
		public byte GetByte(int i)
		{
			return 0;
		}

		/// <summary>
		/// Returns the corresponding system type for the specified column index
		/// </summary>
		public Type GetFieldType(int i)
		{
			return null;
		}

		/// <summary>
		/// Returns the single number for the specified column index
		/// </summary>
		public decimal GetDecimal(int i)
		{
			return decimal.Zero;
		}

		/// <summary>
		/// Gets all the attribute fields in the collection for the current record
		/// </summary>
		public int GetValues(Object[] values)
		{
			if (values == null)
				return 0;

			for (var i = 0; i < values.Length; i++)
			{
				// The number of values filled is limited by the column count, and that number is
				// returned.
				if (i >= FieldCount)
					break;

				values[i] = GetValue(i);
			}
			return Math.Min(values.Length, FieldCount);
		}

		/// <summary>
		/// Gets the column name by its zero-bazed column ordinal
		/// </summary>
		public string GetName(int i)
		{
			return null;
		}

		/// <summary>
		///  Number of column in the schema table.
		/// </summary>
		public int FieldCount
		{
			get
			{
				return schemaTable.Rows.Count;
			}
		}

		/// <summary>
		/// Returns a 64-bit signed integer for the specified column index
		/// </summary>
		public long GetInt64(int i)
		{
			return 0L;
		}

		/// <summary>
		/// Returns the double-precision floating-point number for the specified column index
		/// </summary>
		public double GetDouble(int i)
		{
			return 0.0;
		}

		/// <summary>
		/// Returns a boolean value for the specified column index
		/// </summary>
		public bool GetBoolean(int i)
		{
			return false;
		}

		/// <summary>
		/// Returns the guid value for the specified column index
		/// </summary>
		public Guid GetGuid(int i)
		{
			return new Guid();
		}

		/// <summary>
		/// Returns the date/time value for the specified column index
		/// </summary>
		public DateTime GetDateTime(int i)
		{
			return new DateTime();
		}

		/// <summary>
		/// Returns the ordinal value for the specified column name
		/// </summary>
		public int GetOrdinal(string name)
		{
			return 0;
		}

		/// <summary>
		/// Gets the type of data for the specified column
		/// </summary>
		public string GetDataTypeName(int i)
		{
			return null;
		}

		/// <summary>
		/// Returns a single-precision floating-point number for the specified column index
		/// </summary>
		public float GetFloat(int i)
		{
			return 0.0F;
		}

		/// <summary>
		/// Returns the data reader for the specified column index
		/// </summary>
		public IDataReader GetData(int i)
		{
			return null;
		}

		/// <summary>
		/// Gets a stream of characters from the specified column
		/// </summary>
		/// <param name="i">Index of the column</param>
		/// <param name="fieldoffset">The index within the row from which to begin the read operation.</param>
		/// <param name="buffer">The buffer into which to read the stream of bytes.</param>
		/// <param name="bufferoffset">The index for buffer to begin the read operation.</param>
		/// <param name="length">The maximum length to copy into the buffer.</param>
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			return 0;
		}

		/// <summary>
		/// Returns a string representation of the specified column
		/// </summary>
		public string GetString(int i)
		{
			return null;
		}

		/// <summary>
		/// Returns a character value for the specified column
		/// </summary>
		public char GetChar(int i)
		{
			return '\0';
		}

		/// <summary>
		/// Returns a 16-bit signed integer for the specified column index
		/// </summary>
		public short GetInt16(int i)
		{
			return 0;
		}
	}
}
