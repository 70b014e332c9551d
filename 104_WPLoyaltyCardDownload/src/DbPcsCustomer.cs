using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

/// <summary>
/// A row of the PCS [Customer] table, with the look-ups the loyalty card import makes and the
/// insert of a new customer (fldCustomerID is the table's identity).
/// </summary>
public class DbPcsCustomer
{
	private const string SELECT_FIELDS = "[fldCustomerID], [fldCustomerCode], [fldCustomerName], [fldCustomerAddress], [fldCustomerCity], [fldCustomerState], [fldCustomerPostcode], [fldCustomerTel], [fldCustomerFax], [fldCustomerEmail], [fldCustomerWeb], [fldCustomerABN], [fldCustomerContact1], [fldCustomerContact2], [fldCustomerActive], [fldCustomerPoints], [IsPosCustomer], [CustomerAccountingCode]";

	private bool _isNew = true;

	public long fldCustomerID { get; private set; }
	public string fldCustomerCode { get; set; }
	public string fldCustomerName { get; set; }
	public string fldCustomerAddress { get; set; }
	public string fldCustomerCity { get; set; }
	public string fldCustomerState { get; set; }
	public string fldCustomerPostcode { get; set; }
	public string fldCustomerTel { get; set; }
	public string fldCustomerFax { get; set; }
	public string fldCustomerEmail { get; set; }
	public string fldCustomerWeb { get; set; }
	public string fldCustomerABN { get; set; }
	public string fldCustomerContact1 { get; set; }
	public string fldCustomerContact2 { get; set; }
	public bool? fldCustomerActive { get; set; }
	public long? fldCustomerPoints { get; set; }
	public bool? IsPosCustomer { get; set; }
	public string CustomerAccountingCode { get; set; }

	public static Task<DbPcsCustomer> LoadByEmailAsync(string email, SqlConnection conn, SqlTransaction trans = null) =>
		LoadFirstAsync("[fldCustomerEmail] = @Value", email, conn, trans);

	public static Task<DbPcsCustomer> LoadByCodeAsync(string code, SqlConnection conn, SqlTransaction trans = null) =>
		LoadFirstAsync("[fldCustomerCode] = @Value", code, conn, trans);

	private static async Task<DbPcsCustomer> LoadFirstAsync(string where, string value, SqlConnection conn, SqlTransaction trans)
	{
		using (SqlCommand cmd = new SqlCommand("SELECT TOP (1) " + SELECT_FIELDS + " FROM [Customer] WHERE " + where, conn, trans))
		{
			cmd.Parameters.Add(new SqlParameter("@Value", SqlDbType.NVarChar) { Value = (object)value ?? DBNull.Value });
			using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
			{
				if (!await reader.ReadAsync())
					return null;
				object Get(int i) => reader.IsDBNull(i) ? null : reader[i];
				return new DbPcsCustomer
				{
					_isNew = false,
					fldCustomerID = Convert.ToInt64(reader[0]),
					fldCustomerCode = (string)Get(1),
					fldCustomerName = (string)Get(2),
					fldCustomerAddress = (string)Get(3),
					fldCustomerCity = (string)Get(4),
					fldCustomerState = (string)Get(5),
					fldCustomerPostcode = (string)Get(6),
					fldCustomerTel = (string)Get(7),
					fldCustomerFax = (string)Get(8),
					fldCustomerEmail = (string)Get(9),
					fldCustomerWeb = (string)Get(10),
					fldCustomerABN = (string)Get(11),
					fldCustomerContact1 = (string)Get(12),
					fldCustomerContact2 = (string)Get(13),
					fldCustomerActive = (bool?)Get(14),
					fldCustomerPoints = Get(15) == null ? default(long?) : Convert.ToInt64(Get(15)),
					IsPosCustomer = (bool?)Get(16),
					CustomerAccountingCode = (string)Get(17)
				};
			}
		}
	}

	/// <summary>
	/// Inserts a new customer and reads back its fldCustomerID; a loaded customer is left as it is.
	/// </summary>
	public async Task SaveAsync(SqlConnection conn, SqlTransaction trans = null)
	{
		if (!_isNew)
			return;

		string fields = SELECT_FIELDS.Substring(SELECT_FIELDS.IndexOf(',') + 2);
		string values = "@" + fields.Replace("[", "").Replace("]", "").Replace(", ", ", @");
		using (SqlCommand cmd = new SqlCommand($"INSERT INTO [Customer] ({fields}) VALUES ({values}); SELECT CAST(SCOPE_IDENTITY() AS BIGINT)", conn, trans))
		{
			object[] paramValues = { fldCustomerCode, fldCustomerName, fldCustomerAddress, fldCustomerCity, fldCustomerState, fldCustomerPostcode, fldCustomerTel, fldCustomerFax, fldCustomerEmail, fldCustomerWeb, fldCustomerABN, fldCustomerContact1, fldCustomerContact2, fldCustomerActive, fldCustomerPoints, IsPosCustomer, CustomerAccountingCode };
			string[] names = values.Split(new[] { ", " }, StringSplitOptions.None);
			for (int i = 0; i < names.Length; i++)
				cmd.Parameters.AddWithValue(names[i], paramValues[i] ?? DBNull.Value);
			fldCustomerID = Convert.ToInt64(await cmd.ExecuteScalarAsync());
			_isNew = false;
		}
	}
}
