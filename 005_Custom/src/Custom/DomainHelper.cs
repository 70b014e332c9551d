/*
 * Answers Active Directory questions about the local machine: whether it is a domain controller
 * and what the current domain name is. Each answer is cached in a static field for the lifetime of
 * the process. Directory errors are turned into false or an empty name instead of being thrown.
 * CutDomainName trims a host name to its first label.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Authentication;

namespace Custom
{
    internal static class DomainHelper
    {
        /// <summary>
        /// This is null until the first call, and afterwards every call returns the cached value
        /// without querying the directory.
        /// </summary>
        private static bool? _isDomainController;

        internal static bool IsDomainController()
        {
            if (_isDomainController.HasValue) return _isDomainController.Value;
        
            try
            {
                var domains = Domain.GetCurrentDomain().DomainControllers;
                foreach (DomainController item in domains)
                {
                    // Compares the short controller name with the NetBIOS machine name,
                    // case-insensitively.
                    var name = item.Name.Split('.')[0];
                    if (!string.Equals(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase)) continue;
                    _isDomainController = true;
                    return _isDomainController.Value;
                }

                // Reached when no controller name matched, as on a member server.
                _isDomainController = false;
            }
            catch (ActiveDirectoryOperationException)
            {
                _isDomainController = false;
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                _isDomainController = false;
            }
            catch (AuthenticationException)
            {
                _isDomainController = false;
            }
            return _isDomainController.Value;
        }
        
        /// <summary>
        /// Null means the domain has not been queried yet. An empty string caches a failed lookup,
        /// so a machine outside a domain is queried only once.
        /// </summary>
        private static string _domainName;
        internal static string GetDomainName()
        {
            if (_domainName == null)
            {
                try
                {
                    _domainName = Domain.GetCurrentDomain().Name;
                }
                catch (ActiveDirectoryOperationException)
                {
                    _domainName = String.Empty;
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                    _domainName = String.Empty;
                }
                catch (AuthenticationException)
                {
                    _domainName = String.Empty;
                }
            }
            return _domainName;
        }
        
        internal static string CutDomainName(string hostName)
        {
            // For example, 'srv01.corp.local' gives 'srv01', and a name without dots is returned
            // unchanged.
            return hostName.Split('.')[0];
        }
    }
}
