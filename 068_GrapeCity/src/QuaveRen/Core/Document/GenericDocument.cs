/*
 * Binds a document to a strongly typed page collection. The Pages getter creates the collection on
 * first use, points it back at this document and subscribes to its PagesChanged event. The event
 * handler passes each reported page to OnNewPage.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document
{
    /// <summary>
    /// Represents a report document.
    /// </summary>
    public class GenericDocument<PageType, PagesCollectionType> : DocumentBase<PageType> where PageType: Page, new() where PagesCollectionType: PagesCollection<PageType>, new()
    {
        #region Fields
		PagesCollectionType _pages;
        #endregion
        #region Properties		
        /// <summary>
        /// Exposes the same lazily built collection through the base page type, so reading this
        /// property also creates the collection.
        /// </summary>
        protected override PagesCollection<PageType> PagesInternal
        { 
            get { return (PagesCollection<PageType>)Pages; }
        }
        /// <summary>
        /// Gets pages of the document.
        /// </summary>
		[Browsable(false)]
		[XmlIgnore]
        public PagesCollectionType Pages
        {
            get 
			{				
                if (_pages == null)
				{
					_pages = new PagesCollectionType
					{
						_document = this
					};
					((PagesCollection<PageType>)_pages).PagesChanged += new EventHandler<PagesChangedEventArgs>(Pages_PagesChanged);	
				}
				return _pages; 
			}
        }

        #endregion
        #region Construction

        public GenericDocument()
		{
		}

		#endregion

		/// <summary>
		/// Notifications that carry no page are ignored; any other page is cast to PageType and
		/// passed to OnNewPage.
		/// </summary>
		private void Pages_PagesChanged(object sender, PagesChangedEventArgs e)
		{
			if (e.Page == null)
				return;
			OnNewPage((PageType)(object)e.Page);
		}
	}
}
