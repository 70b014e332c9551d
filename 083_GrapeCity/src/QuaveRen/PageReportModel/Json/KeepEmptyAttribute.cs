using System;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>
	/// Aтрибут для сохранения пустого значения. Если свойство помечено атрибутом, то оно не будет игнорироваться даже если имеет значения по умолчанию или null.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
	internal sealed class KeepEmptyAttribute : Attribute
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public KeepEmptyAttribute()
		{
		}
	}
}
