/*
 * Accepts customer feedback by POST and files it through BugzScout.ReportInquiry. It then emails
 * the message to every user whose roles include "Administrator", reading the user collection under
 * the local admin identity. The inquiry result is returned wrapped as { result }.
 */
using Newtonsoft.Json;
using System.Linq;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using TeslaDb.Common;
using TeslaDb.Server;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/feedback")]
	internal class BugSubmissionApi : BaseApi
	{
		public BugSubmissionApi(IOwinContext owinContext) : base(owinContext)
		{
		}

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		[Route("/")]
		[HttpPost]
		public object PostFeedback(
			[FromBody] string message,
			[FromBody] string mail)
		{
			// This runs first, so an empty message throws before any user lookup or email happens.
			var result = SendFeedBack(message, mail);

			OwinContext.OpenDocumentSession(session =>
			{
				// The user scan runs as Users.LocalAdmin rather than as the caller.
				var impClient = session.Impersonate(Users.LocalAdmin);
				var allUsers = impClient.GetCollection<Documents.User>().Scan().ToArray();
				var adminUsers = allUsers.Where(x => x.Value.Roles.Contains("Administrator")).ToArray();
				var addresses = adminUsers.Select(x => x.Value.Email).ToArray();

				var config = RestServices.GetService<IConfiguration>(OwinContext);
				EmailSender.SendFeedback(config, message, addresses);
			});
			return new { result };
		}

		private static string SendFeedBack(string message, string mail)
		{
			if (string.IsNullOrEmpty(message))
				throw new InvalidRequestException(Resources.SR.FeebackMessageIsRequired);

			string title = "[Customer Feedback]: " + message;
			return BugzScout.ReportInquiry(title, message, mail);
		}
	}
}
