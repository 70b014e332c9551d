/*
 * Exposes a POST endpoint at api/maintenance/cleanup that runs the injected journal cleaner, but
 * only for administrators.
 */
using System;
using QuaveRen.Server.Journal;
using Microsoft.Owin;
using Owin.Routing;


namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/maintenance")]
    internal class JournalCleanupApi : BaseApi
    {
        private readonly IJournalCleaner _journalCleaner;


        public JournalCleanupApi(IOwinContext owinContext, IJournalCleaner journalCleaner) : base(owinContext)
        {
            if(journalCleaner == null)
                throw new ArgumentNullException("journalCleaner");

            _journalCleaner = journalCleaner;
        }


        [HttpPost]
        [Route("cleanup")]
        public void StartCleanup()
        {
            // Runs before Clean so that a non-admin caller never reaches the cleaner.
            EnsureAdminUser();

            _journalCleaner.Clean();
        }
    }
}
