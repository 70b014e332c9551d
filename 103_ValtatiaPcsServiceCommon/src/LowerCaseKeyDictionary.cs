using System.Collections.Generic;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Values by text key, whatever the key's case; a null key is never found.
	/// </summary>
	public class LowerCaseKeyDictionary<TValue>
	{
		private readonly Dictionary<string, TValue> m_dicValues = new Dictionary<string, TValue>();

		private static string Key(string strKey) => strKey.ToLowerInvariant();

		public int Count => m_dicValues.Count;

		public IEnumerable<TValue> Values => m_dicValues.Values;

		public TValue this[string strKey]
		{
			get => m_dicValues[Key(strKey)];
			set => m_dicValues[Key(strKey)] = value;
		}

		/// <summary>Adds or replaces the value of the key.</summary>
		public void Add(string strKey, TValue tValue) => m_dicValues[Key(strKey)] = tValue;

		public bool ContainsKey(string strKey) => strKey != null && m_dicValues.ContainsKey(Key(strKey));

		public bool TryGetValue(string strKey, out TValue tValue)
		{
			tValue = default(TValue);
			return strKey != null && m_dicValues.TryGetValue(Key(strKey), out tValue);
		}
	}
}
