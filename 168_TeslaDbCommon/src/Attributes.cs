/*
 * Marks a class or struct with the collection name that Conventions uses for it, and defines an
 * attribute with no members.
 */
using System;

namespace TeslaDb.Common
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public sealed class DocumentCollectionAttribute : Attribute
	{
		public DocumentCollectionAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public sealed class DownloadAsGzipAttribute : Attribute
	{ }
}
