/*
 * Sets a key only when it has no value yet, creating the collection for null input, so callers
 * must keep the returned collection.
 */
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal static class NameValueCollectionExtensions2
	{
        public static NameValueCollection AddIfAbsent(this NameValueCollection col, string key, string value) 
		{
            col = col ?? new NameValueCollection();
	        col[key] = col[key] ?? value;
	        return col;
        }
	}
}
