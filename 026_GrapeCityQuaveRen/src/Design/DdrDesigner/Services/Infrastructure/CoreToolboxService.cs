using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Configuration;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// The toolbox item.
	/// </summary>
	public struct ToolboxItemInfo
	{
		private readonly string name;
		private readonly System.Drawing.Bitmap bitmap;
		private readonly Type type;
		private readonly Guid guid;
		private readonly RuntimeTypeHandle typeHandle;
		private static System.Drawing.Bitmap _standardToolBoxImage;

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolboxItemInfo"/> struct.
		/// </summary>
		/// <param name="itemType">
		/// The item type.
		/// </param>
		public ToolboxItemInfo(Type itemType)
		{
			if (itemType == null)
			{
				throw new ArgumentNullException("type");
			}

			type = itemType;
			bitmap = null;
			guid = Guid.NewGuid();
			name = Utils.GetDisplayNameForType(type);
			typeHandle = type.TypeHandle;
			bitmap = GetBitmapFromType(type);
			guid = GetGuidForType(type);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolboxItemInfo"/> struct.
		/// </summary>
		/// <param name="itemType">
		/// The item type.
		/// </param>
		/// <param name="bitmap">
		/// The bitmap.
		/// </param>
		internal ToolboxItemInfo(Type itemType, System.Drawing.Bitmap bitmap)
		{
			if (itemType == null)
			{
				throw new ArgumentNullException("type");
			}

			type = itemType;
			this.bitmap = bitmap ?? GetBitmapFromType(type);
			guid = Guid.NewGuid();
			name = Utils.GetDisplayNameForType(type);
			typeHandle = type.TypeHandle;
			guid = GetGuidForType(type);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolboxItemInfo"/> struct.
		/// </summary>
		/// <param name="toolboxItemConfig">
		/// The config toolbox item.
		/// </param>
		/// <param name="bitmap">
		///  The bitmap.
		/// </param>
		internal ToolboxItemInfo(ToolboxItemConfig toolboxItemConfig, System.Drawing.Bitmap bitmap = null)
		{
			if (toolboxItemConfig == null)
			{
				throw new ArgumentNullException(nameof(toolboxItemConfig));
			}

			// Type.GetType returns null if the string does not resolve. In that case the name
			// comes from a null type and typeHandle stays default.
			type = Type.GetType(toolboxItemConfig.ReportItemDesignerType);
			name = Utils.GetDisplayNameForType(type);
			guid = Guid.NewGuid();
			typeHandle = type?.TypeHandle ?? default(RuntimeTypeHandle);
			if (bitmap != null)
			{
				this.bitmap = bitmap;
			}
			else
			{
				// Any failure here, including a null type reaching type.Assembly, leaves bitmap
				// null and falls through to the lookups below.
				try
				{
					if (!string.IsNullOrEmpty(toolboxItemConfig.BitmapResource))
					{
						using (var stream =
							type.Assembly.GetManifestResourceStream(toolboxItemConfig.BitmapResource))
							this.bitmap = stream != null ? new System.Drawing.Bitmap(stream) : null;
					}
					else
					{
						this.bitmap = null;
					}
				}
				catch
				{
					this.bitmap = null;
				}
			}

			// Bitmap order: the explicit argument, then the manifest resource, then
			// CommonResources keyed by display name, then the type's own toolbox bitmap.
			if (this.bitmap == null)
			{
				try
				{
					// Missing or failing resource lookups are ignored, leaving bitmap null.
					this.bitmap = GrapeCity.QuaveRen.Design.Resources.CommonResources.ResourceManager.GetObject(name) as System.Drawing.Bitmap;
                }catch(Exception){}
			}

			if (this.bitmap == null)
			{
				this.bitmap = GetBitmapFromType(type);
			}

			guid = GetGuidForType(type);
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Gets the bitmap.
		/// </summary>
		internal System.Drawing.Bitmap Bitmap
		{
			get
			{
				return bitmap;
			}
		}

		/// <summary>
		/// Gets the type.
		/// </summary>
		public Type Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Gets the unique ID for this item type.
		/// </summary>
		public Guid Guid
		{
			get
			{
				return guid;
			}
		}

		public RuntimeTypeHandle TypeHandle
		{
			get
			{
				return typeHandle;
			}
		}

		/// <summary>
		/// Gets the standard tool box image.
		/// </summary>
		private static System.Drawing.Bitmap StandardToolBoxImage
		{
			get
			{
				// Cached generic toolbox image for object. Comparing against it tells whether a
				// type has its own icon.
				return _standardToolBoxImage ??
					(_standardToolBoxImage = new System.Drawing.ToolboxBitmapAttribute(typeof(object)).
						GetImage(typeof(object)) as System.Drawing.Bitmap);
			}
		}

		/// <summary>
		/// Gets the bitmap from type.
		/// </summary>
		/// <param name="type">
		/// The type.
		/// </param>
		/// <returns>
		/// The System.Drawing.Bitmap.
		/// </returns>
		private static System.Drawing.Bitmap GetBitmapFromType(Type type)
		{
			if (type == null)
			{
				return null;
			}

			// Try to get a bitmap from the item.
			var bitmap =
				System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(System.Drawing.ToolboxBitmapAttribute)] as
					System.Drawing.ToolboxBitmapAttribute;

			var image = (System.Drawing.Bitmap)bitmap.GetImage(type);
			// With no image of its own, a type Foo is looked up as "FooToolboxIcon" in
			// CommonResources, falling back to the generic image. Lookup failures keep the current
			// image.
			if ((image == null) || image.Equals(StandardToolBoxImage))
			{
				try
				{
					image = (System.Drawing.Bitmap)GrapeCity.QuaveRen.Design.Resources.CommonResources.ResourceManager.GetObject(type.Name + "ToolboxIcon") ?? StandardToolBoxImage;
				}catch(Exception){}
			}

			return image;
		}

		/// <summary>
		/// Gets the guid for type.
		/// </summary>
		/// <param name="type">
		/// The type.
		/// </param>
		/// <returns>
		/// The System.Guid.
		/// </returns>
		private static Guid GetGuidForType(Type type)
		{
			// Without a GuidAttribute, each call returns a fresh random Guid, so the same type
			// gets a different ID every time an info is built.
			var result = Guid.NewGuid();
			if (type == null)
			{
				return result;
			}

			// See if an attribute is defined.
			var guid =
				System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(System.Runtime.InteropServices.GuidAttribute)]
					as System.Runtime.InteropServices.GuidAttribute;
			if (guid != null)
			{
				result = new Guid(guid.Value);
			}

			return result;
		}
	}

	/// <summary>
	/// Self-contained toolbox service implementation for deriver core environment. Used as
	/// a backend for different deriver-specific toolbox / component tray interfaces / etc.
	/// </summary>
	public sealed class CoreToolboxService
	{
		#region c'tor
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public CoreToolboxService()
		{
		}
		#endregion
		#region public members
		/// <summary>
		/// Returns an array of the CommandIDs for all the available toolbox items.
		/// </summary>
		/// <returns>
		/// Array of the ToolboxItemInfo objects for each available toolbox item.
		/// </returns>
		public ToolboxItemInfo[] GetToolboxItems()
		{
			// Without a TypeResolver this returns an empty array, never null.
			TypeResolver typeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
			if ( typeResolver != null )
				return typeResolver.GetToolboxItems();
			return new ToolboxItemInfo[0];
		}

		internal ToolboxItemInfo GetToolboxItemInfo(ToolboxItem toolboxItem)
		{
			// default(ToolboxItemInfo) has null type, name and bitmap, and an empty Guid. It is
			// returned for a null item, a missing resolver or no match.
			if ( toolboxItem == null )
				return new ToolboxItemInfo();

			TypeResolver typeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
			if ( typeResolver == null )
				return new ToolboxItemInfo();

			ToolboxItemInfo[] infos = typeResolver.GetToolboxItems();
			if ( infos != null )
				for (int nItem=0; nItem < infos.Length; nItem++ )
					if ( Type.GetTypeFromHandle(infos[nItem].TypeHandle).FullName == toolboxItem.TypeName )
						return infos[nItem];

			Trace.TraceError("Failed to find toolboxitem");
			return new ToolboxItemInfo();
		}
		#endregion
	}
}
