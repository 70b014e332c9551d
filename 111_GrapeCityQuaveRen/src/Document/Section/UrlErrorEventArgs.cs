/*
 * Event data wrapping an exception for a URL error; the parameterless constructor leaves Exception
 * null.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
    using System;

	public class UrlErrorEventArgs : EventArgs
	{
		private Exception m_e;

		public UrlErrorEventArgs()
		{
		}
		
		public UrlErrorEventArgs(Exception e)
		{
			m_e = e;
		}
		
		public Exception Exception 
		{
		    get
		    {
		        return m_e;
		    }
		}
	}
}
