/*
 * Adapts a layout page to the viewer's page interface. It flattens the layout-area trees of the
 * header, body and footer into one list of text and image items, numbered from zero, and builds
 * that list once on the first request. PaperInfo turns the page size from twips into inches and
 * adds the margin totals. It takes the orientation from the report that owns the body section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxPage : IPage
	{
		public const double TwipsPerInch=1440;
		/// <summary>
		/// Multiplying a twip value by this gives inches; for example, 12240 twips times 1/1440 is
		/// 8.5 inches.
		/// </summary>
		private const double InchPerTwips=1/TwipsPerInch;

		private readonly ILayoutPage _page;
		/// <summary>
		/// Stays null until the first GetItems call, then holds the item list for the life of the
		/// page.
		/// </summary>
		private IList<IPageItem> _pageItems;

		public RdlxPage( ILayoutPage page )
		{
			if( page==null )
				throw new ArgumentNullException( "page" );

			_page=page;
		}

		public Margin Margins { get; set; }

		/// <summary>
		/// Walks the tree depth-first and yields only leaf areas, meaning those whose Children is
		/// null. An area with non-null Children yields its descendants instead of itself, so an
		/// area with an empty child list yields nothing. When reversed is true, each level is
		/// walked in reverse.
		/// </summary>
		private static IEnumerable<ILayoutArea> Recursive( IEnumerable<ILayoutArea> children, bool reversed )
		{
			IEnumerable<ILayoutArea> items=reversed? children.Reverse() : children;
			foreach( ILayoutArea area in items )
			{
				if( area.Children!=null )
				{
					foreach( ILayoutArea child in Recursive( area.Children.Cast<ILayoutArea>(), reversed ) )
					{
						yield return child;
					}
				}
				else
				{
					yield return area;
				}
			}
		}

		#region IPage members

		/// <inheritdoc/>
		public IList<IPageItem> GetItems()
		{
			// Sections are walked in header, body, footer order, and each one starts numbering at
			// items.Count so indices stay continuous. For example, a header with two items takes 0
			// and 1, and the body's first item gets 2.
			if (_pageItems==null)
			{
				var items=new List<IPageItem>();

				if (_page.Header!=null && _page.Header.Children!=null)
				{
					var children = _page.Header.Children.Cast<ILayoutArea>();
					items.AddRange( GetPageItems( items.Count, children ) );
				}
				if (_page.BodyArea!=null && _page.BodyArea.Children!=null)
				{
					var children = _page.BodyArea.Children.Cast<ILayoutArea>();
					items.AddRange( GetPageItems( items.Count, children ) );
				}
				if (_page.Footer!=null && _page.Footer.Children!=null)
				{
					var children = _page.Footer.Children.Cast<ILayoutArea>();
					items.AddRange( GetPageItems( items.Count, children ) );
				}

				_pageItems=items;
			}

			return _pageItems;
		}

		/// <inheritdoc/>
		public IEnumerable<IPageItem> GetPageItems( int itemIndex, IEnumerable<ILayoutArea> children )
		{
			// Leaves without a ContentRange are skipped. A text renderer takes priority over the
			// image check, and an owner that fits neither yields no item.
			foreach (var area in Recursive( children, false ) )
			{
				if (area.ContentRange!=null)
				{
					var item = area.ContentRange.Owner;
					IPageItem pageItem= null;

					{
						var textRenderer = item.GetRenderer( typeof(ITextRenderer) ) as ITextRenderer;
						if (textRenderer!=null)
							pageItem=new LayoutAreaTextItem( itemIndex, area, textRenderer );
						else if (LayoutAreaImageItem.Acceptable( item ))
							pageItem=new LayoutAreaImageItem( itemIndex, area, item );
					}

					if (pageItem!=null)
					{
						yield return pageItem;
						// The index grows only when an item is produced, so skipped areas leave no
						// gaps in numbering.
						itemIndex++;
					}
				}
			}
		}

		/// <inheritdoc/>
		public IPageItem GetItem( int itemIndex )
		{
			// Builds the cache if needed; an index outside the list throws from the list indexer.
			return GetItems()[itemIndex];
		}

		/// <inheritdoc/>
		public PaperInfo PaperInfo
		{
			get
			{
				Size size=new Size( _page.Width, _page.Height )*InchPerTwips;
				// Landscape is reported only when the body area is a section whose report is
				// non-null and set to landscape; in every other case the result is portrait.
				var section=_page.BodyArea as ILayoutSection;
				var report=section!=null? section.Report : null;
				bool landscape=report!=null && report.PaperOrientation==PaperOrientation.Landscape;

				return new PaperInfo( size + new Size( Margins.Horizontal, Margins.Vertical ), landscape );
			}
		}

		#endregion
	}
}
