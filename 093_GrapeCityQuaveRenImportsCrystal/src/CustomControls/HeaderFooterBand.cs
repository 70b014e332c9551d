/*
 * Adds a repeat-on-new-page flag to Band and writes a band as XML: the flag element, if set, and
 * then a HeaderBand or FooterBand element around Band's shared output.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Summary description for HeaderFooterBand.
	/// </summary>
	internal class HeaderFooterBand : Band
	{
		#region Private Fields (2) 

		private bool _repeatOnNewPage;

		#endregion Private Fields

		#region Public Properties (1) 

		/// <summary>
		/// Gets/Sets RepeatOnNewPage.
		/// </summary>
		public bool RepeatOnNewPage
		{
			get { return _repeatOnNewPage; }
			set { _repeatOnNewPage = value; }
		}

		#endregion Public Properties

		#region Internal Methods (1) 

		internal void WriteXml (XmlWriter writer, BandType bandType)
		{
			// The flag is written before the band element opens, so it becomes a sibling of that
			// element, not a child.
			if(_repeatOnNewPage)
			{
				writer.WriteStartElement("RepeatOnNewPage");
				writer.WriteString(_repeatOnNewPage.ToString());
				writer.WriteEndElement();
			}

			// Any bandType other than HeaderBand produces a FooterBand element.
			if(bandType == BandType.HeaderBand)
				writer.WriteStartElement("HeaderBand");
			else
				writer.WriteStartElement("FooterBand");
            
			base.WriteXml(writer);
			writer.WriteEndElement();
		}
        #endregion Internal Methods
	}
}
