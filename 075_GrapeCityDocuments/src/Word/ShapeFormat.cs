/*
 * Exposes a shape's position settings (horizontal and vertical alignment, offset, reference frame
 * and position type, plus overlap, cell layout, anchor locking and z-order) as keyed entries in a
 * shared formatting store. ShapePosition creates its horizontal and vertical parts lazily with its
 * own RootKey as their parent key, so their entries nest under the position's key. For a store
 * that is a ShapeBase with inline wrap, position type always reads Points and cannot be set.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	public class ShapeHorizontalPosition:FormattingBag
	{
		internal ShapeHorizontalPosition(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{

		}

		public ShapeHorizontalRelativeAlignment Alignment
		{
			get
			{
				return GetPropertyFormatting<ShapeHorizontalRelativeAlignment>(ShapeHorizontalRelativeAlignment.Left, "Alignment");
			}
			set
			{
				SetPropertyFormatting(value,"Alignment");
			}
		}

		public float Offset
		{
			get
			{
				return GetPropertyFormatting<float>(0f,"Offset");
			}
			set
			{
				SetPropertyFormatting(value,"Offset");
			}
		}

		/// <summary>
		/// Reads Column when no value is stored in any layer.
		/// </summary>
		public ShapeHorizontalRelativePosition RelativeTo
		{
			get
			{
				return GetPropertyFormatting<ShapeHorizontalRelativePosition>(ShapeHorizontalRelativePosition.Column, "RelativeTo");
			}
			set
			{
				SetPropertyFormatting(value, "RelativeTo");
			}
		}

		public ShapePositionType Type
		{
			get
			{
				// Inline shapes report Points whatever is stored, and setting Type on them throws
				// NotSupportedByWrapTypeException.
				if (IsInline)
				{
					return ShapePositionType.Points;
				}
				return GetPropertyFormatting<ShapePositionType>(ShapePositionType.Points, "Type");
			}
			set
			{
				if (IsInline)
				{
					throw new NotSupportedByWrapTypeException("Type");
				}
				SetPropertyFormatting(value,"Type");
			}
		}

		/// <summary>
		/// True only for a ShapeBase store with Inline wrap that is not being copied; while
		/// copying, Type reads and writes the stored value directly.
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

	public class ShapeVerticalPosition:FormattingBag
	{
		internal ShapeVerticalPosition(IFormattingSource2 store,string parentKey) : base(store,parentKey)
		{
		}

		public ShapeVerticalRelativeAlignment Alignment
		{
			get
			{
				return GetPropertyFormatting<ShapeVerticalRelativeAlignment>(ShapeVerticalRelativeAlignment.Top, "Alignment");
			}
			set
			{
				SetPropertyFormatting(value, "Alignment");
			}
		}

		public float Offset
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Offset");
			}
			set
			{
				SetPropertyFormatting(value, "Offset");
			}
		}


		public ShapeVerticalRelativePosition RelativeTo
		{
			get
			{
				// Reads Paragraph when unset, unlike the horizontal default of Column.
				return GetPropertyFormatting<ShapeVerticalRelativePosition>(ShapeVerticalRelativePosition.Paragraph, "RelativeTo");
			}
			set
			{
				SetPropertyFormatting(value, "RelativeTo");
			}
		}

		public ShapePositionType Type
		{
			get
			{
				if (IsInline)
				{
					return ShapePositionType.Points;
				}
				return GetPropertyFormatting<ShapePositionType>(ShapePositionType.Points, "Type");
			}
			set
			{
				if (IsInline)
				{
					throw new NotSupportedByWrapTypeException("Type");
				}
				SetPropertyFormatting(value, "Type");
			}
		}

		/// <summary>
		/// Same test as the horizontal IsInline, so both axes agree on inline shapes.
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

	public class ShapePosition:FormattingBag
	{
		/// <summary>
		/// Created on first access and kept, so repeated reads return the same object.
		/// </summary>
		private ShapeHorizontalPosition horizontal;
		private ShapeVerticalPosition vertical;

		internal ShapePosition(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{
		}
		

		public bool AllowOverlap
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "AllowOverlap");
			}
			set
			{
				SetPropertyFormatting(value, "AllowOverlap");
			}
		}

		public ShapeHorizontalPosition Horizontal
		{
			get
			{
				if (horizontal == null)
				{
					// RootKey becomes the child's parent key, nesting horizontal entries under
					// this position.
					horizontal=new ShapeHorizontalPosition(Store,RootKey);
				}
				return horizontal;
			}
		}

		public bool LayoutInCell
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "LayoutInCell");
			}
			set
			{
				SetPropertyFormatting(value, "LayoutInCell");
			}
		}

		public bool LockAnchor
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "LockAnchor");
			}
			set
			{
				SetPropertyFormatting(value, "LockAnchor");
			}
		}

		public ShapeVerticalPosition Vertical
		{
			get
			{
				if (vertical == null)
				{
					vertical=new ShapeVerticalPosition(Store,RootKey);
				}
				return vertical;
			}
		}

		/// <summary>
		/// Stored as uint, so a negative z-order cannot be set; unset it reads 0.
		/// </summary>
		public uint ZOrder
		{
			get
			{
				return GetPropertyFormatting<uint>(0u, "ZOrder");
			}
			set
			{
				SetPropertyFormatting(value, "ZOrder");
			}
		}
	}
}
