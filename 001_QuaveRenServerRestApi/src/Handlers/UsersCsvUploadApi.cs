/*
 * Handles a POST of CSV text by turning each row into a user record and adding it to the document
 * store, then returning a status for every row. UploadCsv checks the stream, and CreateUsers
 * enumerates rows lazily from ParseCsv inside one OpenDocumentSession callback, so the stream is
 * read while the session is open. RetreiveUserDataFromCsv maps columns to a User and throws on
 * missing required fields. Each row's failure is caught and recorded, so one bad row does not stop
 * the rest. Unknown roles are dropped with a warning. After all rows, BulkCsvLogHelper writes a
 * summary and per-row messages to a new log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Legacy;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using QuaveRen.Server.Security.Providers;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Microsoft.VisualBasic.FileIO;
using Owin.Routing;
using QuaveRen.Server.RestApi.DataContracts;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// This API handler works with CSV files and provide
    /// commands to create a user(s)
    /// </summary>
    [RoutePrefix("api/users/csv")]
    internal class UsersCsvUploadApi : BaseApi
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UsersCsvUploadApi" /> class.
        /// </summary>
        /// <param name="owinContext">The OWIN context.</param>
        public UsersCsvUploadApi(IOwinContext owinContext) : base(owinContext)
        {
        }

        /// <summary>
        /// POST /api/users/csv/
        /// Reads user data in csv format
        /// and try to create all users, which data was specified in.
        /// </summary>
        /// <param name="content">The content stream which contains csv.</param>
        /// <returns>
        /// The status of creation of each user in the csv file.
        /// </returns>
        [HttpPost, Route("/")]
        public CreateUserStatus[] UploadCsv(Stream content)
        {
            // This is the only check made before parsing; since ParseCsv is an iterator, reading
            // errors surface later, inside CreateUsers.
            if (content == null || !content.CanRead)
                throw new ArsException("StreamCantBeRead", "The Stream can't be read.");
            // ParseCsv yields rows on demand, so parsing and inserting are interleaved. An
            // exception from reading a row happens in the foreach header, outside the per-row try,
            // and so propagates instead of becoming a row status.
            var result = CreateUsers(ParseCsv(content));
            // The log is written only after every row has been handled. Trace catches its own
            // write errors, but the helper's constructor, which may create the Logs directory, is
            // outside that catch.
            new BulkCsvLogHelper().Trace(result);
            return result;
        }

        private CreateUserStatus[] CreateUsers(IEnumerable<string[]> data)
        {
            var results = new List<CreateUserStatus>();
            OwinContext.OpenDocumentSession(session =>
                {
                    var users = session.GetCollection<User>();
                    // Role names are loaded once per upload into a set, so each row's role check
                    // is a lookup rather than a query.
                    var availableRoles = new HashSet<string>(session.Roles().AsEnumerable().Select(role => role.Name));
                    // Counts every parsed record, failed or not, starting at 1, and becomes
                    // LineNumber in the result and the log.
                    int userNumber = 0;
                    foreach (var fields in data)
                    {
                        // When the first field is absent or empty, the literal text "null" is used
                        // so the log still shows a label for the row.
                        var result = new CreateUserStatus
                        {
                            LineNumber = ++userNumber,
                            UserName =
                                fields.Length > 0 && !fields[0].IsNullOrEmpty()
                                    ? fields[0]
                                    : "null",
                            CreatedDate = DateTime.UtcNow
                        };

                        var messages = new List<Message>();
                        try
                        {
                            // Throws ArsException "MissedRequiredUserFields" for incomplete rows;
                            // that and any later exception for this row land in the catch below.
                            var user = RetreiveUserDataFromCsv(fields);

                            if (user.Roles != null && user.Roles.Length > 0)
                            {
                                // Keeps only roles that exist. Example: roles ["admin","x"] with
                                // available {"admin"} gives ["admin"], a warning naming "x", and
                                // the user is still created.
                                var userRoles = user.Roles.Where(availableRoles.Contains).ToArray();
                                if (user.Roles.Length != userRoles.Length)
                                {
                                    var invalidRoles = user.Roles.Where(x => x.NotIn(userRoles)).ToArray();
                                    messages.Add(
                                        new Message
                                        {
                                            MessageType = MessageType.Warning,
                                            Code = "InvalidRolesPassed",
                                            Data = invalidRoles,
                                            Text =
                                                string.Format("Role(s) you have entered doesn't exist: {0}", string.Join(", ", invalidRoles))
                                        });
                                }
                                // Roles are reassigned even when all were valid, so the stored
                                // user never carries an unknown role name.
                                user.Roles = userRoles;
                            }

                            users.Add(user);
                            result.Status = Status.Created;
                        }
                        catch (Exception e)
                        {
                            DiagContext.RestApi.TraceError("The user \"{0}\" was not added. Error: {1}",
                                result.LineNumber, e.Message);
                            // For exceptions that are not ArsException the cast yields null, and
                            // Code and Data are taken only from an ArsException.
                            var arsException = e as ArsException;
                            // ReSharper disable AccessToModifiedClosure
                            var msg = new Message
                            {
                                MessageType = MessageType.Error,
                                Text = e.Message,
                                Code = arsException.IfNotNull(x => x.ErrorCode),
                                Data = arsException.IfNotNull(x => x.Parameters)
                            };
                            // Only these two codes count as duplicates; any other code, including
                            // a null one, is a plain failure.
                            result.Status =
                                (msg.Code == "DuplicateUserName" || msg.Code == "EmailNotUnique")
                                    ? Status.FailedAsDuplicate
                                    : Status.Failed;
                            messages.Add(msg);
                        }
                        // A clean success leaves this empty; Trace depends on that to print a
                        // default "created" line.
                        result.Messages = messages.ToArray();
                        results.Add(result);
                    }
                });
            // 201 is set even when every row failed; the per-row Status carries the real outcome.
            SetStatusCode(HttpStatusCode.Created);
            return results.ToArray();
        }

        private static IEnumerable<string[]> ParseCsv(Stream content)
        {
            using (var parser = new TextFieldParser(content))
            {
                // Both comma and semicolon split fields, so either character can appear inside a
                // value only when the field is quoted.
                parser.SetDelimiters(",", ";");
                parser.HasFieldsEnclosedInQuotes = true;

                while (!parser.EndOfData)
                {
                    var fields = parser.ReadFields();
                    yield return fields;
                }
            }
        }

        /// <summary>
        /// Column layout: name, password, email, optional comment, then every remaining column is a
        /// role.
        /// </summary>
        private static User RetreiveUserDataFromCsv(IList<string> data)
        {
            string name = data.Count > 0 ? data[0] : null;
            string password = data.Count > 1 ? data[1] : null;
            string email = data.Count > 2 ? data[2] : null;

            // Collects the keys of missing required fields. Example: row "bob,," gives
            // ["password","email"] and the text "User password, email is required".
            var nullFields = new[]
            {
                name.IsNullOrEmpty() ? "name" : "",
                password.IsNullOrEmpty() ? "password" : "",
                email.IsNullOrEmpty() ? "email" : ""
            }.Where(a => !a.IsNullOrEmpty()).ToArray();

            if (nullFields.Any())
            {
                // The field keys go in as Parameters; FormatMessageText later swaps them for
                // localized names.
                throw new ArsException("MissedRequiredUserFields", "User " + string.Join(", ", nullFields) + " is required", nullFields);
            }

            string comment = data.Count > 3 ? data[3] : string.Empty;
            // Blank role cells are skipped, so trailing delimiters do not produce empty role
            // names.
            var roles = data.Count > 4 ? data.Skip(4).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray() : new string[] {};

            var user = new User
            {
                Name = name,
                Email = email,
                Comment = comment,
                Roles = roles,
                IsApproved = true
            };
            // Password is applied through UpdatePassword, and only after all required fields have
            // passed the check.
            user.UpdatePassword(password);

            return user;
        }

        internal enum Status
        {
            Created,
            Failed,
            /// <summary>
            /// Counted separately in the log, but also included in the failed total.
            /// </summary>
            FailedAsDuplicate
        }

        internal class CreateUserStatus
        {
            public int LineNumber { get; set; } // row number in csv file
            public string UserName { get; set; } // Data of the first column of csv file.
            public Status Status { get; set; }
            public DateTime CreatedDate { get; set; }
            public Message[] Messages { get; set; }
        }

        private class BulkCsvLogHelper
        {
            /// <summary>
            /// Base file name without the timestamp suffix that Trace appends.
            /// </summary>
            private readonly string _path;

            public BulkCsvLogHelper()
            {
                // Location is the assembly's file path, so Parent is its folder and Parent.Parent
                // one level higher. Example: C:\app\bin\x.dll gives root C:\app and logs in
                // C:\app\Logs.
                var root = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent.Parent;

                var logDir = new DirectoryInfo(root.FullName + "\\Logs");

                if (!logDir.Exists)
                {
                    Directory.CreateDirectory(logDir.FullName);
                }

                _path = Path.Combine(logDir.FullName, UsersBulkUploadLog.FileName);
            }

            public void Trace(CreateUserStatus[] createResults)
            {
                try
                {
                    // One file per upload, named with local time to the second; a second upload
                    // within the same second replaces that file.
                    using (FileStream fs = File.Create(string.Format("{0}_{1:dd.MM.yyy_HH.mm.ss}.log", _path, DateTime.Now)))
                    using (var sw = new StreamWriter(fs))
                    {
                        var createCount = createResults.Count(x => x.Status == Status.Created);
                        var duplicateCount = createResults.Count(x => x.Status == Status.FailedAsDuplicate);

                        sw.WriteLine("{0}: {1}", UsersBulkUploadLog.CreatedCount, createCount);
                        sw.WriteLine("{0}: {1}", UsersBulkUploadLog.DuplicatesCount, duplicateCount);
                        // Failed is total minus created, so duplicates are included in it.
                        sw.WriteLine("{0}: {1}", UsersBulkUploadLog.FailedCount, createResults.Length - createCount);

                        foreach (var result in createResults)
                        {
                            // Rows with no messages get a synthetic informational one, so every
                            // row appears in the log at least once.
                            var messages = result.Messages.Length > 0 ? result.Messages : new[]
                            {
                                new Message
                                {
                                    MessageType = MessageType.Message,
                                    Text = UsersBulkUploadLog.UserCreatedMessage
                                }
                            };
                            foreach (var message in messages)
                            {
                                sw.WriteLine(
                                    UsersBulkUploadLog.MessageFormat,
                                    FormatMessageType(message.MessageType),
                                    result.CreatedDate,
                                    result.LineNumber,
                                    result.UserName,
                                    FormatMessageText(message));
                            }
                        }
                    }
                }
                catch
                {
                    // Any error while writing, including one from message formatting, is only
                    // traced; the API response is unaffected.
                    DiagContext.RestApi.TraceError("{0:dd.MM.yyy HH:mm:ss} An error occurred while attempting to access the file", DateTime.Now);
                }
            }

            private static string FormatMessageText(Message message)
            {
                // A coded message uses a localized template keyed by "ErrorMessage_" plus the
                // code, falling back to the exception text when no resource exists.
                var text = message.Code == null
                    ? message.Text
                    : (UsersBulkUploadLog.ResourceManager.GetString("ErrorMessage_" + message.Code) ??
                       message.Text);

                // Data is joined into a single string and substituted for {0} only when the
                // template has that placeholder.
                if (message.Data != null && text.Contains("{0}"))
                {
                    var fields = message.Data;
                    if (message.Code == "MissedRequiredUserFields")
                    {
                        // Field keys like "password" are replaced by their "RequiredField_"
                        // resource text when one exists.
                        fields =
                            fields.Select(
                                @field => UsersBulkUploadLog.ResourceManager.GetString("RequiredField_" + @field) ?? @field).ToArray();
                    }
                    text = string.Format(text, string.Join(", ", fields));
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
                        // Inside Trace this exception is caught, which ends writing of the
                        // remaining log lines.
                        throw new ArgumentOutOfRangeException("messageType", messageType, "Unexpected message type");
                }
            }
        }
    }
}
