namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
	/// <summary>
	/// HTTP Header, wrapper over name/value pair
	/// </summary>
	internal class Header
	{
		private string name;

		private string value;

		/// <summary>
		/// Constructs new Header from passed name and value
		/// </summary>
		/// <param name="name">header name</param>
		/// <param name="value">header value</param>
		public Header(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// Gets ot sets header name
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Gets ot sets header value
		/// </summary>
		public string Value
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Returns String representation of header
		/// </summary>
		/// <returns>String representation of header</returns>
		public override string ToString()
		{
			// Each header ends with CRLF, so headers can be written one after another. Name and
			// value are written as stored, with no escaping or folding, and a null becomes empty.
			return this.Name + ": " + this.Value + "\r\n";
		}
	}
}
