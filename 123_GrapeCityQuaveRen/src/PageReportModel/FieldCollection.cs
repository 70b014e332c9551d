using System;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections.ObjectModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A collection of <see cref="Field"/> objects.
	/// </summary>
	[Serializable]
    public sealed class FieldCollection : Collection<Field>
	{
		/// <summary>
		/// Constructs an empty instance of <see cref="FieldCollection"/>.
		/// </summary>
        internal FieldCollection()
		{
		}
	}
}
