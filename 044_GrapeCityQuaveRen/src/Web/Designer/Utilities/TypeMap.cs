/*
 * Holds three lookup tables, filled once in the static constructor and only read afterwards:
 * DbType to CLR type, DbType to client type, and CLR type to client type. Client types are
 * returned as their enum names. The client lookups fall back to "String" for anything unmapped,
 * whereas GetSystemType throws. Binary and Object, the only DbTypes it lacks, are the ones
 * ParameterHelper filters out before asking.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
	static class TypeMap
	{
		/// <summary>
		/// Covers every DbType member except Binary and Object.
		/// </summary>
		static Dictionary<DbType, Type> dbToSystem = new Dictionary<DbType, Type>();
		static Dictionary<Type, ClientType> systemToClient = new Dictionary<Type, ClientType>();
		static Dictionary<DbType, ClientType> dbToClient = new Dictionary<DbType, ClientType>();

		static TypeMap()
		{
			//DbToSystem
			dbToSystem[DbType.String] = typeof(string);
			dbToSystem[DbType.Byte] = typeof(byte);
			dbToSystem[DbType.SByte] = typeof(sbyte);
			dbToSystem[DbType.Int16] = typeof(short);
			dbToSystem[DbType.UInt16] = typeof(ushort);
			dbToSystem[DbType.Int32] = typeof(int);
			dbToSystem[DbType.UInt32] = typeof(uint);
			dbToSystem[DbType.Int64] = typeof(long);
			dbToSystem[DbType.UInt64] = typeof(ulong);
			dbToSystem[DbType.Single] = typeof(float);
			// VarNumeric is mapped to float, while Currency and Decimal map to decimal.
			dbToSystem[DbType.VarNumeric] = typeof(float);
			dbToSystem[DbType.Currency] = typeof(decimal);
			dbToSystem[DbType.Double] = typeof(double);
			dbToSystem[DbType.Decimal] = typeof(decimal);
			dbToSystem[DbType.Boolean] = typeof(bool);
			// Time becomes TimeSpan, which both client tables still report as DateTime.
			dbToSystem[DbType.Time] = typeof(TimeSpan);
			dbToSystem[DbType.Date] = typeof(DateTime);
			dbToSystem[DbType.DateTime] = typeof(DateTime);
			dbToSystem[DbType.DateTime2] = typeof(DateTime);
			dbToSystem[DbType.DateTimeOffset] = typeof(DateTimeOffset);
			dbToSystem[DbType.StringFixedLength] = typeof(string);
			dbToSystem[DbType.Guid] = typeof(Guid);
			dbToSystem[DbType.Xml] = typeof(string);
			dbToSystem[DbType.AnsiString] = typeof(string);
			dbToSystem[DbType.AnsiStringFixedLength] = typeof(string);

			//DbToClient
			dbToClient[DbType.String] = ClientType.String;
			dbToClient[DbType.Byte] = ClientType.Integer;
			dbToClient[DbType.SByte] = ClientType.Integer;
			dbToClient[DbType.Int16] = ClientType.Integer;
			dbToClient[DbType.UInt16] = ClientType.Integer;
			dbToClient[DbType.Int32] = ClientType.Integer;
			dbToClient[DbType.UInt32] = ClientType.Integer;
			dbToClient[DbType.Int64] = ClientType.Integer;
			dbToClient[DbType.UInt64] = ClientType.Integer;
			dbToClient[DbType.Single] = ClientType.Float;
			dbToClient[DbType.VarNumeric] = ClientType.Float;
			dbToClient[DbType.Currency] = ClientType.Float;
			dbToClient[DbType.Double] = ClientType.Float;
			dbToClient[DbType.Decimal] = ClientType.Float;
			dbToClient[DbType.Boolean] = ClientType.Boolean;
			dbToClient[DbType.Time] = ClientType.DateTime;
			dbToClient[DbType.Date] = ClientType.DateTime;
			dbToClient[DbType.DateTime] = ClientType.DateTime;
			dbToClient[DbType.DateTime2] = ClientType.DateTime;
			dbToClient[DbType.DateTimeOffset] = ClientType.DateTime;
			dbToClient[DbType.StringFixedLength] = ClientType.String;
			dbToClient[DbType.Guid] = ClientType.String;
			dbToClient[DbType.Xml] = ClientType.String;
			dbToClient[DbType.AnsiString] = ClientType.String;
			dbToClient[DbType.AnsiStringFixedLength] = ClientType.String;

			//systemToClient
			systemToClient[typeof(string)] = ClientType.String;
			// char has no DbType counterpart above, but it is still reported to the client as
			// String.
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
			systemToClient[typeof(Guid)] = ClientType.String; // serialized to JSON in a different format
			systemToClient[typeof(TimeSpan)] = ClientType.DateTime; 
			systemToClient[typeof(DateTime)] = ClientType.DateTime; 
			systemToClient[typeof(DateTimeOffset)] = ClientType.DateTime;
			systemToClient[typeof(Guid)] = ClientType.String; // serialized to JSON in a different format
		}
		/// <summary>
		/// Used for reader column types: typeof(int) gives "Integer", and a type absent from the
		/// table, such as byte[], gives "String".
		/// </summary>
		public static string GetClientTypeName(Type systemType)
		{
			if (systemToClient.ContainsKey(systemType))
			{
				return systemToClient[systemType].ToString();
			}
			return ClientType.String.ToString();
		}
		/// <summary>
		/// Used for command parameters; DbType.Binary, which has no entry, gives "String".
		/// </summary>
		public static string GetClientTypeName(DbType dbType)
		{
			if (dbToClient.ContainsKey(dbType))
			{
				return dbToClient[dbType].ToString();
			}
			return ClientType.String.ToString();
		}
		/// <summary>
		/// For an unmapped DbType the message reads e.g. "Unsupported parameter type:Binary".
		/// </summary>
		public static Type GetSystemType(DbType dbType)
		{
			if (!dbToSystem.ContainsKey(dbType))
			{
				throw new Exception($"Unsupported parameter type:{dbType.ToString()}");
			}
			return dbToSystem[dbType];
		}
	}
}
