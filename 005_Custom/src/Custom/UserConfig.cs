/*
 * Installer custom actions that list, check, create and remove local or domain accounts and
 * groups. Each action reads its inputs from CustomActionData, usually as a semicolon list naming
 * other session properties to read. Each action hands the account work to the nested
 * UserManagement class. VerifyUser reports its verdict by setting a named property to Valid or
 * Invalid and showing a message box, keeping Failure for unexpected exceptions. CreateUserGroup
 * stores the group SID in a property, which CreateUser and RemoveUserGroup then take as their
 * group identifier.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Custom
{
    public static class UserConfig
    {
        /// <summary>
        /// Sentinel that VerifyCredentials returns when the account name is already taken.
        /// VerifyUser compares against it to tell that case apart from a real error message.
        /// </summary>
        private const string ExistingUser = "ExistingUser";

        [CustomAction]
        public static ActionResult PopulateUsers(Session session)
        {
            // In this action CustomActionData carries only the name of the combo box property to
            // fill.
            var targetPropertyName = session["CustomActionData"];
            session.Log("The {0} target is needed to be populated by users.", targetPropertyName);

            try
            {
                // Rows already listed for that property are deleted first, so repeated runs do not
                // pile up duplicate entries.
                using (var deleteParameters = new Record(new object[] { targetPropertyName }))
                {
                    session.Database.Execute("DELETE FROM ComboBox WHERE Property = ?", deleteParameters);
                }

                using (var view = session.Database.OpenView("SELECT * FROM ComboBox"))
                {
                    var principals = UserManagement.GetUsers();
                    var order = 1;
                    foreach (var item in principals)
                    {
                        // Record fields follow the ComboBox table columns: property, order, value
                        // and text. The property receives the account name, while the list shows
                        // the display name.
                        using (var record = new Record(4))
                        {
                            record[1] = targetPropertyName;
                            record[2] = ++order;
                            record[3] = item.SamAccountName;
                            record[4] = item.Name;
                            // InsertTemporary adds the row for the current session only, without
                            // persisting it to the installer database.
                            view.InsertTemporary(record);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The {1} placeholder puts a newline before the exception text.
                session.Log("PopulateUsers action was failed. Details:{1} {0}", ex, Environment.NewLine);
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
                // CustomActionData is a semicolon list: a display name used in messages, the name
                // of the result property, then the names of properties holding the account type,
                // user name, password and confirmation. Two optional entries name another account
                // and password to compare with. Fewer than six entries throw, and the action
                // returns Failure.
                var properties = session["CustomActionData"].Split(';');
                var principalName = properties[0];
                var validationProperty = properties[1];
                var useNewUser = session[properties[2]];
                var userName = session[properties[3]];
                var userPassword = session[properties[4]];
                var userPasswordConfirmed = session[properties[5]];

                // Blank passwords are allowed only when the LSA value limitblankpassworduse reads
                // 0. An absent value defaults to "1" (not allowed), a missing Lsa key counts as
                // allowed, and a read exception keeps false.
                var emptyPasswordAllowed = false;
                try
                {
                    var lsa = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Lsa");
                    emptyPasswordAllowed = (lsa != null ? lsa.GetValue("limitblankpassworduse", "1").ToString() : "0") == "0";
                }
                catch
                {
                    /* lets try the users management */
                }

                // Predefined accounts are exempt from this check. The other types have a blank
                // password rejected by setting Invalid and returning Success, so validation
                // outcomes never abort the action.
                if (string.IsNullOrEmpty(userPassword) && !emptyPasswordAllowed && useNewUser != "Predefined")
                {
                    TopmostMessageBox.Show(Resources.UserConfig_EmptyPassword, Resources.QuaveRen9ServerInstaller);
                    session[validationProperty] = "Invalid";
                    return ActionResult.Success;
                }

                // When both accounts use the same user name, their passwords must match.
                if (properties.Length > 6)
                {
                    session.Log("VerifyUser: parts more than 6");
                    var otherUserName = session[properties[6]];
                    var otherPassword = session[properties[7]];
                    if ((otherUserName == userName) && (otherPassword != userPassword))
                    {
                        TopmostMessageBox.Show(Resources.UserConfig_PasswordsAreDifferentForServices, Resources.QuaveRen9ServerInstaller);
                        session[validationProperty] = "Invalid";
                        return ActionResult.Success;
                    }
                }
                session.Log("VerifyUser: start processing");
                // A result property already holding Invalid ends the check here, without showing
                // more messages.
                if (session[validationProperty] == "Invalid")
                    return ActionResult.Success;

                switch (useNewUser)
                {
                    case "Predefined":
                        // Predefined is valid only when the name equals one of the three WiX
                        // built-in account properties. Any other name leaves the result property
                        // unchanged.
                        if (Equals(userName, session["WIX_ACCOUNT_LOCALSERVICE"]) ||
                            Equals(userName, session["WIX_ACCOUNT_NETWORKSERVICE"]) ||
                            Equals(userName, session["WIX_ACCOUNT_LOCALSYSTEM"]))
                        {
                            session[validationProperty] = "Valid";
                        }
                        break;
                    case "Existing":
                        try
                        {
                            // ValidateCredentials checks name and password against the context
                            // chosen by UserManagement.Context. A false result is treated as a
                            // wrong password.
                            if (UserManagement.Context.ValidateCredentials(userName, userPassword))
                            {
                                session[validationProperty] = "Valid";
                            }
                            else
                            {
                                TopmostMessageBox.Show(string.Format(Resources.UserConfig_InvalidPassword, principalName), Resources.QuaveRen9ServerInstaller);
                                session[validationProperty] = "Invalid";
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception here is reported to the user as a disabled account or
                            // an expired password, and the action still returns Success.
                            TopmostMessageBox.Show(string.Format(Resources.UserConfig_UserIsDisabledOrPasswordIsExpired, userName), Resources.QuaveRen9ServerInstaller);
                            session[validationProperty] = "Invalid";
                            session.Log("VerifyCredentials in VerifyUser action encountered an error. Details:{1} {0}", ex, Environment.NewLine);
                        }
                        break;
                    case "New":
                        // A new account needs a non-empty password and a matching confirmation. It
                        // then goes through a trial creation in VerifyCredentials, which returns
                        // ExistingUser, an error message or an empty string.
                        if (string.IsNullOrEmpty(userPassword))
                        {
                            TopmostMessageBox.Show(string.Format(Resources.UserConfig_BlankPassword, principalName), Resources.QuaveRen9ServerInstaller);
                            session[validationProperty] = "Invalid";
                        }
                        else if (userPassword != userPasswordConfirmed)
                        {
                            TopmostMessageBox.Show(string.Format(Resources.UserConfig_PasswordsDontMatch, principalName), Resources.QuaveRen9ServerInstaller);
                            session[validationProperty] = "Invalid";
                        }
                        else
                        {
                            var result = UserManagement.VerifyCredentials(userName, userPassword);
                            if (result == ExistingUser)
                            {
                                TopmostMessageBox.Show(Resources.UserConfig_UserAlreayExists, Resources.QuaveRen9ServerInstaller, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                session[validationProperty] = "Invalid";
                            }
                            else if (!string.IsNullOrEmpty(result))
                            {
                                // The directory error message is appended, so the user sees why
                                // the name or password was rejected.
                                TopmostMessageBox.Show(Resources.UserConfig_IncorrectCredentials + Environment.NewLine + result, Resources.QuaveRen9ServerInstaller);
                                session[validationProperty] = "Invalid";
                            }
                            else
                            {
                                session[validationProperty] = "Valid";
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                session.Log("VerifyUser action encountered an error. Details:{1} {0}", ex, Environment.NewLine);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CreateUserGroup(Session session)
        {
            // The entries are: the property holding the group name, a literal description, and the
            // property that receives the group SID string.
            var customActionData = session["CustomActionData"].Split(';');
            var name = session[customActionData[0]];
            var description = customActionData[1];
            var returnPropertyName = customActionData[2];

            try
            {
                // A SID is returned whether the group was found or created, so the return property
                // is filled on either path.
                session[returnPropertyName] = UserManagement.CreateGroup(name, description, session.Log);
            }
            catch (Exception ex)
            {
                session.Log("CreateUserGroups action was failed. Details:{1} {0}", ex, Environment.NewLine);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RemoveUserGroup(Session session)
        {
            var customActionData = session["CustomActionData"].Split(';');
            // The first entry names the property holding the SID of the group to remove. An empty
            // value skips removal.
            var groupNameProp = session[customActionData[0]];

            try
            {
                if (!string.IsNullOrEmpty(groupNameProp))
                {
                    UserManagement.RemoveGroup(groupNameProp, session.Log);
                }
            }
            catch (Exception ex)
            {
                session.Log("RemoveUserGroup action was failed. Details:{1} {0}", ex, Environment.NewLine);
                // Errors during removal return NotExecuted rather than Failure, unlike the create
                // actions.
                return ActionResult.NotExecuted;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult CreateUser(Session session)
        {
            // The entries name the properties holding the user name, the password and the SID of
            // the target group. An empty user name skips the action.
            var customActionData = session["CustomActionData"].Split(';');
            var userName = session[customActionData[0]];
            var password = session[customActionData[1]];
            var groupSid = session[customActionData[2]];

            try
            {
                if (!string.IsNullOrEmpty(userName))
                {
                    UserManagement.CreateUser(userName, password, groupSid, session.Log);
                }
            }
            catch (Exception ex)
            {
                session.Log("CreateUser action was failed. Details:{1} {0}", ex, Environment.NewLine);
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RemoveUser(Session session)
        {
            var customActionData = session["CustomActionData"].Split(';');
            var userName = session[customActionData[0]];

            try
            {
                if (!string.IsNullOrEmpty(userName))
                {
                    UserManagement.RemoveUser(userName, session.Log);
                }
            }
            catch (Exception ex)
            {
                session.Log("RemoveUser action was failed. Details:{1} {0}", ex, Environment.NewLine);
                return ActionResult.NotExecuted;
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// Wraps System.DirectoryServices account management. Every lookup and change goes through
        /// the context returned by Context, and deletions go through the WinNT machine entry.
        /// </summary>
        private static class UserManagement
        {
            public delegate void Log(string message, params object[] args);

            /// <summary>
            /// A new context is built on every access: the local machine's accounts, or the domain
            /// when DomainHelper reports a domain controller.
            /// </summary>
            internal static PrincipalContext Context
            {
                get
                {
                    if (!DomainHelper.IsDomainController())
                    {
                        return new PrincipalContext(ContextType.Machine, Environment.MachineName);
                    }
                    return new PrincipalContext(ContextType.Domain);
                }
            }

            private static DirectoryEntry LocalMachine
            {
                // WinNT provider entry for this machine. Removing a child from its Children
                // collection deletes that account from the machine.
                get { return new DirectoryEntry("WinNT://" + Environment.MachineName); }
            }

            public static IEnumerable<Principal> GetUsers()
            {
                // A UserPrincipal with no properties set acts as a query-by-example that matches
                // every user in the context.
                var principal = new UserPrincipal(Context);
                var searcher = new PrincipalSearcher(principal);
                return searcher.FindAll();
            }

            public static string CreateGroup(string name, string description, Log log)
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");
                if (log == null)
                    throw new ArgumentNullException("Log");

                // An existing group with that name is reused and its SID returned, and its
                // description is not changed.
                using (var group = GroupPrincipal.FindByIdentity(Context, name))
                {
                    if (group != null)
                    {
                        log("The '{0}' group already exists.", name);
                        return group.Sid.ToString();
                    }
                }

                using (var principal = new GroupPrincipal(Context))
                {
                    log("The '{0}' group is needed to be created.", name);
                    principal.Name = name;
                    principal.Save();

                    // The description is written through the underlying directory entry only after
                    // the group has been saved, and needs its own CommitChanges.
                    var directoryEntry = principal.GetUnderlyingObject() as DirectoryEntry;
                    if (directoryEntry != null)
                    {
                        directoryEntry.InvokeSet("Description", new object[] {description});
                        directoryEntry.CommitChanges();
                    }

                    log("The '{0}' group was created.", name);
                    return principal.Sid.ToString();
                }
            }

            public static void RemoveGroup(string sid, Log log)
            {
                if (string.IsNullOrEmpty(sid))
                    throw new ArgumentNullException("sid");
                if (log == null)
                    throw new ArgumentNullException("Log");

                // A SID that matches no group is ignored, so a second removal does nothing.
                using (var group = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, sid))
                {
                    if (group == null)
                        return;

                    var name = group.Name;
                    var directoryEntry = group.GetUnderlyingObject() as DirectoryEntry;
                    if (directoryEntry != null)
                    {
                        using (var machine = LocalMachine)
                        {
                            machine.Children.Remove(directoryEntry);
                        }
                    }
                    log("The '{0}' group was deleted.", name);
                }
            }

            public static void CreateUser(string userName, string password, string groupSid, Log log)
            {
                // For an existing account the password argument is not used. The account is added
                // to the group only if it is not already a member, and nothing is logged.
                using (var principal = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                {
                    if (principal != null)
                    {
                        var principalGroup = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, groupSid);
                        if (!principalGroup.Members.Contains(principal))
                        {
                            principalGroup.Members.Add(principal);
                            principalGroup.Save();
                        }
                        return;
                    }
                }

                // The fourth argument creates the account enabled. It is saved before being added
                // to the group looked up by SID.
                using (var principal = new UserPrincipal(Context, userName, password, true))
                {
                    principal.Save();

                    var group = GroupPrincipal.FindByIdentity(Context, IdentityType.Sid, groupSid);
                    group.Members.Add(principal);
                    group.Save();
                }

                log("User '{0}' was created in group '{1}'", userName, groupSid);
            }

            public static void RemoveUser(string userName, Log log)
            {
                using (var principal = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                {
                    if (principal == null)
                        return;

                    var name = principal.Name;
                    var directoryEntry = principal.GetUnderlyingObject() as DirectoryEntry;
                    if (directoryEntry != null)
                    {
                        using (var machine = LocalMachine)
                        {
                            machine.Children.Remove(directoryEntry);
                        }
                    }
                    log("The '{0}' user was deleted.", name);
                }
            }

            public static string VerifyCredentials(string userName, string password)
            {
                string result;
                try
                {
                    // Rather than checking name and password rules itself, this method creates a
                    // real enabled account and deletes it right away. A password that breaks the
                    // system's policy makes Save throw PasswordException.
                    using (var principal = UserPrincipal.FindByIdentity(Context, IdentityType.SamAccountName, userName))
                    {
                        if (principal != null)
                            return ExistingUser;
                    }

                    using (var principal = new UserPrincipal(Context, userName, password, true))
                    {
                        principal.Save();

                        var directoryEntry = principal.GetUnderlyingObject() as DirectoryEntry;
                        if (directoryEntry != null)
                        {
                            using (var machine = LocalMachine)
                            {
                                machine.Children.Remove(directoryEntry);
                            }
                        }
                    }

                    // An empty string means the trial account was created and removed without
                    // error.
                    result = string.Empty;
                }
                catch (PrincipalOperationException ex)
                {
                    result = ex.Message;
                }
                catch (PasswordException ex)
                {
                    result = ex.Message;
                }
                return result;
            }
        }
    }
}
