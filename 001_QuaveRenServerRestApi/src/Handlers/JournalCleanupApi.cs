/*
 * Exposes a POST endpoint that runs the admin-user check and then hands journal cleanup to the
 * injected cleaner, which the constructor requires to be non-null.
 */
using System;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Journal;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/maintenance")]
    class JournalCleanupApi : BaseApi
    {
        private readonly IJournalCleaner _journalCleaner;

        public JournalCleanupApi(IOwinContext owinContext, IJournalCleaner journalCleaner) : base(owinContext)
        {
            if (journalCleaner == null)
                throw new ArgumentNullException("journalCleaner");

            _journalCleaner = journalCleaner;
        }

        [Route("cleanup")]
        [HttpPost]
        public void StartCleanup()
        {
            // The check comes before Clean, so no cleanup starts until the caller has passed it.
            EnsureAdminUser();

            _journalCleaner.Clean();
        }
    }
}
