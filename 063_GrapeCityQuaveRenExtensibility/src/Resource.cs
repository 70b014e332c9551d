using System;
using System.IO;

namespace GrapeCity.QuaveRen.Extensibility
{
	/// <summary>
	/// Defines a common resource item that an 
	/// <see cref="GrapeCity.QuaveRen.Extensibility.ResourceLocator"/> can return.
	/// </summary>
	public struct Resource
	{
		/// <summary>
		/// Stored as given; the struct neither copies nor disposes the stream.
		/// </summary>
		private Stream _value;

		private Uri _parentUri;

		/// <summary>
		/// Gets the value of the resource.
		/// </summary>
		public Stream Value => this._value;

		/// <summary>
		/// Gets the URI of the report that referenced the resource.
		/// </summary>
		public Uri ParentUri => this._parentUri;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Extensibility.Resource"/> class.
		/// </summary>
		/// <param name="stream">A <see cref="T:System.IO.Stream"/> that represents the value of the resource.</param><param name="parentUri">Specifies the URI document that contains a reference to the resource.</param>
		public Resource(Stream stream, Uri parentUri)
		{
			// A default instance leaves both fields null, so callers cannot assume a stream is
			// present.
			this._value = stream;
			this._parentUri = parentUri;
		}
	}
}
