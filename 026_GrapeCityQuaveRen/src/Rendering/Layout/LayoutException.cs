using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Rendering.Layout
{
	using Resources = GrapeCity.QuaveRen.Rendering.Properties.Resources;

	/// <summary>
	/// Gets or sets the <see cref="Exception"/> when the <see cref="ILayoutEngine.Layout"/> method has failed.
	/// </summary>
	/// <since>10.0</since>
	[Serializable]
	public sealed class LayoutException : Exception
	{
		/// <summary>
		/// Represents information about an exception.
		/// </summary>
		public enum ErrorCodes
		{
			/// <summary>
			/// The subreport page size is too small for the required layout.
			/// </summary>
			/// <since>16.0</since>
			SubreportTooSmall,
			/// <summary>
			/// Infinite pages detected.  
			/// </summary>
			/// <since>16.0</since>
			InfinitePages,
			/// <summary>
			/// Invalid column spacing.
			/// </summary>
			/// <since>16.0</since>
			InvalidColumnSpacing
		}

		/// <summary>
		/// Gets the error code associated with this <see cref="LayoutException"/>.
		/// </summary>
		public ErrorCodes ErrorCode
		{
			// The code is stored as its enum name string in Data, so it survives serialization; an
			// instance made with the public parameterless constructor has no entry and this getter
			// then fails.
			get { return (ErrorCodes) Enum.Parse(typeof (ErrorCodes), Data[@"ErrorCode"].ToString()); }
		}

		/// <summary>
		/// The subreport and report names are also put in Data so handlers can read them without
		/// parsing the message.
		/// </summary>
		internal static LayoutException SubreportTooSmall(string subreportName, string reportName)
		{
			return new LayoutException(
				ErrorCodes.SubreportTooSmall,
				String.Format(Resources.SubreportTooSmall, subreportName, reportName)
			)
			{
				Data =
				{
					{"Subreport", subreportName}, 
					{"Report", reportName}
				}
			};
		}

		internal static LayoutException InfinitePages()
		{
			return new LayoutException(
				ErrorCodes.InfinitePages,
				Resources.InfinitePages
			);
		}

		/// <summary>
		/// The column width is kept in Data under "ColumnWidth" for handlers that need the
		/// offending value.
		/// </summary>
		internal static LayoutException InvalidColumnSpacing(int columnWidth)
		{
			return new LayoutException(
				ErrorCodes.InvalidColumnSpacing,
				Resources.InvalidColumnSpacing
			)
			{
				Data =
				{
					{ "ColumnWidth", columnWidth }
				}
			};
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public LayoutException(){}

		/// <summary>
		/// Every factory goes through here, so each exception they build carries an ErrorCode
		/// entry.
		/// </summary>
		private LayoutException(ErrorCodes errorCode, string message) : base(message) 
			{ Data[@"ErrorCode"] = errorCode.ToString(); }

		/// <inheritdoc />
		protected LayoutException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
