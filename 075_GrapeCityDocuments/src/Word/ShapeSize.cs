/*
 * Exposes a shape's width, height and effect extent as keyed entries in a formatting store.
 * ShapeSize creates Width, Height and EffectExtent lazily with its RootKey as their parent key.
 * The Value setters reject negatives and, for a group shape, keep the group's ChildrenSize in step
 * with the outer size; RelativeTo is fixed at None for inline shapes.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class ShapeWidth:FormattingBag
	{
		internal ShapeWidth(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{
		}

		public float Relative
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Relative");
			}
			set
			{
				SetPropertyFormatting(value, "Relative");
			}
		}

		public SizeRelativeHorizontally RelativeTo
		{
			get
			{
				if (IsInline)
				{
					return SizeRelativeHorizontally.None;
				}
				return GetPropertyFormatting<SizeRelativeHorizontally>(SizeRelativeHorizontally.None, "RelativeTo");
			}
			set
			{
				if (IsInline)
				{
					throw new NotSupportedByWrapTypeException("RelativeTo");
				}
				SetPropertyFormatting(value, "RelativeTo");
			}
		}

		public float Value
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Value");
			}
			set
			{
				// Zero is allowed; only negative widths throw.
				if (value < 0f)
				{
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Value"));
				}
				// The group's child width follows the new value only while it is 0 or still equal
				// to the current width, which is read before SetPropertyFormatting stores the new
				// one. Example: with Value 100 and ChildrenSize width 100, setting 150 makes both
				// 150; with ChildrenSize width 80 it stays 80.
				if(Store is GroupShape group)
				{
					if (group.ChildrenSize.Width == 0 || group.ChildrenSize.Width == Value)
					{
						group.ChildrenSize = new SizeF(value, group.ChildrenSize.Height);
					}
				}
				SetPropertyFormatting(value, "Value");
			}
		}

		/// <summary>
		/// True for a ShapeBase store with Inline wrap not being copied; RelativeTo then reads None
		/// and throws on set.
		/// </summary>
		private bool IsInline
		{
			get
			{
				var shape = Store as ShapeBase;
				return shape != null && !shape.Copying && shape.WrapFormat.Type == WrapType.Inline;
			}
		}
	}

	public class ShapeHeight:FormattingBag
	{
		internal ShapeHeight(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{
		}


		public float Relative
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Relative");
			}
			set
			{
				SetPropertyFormatting(value, "Relative");
			}
		}

		public SizeRelativeVertically RelativeTo
		{
			get
			{
				if (IsInline)
				{
					return SizeRelativeVertically.None;
				}
				return GetPropertyFormatting<SizeRelativeVertically>(SizeRelativeVertically.None, "RelativeTo");
			}
			set
			{
				if (IsInline)
				{
					throw new NotSupportedByWrapTypeException("RelativeTo");
				}
				SetPropertyFormatting(value, "RelativeTo");
			}
		}

		public float Value
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Value");
			}
			set
			{
				if (value < 0f)
				{
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Value"));
				}
				if (Store is GroupShape group)
				{
					// Same rule as for width, applied to ChildrenSize height with the width kept.
					if (group.ChildrenSize.Height == 0 || group.ChildrenSize.Height == Value)
					{
						group.ChildrenSize = new SizeF(group.ChildrenSize.Width, value);
					}
				}
				SetPropertyFormatting(value, "Value");
			}
		}

		private bool IsInline
		{
			get
			{
				var shape = Store as ShapeBase;
				return shape != null && !shape.Copying && shape.WrapFormat.Type == WrapType.Inline;
			}
		}
	}

	public class ShapeSize:FormattingBag
	{
		/// <summary>
		/// These three are made on first access with RootKey as parent key and reused afterwards.
		/// </summary>
		private EdgeExtent effectExtent;

		private ShapeHeight height;
		private ShapeWidth width;

		internal ShapeSize(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{
		}
		
		[Navigation]
		public EdgeExtent EffectExtent
		{
			get
			{
				if(effectExtent == null)
				{
					effectExtent=new EdgeExtent(Store,RootKey);
				}
				return effectExtent;
			}
		}

		public ShapeHeight Height
		{
			get
			{
				if(height == null)
				{
					height=new ShapeHeight(Store,RootKey);
				}
				return height;
			}
		}

		public ShapeWidth Width
		{
			get
			{
				if(width == null)
				{
					width=new ShapeWidth(Store,RootKey);
				}
				return width;
			}
		}

		internal bool HasEdgeExtent
		{
			get
			{
				// Checks direct formatting only, under this RootKey with the EdgeExtent name.
				return HasDirectFormatting(RootKey,"EdgeExtent");
			}
		}
	}
}
