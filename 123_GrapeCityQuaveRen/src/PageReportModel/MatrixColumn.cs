using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
#if EXPOSE_EXPRESSION_PROVIDER
		/// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixColumn']/*" />
#endif
	public sealed class MatrixColumn
	{
		private Length _width;

		/// <include file="Documentation/doc.xml" path="doc/MatrixColumn()/*" />
		public MatrixColumn()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/Width/*" />
		public Length Width
		{
			get { return _width; }
			set { ArgumentValidator.ValidateLength(value); _width = value; }
		}
	}
}
