using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Security;
using Microsoft.Owin;
using Newtonsoft.Json;
using TeslaDb.Common;
using Owin;
using Owin.Routing;
using TeslaDb.Linq;
using TeslaDb.Server;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using Role = TeslaDb.Common.Role;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides API for user management.
    /// </summary>
    [RoutePrefix("api/users")]
    internal class UsersApi : BaseApi
    {
        public UsersApi(IOwinContext owinContext, QuaveRen.Server.Servicing.IServiceProvider serviceProvider)
            : base(owinContext)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            ServiceProvider = serviceProvider;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get
            {
                return BaseJsonSettings;
            }
        }

        public QuaveRen.Server.Servicing.IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// Gets all users
        /// </summary>
        /// <remarks>
        /// User selector is a json-object with Id or Name properties. The asterisk is a wildcard character that can be used to specify partially.
        /// 
        /// Example:
        ///     GET [service]/api/users?selector={"Name" : "*admin*"} where [service] is the address of QuaveRen Rest service.
        /// 
        /// Returns:
        ///     Ok if the request is successful
        ///     Bad request if the selector parameter is invalid
        /// </remarks>
        /// <param name="selector">User selector</param>
        /// <resource cref="User"/>
        /// <headers type="request">Accept</headers>
        [Route("/")]
        public object[] GetUsers(string selector)
        {
            var docs = OwinContext.OpenDocumentSession(session => session.GetCollection<User>()
                .Find(string.IsNullOrEmpty(selector) ? null : JObject.Parse(selector)));
            return docs.Select(x => WrapUser(x)).ToArray();
        }

        /// <summary>
        /// Create new user
        /// </summary>
        /// <remarks>
        /// Data passed is json-object with User properties.
        /// New user returns in response json-object with Id property.
        /// 
        /// Example:
        ///     POST [service]/api/users
        ///     Headers:
        ///         Content-Type: application/json
        ///     Request body:
        ///     {
        ///         "Name": "Guest"
        ///         "Password": "guest"
        ///     }
        /// 
        /// Returns:
        ///     Created if user saved successfully
        ///     Bad Request if user data isn't specified or invalid, for example, if a user with the same name already exists
        /// </remarks>
        /// <returns>Id of new user</returns>
        /// <resource cref="User"/>
        /// <headers type="request">Content-Type</headers>
        /// <code status="201" content-type="application/json">
        /// {
        ///     "Id": "538e7a4b3e71793d4002edc5"
        /// }
        /// </code>
        [Route("/")]
        public CreateResponse CreateUser(JObject json)
        {
            var newUserData = ParseNewUserData(json);
            var id = OwinContext.OpenDocumentSession(session =>
            {
                ValidateUserRoles(newUserData, session);
                var userCollection = session.GetCollection<User>();
            
                try
                {
                    return userCollection.Add(newUserData);
                }
                catch (DuplicateDocumentException exc)
                {
                    throw new InvalidRequestException(exc.Message);
                }
            });
            SetStatusCode(HttpStatusCode.Created);
            return new CreateResponse { Id = id };
        }

        /// <summary>
        /// Gets user by id
        /// </summary>
        /// <remarks>
        /// Example:
        ///     GET [service]/api/users/{539bd6f50c33b5bba43d3c45}
        /// </remarks>
        /// <param name="id">User Id</param>
        /// <resource cref="User"/>
        /// <headers type="request">Accept</headers>
        [Route("/{id}")]
        public object GetUser(string id)
        {
            var doc = OwinContext.OpenDocumentSession(session => session.GetCollection<User>()
                .Get(id));

            if (doc == null)
                throw new DocumentNotFoundException(Conventions.GetCollectionName<User>(), id);

            return WrapUser(doc);
        }

        /// <summary>
        /// Update user data
        /// </summary>
        /// <remarks>
        /// Example:
        ///     PUT [service]/api/users/{539bd6f50c33b5bba43d3c45}
        ///     Headers:
        ///         Content-Type: application/json
        ///     Request body: (all fields are optional)
        ///     {
        ///         "Comment": "Administrator"
        ///         "Enabled": true
        ///     }
        /// 
        /// Returns:
        ///     No content if user data updated
        ///     Bad request if user data isn't specified or invalid
        /// </remarks>
        [Route("/{id}")]
        public void UpdateUser(string id, JObject json)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var userCollection = session.GetCollection<User>();
                var userEnv = userCollection.Get(id);
                if (userEnv == null)
                    throw new DocumentNotFoundException(userCollection.Name, id);

                var updateData = ParseUpdateUserData(json, userEnv.Value);
                ValidateUserRoles(updateData, session);

                try
                {
                    userCollection.Update(id, updateData);
                }
                catch (DuplicateDocumentException exc)
                {
                    throw new InvalidRequestException(exc.Message);
                }

                OwinContext.Response.StatusCode = 204;
            });
        }

        /// <summary>
        /// Updates user password
        /// </summary>
        /// <remarks>
        /// Returns:
        ///     No content if password updated
        ///     Bad request if user data isn't specified or invalid
        /// </remarks>
        [Route("/{id}/password")]
        public void UpdatePassword(string id, string password)
        {
            OwinContext.OpenDocumentSession(session =>
            {
                var userCollection = session.GetCollection<User>();
                var userEnv = userCollection.Get(id);
                if (userEnv == null)
                    throw new DocumentNotFoundException(userCollection.Name, id);

                if (string.IsNullOrEmpty(password))
                    throw new InvalidRequestException("Empty password field.");

                userEnv.Value.UpdatePassword(password);
                userCollection.Update(userEnv.Id, userEnv.Value);

                OwinContext.Response.StatusCode = 204;
            });
        }

        internal static object WrapUser(IDocumentEnvelope<QuaveRen.Server.Documents.User> doc)
        {
            var roles = doc.Value.Roles ?? new string[0];
            roles = roles.Union(new[] {"Everyone"}).ToArray();

            var result = new UserContract
            {
                Id = (string)doc.Id,
                Name = doc.Value.Name,
                Email = doc.Value.Email,
                Description = doc.Value.Comment,
                Enabled = doc.Value.IsApproved,
                IsLockedOut = doc.Value.IsLockedOut,
                Roles = roles,
                Metadata = new UserContract.DocumentMetadata
                {
                    Created = doc.Created,
                    CreatedBy = doc.CreatedBy,
                    Modified = doc.Modified,
                    ModifiedBy = doc.ModifiedBy,
                    Comment = doc.Comment
                }
            };
            return result;
        }

        private static void ValidateUserRoles(User user, IDocumentSession session)
        {
            Func<string, IDocumentEnvelope<Role>[]> getroles = roleName =>ArsDocumentCollections.Roles(session)
                .Find(JObject.FromObject(new {Name = roleName}));
                
            if (user.Roles != null && user.Roles.Length > 0 
                && user.Roles.Select(getroles).Any(role => role == null || role.Length == 0))
            {
                throw new InvalidRequestException("Invalid roles collection passed.");
            }
        }

        private static User ParseNewUserData(JObject json)
        {
            var name = json.GetValueIgnoreCase<string>("Name");
            var password = json.GetValueIgnoreCase<string>("Password");
            var email = json.GetValueIgnoreCase<string>("Email");
            var description = json.GetValueIgnoreCase<string>("Description");
            var roles = json.GetValueIgnoreCase<JArray>("Roles")
                .IfNotNull(array => array.Values<string>().ToArray()) ?? new string[0];

            if (!json.HasValues || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(email))
            {
                throw new InvalidRequestException("Invalid user data passed.");
            }

            var user = new User
            {
                Name = name,
                Email = email,
                Comment = description,
                Roles = roles,
                IsApproved = true
            };
            user.UpdatePassword(password);
            return user;
        }

        private static User ParseUpdateUserData(JObject json, User user)
        {
            user.Comment = json.GetValueIgnoreCase("Description", user.Comment);
            user.Email = json.GetValueIgnoreCase("Email", user.Email);
            user.IsApproved = json.GetValueIgnoreCase("Enabled", user.IsApproved);
            user.IsLockedOut = json.GetValueIgnoreCase("IsLockedOut", user.IsLockedOut);
            user.Roles = json.GetValueIgnoreCase<JArray>("Roles")
                .IfNotNull(array => array.Values<string>().ToArray()) ?? user.Roles;

            if (!json.HasValues || string.IsNullOrEmpty(user.Email))
            {
                throw new InvalidRequestException("Invalid user data passed.");
            }

            return user;
        }

        internal class UserContract
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Email { get; set; }
            public string Description { get; set; }
            public bool Enabled { get; set; }
            public bool IsLockedOut { get; set; }
            public string[] Roles { get; set; }

            [JsonProperty(PropertyName = "$metadata")]
            public DocumentMetadata Metadata { get; set; }

            internal class DocumentMetadata
            {
                public DateTime Created { get; set; }
                public string CreatedBy { get; set; }
                public DateTime Modified { get; set; }
                public string ModifiedBy { get; set; }
                public string Comment { get; set; }
            }
        }

    }
}
