/*
 * Packs a list of strings into one buffer separated by carriage returns (char 13), then reads them
 * back one at a time through Next and Value.
 */
using System.ComponentModel;
using System.Text;

namespace C1.Win.Themes.Utils
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ValuesStore
	{
		private StringBuilder _b;
		private string _str;
		private int _p = -1;
		private bool _hasEntry;

		public ValuesStore()
		{
			_b = new StringBuilder();
		}

		public ValuesStore(string data)
		{
			_b = new StringBuilder(data);
		}

		public string GetData()
		{
			return _b.ToString();
		}

		public void Add(string s)
		{
			// _hasEntry makes the separator appear even after an empty first entry, so Add("")
			// followed by Add("a") keeps two entries.
			if (_hasEntry || _b.Length > 0)
				_b.Append((char)13);
			_hasEntry = true;
			if (s != null)
				_b.Append(s);
		}

		public bool Next()
		{
			// _p starts at -1, and each call steps over one separator, so empty data yields one
			// empty value before Next returns false.
			if (_p >= _b.Length)
			{
				_str = null;
				return false;
			}

			_p++;
			int start = _p;
			while (_p < _b.Length && _b[_p] != 13)
				_p++;

			if (start == _p)
			{
				_str = string.Empty;
			}
			else
			{
				_str = _b.ToString(start, _p - start);
			}

			return true;
		}

		public string Value
		{
			get { return _str; }
		}
	}
}
