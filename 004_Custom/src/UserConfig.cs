/*
 * Windows Installer custom actions for service-account setup: one fills a ComboBox property with
 * the users of the account store, one checks the account choice and passwords typed in the UI and
 * reports the outcome through a property, and four create or remove a group and a user. Each
 * action reads semicolon-separated CustomActionData whose entries are mostly names of other
 * session properties, then resolves them through the session. All directory work goes through the
 * nested UserManagement class, which picks a domain context on domain controllers and the machine
 * store elsewhere.
 */
namespace Custom
{
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.DirectoryServices.AccountManagement;
    using System.Windows.Forms;

    using Microsoft.Deployment.WindowsInstaller;
    using Microsoft.Win32;

    public static class UserConfig
    {
        /// <summary>
        /// Sentinel returned by VerifyCredentials when the account already exists; VerifyUser
        /// compares the result with it to tell it from an error message.
        /// </summary>
        private const string ExistingUser = "ExistingUser";

        [CustomAction]
        public static ActionResult PopulateUsers(Session session)
        {
            // Here the whole CustomActionData is the name of the ComboBox property to fill.
            string identifier = session["CustomActionData"];
            session.Log("The {0} target is needed to be populated by users.", identifier);
            try
            {
                using (var deleteRecord = new Record(identifier))
                {
                    // Old rows for this property are deleted first so repeated runs do not
                    // duplicate entries; the Record supplies the name for the ? parameter.
                    session.Database.Execute("DELETE FROM ComboBox WHERE Property = ?", deleteRecord);
                }
                using (var accs = session.Database.OpenView("SELECT * FROM ComboBox"))
                {
                    // Get all the users.
                    var users = UserManagement.GetUsers();

                    // ComboBox columns are Property, Order, Value and Text, so each row offers the
                    // SAM account name as value and the display name as text; because i is
                    // pre-incremented from 1, the first user gets order 2.
                    var i = 1;
                    foreach (var user in users)
                    {
                        using (var cb = new Record(4))
                        {
                            cb[1] = identifier;
                            cb[2] = ++i;
                            cb[3] = user.SamAccountName;
                            cb[4] = user.Name;

                            // Temporary rows live only for this installer session and are not
                            // saved to the package.
                            accs.InsertTemporary(cb);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The format puts a line break ({1}) before the exception text ({0}); the other
                // actions log the same way.
                session.Log("PopulateUsers action was failed. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult VerifyUser(Session session)
        {
            session.Log("VerifyUser started...");
            try
            {
                // Entry 0 is a label used in messages, 1 names the property that receives Valid or
                // Invalid, 2 to 5 name the properties holding the account kind (Predefined,
                // Existing or New), user name, password and confirmation, and the optional 6 and 7
                // name the properties of a second account and its password.
                var parts = session["CustomActionData"].Split(new[] { ';' });
                var userNameLabel = parts[0];
                var verifiedProperty = parts[1];
                var accountProperty = session[parts[2]];
                var resolvedUsername = session[parts[3]];
                var password = session[parts[4]];
                var passwordConfirm = session[parts[5]];

                var allowBlankPasswords = false;

                try
                {
                    // Blank passwords are allowed only when LimitBlankPasswordUse under the Lsa
                    // key reads 0: a missing value defaults to 1 and is refused, a missing key
                    // yields 0 and is allowed, and a read error keeps them refused.
                    var accessKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Lsa");

                    allowBlankPasswords = (accessKey != null ? accessKey.GetValue("limitblankpassworduse", "1").ToString() : "0") == "0";
                }
                catch
                {
                    // Failed to read this Registry parameter. Do not allow blank passwords.
                }

                // Validation outcomes return Success with the result property set, so the dialog
                // can react without the action failing; Failure is kept for unexpected exceptions.
                // Predefined accounts are exempt from this blank check.
                if (string.IsNullOrEmpty(password) && !allowBlankPasswords && accountProperty != "Predefined")
                {
                    TopmostMessageBox.Show(
                        Resources.UserConfig_EmptyPassword,
                        Resources.QuaveRen9ServerInstaller);

                    session[verifiedProperty] = "Invalid";
                    return ActionResult.Success;
                }

                if (parts.Length > 6)
                {
                    session.Log("VerifyUser: parts more than 6");
                    var scheduling_user = session[parts[6]];
                    var scheduling_password = session[parts[7]];
                    // When the second account is the same user as this one, both passwords must be
                    // equal.
                    if (scheduling_user == resolvedUsername && scheduling_password != password)
                    {
                        TopmostMessageBox.Show(
                            Resources.UserConfig_PasswordsAreDifferentForServices,
                            Resources.QuaveRen9ServerInstaller);
                        session[verifiedProperty] = "Invalid";
                        return ActionResult.Success;
                    }
                }

                session.Log("VerifyUser: start processing");
                // If the property already reads Invalid, the checks below are skipped and it stays
                // Invalid; an account kind not listed in the switch leaves it unchanged.
                if (session[verifiedProperty] != "Invalid")
                {
                    switch (accountProperty)
                    {
                        case "Predefined":
                            // A predefined account is Valid only if its name equals one of the
                            // three built-in service account properties; otherwise the property is
                            // not changed here.
                            if (Equals(resolvedUsername, session["WIX_ACCOUNT_LOCALSERVICE"])
                                || Equals(resolvedUsername, session["WIX_ACCOUNT_NETWORKSERVICE"])
                                || Equals(resolvedUsername, session["WIX_ACCOUNT_LOCALSYSTEM"]))
                            {
                                session[verifiedProperty] = "Valid";
                            }
                            break;
                        case "Existing":
                            try
                            {
                                // ValidateCredentials checks the name and password against the
                                // store chosen by Context.
                                if (!UserManagement.Context.ValidateCredentials(resolvedUsername, password))
                                {
                                    TopmostMessageBox.Show(
                                        string.Format(Resources.UserConfig_InvalidPassword, userNameLabel),
                                        Resources.QuaveRen9ServerInstaller);

                                    session[verifiedProperty] = "Invalid";
                                }
                                else
                                {
                                    session[verifiedProperty] = "Valid";
                                }
                            }
                            catch (Exception exception)
                            {
                                // In case user account is disabled or required to change password, ValidateCredentials cannot validate the credentials.
                                TopmostMessageBox.Show(
                                        string.Format(Resources.UserConfig_UserIsDisabledOrPasswordIsExpired, resolvedUsername),
                                        Resources.QuaveRen9ServerInstaller);

                                session[verifiedProperty] = "Invalid";
                                session.Log("VerifyCredentials in VerifyUser action encountered an error. Details:{1} {0}", exception, Environment.NewLine);
                            }
                            break;
                        // New accounts need a nonblank password equal to its confirmation before
                        // the store is probed.
                        case "New":
                            if (string.IsNullOrEmpty(password))
                            {
                                TopmostMessageBox.Show(
                                    string.Format(Resources.UserConfig_BlankPassword, userNameLabel),
                                    Resources.QuaveRen9ServerInstaller);

                                session[verifiedProperty] = "Invalid";
                                break;
                            }
                            else
                                if (password != passwordConfirm)
                                {
                                    TopmostMessageBox.Show(
                                        string.Format(Resources.UserConfig_PasswordsDontMatch, userNameLabel),
                                        Resources.QuaveRen9ServerInstaller);

                                    session[verifiedProperty] = "Invalid";
                                    break;
                                }

                            // VerifyCredentials creates and deletes a test account, so the store's
                            // password rules are applied; it returns the sentinel, an error text,
                            // or empty for success.
                            var verificationResult = UserManagement.VerifyCredentials(resolvedUsername, password);

                            if (verificationResult == ExistingUser)
                            {
                                TopmostMessageBox.Show(
                                    Resources.UserConfig_UserAlreayExists,
                                    Resources.QuaveRen9ServerInstaller,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);

                                session[verifiedProperty] = "Invalid";
                            }
                            else
                                if (!string.IsNullOrEmpty(verificationResult))
                                {
                                    TopmostMessageBox.Show(
                                        Resources.UserConfig_IncorrectCredentials + Environment.NewLine + verificationResult,
                                        Resources.QuaveRen9ServerInstaller);

                                    session[verifiedProperty] = "Invalid";
                                }
                                else
                                {
                                    session[verifiedProperty] = "Valid";
                                }
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                session.Log("VerifyUser action encountered an error. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CreateUserGroup(Session session)
        {
            // Entry 0 names the property holding the group name, entry 1 is the description text
            // itself, and entry 2 names the property that receives the group's SID, the form
            // RemoveUserGroup and CreateUser read from their properties.
            var parts = session["CustomActionData"].Split(new[] { ';' });
            var nameProperty = session[parts[0]];
            var descriptionProperty = parts[1];
            var sidProperty = parts[2];
            try
            {
                session[sidProperty] = UserManagement.CreateGroup(nameProperty, descriptionProperty, session.Log);
            }
            catch (Exception exception)
            {
                session.Log("CreateUserGroups action was failed. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RemoveUserGroup(Session session)
        {
            // An empty SID property means no group to remove and counts as success; errors are
            // logged and reported as NotExecuted rather than Failure.
            var parts = session["CustomActionData"].Split(new[] { ';' });
            var sidProperty = session[parts[0]];
            try
            {
                if (!string.IsNullOrEmpty(sidProperty))
                {
                    UserManagement.RemoveGroup(sidProperty, session.Log);
                }
            }
            catch (Exception exception)
            {
                session.Log("RemoveUserGroup action was failed. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.NotExecuted;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CreateUser(Session session)
        {
            // The entries name the properties for user name, password and group SID; an empty name
            // skips the work and returns Success.
            var parts = session["CustomActionData"].Split(new[] { ';' });
            var nameProperty = session[parts[0]];
            var passwordProperty = session[parts[1]];
            var groupProperty = session[parts[2]];
            try
            {
                if (!string.IsNullOrEmpty(nameProperty))
                {
                    UserManagement.CreateUser(nameProperty, passwordProperty, groupProperty, session.Log);
                }
            }
            catch (Exception exception)
            {
                session.Log("CreateUser action was failed. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RemoveUser(Session session)
        {
            // Errors are reported as NotExecuted, as in RemoveUserGroup, and an empty name does
            // nothing.
            var parts = session["CustomActionData"].Split(new[] { ';' });
            var nameProperty = session[parts[0]];
            try
            {
                if (!string.IsNullOrEmpty(nameProperty))
                {
                    UserManagement.RemoveUser(nameProperty, session.Log);
                }
            }
            catch (Exception exception)
            {
                session.Log("RemoveUser action was failed. Details:{1} {0}", exception, Environment.NewLine);
                return ActionResult.NotExecuted;
            }
            return ActionResult.Success;
        }

        private static class UserManagement
        {
            /// <summary>
            /// Matches the signature of session.Log, so that method can be passed directly.
            /// </summary>
            public delegate void Log(string message, params object[] args);

            internal static PrincipalContext Context
            {
                get
                {
                    // Each access builds a new context: the domain on a domain controller,
                    // otherwise the local machine's account store.
                    return DomainHelper.IsDomainController()
                        ? new PrincipalContext(ContextType.Domain)
                        : new PrincipalContext(ContextType.Machine, Environment.MachineName);
                }
            }

            private static DirectoryEntry LocalMachine
            {
                get
                {
                    // WinNT provider entry for this computer; the removals below delete child
                    // entries from it.
                    return new DirectoryEntry("WinNT://" + Environment.MachineName);
                }
            }

            /// <summary>
            /// An unset UserPrincipal used as the query filter leaves no property to narrow the
            /// search, so every user in the context is returned for PopulateUsers to enumerate.
            /// </summary>
            public static IEnumerable<Principal> GetUsers()
            {
                var principal = new UserPrincipal(Context); // Match all users
                var search = new PrincipalSearcher(principal);
                var users = search.FindAll();
                return users;
            }

            /// <summary>
            /// Returns the SID of the named group, creating it if needed; an existing group is
            /// returned as is, without changing its description.
            /// </summary>
            public static string CreateGroup(string name, string description, Log log)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }
                if (log == null)
                {
                    throw new ArgumentNullException("Log");
                }
                using (var group = GroupPrincipal.FindByIdentity(Context, name))
                {
                    if (group != null)
                    {
                        log("The '{0}' group already exists.", name);
                        return group.Sid.ToString();
                    }
                }
                using (var group = new GroupPrincipal(Context))
                {
                    log("The '{0}' group is needed to be created.", name);
                    group.Name = name;
                    group.Save();

                    // The underlying directory entry is read after Save, when the group exists in
                    // the store, and the description is committed to it separately.
                    var groupEntry = group.GetUnderlyingObject() as DirectoryEntry;
                    if (groupEntry != null)
                    {
                        groupEntry.InvokeSet("Description", description);
                        groupEntry.CommitChanges();
                    }
                    log("The '{0}' group was created.", name);
                    return group.Sid.ToString();
                }
            }

            /// <summary>
            /// A SID that matches no group returns quietly, so removal can be repeated.
            /// </summary>
            public static void RemoveGroup(string sid, Log log)
            {
                if (string.IsNullOrEmpty(sid))
                {
                    throw new ArgumentNullException("sid");
                }
                if (log == null)
                {
                    throw new ArgumentNullException("Log");
                }
                using (var group = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, sid))
                {
                    if (group == null)
                    {
                        return;
                    }
                    var name = group.Name;
                    var groupEntry = group.GetUnderlyingObject() as DirectoryEntry;
                    if (groupEntry != null)
                    {
                        using (var tmachine = LocalMachine)
                        {
                            // The group is deleted as a child of the local WinNT machine entry.
                            tmachine.Children.Remove(groupEntry);
                        }
                    }
                    log("The '{0}' group was deleted.", name);
                }
            }

            /// <summary>
            /// For an existing account only group membership is ensured and its password is left as
            /// is; otherwise the account is created enabled with the given password and added to
            /// the group found by SID.
            /// </summary>
            public static void CreateUser(string userName, string password, string groupSid, Log log)
            {
                using (var user = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                {
                    if (user != null)
                    {
                        var group = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, groupSid);
                        if (!group.Members.Contains(user))
                        {
                            group.Members.Add(user);
                            group.Save();
                        }
                        return;
                    }
                }
                using (var user = new UserPrincipal(Context, userName, password, true))
                {
                    // Save comes first so the account exists before the group's membership change
                    // is saved.
                    user.Save();

                    var group = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, groupSid);
                    group.Members.Add(user);

                    group.Save();
                }
                log("User '{0}' was created in group '{1}'", userName, groupSid);
            }

            /// <summary>
            /// Missing users are ignored; otherwise the account is deleted through the WinNT
            /// machine entry and logged.
            /// </summary>
            public static void RemoveUser(string userName, Log log)
            {
                using (var user = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                {
                    if (user == null)
                    {
                        return;
                    }
                    var name = user.Name;
                    var groupEntry = user.GetUnderlyingObject() as DirectoryEntry;
                    if (groupEntry != null)
                    {
                        using (var tmachine = LocalMachine)
                        {
                            tmachine.Children.Remove(groupEntry);
                        }
                    }
                    log("The '{0}' user was deleted.", name);
                }
            }

            /// <summary>
            /// Tests whether a new account could be made by creating it with the given password and
            /// deleting it at once; principal and password failures come back as their message,
            /// other exceptions reach VerifyUser and fail it.
            /// </summary>
            public static string VerifyCredentials(string userName, string password)
            {
                try
                {
                    using (var user = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                    {
                        if (user != null)
                        {
                            return ExistingUser;
                        }
                    }
                    // The true argument creates the account enabled.
                    using (var user = new UserPrincipal(Context, userName, password, true))
                    {
                        user.Save();

                        var groupEntry = user.GetUnderlyingObject() as DirectoryEntry;
                        if (groupEntry != null)
                        {
                            using (var tmachine = LocalMachine)
                            {
                                tmachine.Children.Remove(groupEntry);
                            }
                        }
                    }
                    return string.Empty;
                }
                catch (PrincipalOperationException ex)
                {
                    return ex.Message;
                }
                catch (PasswordException ex)
                {
                    return ex.Message;
                }
            }
        }
    }
}
