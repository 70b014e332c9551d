using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Data.Internal;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the MatrixColumn element in the Tablix tree.
	/// </summary>
	public sealed class MatrixColumn
	{
		/// <summary>
		/// The constructor never sets the width, so it stays at the default Length value until
		/// assigned.
		/// </summary>
		private Length _width;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MatrixColumn()
		{
		}

		/// <summary>
		/// Gets or sets the width of a column in Matrix.
		/// </summary>
		public Length Width
		{
			get { return _width; }
			set
			{
				// The length check runs before the assignment, so the field is written only after
				// the check returns.
				Validator2.ValidateLength(value);
				_width = value;
			}
		}
	}
}
