/*
 * Qualifies template keys with the name of a root data source when the template leaves it out,
 * then gives the node's modifiers that source's culture. The result is true only when a key was
 * rewritten. A key is left unchanged when conversion is off, when the tag's scope has a copy mode,
 * when it starts with '#', or when its first dotted segment already names a root. With a single
 * root, that root's name is prepended. With several roots, each source is probed for the key; the
 * one match is cached per key, and no match or several matches come back as an error result
 * instead of a throw.
 */
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Core
{
	internal class TemplateResolver
	{
		public TemplateResolver(IDictionary<string, object> data, bool isConvertKey)
		{
			this.data = data;
			this.isConvertKey = isConvertKey;
		}

		private IDictionary<string, object> data;
		private readonly bool isConvertKey;
		private Dictionary<string, string> keyCache = new Dictionary<string, string>();

		public OperationResult<bool> Resolve(TemplateNode node)
		{
			var r = this.ResolveTag(node, node.Text.State);
			if (r.Error == null)
			{
				// The culture is also applied when nothing was rewritten (false with no error), as
				// long as the node's root name is in the data.
				this.ApplyCulture(node);
			}
			return r;
		}

		/// <summary>
		/// Without a node, only the tag's key and root name are rewritten, because PrependKey
		/// returns early.
		/// </summary>
		public OperationResult<bool> ResolveSimple(TemplateTag tag)
		{
			return this.ResolveTag(null, tag);
		}

		private OperationResult<bool> ResolveTag(TemplateNode node, TemplateTag tag)
		{
			if (this.isConvertKey == false)
			{
				return new OperationResult<bool>(false);
			}

			if (tag.HasScope && tag.Scope.CopyMode != TemplateCopyModeEnum.None)
			{
				return new OperationResult<bool>(false);
			}
			if (tag.Key.StartsWith("#"))
			{
				return new OperationResult<bool>(false);
			}
			if (this.HasRootKey(tag.Key, this.data) == true)
			{
				return new OperationResult<bool>(false);
			}

			// A dictionary with exactly one entry takes the single-root path; zero or several
			// entries take the probing path.
			if (this.data.Count == 1)
			{
				return this.ResolveSingleRoot(node, tag);
			}

			return this.ResolveMultipleRoots(node, tag);
		}

		private OperationResult<bool> ResolveSingleRoot(TemplateNode node, TemplateTag tag)
		{
			if (node != null && node.Formatting.CopyMode != TemplateCopyModeEnum.None)
			{
				// # と / 以外の親が存在する場合には処理しない,ルート直下だけ変換する
				return new OperationResult<bool>(false);
			}

			var key = this.data.First().Key;

			switch (tag.Type)
			{
				case TemplateType.Value:
					// Prefix test on the raw key; the root name must end where the key's first
					// name ends, so with root "item" a key such as "items" is not treated as rooted.
					if (tag.Key.StartsWith(key) && (tag.Key.Length == key.Length || !(char.IsLetterOrDigit(tag.Key[key.Length]) || tag.Key[key.Length] == '_')))
					{
						return new OperationResult<bool>(false);
					}
					break;
				case TemplateType.Range:
					// Range and End keys are checked with a plain prefix test that does not look
					// at where the root name ends.
					if (tag.Key.StartsWith($"{"#"}{key}"))
					{
						return new OperationResult<bool>(false);
					}
					break;
				case TemplateType.End:
					if (tag.Key.StartsWith($"{"/"}{key}"))
					{
						return new OperationResult<bool>(false);
					}
					break;
				default:
					// Only Value, Range and End tags are expected here.
					throw new InvalidOperationException();
			}

			this.PrependKey(node, tag, key);
			return new OperationResult<bool>(true);
		}

		private void PrependKey(TemplateNode node, TemplateTag tag, string key)
		{
			string keyPath = key + ".";
			tag.Key = tag.Key.Insert(0, keyPath);
			tag.RootName = key;
			if (node == null)
			{
				return;
			}

			node.Expression = node.Expression.Insert(0, keyPath);
			// The text insertion point is just after "{{", moved one further past '#' or '/'; for
			// example, "{{#rows}}" with root "data" becomes "{{#data.rows}}".
			var startIndex = 2;
			switch (tag.Type)
			{
				case TemplateType.Range:
					startIndex += "#".Length;
					break;
				case TemplateType.End:
					startIndex += "/".Length;
					break;
				case TemplateType.Value:
					// do nothing.
					break;
			}
			node.Text.Value = node.Text.Value.Insert(startIndex, keyPath);
		}

		private bool ApplyCulture(TemplateNode node)
		{
			object value;
			if (!this.data.TryGetValue(node.RootName, out value))
			{
				return false;
			}

			// The culture is copied onto every modifier in the node's linked chain.
			var ci = (value as ValueSourceBase).Culture;
			if(ci == null)
			{
				return false;
			}

			for(var modifier = node.Modifiers; modifier != null; modifier = modifier.Next)
			{
				modifier.Culture = ci;
			}

			return true;
		}

		private bool HasRootKey(string s, IDictionary<string, object> map)
		{
			// Only the segment before the first dot is compared; for "customer.name" the lookup is
			// "customer".
			var index = s.IndexOf('.');
			var key = (index < 0) ? s : s.Substring(0, index);
			return map.ContainsKey(key);
		}

		private OperationResult<bool> ResolveMultipleRoots(TemplateNode node, TemplateTag tag)
		{
			string key;
			// A key that resolved to a single root before reuses that root without probing the
			// sources again.
			if (this.keyCache.TryGetValue(tag.Key, out key))
			{
				this.PrependKey(node, tag, key);
				return new OperationResult<bool>(true);
			}

			string matchedKey = null;
			List<string> keys = null;

			ErrorMessages.CurrentNode = node;
			foreach (var labelToTask in this.data)
			{
				var label = labelToTask.Key;
				var task = (ValueSourceBase)labelToTask.Value;
				// Each source is probed with the candidate key "label.tagKey", reading at index 0.
				var newValue = $"{label}{'.'}{tag.Key}";

				try
				{
					var (propName, index, key1) = ValueSourceBase.ParseKey(newValue, task.Kind);
					if (string.IsNullOrEmpty(propName))
					{
						task.GetValue(key1, 0);
					}
					else
					{
						task.GetValue(propName, 0);
					}
				}
				catch (NullReferenceException)
				{
					continue;
				}

				// From the second match onward the previous label is pushed, so a non-null list
				// means at least two sources matched.
				if (matchedKey != null)
				{
					if (keys == null)
					{
						keys = new List<string>();
					}
					keys.Add(matchedKey);
				}
				matchedKey = label;
			}

			if (keys != null)
			{
				// 複数キーマッチング
				keys.Add(matchedKey);
				// For matches "a" and "b" the list text is "#a, #b".
				var keystr = $"{"#"}{string.Join($", {"#"}", keys)}";

				return new OperationResult<bool>(false, new InvalidTemplateStructureException(string.Format(LocalizedMessages.Label045, tag.Key, keystr)));
			}

			if (matchedKey == null)
			{
				return new OperationResult<bool>(false, new KeyNotFoundException(string.Format(LocalizedMessages.Label057, tag.RawText)));
			}

			// Only a unique match is cached; failed keys are probed again on every call.
			this.keyCache.Add(tag.Key, matchedKey);
			this.PrependKey(node, tag, matchedKey);
			return new OperationResult<bool>(true);
		}
	}
}
