namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// A basic MIME header implementation - wich is in fact only a name values pair.
	/// </summary>
	internal class MimeHeader
	{
		/// <summary>
		/// Basic constructor (allows header to be created with name and value from the start).
		/// </summary>
		/// <param name="name">Name of MIME header.</param>
		/// <param name="value">Value of MIME header.</param>
		public MimeHeader(string name, string value)
		{
			// Name and value are stored as given; neither is checked or encoded.
			this._name = name;
			this._value = value;
		}


		private string _name;
		/// <summary>
		/// Gets or sets the name of MIME header.
		/// </summary>
		public string Name
		{
			get {return this._name;}
			set {this._name = value;}
		}


		private string _value;
		/// <summary>
		/// Gets or sets the value of MIME header.
		/// </summary>
		public string Value
		{
			get {return this._value;}
			set {this._value = value;}
		}
	
		/// <summary>
		/// Overriden method to return all data required to populate the HTTP/MHT header section for header itself.
		/// </summary>
		/// <returns>The HTTP/MHT section for this header.</returns>
		public override string ToString()
		{
			// Each header ends in CRLF, so concatenating headers gives a MIME header block such as
			// "Content-Type: text/html\r\n".
			return this.Name + ": " + this.Value + "\r\n";
		}
	}
}
