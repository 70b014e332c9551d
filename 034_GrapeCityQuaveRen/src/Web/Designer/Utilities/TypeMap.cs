/*
 * Translates database and CLR types into the designer's ClientType names, and DbType into CLR
 * types. The static constructor fills three dictionaries once, and the lookup methods only read
 * them afterwards. SchemaProvider uses the client names for result columns and command parameters,
 * and ParameterHelper uses GetSystemType to pick placeholder values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	 static class TypeMap
	{
		/// <summary>
		/// DbType to CLR type, read only by GetSystemType; Binary and Object have no entry.
		/// </summary>
		private static Dictionary<DbType, Type> dbToSystem;
		/// <summary>
		/// CLR type to client type, used for reader column types; char has an entry only here.
		/// </summary>
		private static Dictionary<Type, ClientType> systemToClient;
		/// <summary>
		/// DbType to client type, used for command parameters.
		/// </summary>
		private static Dictionary<DbType, ClientType> dbToClient;

		static TypeMap()
		{
			dbToSystem = new Dictionary<DbType, Type>();
			systemToClient = new Dictionary<Type, ClientType>();
			dbToClient = new Dictionary<DbType, ClientType>();

            dbToSystem[System.Data.DbType.String] = typeof(string);
            dbToSystem[System.Data.DbType.Byte] = typeof (byte);
            dbToSystem[System.Data.DbType.SByte] = typeof (sbyte);
            dbToSystem[System.Data.DbType.Int16] = typeof (short);
            dbToSystem[System.Data.DbType.UInt16] = typeof (ushort);
            dbToSystem[System.Data.DbType.Int32] = typeof (int) ;
            dbToSystem[System.Data.DbType.UInt32] = typeof (uint);
            dbToSystem[System.Data.DbType.Int64] = typeof(long);
            dbToSystem[System.Data.DbType.UInt64] = typeof(ulong);
            dbToSystem[System.Data.DbType.Single] = typeof (float);
            // VarNumeric maps to float while Currency and Decimal map to decimal; all three become
            // Float on the client.
            dbToSystem[System.Data.DbType.VarNumeric] = typeof (float);
            dbToSystem[System.Data.DbType.Currency] = typeof (decimal);
            dbToSystem[System.Data.DbType.Double] = typeof (double);
            dbToSystem[System.Data.DbType.Decimal] = typeof (decimal);
            dbToSystem[System.Data.DbType.Boolean] = typeof(Boolean);
            // Time is a TimeSpan in CLR terms but is shown to the client as DateTime.
            dbToSystem[System.Data.DbType.Time] = typeof(TimeSpan);
            dbToSystem[System.Data.DbType.Date] = typeof (DateTime);
            dbToSystem[System.Data.DbType.DateTime] = typeof (DateTime);
            dbToSystem[System.Data.DbType.DateTime2] = typeof (DateTime);
            dbToSystem[System.Data.DbType.DateTimeOffset] = typeof (DateTimeOffset);
			dbToSystem[System.Data.DbType.StringFixedLength] = typeof (string);
			dbToSystem[System.Data.DbType.Guid] = typeof (Guid);
			dbToSystem[System.Data.DbType.Xml] = typeof (string);
			dbToSystem[System.Data.DbType.AnsiString] = typeof (string);
			dbToSystem[System.Data.DbType.AnsiStringFixedLength] = typeof (string);

            dbToClient[System.Data.DbType.String] = ClientType.String;
			dbToClient[System.Data.DbType.Byte] = ClientType.Integer;
			dbToClient[System.Data.DbType.SByte] = ClientType.Integer;
			dbToClient[System.Data.DbType.Int16] = ClientType.Integer;
			dbToClient[System.Data.DbType.UInt16] = ClientType.Integer;
			dbToClient[System.Data.DbType.Int32] = ClientType.Integer;
			dbToClient[System.Data.DbType.UInt32] = ClientType.Integer;
			dbToClient[System.Data.DbType.Int64] = ClientType.Integer;
			dbToClient[System.Data.DbType.UInt64] = ClientType.Integer;
			dbToClient[System.Data.DbType.Single] = ClientType.Float;
			dbToClient[System.Data.DbType.VarNumeric] = ClientType.Float;
			dbToClient[System.Data.DbType.Currency] = ClientType.Float;
			dbToClient[System.Data.DbType.Double] = ClientType.Float;
			dbToClient[System.Data.DbType.Decimal] = ClientType.Float;
			dbToClient[System.Data.DbType.Boolean] = ClientType.Boolean;
			dbToClient[System.Data.DbType.Time] = ClientType.DateTime;
			dbToClient[System.Data.DbType.Date] = ClientType.DateTime;
			dbToClient[System.Data.DbType.DateTime] = ClientType.DateTime;
			dbToClient[System.Data.DbType.DateTime2] = ClientType.DateTime;
			dbToClient[System.Data.DbType.DateTimeOffset] = ClientType.DateTime;
			dbToClient[System.Data.DbType.StringFixedLength] = ClientType.String;
			// Guid and Xml are shown to the client as strings.
			dbToClient[System.Data.DbType.Guid] = ClientType.String;
			dbToClient[System.Data.DbType.Xml] = ClientType.String;
			dbToClient[System.Data.DbType.AnsiString] = ClientType.String;
			dbToClient[System.Data.DbType.AnsiStringFixedLength] = ClientType.String;

			systemToClient[typeof(string)] = ClientType.String;
			systemToClient[typeof(char)] = ClientType.String;
			systemToClient[typeof(byte)] = ClientType.Integer;
			systemToClient[typeof(sbyte)] = ClientType.Integer;
			systemToClient[typeof(short)] = ClientType.Integer;
			systemToClient[typeof(ushort)] = ClientType.Integer;
			systemToClient[typeof(int)] = ClientType.Integer;
			systemToClient[typeof(uint)] = ClientType.Integer;
			systemToClient[typeof(long)] = ClientType.Integer;
			systemToClient[typeof(ulong)] = ClientType.Integer;
			systemToClient[typeof(float)] = ClientType.Float;
			systemToClient[typeof(double)] = ClientType.Float;
			systemToClient[typeof(decimal)] = ClientType.Float;
			systemToClient[typeof(bool)] = ClientType.Boolean;
			systemToClient[typeof(float)] = ClientType.Float;
			systemToClient[typeof(Guid)] = ClientType.String;
			systemToClient[typeof(TimeSpan)] = ClientType.DateTime;
			systemToClient[typeof(DateTime)] = ClientType.DateTime;
			systemToClient[typeof(DateTimeOffset)] = ClientType.DateTime;
			systemToClient[typeof(Guid)] = ClientType.String;
		}

		/// <summary>
		/// Unknown types fall back to "String": a byte[] column yields "String", while int yields
		/// "Integer" from the enum member name.
		/// </summary>
		public static string GetClientTypeName(Type systemType)
		{
		    return systemToClient.ContainsKey(systemType) ? systemToClient[systemType].ToString() : ClientType.String.ToString();
		}

		public static string GetClientTypeName(DbType dbType)
		{
		    // Same fallback for DbType: Binary or Object, which have no entry, report "String".
		    return dbToClient.ContainsKey(dbType) ? dbToClient[dbType].ToString() : ClientType.String.ToString();
		}

		public  static Type GetSystemType( DbType dbType)
		{
		    // Unlike the client lookups this throws for an unmapped DbType; Binary gives the
		    // message "Unsupported parameter type:Binary".
		    if (!dbToSystem.ContainsKey(dbType))
		        throw new Exception($"Unsupported parameter type:{dbType.ToString()}");

			return dbToSystem[dbType];
		}
	}
}
