/*
 * Answers whether this machine is a domain controller of its current Active Directory domain and
 * what that domain is called, caching both answers in static fields after the first call. A query
 * that fails with one of the three caught exceptions is cached as a negative answer (false or an
 * empty name), so later calls do not retry it. CutDomainName reduces a dotted host name to its
 * first label.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Authentication;

namespace Custom
{
    internal static class DomainHelper
    {
        /// <summary>
        /// Null until the first call, and afterwards it holds the cached answer.
        /// </summary>
        private static bool? _isDomainController;
        private static string _domainName;

        internal static bool IsDomainController()
        {
            if (!_isDomainController.HasValue)
            {
                try
                {
                    var dcs = Domain.GetCurrentDomain().DomainControllers;
                    foreach (DomainController dc in dcs)
                    {
                        // Controller names are fully qualified, so "DC1.CORP.LOCAL" is cut to
                        // "DC1" before the case-insensitive comparison with the machine name.
                        var dcName = dc.Name.Split('.')[0];
                        if (string.Equals(dcName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                        {
                            _isDomainController = true;
                            return _isDomainController.Value;
                        }
                    }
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
            }

            return _isDomainController.Value;
        }

        internal static string GetDomainName()
        {
            // An empty string, not null, marks a failed lookup, so the failure is cached as well.
            if (_domainName == null)
            {
                try
                {
                    _domainName = Domain.GetCurrentDomain().Name;
                }
                catch (ActiveDirectoryOperationException)
                {
                    _domainName = string.Empty;
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                    _domainName = string.Empty;
                }
                catch (AuthenticationException)
                {
                    _domainName = string.Empty;
                }
            }

            return _domainName;
        }

        /// <summary>
        /// Returns "web01" for "web01.corp.local", and returns a name without dots unchanged. A
        /// null hostName throws.
        /// </summary>
        internal static string CutDomainName(string hostName)
        {
            return hostName.Split('.').First();
        }
    }
}
