/*
 * Exposes a POST endpoint that turns an uploaded CSV stream into user documents, one user per row,
 * and reports what happened to every row. Rows are parsed lazily by ParseCsv and consumed inside a
 * single document session in CreateUsers. RetreiveUserDataFromCsv validates each row and builds
 * the user. Any failure is caught per row and recorded as a message rather than stopping the
 * upload. The resulting status array is returned to the caller and also written to a timestamped
 * log file by BulkCsvLogHelper.
 */
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using Microsoft.Owin;
using Microsoft.VisualBasic.FileIO;
using Owin.Routing;
using TeslaDb.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using TeslaDb.Server;
using Diag = QuaveRen.Server.Diagnostics.DiagContext;
using Documents = QuaveRen.Server.Documents;
using Extensions = TeslaDb.Linq.QueryMethods;
using QuaveRen.Server.Storage;
using QuaveRen.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/users/csv")]
	class UsersCsvUploadApi : BaseApi
	{
		public UsersCsvUploadApi(IOwinContext owinContext) : base(owinContext)
		{
		}

		[Route("/"), HttpPost]
		public CreateUserStatus[] UploadCsv(Stream content)
		{
			if(content == null || !content.CanRead)
			{
				throw new ArsException("StreamCantBeRead", "The Stream can't be read.");
			}
			// ParseCsv is an iterator, so the stream is actually read inside CreateUsers' foreach;
			// a parse error there is raised by the loop itself, outside the per-row try.
			var log = CreateUsers(ParseCsv(content));
			new BulkCsvLogHelper().Trace(log);
			return log;
		}



		private CreateUserStatus[] CreateUsers(IEnumerable<string[]> data)
		{
			var log = new List<CreateUserStatus>();
			OwinContext.OpenDocumentSession(session =>
			{
				var users = session.GetCollection<Documents.User>();
				// Existing role names are loaded once per upload into a default HashSet, so the
				// later role lookup is an exact, case-sensitive match.
				var roles = new HashSet<string>(Extensions.AsEnumerable(session.Roles()).Select(role => role.Name));
				var index = 0;
				foreach(var values in data)
				{
					// LineNumber counts parsed records starting at 1, and "null" stands in for a
					// missing or empty first column so the log always has a name.
					var status = new CreateUserStatus
					{
						LineNumber = ++index,
						UserName = values.Length > 0 && !values[0].IsNullOrEmpty() ? values[0] : "null",
						CreatedDate = DateTime.UtcNow
					};

					var statusMessages = new List<Message>();
						
					try
					{
						var user = RetreiveUserDataFromCsv(values);

						if(user.Roles != null && user.Roles.Length > 0)
						{
							// Unknown roles are dropped with a warning and do not fail the row:
							// with roles {"admin"} and a row listing admin,x, the user is saved
							// with ["admin"] and the warning lists "x".
							string[] userRoles = user.Roles.Where(roles.Contains).ToArray();
							if(user.Roles.Length != userRoles.Length)
							{
								var invalidRoles = user.Roles.Where(x => Extensions.NotIn(x, userRoles)).ToArray();
								statusMessages.Add(new Message
								{
									MessageType = MessageType.Warning,
									Code = "InvalidRolesPassed",
									Data = invalidRoles,
									Text = string.Format("Role(s) you have entered doesn't exist: {0}", string.Join(", ", invalidRoles))
								});
							}
							user.Roles = userRoles;
						}
						users.Add(user);
						status.Status = UsersCsvUploadApi.Status.Created;
					}
					catch(Exception ex)
					{
						Diag.RestApi.TraceError(
							"The user \"{0}\" was not added. Error: {1}",
							status.LineNumber, ex.Message);


						var arsException = ex as ArsException;

						var message = new Message
						{
							MessageType = MessageType.Error,
							Text = ex.Message,
							Code = arsException.IfNotNull(x => x.ErrorCode),
							Data = arsException.IfNotNull(x => x.Parameters)
						};
						// Only these two error codes count as duplicates; every other exception,
						// including non-ArsException ones with a null code, is a plain failure.
						status.Status = message.Code == "DuplicateUserName" || message.Code == "EmailNotUnique"
							? UsersCsvUploadApi.Status.FailedAsDuplicate
							: UsersCsvUploadApi.Status.Failed;
						statusMessages.Add(message);
					}
					status.Messages = statusMessages.ToArray();
					log.Add(status);
				}
			});
			// The response is 201 whatever the per-row outcomes, so callers must inspect each
			// status to see failures.
			SetStatusCode(HttpStatusCode.Created);
			return log.ToArray();
		}

		private static IEnumerable<string[]> ParseCsv(Stream content)
		{
			using(var stream = new TextFieldParser(content))
			{
				// Both comma and semicolon separate fields, so either style of CSV is accepted.
				stream.SetDelimiters(",", ";");
				stream.HasFieldsEnclosedInQuotes = true; // quoted strings will handle embedded commas or newlines

				while(!stream.EndOfData)
				{
					var values = stream.ReadFields();
					yield return values;
				}
			}
		}

		/// <summary>
		/// Columns are fixed by position: name, password, email, optional comment, then any number
		/// of role names from the fifth column on, with blank ones skipped.
		/// </summary>
		private static Documents.User RetreiveUserDataFromCsv(IList<string> data)
		{
			var userName = data.Count > 0 ? data[0] : null;
			var password = data.Count > 1 ? data[1] : null;
			var email = data.Count > 2 ? data[2] : null;

			var missedRequiredFields = new[]
			{
				userName.IsNullOrEmpty() ? "name" : "",
				password.IsNullOrEmpty() ? "password" : "",
				email.IsNullOrEmpty() ? "email" : ""
			}.Where(a => !a.IsNullOrEmpty()).ToArray();

			// For example "bob,,b@x" gives ["password"] and the message "User password is
			// required"; the field list travels as the exception parameters for the log.
			if(missedRequiredFields.Length > 0)
			{
				throw new ArsException(
					"MissedRequiredUserFields",
					"User " + string.Join(", ", missedRequiredFields) + " is required", missedRequiredFields);
			}

			var comment = data.Count > 3 ? data[3] : string.Empty;
			var userRoles = data.Count > 4 ? data.Skip(4).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray() : new string[] { };

			var user = new Documents.User
			{
				Name = userName,
				Email = email,
				Comment = comment,
				Roles = userRoles,
				IsApproved = true
			};

			user.UpdatePassword(password);
			return user;
		}

		internal enum Status
		{
			Created,
			Failed,
			FailedAsDuplicate
		}

		internal class CreateUserStatus
		{
			public int LineNumber { get; set; }
			public string UserName { get; set; }
			public Status Status { get; set; }
			public DateTime CreatedDate { get; set; }
			public Message[] Messages { get; set; }
		}

		private class BulkCsvLogHelper
		{
			private readonly string _path;

			public BulkCsvLogHelper()
			{
				// Location is the assembly file, so Parent is its folder and the Logs folder is
				// created one level above that folder.
				var currentDirectory = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent;
				var logDirectory = new DirectoryInfo(currentDirectory.Parent.FullName + "\\Logs");
				if (!logDirectory.Exists)
				{
					Directory.CreateDirectory(logDirectory.FullName);
				}
				_path = Path.Combine(logDirectory.FullName, UsersBulkUploadLog.FileName);
			}

			public void Trace(CreateUserStatus[] createResults)
			{
				try
				{
					// A new file per upload: the resource file name followed by a local timestamp
					// and ".log".
					using(var file = File.Create($"{_path}_{DateTime.Now:dd.MM.yyy_HH.mm.ss}.log"))
					using(var writer = new StreamWriter(file))
					{
						var createdCount = createResults.Count(x => x.Status == Status.Created);
						var duplicateCount = createResults.Count(x => x.Status == Status.FailedAsDuplicate);

						writer.WriteLine("{0}: {1}", UsersBulkUploadLog.CreatedCount, createdCount);
						writer.WriteLine("{0}: {1}", UsersBulkUploadLog.DuplicatesCount, duplicateCount);
						// The failed count is total minus created, so it also includes the
						// duplicates counted above.
						writer.WriteLine("{0}: {1}", UsersBulkUploadLog.FailedCount, createResults.Length - createdCount);

						foreach(var userResult in createResults)
						{
							// A row with no messages, which is a created row with no role
							// warnings, gets one synthetic informational line so every row appears
							// in the log.
							var messages = userResult.Messages.Length == 0 
								? new[] { new Message { MessageType = MessageType.Message, Text = UsersBulkUploadLog.UserCreatedMessage } } 
								: userResult.Messages;

							foreach (var message in messages)
							{
								writer.WriteLine(
									UsersBulkUploadLog.MessageFormat,
									FormatMessageType(message.MessageType), 
									userResult.CreatedDate,
									userResult.LineNumber, 
									userResult.UserName,
									FormatMessageText(message));
							}
						}
					}
				}
				catch
				{
					// Any error while writing, including the exception from FormatMessageType, is
					// swallowed here, so logging never affects the HTTP response.
					Diag.RestApi.TraceError("{0:dd.MM.yyy HH:mm:ss} An error occurred while attempting to access the file", DateTime.Now);
				}
			}

			private static string FormatMessageText(Message message)
			{
				// A coded message is replaced by a localized "ErrorMessage_<code>" resource when
				// one exists; otherwise its original text is kept.
				var text = message.Code == null
					? message.Text
					: UsersBulkUploadLog.ResourceManager.GetString("ErrorMessage_" + message.Code) ?? message.Text;

				if (message.Data != null && text.Contains("{0}"))
				{
					string[] data = message.Data;
					// Required field names such as "password" are also localized via
					// "RequiredField_<name>" before being joined into the {0} placeholder.
					if (message.Code == "MissedRequiredUserFields")
					{
						data =
							data.Select(
								field => UsersBulkUploadLog.ResourceManager.GetString("RequiredField_" + field) ?? field)
								.ToArray();
					}
					text = string.Format(text, string.Join(", ", data));
				}

				return text;
			}
			
			private static string FormatMessageType(MessageType messageType)
			{
				switch (messageType)
				{
					case MessageType.Message:
						return UsersBulkUploadLog.Message;
					case MessageType.Warning:
						return UsersBulkUploadLog.Warning;
					case MessageType.Error:
						return UsersBulkUploadLog.Error;
					default:
						throw new ArgumentOutOfRangeException("messageType", messageType, "Unexpected message type");
				}
			}
		}
	}
}
