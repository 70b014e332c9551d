/*
 * Holds the settings of a control's placeholder: text, image, image layout and size, an enable
 * flag, and two style objects. Every setter triggers UpdateLayout, which resizes an auto-sizing
 * host, lays out the owner and repaints it. The ShouldSerialize and Reset members compare each
 * setting to its static default. ShouldSerializeSelf and ResetSelf apply these to the whole
 * object, and the two style objects handle their own parts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.Framework.Views.Controls;

namespace GrapeCity.Framework.Views
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PlaceHolder
	{
		/// <summary>
		/// Public and writable, so any code can change this shared value for every instance.
		/// </summary>
		public static int DISTANCE_IMAGE_TEXT = 2;

		internal static ImageLayout DefaultImageLayout = ImageLayout.Center;
		internal static Size DefaultImageSize = new Size(16, 16);
		internal static string DefaultText = "PlaceHolder";

		/// <summary>
		/// Null for instances made with the parameterless constructor. The style objects are then
		/// null too, and UpdateLayout does nothing.
		/// </summary>
		private ControlBase _owner;
		private string _text = DefaultText;
		private Image _image;
		private bool _isEnable;
		private ImageLayout _imageLayout = DefaultImageLayout;
		private Size _imageSize = DefaultImageSize;
		private PlaceHolderStyle _normalStyle;
		private PlaceHolderFloatingStyle _floatingStyle;

		public PlaceHolder()
		{
		}

		internal PlaceHolder(ControlBase owner)
		{
			_owner = owner;
			_normalStyle = new PlaceHolderStyle(this);
			_floatingStyle = new PlaceHolderFloatingStyle(this);
		}

		#region Property

		[LocalizationKey("PlaceHolder.Text")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				UpdateLayout();
			}
		}

		[LocalizationKey("PlaceHolder.Image")]
		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;
				UpdateLayout();
			}
		}

		[LocalizationKey("PlaceHolder.Enable")]
		public bool Enable
		{
			get { return _isEnable; }
			set
			{
				_isEnable = value;
				UpdateLayout();
			}
		}

		[LocalizationKey("PlaceHolder.ImageLayout")]
		public ImageLayout ImageLayout
		{
			get { return _imageLayout; }
			set
			{
				_imageLayout = value;
				UpdateLayout();
			}
		}

		[LocalizationKey("PlaceHolder.ImageSize")]
		public Size ImageSize
		{
			get { return _imageSize; }
			set
			{
				// Zero or negative sizes are rejected. For example, new Size(0, 16) throws before
				// anything is stored, so the stored size keeps both dimensions positive.
				if (value.Width <= 0 || value.Height <= 0) throw new ArgumentOutOfRangeException("value");
				_imageSize = value;
				UpdateLayout();
			}
		}

		[LocalizationKey("PlaceHolder.NormalStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PlaceHolderStyle NormalStyle
		{
			get { return _normalStyle; }
		}

		[LocalizationKey("PlaceHolder.FloatingStyle")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PlaceHolderFloatingStyle FloatingStyle
		{
			get { return _floatingStyle; }
		}

		#endregion

		internal ControlBase Owner { get { return _owner; } }

		/// <summary>
		/// When the owner's container has AutoSize on, it is resized to its PreferredSize first, so
		/// that the owner's layout pass sees the final size.
		/// </summary>
		internal void UpdateLayout()
		{
			if (_owner == null) return;
			if ((_owner.Container as GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase).AutoSize)
				(_owner.Container as GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase).Size = (_owner.Container as GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase).PreferredSize;
			_owner.PerformLayout();
			_owner.Refresh();
		}

		/// <summary>
		/// True when any single setting differs from its default. For example, changing only
		/// ImageSize to 24 by 24 is enough.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
			return
				ShouldSerializeText() ||
				ShouldSerializeImage() ||
				ShouldSerializeEnable() ||
				ShouldSerializeImageLayout() ||
				ShouldSerializeImageSize() ||
				ShouldSerializeNormalStyle() ||
				ShouldSerializeFloatingStyle();
		}

		internal void ResetSelf()
		{
			ResetText();
			ResetImage();
			ResetEnable();
			ResetImageLayout();
			ResetImageSize();
			ResetNormalStyle();
			ResetFloatingStyle();
		}

		#region Should Reset

		internal bool ShouldSerializeText()
		{
			return Text != DefaultText;
		}

		internal void ResetText()
		{
			Text = DefaultText;
		}

		internal bool ShouldSerializeImage()
		{
			return Image != null;
		}

		internal void ResetImage()
		{
			Image = null;
		}

		/// <summary>
		/// The default for Enable is false, so only true needs to be stored.
		/// </summary>
		internal bool ShouldSerializeEnable()
		{
			return Enable;
		}

		internal void ResetEnable()
		{
			Enable = false;
		}

		internal bool ShouldSerializeImageLayout()
		{
			return ImageLayout != DefaultImageLayout;
		}

		internal void ResetImageLayout()
		{
			ImageLayout = DefaultImageLayout;
		}

		internal bool ShouldSerializeImageSize()
		{
			return ImageSize != DefaultImageSize;
		}

		internal void ResetImageSize()
		{
			ImageSize = DefaultImageSize;
		}

		internal bool ShouldSerializeNormalStyle()
		{
			return NormalStyle.ShouldSerializeSelf();
		}

		internal void ResetNormalStyle()
		{
			NormalStyle.ResetSelf();
		}

		internal bool ShouldSerializeFloatingStyle()
		{
			return FloatingStyle.ShouldSerializeSelf();
		}

		internal void ResetFloatingStyle()
		{
			FloatingStyle.ResetSelf();
		}

		#endregion
	}
}
