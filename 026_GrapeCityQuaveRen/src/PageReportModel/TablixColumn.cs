/*
 * Holds a tablix column width, passing every new width through Validator2.ValidateLength before it
 * is stored.
 */
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class TablixColumn
	{
		private Length _width;

		public TablixColumn()
		{
		}

		public Length Width
		{
			get
			{
				return _width;
			}
			set
			{
				Validator2.ValidateLength( value );
				_width = value;
			}
		}
	}
}
