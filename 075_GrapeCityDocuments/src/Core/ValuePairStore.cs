/*
 * Holds, per string key, a pair of template nodes for the start side and the end side, either of
 * which can be unset. The dictionary is created on first use of Entries, while HasEntries and
 * ClearEntries never create it.
 */
namespace GrapeCity.Documents.Core
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	internal class ValuePairStore
	{
		private Dictionary<string, (TemplateNode, TemplateNode)> entries;

		/// <summary>
		/// Clears the argument and copies this store's pairs into it; clearing first keeps Add from
		/// meeting duplicate keys.
		/// </summary>
		public void MergeFrom(ValuePairStore target)
		{
			target.ClearEntries();
			foreach (var val in Entries)
			{
				target.Entries.Add(val.Key, val.Value);
			}
		}

		public void ClearEntries()
		{
			if (this.HasEntries)
			{
				entries.Clear();
			}
		}

		public void SetSide(string key, TemplateNode node, bool isStart)
		{
			var pair = Entries.ContainsKey(key) ? Entries[key] : (null, null);
			if (isStart)
			{
				pair.Item1 = node;
			}
			else
			{
				pair.Item2 = node;
			}

			// The pair is a value tuple, so the changed copy must be written back or the update is
			// lost.
			Entries[key] = pair;
		}

		public TemplateNode GetSide(string key, bool isStart)
		{
			if (!Entries.ContainsKey(key))
			{
				return null;
			}

			if (!isStart)
			{
				return Entries[key].Item2;
			}
			else
			{
				return Entries[key].Item1;
			}
		}

		public bool HasEntryFor(string key, TemplateNode node)
		{
			return this.ContainsGuid(key, node.Id);
		}

		public bool ContainsGuid(string key, Guid id)
		{
			if (!Entries.ContainsKey(key))
			{
				return false;
			}

			var (item1, item2) = Entries[key];
			// Either side may still be null if only one side of the pair has been set.
			return item1?.Id == id || item2?.Id == id;
		}

		public bool HasEntries => entries != null && entries.Values.Any();
		
		private IDictionary<string, (TemplateNode, TemplateNode)> Entries
		{
			get
			{
				if (entries == null)
				{
					entries = new Dictionary<string, (TemplateNode, TemplateNode)>();
				}
				return entries;
			}
		}
	}
}
