/*
 * Wraps an optional name-value collection for key lookups, yielding null when none was supplied.
 */
namespace QuaveRen.Server.Scripting
{
    using System.Collections.Specialized;
    
    public class ReportUserContext
    {
        private readonly NameValueCollection _userContext;
        
        public ReportUserContext(NameValueCollection userContext)
        {
            this._userContext = userContext;
        }
        
        public string GetValue(string key)
        {
            if (this._userContext == null)
                return null;
            // Get returns null for an absent key and comma-joins repeated values.
            return this._userContext.Get(key);
        }
    }
}
