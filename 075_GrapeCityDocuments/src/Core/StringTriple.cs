/*
 * Holds three optional strings as First, Second and Third. The constructor's name, uri and val
 * parameters fill them in that order, and a copy constructor duplicates another triple.
 */
namespace GrapeCity.Documents.Core
{
	internal class StringTriple
	{
		string _name;
		string _uri;
		string _val;

		public StringTriple(string name = null, string uri = null, string val = null)
		{
			this.First = name;
			this.Second = uri;
			this.Third = val;
		}

		public StringTriple(StringTriple setting)
		{
			this.First = setting.First;
			this.Second = setting.Second;
			this.Third = setting.Third;
		}

		public string First
		{
			get => _name;
			set => _name = value;
		}


		public string Second
		{
			get => _uri;
			set => _uri = value;
		}

		public string Third
		{
			get => _val;
			set => _val = value;
		}

		/// <summary>
		/// Treats null and empty alike; returns true only when all three strings are null or empty.
		/// </summary>
		internal bool IsEmpty()
		{
			return (string.IsNullOrEmpty(First) && string.IsNullOrEmpty(Second) && string.IsNullOrEmpty(Third));
		}
	}


}
