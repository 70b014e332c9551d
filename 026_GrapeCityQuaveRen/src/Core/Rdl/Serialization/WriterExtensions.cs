/*
 * Writes a property as a child element holding value.ToString(), omitting it when
 * EqualityComparer<T>.Default finds it equal to defaultValue.
 */
using System.Collections.Generic;
using System.Xml;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class WriterExtensions
	{
		public static void Write<T>(this XmlWriter writer, string propertyName, T value, T defaultValue)
		{
			if (EqualityComparer<T>.Default.Equals(value, defaultValue))
			{
				return;
			}
			writer.WriteElementString(propertyName, value.ToString());
		}
	}
}
