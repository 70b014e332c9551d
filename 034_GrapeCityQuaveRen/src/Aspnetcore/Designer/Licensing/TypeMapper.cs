/*
 * Translates between ADO.NET DbType values, CLR types and the designer's ClientType categories
 * using three dictionaries. The static constructor fills them once before any member runs, and
 * nothing shown writes to them afterwards. The two GetClientTypeName overloads look a key up and
 * return the ClientType name as text, falling back to "String" for anything unmapped.
 * GetSystemType instead refuses an unmapped DbType by throwing. Several source types collapse onto
 * one target, so none of these mappings can be inverted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GrapeCity.QuaveRen.Web.Designer.Utilities;
namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal static class TypeMapper
	{
		/// <summary>
		/// Maps each DbType to the CLR type that carries its values; only GetSystemType reads it.
		/// </summary>
		private static Dictionary<DbType, Type> systemTypesByDbType;
		/// <summary>
		/// Maps a CLR type to its client category, keyed by the exact Type, so a nullable type such
		/// as int? or an enum type is a different key and finds no entry.
		/// </summary>
		private static Dictionary<Type, ClientType> clientTypesBySystemType;
		/// <summary>
		/// Maps a DbType to its client category, with the same DbType keys as systemTypesByDbType;
		/// DbType values absent from both, such as Binary or Object, fall to each method's default.
		/// </summary>
		private static Dictionary<DbType, ClientType> clientTypesByDbType;
		static TypeMapper()
		{
			systemTypesByDbType = new Dictionary<DbType, Type>();
			clientTypesBySystemType = new Dictionary<Type, ClientType>();
			clientTypesByDbType = new Dictionary<DbType, ClientType>();
			TypeMapper.systemTypesByDbType[DbType.String] = typeof(string);
			TypeMapper.systemTypesByDbType[DbType.Byte] = typeof(byte);
			TypeMapper.systemTypesByDbType[DbType.SByte] = typeof(sbyte);
			TypeMapper.systemTypesByDbType[DbType.Int16] = typeof(short);
			TypeMapper.systemTypesByDbType[DbType.UInt16] = typeof(ushort);
			TypeMapper.systemTypesByDbType[DbType.Int32] = typeof(int);
			TypeMapper.systemTypesByDbType[DbType.UInt32] = typeof(uint);
			TypeMapper.systemTypesByDbType[DbType.Int64] = typeof(long);
			TypeMapper.systemTypesByDbType[DbType.UInt64] = typeof(ulong);
			TypeMapper.systemTypesByDbType[DbType.Single] = typeof(float);
			// VarNumeric and Currency resolve to float here, while Decimal resolves to decimal.
			TypeMapper.systemTypesByDbType[DbType.VarNumeric] = typeof(float);
			TypeMapper.systemTypesByDbType[DbType.Currency] = typeof(float);
			TypeMapper.systemTypesByDbType[DbType.Double] = typeof(double);
			TypeMapper.systemTypesByDbType[DbType.Decimal] = typeof(decimal);
			TypeMapper.systemTypesByDbType[DbType.Boolean] = typeof(bool);
			// Time gives TimeSpan, yet its client category below is DateTime, the same as the date
			// types.
			TypeMapper.systemTypesByDbType[DbType.Time] = typeof(TimeSpan);
			TypeMapper.systemTypesByDbType[DbType.Date] = typeof(DateTime);
			TypeMapper.systemTypesByDbType[DbType.DateTime] = typeof(DateTime);
			TypeMapper.systemTypesByDbType[DbType.DateTime2] = typeof(DateTime);
			TypeMapper.systemTypesByDbType[DbType.DateTimeOffset] = typeof(DateTimeOffset);
			TypeMapper.systemTypesByDbType[DbType.StringFixedLength] = typeof(string);
			TypeMapper.systemTypesByDbType[DbType.Guid] = typeof(Guid);
			TypeMapper.systemTypesByDbType[DbType.Xml] = typeof(string);
			TypeMapper.systemTypesByDbType[DbType.AnsiString] = typeof(string);
			TypeMapper.systemTypesByDbType[DbType.AnsiStringFixedLength] = typeof(string);
			// Every signed and unsigned integer width becomes Integer, and every fractional type,
			// Decimal included, becomes Float.
			TypeMapper.clientTypesByDbType[DbType.String] = ClientType.String;
			TypeMapper.clientTypesByDbType[DbType.Byte] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.SByte] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.Int16] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.UInt16] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.Int32] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.UInt32] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.Int64] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.UInt64] = ClientType.Integer;
			TypeMapper.clientTypesByDbType[DbType.Single] = ClientType.Float;
			TypeMapper.clientTypesByDbType[DbType.VarNumeric] = ClientType.Float;
			TypeMapper.clientTypesByDbType[DbType.Currency] = ClientType.Float;
			TypeMapper.clientTypesByDbType[DbType.Double] = ClientType.Float;
			TypeMapper.clientTypesByDbType[DbType.Decimal] = ClientType.Float;
			TypeMapper.clientTypesByDbType[DbType.Boolean] = ClientType.Boolean;
			TypeMapper.clientTypesByDbType[DbType.Time] = ClientType.DateTime;
			TypeMapper.clientTypesByDbType[DbType.Date] = ClientType.DateTime;
			TypeMapper.clientTypesByDbType[DbType.DateTime] = ClientType.DateTime;
			TypeMapper.clientTypesByDbType[DbType.DateTime2] = ClientType.DateTime;
			TypeMapper.clientTypesByDbType[DbType.DateTimeOffset] = ClientType.DateTime;
			TypeMapper.clientTypesByDbType[DbType.StringFixedLength] = ClientType.String;
			TypeMapper.clientTypesByDbType[DbType.Guid] = ClientType.String;
			TypeMapper.clientTypesByDbType[DbType.Xml] = ClientType.String;
			TypeMapper.clientTypesByDbType[DbType.AnsiString] = ClientType.String;
			TypeMapper.clientTypesByDbType[DbType.AnsiStringFixedLength] = ClientType.String;
			// Indexer assignment overwrites, so the repeated float and Guid entries below still
			// leave one entry each with the same value; char joins string as String.
			TypeMapper.clientTypesBySystemType[typeof(string)] = ClientType.String;
			TypeMapper.clientTypesBySystemType[typeof(char)] = ClientType.String;
			TypeMapper.clientTypesBySystemType[typeof(byte)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(sbyte)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(short)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(ushort)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(int)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(uint)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(long)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(ulong)] = ClientType.Integer;
			TypeMapper.clientTypesBySystemType[typeof(float)] = ClientType.Float;
			TypeMapper.clientTypesBySystemType[typeof(double)] = ClientType.Float;
			TypeMapper.clientTypesBySystemType[typeof(decimal)] = ClientType.Float;
			TypeMapper.clientTypesBySystemType[typeof(bool)] = ClientType.Boolean;
			TypeMapper.clientTypesBySystemType[typeof(float)] = ClientType.Float;
			TypeMapper.clientTypesBySystemType[typeof(Guid)] = ClientType.String;
			TypeMapper.clientTypesBySystemType[typeof(TimeSpan)] = ClientType.DateTime;
			TypeMapper.clientTypesBySystemType[typeof(DateTime)] = ClientType.DateTime;
			TypeMapper.clientTypesBySystemType[typeof(DateTimeOffset)] = ClientType.DateTime;
			TypeMapper.clientTypesBySystemType[typeof(Guid)] = ClientType.String;
		}
		/// <summary>
		/// Looks up the exact Type; for example, typeof(long) gives "Integer", while typeof(long?)
		/// or typeof(byte[]) is absent and gives "String".
		/// </summary>
		public static string GetClientTypeName(Type systemType)
		{
			// A null systemType makes ContainsKey throw ArgumentNullException rather than reaching
			// the fallback.
			if (TypeMapper.clientTypesBySystemType.ContainsKey(systemType))
			{
				return TypeMapper.clientTypesBySystemType[systemType].ToString();
			}
			return ClientType.String.ToString();
		}
		/// <summary>
		/// Follows the same fallback rule keyed by DbType: DbType.Int16 gives "Integer", and
		/// DbType.Binary gives "String".
		/// </summary>
		public static string GetClientTypeName(DbType dbType)
		{
			if (TypeMapper.clientTypesByDbType.ContainsKey(dbType))
			{
				return TypeMapper.clientTypesByDbType[dbType].ToString();
			}
			return ClientType.String.ToString();
		}
		/// <summary>
		/// Unlike the client-name lookups, this has no fallback, so callers must pass a DbType from
		/// the table above.
		/// </summary>
		public static Type GetSystemType(DbType dbType)
		{
			if (!TypeMapper.systemTypesByDbType.ContainsKey(dbType))
			{
				// For example, DbType.Binary produces a plain Exception with the message
				// "Unsupported parameter type:Binary".
				throw new Exception(string.Format("Unsupported parameter type:{0}", dbType.ToString()));
			}
			return TypeMapper.systemTypesByDbType[dbType];
		}
	}
}
