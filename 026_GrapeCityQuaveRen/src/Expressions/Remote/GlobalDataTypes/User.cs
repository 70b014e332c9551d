// Moved unchanged out of GlobalDataTypes.cs (its ReportItems needs the page renderer's grid cells and table rows, not built yet).
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Provides properties and methods for working with user information.
    /// </summary>
    [Serializable]
	public sealed class User
    {
        private string _userID;
        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public User()
		{
		    // The public constructor takes its language from the current thread culture at
		    // construction time, not when Language is read.
		    Language = CultureInfo.CurrentCulture.Name;
		}

        internal User(string id, string lang)
        {
            _userID = id;
            Language = lang;
        }

        internal static string GetUserID()
        {
            string domainName = string.Empty;
            ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERDOMAIN"), asserted =>
            {
                if (asserted)
                {
                    domainName = Environment.UserDomainName;
                }
            });
            string userName = string.Empty;
            ExecuteWithAssert(new EnvironmentPermission(EnvironmentPermissionAccess.Read, "USERNAME"), asserted =>
            {
                if (asserted)
                {
                    userName = Environment.UserName;
                }
            });
            return domainName + @"\" + userName;
        }

        /// <summary>
        ///  Provides functionality that allows the security check to be skipped.
        /// </summary>
        [SecuritySafeCritical]
        public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
        {
            if (permission == null)
                throw new ArgumentNullException("permission");
            if (action == null)
                throw new ArgumentNullException("action");

            bool revert = false;
            bool assertFailed = false;
            try
            {
                // The flags record progress: revert means an assert is active and must be undone,
                // assertFailed means the exception came from the callback rather than from Assert.
                permission.Assert();
                revert = true;
                assertFailed = true;
                // A SecurityException thrown by the callback itself also lands in the handler
                // below, so the callback can run a second time with false.
                action(true);
            }
            catch (SecurityException)
            {
                action(false);
                return;
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException from Assert (for example an assert already active on
                // the frame) is treated as a denied permission; the same exception from the
                // callback is rethrown.
                if (assertFailed)
                    throw;
                action(false);
                return;
            }
            finally
            {
                if (revert)
                    CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Gets or sets CurrentUser string in the format of CurrentDomain\CurrentUser.
        /// </summary>
        /// <example>
        /// The following Visual Basic example shows the syntax for getting User ID at runtime.
        /// <code>
        /// =User!UserID 
        /// </code>
        /// </example> 
        [DataMember]
        public string UserID
		{
			// An empty or null ID is resolved lazily and cached on first read; setting an empty
			// string makes the next read resolve from the environment again.
			get { return _userID = string.IsNullOrEmpty(_userID) ? GetUserID() : _userID; }
			set { _userID = value; }
		}

        /// <summary>
        /// Gets or sets user language as specified by RFC3066. User language is created from the Culture Locale at Runtime.
        /// </summary>
        /// <example>
        /// The following Visual Basic expression for a text box displays the language of the runtime environment.
        /// <code>
        /// ="User Language = " &amp; User!Language
        /// </code>
        /// </example> 
        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Gets references to User object properties.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>The value of the <see cref="User"/> object's property, or null.</returns>
        public string this[string name]
        {
            get
            {
                // Name matching ignores case; any other name yields null rather than an exception.
                if (string.Equals(name, "UserID", StringComparison.OrdinalIgnoreCase))
                {
                    return UserID;
                }

                if (string.Equals(name, "Language", StringComparison.OrdinalIgnoreCase))
                {
                    return Language;
                }

                return null;
            }
        }
	}
}
