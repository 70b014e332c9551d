using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// One entry of the JSON report item table: the design type read from JSON, the model type
	/// written, and the converters between them.
	/// </summary>
	internal sealed class TypeInfo
	{
		public Type ReadType { get; set; }

		public Type WriteType { get; set; }

		public Func<object, object> ReadConverter { get; set; }

		public Func<object, object> WriteConverter { get; set; }
	}
}
