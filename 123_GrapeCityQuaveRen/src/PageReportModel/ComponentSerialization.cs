using System;
using System.IO;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Gives the serializer for a report component type (see <see cref="DesignerSerializationProvider"/>).</summary>
	public interface IComponentSerializationProvider
	{
		/// <summary>Returns the serializer for <paramref name="objectType"/>; callers cast it to <see cref="IComponentSerializationService"/>.</summary>
		object GetSerializer(Type objectType);
	}

	/// <summary>Writes a report component to a stream and reads a copy back (used to clone components).</summary>
	public interface IComponentSerializationService
	{
		/// <summary>Writes <paramref name="sourceObject"/> to <paramref name="toStream"/>.</summary>
		void Serialize(object sourceObject, Stream toStream);

		/// <summary>Reads a component from <paramref name="fromStream"/>.</summary>
		object Deserialize(Stream fromStream);
	}
}
