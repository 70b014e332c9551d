/*
 * Resolves dotted member paths such as "Order.Lines.Price" against an arbitrary object graph. Each
 * visited value is wrapped in a ValueNode, whose children dictionary caches member lookups so
 * repeated paths reuse earlier results. A root that is a list is split into per-item nodes on
 * first use. The index-list lookup picks the list items whose dotted prefix matches an entry;
 * where none matches, it maps the rest of the path over every item. The single-index lookup uses
 * its one index at every list level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Text.Json;
namespace GrapeCity.Documents.Core
{
	internal class ObjectSource2 : ValueSourceBase
	{
		public ObjectSource2(object source)
		{
			bool flag = source == null;
			if (flag)
			{
				throw new ArgumentException(LocalizedMessages.Label010);
			}
			base.Value = source;
			this.root = new ValueNode();
            // Non-list enumerables are copied into a List so the root can be indexed and
            // enumerated repeatedly; strings, JValue and JsonElement are excluded here and handled
            // as single values below.
            bool flag2 = source is IEnumerable && !(source is IList) && !(source is string) && !(source is JValue) && !(source is JsonElement);
            if (flag2)
			{
				List<object> list = new List<object>();
                IEnumerator enumerator = (source as IEnumerable).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
					{
						object item = enumerator.Current;
						list.Add(item);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					bool flag3 = disposable != null;
					if (flag3)
					{
						disposable.Dispose();
					}
				}
				this.root.Raw = list;
			}
			else
			{
				JValue jvalue = source as JValue;
				bool flag4 = jvalue != null;
				if (flag4)
				{
					this.root.Raw = jvalue.Value;
				}
				else
				{
                    if (source is JsonElement)
                    {
                        JsonElement je = (JsonElement)source;
                        this.root.Raw = JsonDocumentSource.ToClrValue(je);
                    }
                    else
                    {
                        this.root.Raw = source;
                    }
                }
			}
		}

		public override object GetValue(string name, List<ValueTuple<string, int>> indexes)
		{
			bool flag = string.IsNullOrWhiteSpace(name) || indexes == null;
			object result;
			if (flag)
			{
				result = null;
			}
			else
			{
				string[] array = name.Split(new char[]
				{
					'.'
				});
				// The first segment names the root; for a list root it also labels each item's
				// path, e.g. ("Orders", 0), ("Orders", 1).
				string text = array[0];
				object obj = this.root;
				bool flag2 = this.root.Raw is IList;
				if (flag2)
				{
					IList list;
					// A non-null root.children marks that rootItems was built; the wrapping
					// happens once, so item paths keep the first segment of whichever name
					// triggered it.
					bool flag3 = this.root.children != null;
					if (flag3)
					{
						list = this.rootItems;
					}
					else
					{
						this.root.children = new Dictionary<string, object>();
						list = (IList)this.root.Raw;
						// children is set before this check, so with an empty list rootItems stays
						// null and later calls also end in null, through ResolvePath's null-node
						// check.
						bool flag4 = list.Count == 0;
						if (flag4)
						{
							result = null;
							return result;
						}
						this.rootItems = new List<ValueNode>();
						for (int i = 0; i < list.Count; i++)
						{
							ValueNode node = new ValueNode();
							node.Raw = list[i];
							node.path = new List<ValueTuple<string, int>>();
							node.path.Add(new ValueTuple<string, int>(text, i));
							this.root.children.Add(i.ToString(), node);
							this.rootItems.Add(node);
						}
						list = this.rootItems;
					}
					int? num = null;
					// The first entry named like the first segment is used: "Orders.Total" with
					// [("Orders", 2)] selects rootItems[2]; with no entry, the whole item list
					// goes on to be mapped item by item.
					foreach (ValueTuple<string, int> valueTuple in indexes)
					{
						bool flag5 = valueTuple.Item1 == text;
						if (flag5)
						{
							num = new int?(valueTuple.Item2);
							break;
						}
					}
					bool flag6 = num != null;
					if (flag6)
					{
						obj = ((list != null) ? list[num.Value] : null);
					}
					else
					{
						obj = list;
					}
				}
				bool flag7 = array.Length == 1;
				if (flag7)
				{
					// A single-segment name returns the node or node list itself, not its raw
					// value.
					result = obj;
				}
				else
				{
					string[] array2 = new string[array.Length - 1];
					Array.Copy(array, 1, array2, 0, array2.Length);
					result = this.ResolvePath(obj, text, array2, indexes);
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the members one level at a time for the single-index lookup and returns the raw
		/// value of the last member. With no members left, the prefix is used as the member name,
		/// so GetValue("Name", 0) reads member "Name" of the chosen node.
		/// </summary>
		private object ResolveByIndex(object value, string prefix, string[] members, int index)
		{
			bool flag = value is IEnumerable && !(value is string);
			object result;
			if (flag)
			{
				result = null;
			}
			else
			{
				ValueNode node = (ValueNode)value;
				bool flag2 = node.Raw == null;
				if (flag2)
				{
					result = null;
				}
				else
				{
					bool flag3 = node.children == null;
					if (flag3)
					{
						node.children = new Dictionary<string, object>();
					}
					string text = (members.Length != 0) ? members[0] : prefix;
					object obj;
					bool flag4 = !node.children.TryGetValue(text, out obj);
					if (flag4)
					{
						obj = this.GetMemberValue(node.Raw, text);
						node.children.Add(text, obj);
					}
					// text2 is the dotted path so far: prefix "Order" and member "Lines" give
					// "Order.Lines"; when the prefix itself served as the member name, it stays
					// unchanged.
					string text2 = (prefix == text) ? text : (prefix + "." + text);
					bool flag5 = !(obj is byte[]) && obj is IList;
					if (flag5)
					{
						IList list = (IList)obj;
						bool flag6 = list.Count == 0;
						if (flag6)
						{
							result = null;
							return result;
						}
						bool flag7 = !(list[0] is ValueNode);
						if (flag7)
						{
							// Each wrapped item gets its own (path, i) entry first, then the
							// parent's entries; the wrapped list replaces the raw one in the
							// cache, so wrapping happens once.
							List<ValueNode> list2 = new List<ValueNode>();
							for (int i = 0; i < list.Count; i++)
							{
								ValueNode item = new ValueNode();
								item.Raw = list[i];
								item.path = new List<ValueTuple<string, int>>();
								item.path.Add(new ValueTuple<string, int>(text2, i));
								bool flag8 = node.path != null;
								if (flag8)
								{
									item.path.AddRange(node.path);
								}
								list2.Add(item);
							}
							node.children[text] = list2;
							list = list2;
							obj = list2;
						}
						// With no members left and the member being a list, the whole wrapped list
						// is returned.
						bool flag9 = prefix == text;
						if (flag9)
						{
							result = obj;
							return result;
						}
						obj = list[index];
					}
					else
					{
						bool flag10 = !(obj is ValueNode);
						if (flag10)
						{
							// Non-list results are wrapped so deeper lookups can cache on this
							// child; the child gets a copy of the parent's path entries.
							ValueNode child = new ValueNode();
							child.Raw = obj;
							bool flag11 = node.path != null;
							if (flag11)
							{
								child.path = new List<ValueTuple<string, int>>();
								foreach (ValueTuple<string, int> valueTuple in node.path)
								{
									child.path.Add(new ValueTuple<string, int>(valueTuple.Item1, valueTuple.Item2));
								}
							}
							node.children[text] = child;
							obj = child;
						}
					}
					bool flag12 = members.Length <= 1;
					if (flag12)
					{
						result = ((ValueNode)obj).Raw;
					}
					else
					{
						bool flag13 = members.Length > 1;
						if (flag13)
						{
							string[] array = new string[members.Length - 1];
							Array.Copy(members, 1, array, 0, array.Length);
							result = this.ResolveByIndex(obj, text2, array, index);
						}
						else
						{
							result = null;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The reserved member "value" on a scalar returns the scalar itself, so items of an int
		/// list can be read as "Numbers.value". Other members go through MemberAccessor, and
		/// non-list enumerables are copied into a List so they can be indexed.
		/// </summary>
		private object GetMemberValue(object target, string member)
		{
			bool flag = member.Equals(ValueSourceBase.ValueName) && ValueSourceBase.IsScalar(target);
			object result;
			if (flag)
			{
				result = target;
			}
			else
            {
                result = MemberAccessor.InvokeMember(target, target.GetType(), member);
				bool flag2 = result is IEnumerable && !(result is IList) && !(result is string);
				if (flag2)
				{
					List<object> list = new List<object>();
                    IEnumerator enumerator = (result as IEnumerable).GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
						{
							object item = enumerator.Current;
							list.Add(item);
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						bool flag3 = disposable != null;
						if (flag3)
						{
							disposable.Dispose();
						}
					}
					result = list;
				}
			}
			return result;
		}

		/// <summary>
		/// Follows members for the index-list lookup, caching each member's value in the node's
		/// children. The last value is returned still wrapped, as a ValueNode or a list of them. A
		/// null node, or a node holding null, ends the walk with null.
		/// </summary>
		private object ResolvePath(object value, string prefix, string[] members, List<ValueTuple<string, int>> indexes)
		{
			bool flag = value is IEnumerable && !(value is string);
			object result;
			if (flag)
			{
				result = this.ResolveCollection(value, prefix, members, indexes);
			}
			else
			{
				ValueNode node = (ValueNode)value;
				bool flag2 = node == null || node.Raw == null;
				if (flag2)
				{
					result = null;
				}
				else
				{
					bool flag3 = node.children == null;
					if (flag3)
					{
						node.children = new Dictionary<string, object>();
					}
					string text = members[0];
					object obj;
					bool flag4 = !node.children.TryGetValue(text, out obj);
					if (flag4)
					{
						obj = this.GetMemberValue(node.Raw, text);
						node.children.Add(text, obj);
					}
					// This full dotted prefix is the key matched against indexes, e.g.
					// "Order.Lines".
					string text2 = prefix + "." + text;
					bool flag5 = !(obj is byte[]) && obj is IList;
					if (flag5)
					{
						IList list = (IList)obj;
						bool flag6 = list.Count == 0;
						if (flag6)
						{
							result = null;
							return result;
						}
						bool flag7 = !(list[0] is ValueNode);
						if (flag7)
						{
							List<ValueNode> list2 = new List<ValueNode>();
							for (int i = 0; i < list.Count; i++)
							{
								ValueNode item = new ValueNode();
								item.Raw = list[i];
								bool flag8 = node.path != null;
								if (flag8)
								{
									// Here the parent's entries come first and the item's own
									// (prefix, i) entry is appended last.
									item.path = new List<ValueTuple<string, int>>(node.path);
								}
								else
								{
									item.path = new List<ValueTuple<string, int>>();
								}
								item.path.Add(new ValueTuple<string, int>(text2, i));
								list2.Add(item);
							}
							node.children[text] = list2;
							list = list2;
							obj = list2;
						}
						bool flag9 = indexes != null;
						if (flag9)
						{
							// Without a matching entry, obj stays the whole wrapped list, and the
							// recursive call hands it to ResolveCollection.
							foreach (ValueTuple<string, int> valueTuple in indexes)
							{
								bool flag10 = valueTuple.Item1 == text2;
								if (flag10)
								{
									obj = list[valueTuple.Item2];
									break;
								}
							}
						}
					}
					else
					{
						bool flag11 = !(obj is ValueNode);
						if (flag11)
						{
							ValueNode child = new ValueNode();
							child.Raw = obj;
							bool flag12 = node.path != null;
							if (flag12)
							{
								child.path = new List<ValueTuple<string, int>>(node.path);
							}
							node.children[text] = child;
							obj = child;
						}
					}
					bool flag13 = members.Length == 1;
					if (flag13)
					{
						result = obj;
					}
					else
					{
						bool flag14 = members.Length > 1;
						if (flag14)
						{
							string[] array = new string[members.Length - 1];
							Array.Copy(members, 1, array, 0, array.Length);
							result = this.ResolvePath(obj, text2, array, indexes);
						}
						else
						{
							result = null;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Resolves the remaining members against each item and collects the results; a single
		/// result is returned unwrapped, and an empty collection gives an empty list.
		/// </summary>
		private object ResolveCollection(object value, string prefix, string[] members, List<ValueTuple<string, int>> indexes)
		{
			List<object> obj = new List<object>();
			foreach (object item in (IEnumerable)value)
			{
				obj.Add(this.ResolvePath(item, prefix, members, indexes));
			}
			IList list = obj as IList;
			bool flag = list != null && list.Count == 1;
			object result;
			if (flag)
			{
				result = list[0];
			}
			else
			{
				result = obj;
			}
			return result;
		}

		/// <summary>
		/// The root list item is chosen directly by index, and ResolveByIndex resolves the rest of
		/// the path to a raw value.
		/// </summary>
		public override object GetValue(string name, int index)
		{
			bool flag = string.IsNullOrWhiteSpace(name);
			object result;
			if (flag)
			{
				result = null;
			}
			else
			{
				string[] array = name.Split(new char[]
				{
					'.'
				});
				string text = array[0];
				object obj = this.root;
				bool flag2 = this.root.Raw is IList;
				if (flag2)
				{
					IList list;
					bool flag3 = this.root.children != null;
					if (flag3)
					{
						list = this.rootItems;
					}
					else
					{
						this.root.children = new Dictionary<string, object>();
						list = (IList)this.root.Raw;
						bool flag4 = list.Count == 0;
						if (flag4)
						{
							result = null;
							return result;
						}
						this.rootItems = new List<ValueNode>();
						for (int i = 0; i < list.Count; i++)
						{
							ValueNode node = new ValueNode();
							node.Raw = list[i];
							node.path = new List<ValueTuple<string, int>>();
							node.path.Add(new ValueTuple<string, int>(text, i));
							this.root.children.Add(i.ToString(), node);
							this.rootItems.Add(node);
						}
						list = this.rootItems;
					}
					obj = list[index];
				}
				// For a single-segment name, array2 stays empty, so ResolveByIndex reads that
				// segment as a member of the chosen node.
				string[] array2 = new string[array.Length - 1];
				bool flag5 = array.Length > 1;
				if (flag5)
				{
					Array.Copy(array, 1, array2, 0, array2.Length);
				}
				result = this.ResolveByIndex(obj, text, array2, index);
			}
			return result;
		}

		/// <summary>
		/// Counts what the index-list lookup returns. A node holding null counts 0, a list counts
		/// its length, any other non-null value counts 1, and null counts 0. An unindexed "Orders"
		/// root of five items gives 5.
		/// </summary>
		public override int? GetCount(string name, List<ValueTuple<string, int>> indexes)
		{
			object obj = this.GetValue(name, indexes);
			ValueNode node = obj as ValueNode;
			bool flag = node != null && node.Raw == null;
			int? result;
			if (flag)
			{
				result = new int?(0);
			}
			else
			{
				int? num = (obj as IList)?.Count;
				if (!num.HasValue)
				{
					num = new int?((obj != null) ? 1 : 0);
				}
				result = num;
			}
			return result;
		}

		private readonly ValueNode root;

		/// <summary>
		/// Per-item nodes of a list root, built on the first lookup.
		/// </summary>
		private List<ValueNode> rootItems;
	}
}
