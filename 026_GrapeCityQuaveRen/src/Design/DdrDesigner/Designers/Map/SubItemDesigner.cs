/*
 * Base designer for map sub items: it shows Size, Margin and ZIndex under Layout, plus seven
 * border, background and shadow styles, and creates the item's Style if it is absent. Size is
 * either supplied by the caller or a SizeDesigner that shows the Auto switch; MarginDesigner only
 * forwards the item's four margins.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class SubItemDesigner : ItemDesignerBase
	{
		protected SubItemDesigner(MapSubItem item) : this(item, null)
		{
		}

		protected SubItemDesigner(MapSubItem item, SizeDesigner sizeDesigner)
		{
			RomObject = item;
			Size = sizeDesigner ?? new SizeDesigner(item, true);
			Margin = new MarginDesigner(item);

			AddProperty(this, d => d.Size, Categories.Layout);
			AddProperty(this, d => d.Margin, Categories.Layout);
			AddProperty(item, d => d.ZIndex, Categories.Layout);

			Style = new StyleDesigner(item.Style ?? (item.Style = new Style()));
			Style.SetTextAlignTypeConverter<TextAlignEnumExpressionInfoConverter>();
			Style.SetBordersNotExpandableTypeConverters();
			Style.SetRdl2008();
			RegisterStyles(this, Style, Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor, Styles.BackgroundColor,
				Styles.BackgroundGradientType, Styles.BackgroundGradientEndColor, Styles.ShadowOffset);
		}

		internal MapSubItem RomObject { get; private set; }
		public SizeDesigner Size { get; protected set; }
		public ItemDesignerBase Margin { get; private set; }
		public StyleDesigner Style { get; private set; }

		/// <summary>
		/// Auto means the item has no MapSize. Width, height and unit come from a held MapSize,
		/// which is either the item's own or a fresh detached one, and they are read-only while
		/// Auto is on.
		/// </summary>
		internal sealed class SizeDesigner : ItemDesignerBase
		{
			private readonly MapSubItem _item;
			private readonly MapSize _size;

			private readonly ShadowProperty[] _switchProperties;

			public SizeDesigner(MapSubItem item, bool exposeAuto)
			{
				_item = item;
				_size = item.MapSize ?? new MapSize();

				if (exposeAuto)
				{
					AddProperty(this, x => x.Auto);
				}

				_switchProperties = new[]
				{
					AddProperty(_size, s => s.Width),
					AddProperty(_size, s => s.Height),
					AddProperty(_size, s => s.Unit)
				};

				UpdateReadonly(item.MapSize == null);
			}

			[DefaultValue(true)]
			[RefreshProperties(RefreshProperties.Repaint)]
			public bool Auto
			{
				get { return _item.MapSize == null; }
				set
				{
					// Turning Auto off attaches the held size with whatever values it has; turning
					// it on detaches that size but keeps its values for the next switch.
					_item.MapSize = value ? null : _size;

					UpdateReadonly(value);
				}
			}

			internal void SetAutoSize(
				GrapeCity.Enterprise.Data.Expressions.ExpressionInfo width,
				GrapeCity.Enterprise.Data.Expressions.ExpressionInfo height)
			{
				SetAutoSize(width, height, null);
			}

			internal void SetAutoSize(
				GrapeCity.Enterprise.Data.Expressions.ExpressionInfo width,
				GrapeCity.Enterprise.Data.Expressions.ExpressionInfo height,
				GrapeCity.Enterprise.Data.Expressions.ExpressionInfo unit)
			{
				// Records sizes only while Auto is on, so a manual size is never overwritten; a
				// null unit keeps the current unit, so passing only width and height changes just
				// those two.
				if (Auto)
				{
					_size.Width = width;
					_size.Height = height;

					if (null != unit)
					{
						_size.Unit = unit;
					}
				}
			}

			/// <summary>
			/// Reapplies the read-only state from the item, for when MapSize was changed other than
			/// through the Auto setter.
			/// </summary>
			internal void UpdateReadonly()
			{
				UpdateReadonly(_item.MapSize == null);
			}

			private void UpdateReadonly(bool setReadonly)
			{
				foreach (ShadowProperty p in _switchProperties)
				{
					p.SetReadonly(setReadonly);
				}
			}
		}

		private sealed class MarginDesigner : ItemDesignerBase
		{
			public MarginDesigner(MapSubItem item)
			{
				AddProperties(item,
					x => x.LeftMargin,
					x => x.RightMargin,
					x => x.BottomMargin,
					x => x.TopMargin
				);
			}
		}
	}
}
