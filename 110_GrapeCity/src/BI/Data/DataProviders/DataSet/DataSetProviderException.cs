/*
 * Defines the DataException thrown by the DataSet command when it has no data to read or cannot
 * choose a table. Each instance carries an error code, stored by name in the exception's Data
 * dictionary under "ErrorCode".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.DataProviders;

namespace GrapeCity.BI.Data.DataProviders.DataSet
{
	[Serializable]
	public sealed class DataSetProviderException : DataException
	{
		/// <summary>
		/// Parses back the name stored by the constructors; for example, "DataSetProviderNoData"
		/// becomes ErrorCodes.DataSetProviderNoData.
		/// </summary>
		public ErrorCodes ErrorCode => (ErrorCodes)Enum.Parse(typeof(ErrorCodes), base.Data["ErrorCode"].ToString());

		[EditorBrowsable(EditorBrowsableState.Never)]
		public DataSetProviderException()
		{
		}

		private DataSetProviderException(ErrorCodes errorCode, string msg)
			: base(msg)
		{
			base.Data["ErrorCode"] = errorCode.ToString();
		}

		private DataSetProviderException(ErrorCodes errorCode, string msg, Exception innerException)
			: base(msg, innerException)
		{
			base.Data["ErrorCode"] = errorCode.ToString();
		}

		private DataSetProviderException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Each of these properties builds a new exception on every access, pairing an error code
		/// with its resource message. Callers throw the returned value directly.
		/// </summary>
		internal static Exception DataSetProviderNoDataNoLocateDataSource => new DataSetProviderException(ErrorCodes.DataSetProviderNoDataNoLocateDataSource, Resources.Message09);

		internal static Exception DataSetProviderNoData => new DataSetProviderException(ErrorCodes.DataSetProviderNoData, Resources.Message03);

		internal static Exception DataSetProviderNotSpecifiedMainTable => new DataSetProviderException(ErrorCodes.DataSetProviderNotSpecifiedMainTable, Resources.Message04);

		public enum ErrorCodes
		{
			DataSetProviderNoDataNoLocateDataSource,
			DataSetProviderNoData,
			DataSetProviderNotSpecifiedMainTable
		}
	}
}
