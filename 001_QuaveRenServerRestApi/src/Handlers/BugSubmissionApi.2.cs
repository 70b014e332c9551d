/*
 * Takes a customer feedback message over POST and files it through BugzScout.ReportInquiry. Inside
 * a document session impersonating the local admin, it then collects the e-mail of every user
 * whose roles include "Administrator" and hands them to EmailSender.SendFeedback. The value
 * returned by the inquiry is sent back wrapped in a DataResponse.
 */
using System;
using System.Linq;
using System.Net.Mail;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using QuaveRen.Server.Configuration;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Documents;

using Microsoft.Owin;
using Owin;
using Owin.Routing;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/feedback")]
    internal class BugSubmissionApi : BaseApi
    {
        public BugSubmissionApi(IOwinContext owinContext) : base(owinContext) { }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings { get { return BaseJsonSettings; } }

        [Route]
        [HttpPost]        
        public object PostFeedback([FromBody] string message, [FromBody] string mail)
        {
            // Filing happens first, so an empty message throws before any session is opened or any
            // mail is sent.
            var result = SendFeedBack(message, mail);
            OwinContext.OpenDocumentSession((session) =>
            {
                // Impersonating LocalAdmin lets the scan read the whole user collection whatever
                // the caller's own rights are, and it loads every user into memory.
                var users = session.Impersonate(TeslaDb.Common.Users.LocalAdmin).GetCollection<User>().Scan().ToArray();
                // The role match is an exact "Administrator" entry in Roles.
                var emails = users.Where(x => x.Value.Roles.Contains("Administrator"))
                                  .Select(x => x.Value.Email).ToArray();
                EmailSender.SendFeedback(RestServices.GetService<IConfiguration>(OwinContext), message, emails);
            });

            return new DataResponse<string>(result);
        }

        #region private
        private static string SendFeedBack(string message, string mail)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new InvalidRequestException(Resources.SR.FeebackMessageIsRequired);
            }
            // The whole message becomes the title, e.g. "Crash on save" gives "[Customer
            // Feedback]: Crash on save"; the mail argument is passed through without any check.
            string bugTitle = "[Customer Feedback]: " + message;        
            string reportText = message;

            return QuaveRen.Server.Servicing.BugzScout.ReportInquiry(bugTitle, reportText, mail);
        }
        #endregion
    }
}
