/*
 * Converts between ResourceLink values and "server" URIs. Resolve parses an absolute URI whose
 * path has exactly two parts into a link type and an id, and ToString writes a valid link back in
 * that same form. Input that fails any check yields the shared default link, whose IsValid is
 * false.
 */
using System;

namespace GrapeCity.QuaveRen.Internal.ArsClient
{
	public struct ResourceLink
	{
		/// <summary>
		/// As a default struct value, IsValid is false and Id is null.
		/// </summary>
		private static readonly ResourceLink InvalidLink = new ResourceLink();

		public bool IsValid { get; private set; }

		public ResourceLinkType Type { get; private set; }

		public string Id { get; private set; }

		private ResourceLink(ResourceLinkType type, string id)
			: this()
		{
			IsValid = true;
			Type = type;
			Id = id;
		}

		public static ResourceLink Create(ResourceLinkType type, string id)
		{
			return new ResourceLink(type, id);
		}

		/// <summary>
		/// Resolves the server URI into a ResourceLink.
		/// </summary>
		/// <param name="uriString">The server URI string.</param>
		public static ResourceLink Resolve(string uriString)
		{
			if (!Uri.TryCreate(uriString, UriKind.Absolute, out var uri))
			{
				return InvalidLink;
			}

			return Resolve(uri);
		}

		/// <summary>
		/// Resolves the server URI into a ResourceLink.
		/// </summary>
		/// <param name="uri">The Uri to resolve.</param>
		public static ResourceLink Resolve(Uri uri)
		{
			if (uri.Scheme != "server")
			{
				return InvalidLink;
			}

			if (uri.Segments == null || uri.Segments.Length != 3)
			{
				return InvalidLink;
			}

			ResourceLinkType linkType;
			try
			{
				// Matching ignores case, and an unknown name throws, which is turned into the
				// invalid link.
				linkType = (ResourceLinkType)Enum.Parse(typeof(ResourceLinkType), uri.Segments[1].Trim('/'), true);
			}
			catch (Exception)
			{
				return InvalidLink;
			}

			var id = uri.Segments[2];
			return new ResourceLink(linkType, id);
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			if (!IsValid)
			{
				return "Invalid";
			}

			// Lowercasing the type is accepted by Resolve, because it parses the name ignoring
			// case.
			return string.Format("server:///{0}/{1}", Type.ToString().ToLowerInvariant(), Id);
		}
	}
}
