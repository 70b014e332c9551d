/*
 * Serializable map from a language key to that language's table of string resources. Each table
 * can be set per language and combined with the tables of another instance through Merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	[Serializable]
	internal sealed class SerializedLocalizationResources : IEnumerable<KeyValuePair<string, Dictionary<string, string>>>
	{
		private readonly Dictionary<string, Dictionary<string, string>> _dic = new Dictionary<string, Dictionary<string, string>>();

		public SerializedLocalizationResources()
		{ }

		public int Count { get { return _dic.Count; } }

		/// <summary>
		/// Write-only; assigning replaces the whole table for that language.
		/// </summary>
		public Dictionary<string, string> this[string language]
		{
			set
			{
				_dic[language] = value;
			}
		}

		/// <summary>
		/// Null or empty input is ignored. A language that is new gets a fresh table, and the
		/// incoming pairs are copied into it. For an existing language, incoming keys overwrite
		/// matching ones and all other keys are kept: merging {a:1} into {a:0,b:2} gives {a:1,b:2}.
		/// </summary>
		public void Merge(SerializedLocalizationResources other)
		{
			if (other == null || other.Count == 0) return;
			foreach (var kv in other)
			{
				var language = kv.Key;
				Dictionary<string, string> dic;
				if (_dic.ContainsKey(language))
				{
					dic = _dic[language];
				}
				else
				{
					dic = new Dictionary<string, string>();
					_dic[language] = dic;
				}
				foreach (var kv2 in kv.Value)
				{
					dic[kv2.Key] = kv2.Value;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Yields the stored pairs, including the live inner dictionaries.
		/// </summary>
		public IEnumerator<KeyValuePair<string, Dictionary<string, string>>> GetEnumerator()
		{
			return _dic.GetEnumerator();
		}
	}
}
