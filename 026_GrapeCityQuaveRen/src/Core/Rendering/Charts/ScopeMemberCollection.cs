using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// <para>Scope collection for layers of a map component. Stores current scope of dataset</para>
	/// </summary>
	internal sealed class ScopeLookup
	{
		private readonly IDataScopeInternal _defaultMember;

		/// <summary>
		/// The constructor replaces this initial dictionary.
		/// </summary>
		private readonly IDictionary<CompositeKey, IDataScopeInternal> _members =
			new Dictionary<CompositeKey, IDataScopeInternal>();

		/// <summary>Creates new collection for layer of map element</summary>
		/// <param name="layerScope">Initial scope of layer</param>
		/// <param name="bindings">Binding list to the layer index</param>
		public ScopeLookup(IDataScopeInternal layerScope, IEnumerable<ExpressionInfo> bindings)
		{
			if (bindings == null)
			{
				throw new ArgumentNullException(nameof(bindings));
			}

			// Materialised once so that each member evaluates the bindings in the same order,
			// which keeps key positions aligned.
			var template = bindings.ToArray();
			// When two members evaluate to the same composite key, the first one is used.
			_members = ExpandScopes(layerScope).GroupBy(m => GetKey(m, template)).ToDictionary(
				g => g.Key,
				g => g.First());
			_defaultMember = layerScope;
		}

		/// <summary>Searches the collection for DataScope by provided key
		/// <para>Key is consisted of the result of evaluation of all expressions which deeps are bound to collection</para>
		/// <para>If provided key is not found then returns initial scopes</para>
		/// </summary>
		public IDataScopeInternal Lookup(CompositeKey key)
		{
			// An unknown key falls back to the layer scope rather than returning null.
			_members.TryGetValue(key, out var member);
			return member ?? _defaultMember;
		}

		/// <summary>Creates collection key</summary>
		private static CompositeKey GetKey(IDataScopeInternal member, ExpressionInfo[] template) 
			=> new CompositeKey(template.Select(x => member.Evaluate(x)).ToArray());

		/// <summary>Returns all data scopes that contain data provider's region with name "" (empty string)</summary>
		internal static IEnumerable<IDataScopeInternal> ExpandScopes(IDataScopeInternal data)
		{
			switch (data)
			{
				// Unsupported scope kinds, and null, yield no members rather than throwing.
				case null: return Enumerable.Empty<IDataScopeInternal>();
				case GroupDataScope scoped: return scoped.GetMembers();
				// A plain group member is expanded only through its region named with the empty
				// string.
				case GroupMember provider when provider.GetRegion(string.Empty) is GroupDataScope region: return region.GetMembers();
				case CustomData custom: return GetMembers(custom);
				default: return Enumerable.Empty<IDataScopeInternal>();
			}
		}

		/// <summary>Returns all data scopes of customdata provider</summary>
		private static IEnumerable<IDataScopeInternal> GetMembers(CustomData customData)
		{
			for (var ind = 0; ind < customData.DataRowGroupings.Count; ind++)
			{
				var memberCollection = customData.DataRowGroupings[ind];
				using var members = memberCollection.GetEnumerator();
				while (members.MoveNext())
				{
					// Each grouping item is cast to IDataScopeInternal, so any other item type
					// throws an InvalidCastException.
					yield return (IDataScopeInternal) members.Current;
				}
			}
		}
	}

	/// <summary>Statements in this class should pe provided by system's EqualityComparer from the .NET but due C#
	/// restriction on pass generic types as default arguments in the methods it wasn't done.</summary>
	internal sealed class CompositeKey : IEquatable<CompositeKey>
	{
		private readonly object[] _keys;

		public CompositeKey(params object[] keys)
		{
			_keys = keys;
		}

		/// <inheritdoc/>
		public bool Equals(CompositeKey other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			if (other.GetType() != GetType()) 
				return false;
			// compare array's references for same arrays (popular for single key keys)
			if (Equals(_keys, other._keys)) return true;
			// Elements match when they are the same reference or when the left element's Equals
			// returns true; a null on the left only matches a null on the right.
			return _keys.Length == other._keys.Length && !_keys.Where((k, i) => !ReferenceEquals(k, other._keys[i]) && k?.Equals(other._keys[i]) != true).Any();
		}

		/// <inheritdoc/>
		public override bool Equals(object obj) => Equals(obj as CompositeKey);

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			int Hash(object x) => x?.GetHashCode() ?? 0;
			// Empty and single-key hashes are kept consistent with Equals, since a one-element key
			// hashes as its element.
			if (_keys == null || _keys.Length == 0) return 0;
			if (_keys.Length == 1) return Hash(_keys[0]);
			unchecked // Overflow is fine, just wrap
			{
				// FNV-1a offset basis and prime are used, with each key's hash mixed in order, so
				// key order affects the hash.
				var hash = (int) 2166136261;
				for(var i = 0; i < _keys.Length; i++)
				{
					hash = (hash * 16777619) ^ Hash(_keys[i]);
				}

				return hash;
			}
		}
	}
}
