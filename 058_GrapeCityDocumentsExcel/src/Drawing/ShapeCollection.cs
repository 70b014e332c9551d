/*
 * Holds the direct child shapes of a group in insertion order and also answers questions about the
 * whole nested tree. Its index lookup, name lookup and counts recurse into child groups, while
 * enumeration yields direct children only. Add links each child's formatting to its owner so that
 * unset values are inherited.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ShapeCollection : ChartObjectHolder, IEnumerable<ShapeBase>, IEnumerable
	{
		private List<ShapeBase> children;

		internal List<ShapeBase> Children
		{
			get
			{
				// Created lazily, so an empty collection allocates no list until it is used.
				if (this.children == null)
				{
					this.children = new List<ShapeBase>();
				}
				return this.children;
			}
		}

		/// <summary>
		/// The index counts only non-group shapes across the tree, depth first; groups themselves
		/// never match.
		/// </summary>
		public ShapeBase this[int index]
		{
			get
			{
				return this.FindByIndex(this, index, 0);
			}
		}

		public ShapeBase this[string name]
		{
			get
			{
				return this.FindByName(this, name);
			}
		}

		/// <summary>
		/// Counts leaf shapes at every depth, so a group counts as the number of shapes inside it,
		/// not as one.
		/// </summary>
		public int ShapeCount
		{
			get
			{
				return this.CountAllShapes();
			}
		}

		internal int ChildCount
		{
			get
			{
				return this.Children.Count;
			}
		}

		internal void Add(ShapeBase child, ShapeBase parent)
		{
			this.Children.Add(child);
			// Charts are left unlinked; for every other child, the style fill and line, 3D,
			// picture fill and picture format each take the owner's matching format as parent.
			if (!(child is ChartShape))
			{
				ShapeBase owner = parent;
				TextStyleSettings style = child.StyleReference;
				if (style.FillFormat != null)
				{
					style.FillFormat.Parent = (owner.Fill as FillFormat);
				}
				if (style.LineFormat != null)
				{
					style.LineFormat.Parent = (owner.Line as LineFormatImpl);
				}
				ShapeThreeDFormat threeD = child.ThreeD as ShapeThreeDFormat;
				if (threeD != null)
				{
					threeD.Parent = (owner.ThreeD as ShapeThreeDFormat);
				}
				PictureFormat pictureFill = (child.Fill as FillFormat).PictureFill;
				if (pictureFill != null)
				{
					pictureFill.Parent = ((FillFormat)owner.Fill).PictureFill;
				}
				PictureFormat picture = child.PictureFormat as PictureFormat;
				if (picture != null)
				{
					picture.Parent = (owner.PictureFormat as PictureFormat);
				}
			}
		}

		internal bool RemoveChild(ShapeBase shape)
		{
			// Returns false when no leaf shapes are counted or the shape is not a direct child. On
			// success, the fill parents of the removed shape's own children are cleared.
			if (this.ShapeCount <= 0)
			{
				return false;
			}
			if (!this.Children.Remove(shape))
			{
				return false;
			}
			foreach (ShapeBase groupItem in shape.GroupItems)
			{
				((FillFormat)groupItem.Fill).Parent = null;
			}
			return true;
		}

		/// <summary>
		/// start is passed by value, so after a group is searched the caller moves past the group's
		/// leaves itself. With children A, a group holding B and C, and D, index 2 finds C inside
		/// the group, and index 3 reaches D once start has moved past the group's 2 leaves.
		/// </summary>
		internal ShapeBase FindByIndex(ShapeCollection items, int index, int start = 0)
		{
			foreach (ShapeBase item in items.Children)
			{
				if (item is GroupShape)
				{
					GroupShape group = (GroupShape)item;
					ShapeBase found = this.FindByIndex(group.GroupItems, index, start);
					if (found != null)
					{
						return found;
					}
					start += this.CountShapes(group.GroupItems);
				}
				else
				{
					if (start == index)
					{
						return item;
					}
					start++;
				}
			}
			return null;
		}

		internal int CountShapes(ShapeCollection items)
		{
			int num = 0;
			foreach (ShapeBase item in items.Children)
			{
				if (item is GroupShape)
				{
					num += this.CountShapes(((GroupShape)item).GroupItems);
				}
				else
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Depth first, testing a group's own name before its children, so a group can be found by
		/// name.
		/// </summary>
		internal ShapeBase FindByName(ShapeCollection items, string name)
		{
			foreach (ShapeBase item in items.Children)
			{
				if (item.Name == name)
				{
					return item;
				}
				if (item is GroupShape)
				{
					GroupShape group = (GroupShape)item;
					ShapeBase found = this.FindByName(group.GroupItems, name);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		internal int CountAllShapes()
		{
			int num = 0;
			foreach (ShapeBase item in this.Children)
			{
				if (item is GroupShape)
				{
					num += item.GroupItems.CountAllShapes();
				}
				else
				{
					num++;
				}
			}
			return num;
		}

		IEnumerator<ShapeBase> IEnumerable<ShapeBase>.GetEnumerator()
		{
			// ChildCount is read again on each step, so the loop sees changes to the list made
			// while it runs.
			int num = 0;
			while (num < this.ChildCount)
			{
				yield return this.Children[num];
				int num2 = num;
				num = num2 + 1;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			int num = 0;
			while (num < this.ChildCount)
			{
				yield return this.Children[num];
				int num2 = num;
				num = num2 + 1;
			}
		}
	}
}
