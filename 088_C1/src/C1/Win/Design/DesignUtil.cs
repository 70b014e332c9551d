/*
 * Helpers for telling design-time hosting from normal runtime. One method reads the host's
 * debugger mode through reflection on the EnvDTE assembly. It obtains that assembly through the
 * designer's type resolution service, so no compile-time reference is needed. The other checks the
 * license usage mode and then the entry assembly name. It caches the answer for the rest of the
 * process.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;

namespace C1.Win.Design
{
    internal static class DesignUtil
    {
        /// <summary>
        /// Null until the first IsInDesignMode call; after that, the stored answer is returned with
        /// no further checks.
        /// </summary>
        private static bool? _designMode;

        /// <summary>
        /// Returns false whenever a service, assembly, type or project item is missing. Only a
        /// debugger mode other than design mode gives true.
        /// </summary>
        public static bool InDebugMode(IDesignerHost dh)
        {
            var rs = dh.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;

            if (rs == null)
                return false;

            var an = new AssemblyName();
            an.Name = "EnvDTE";
            var a = rs.GetAssembly(an, false);

            if (a == null)
                return false;

            Type piType = a.GetType("EnvDTE.ProjectItem", false, false),
                projectType = a.GetType("EnvDTE.Project", false, false),
                dteType = a.GetType("EnvDTE._DTE", false, false);

            // Falls back to the DTE type when _DTE is missing or has no declared members.
            if (dteType == null || dteType.GetTypeInfo().DeclaredMembers.Count() == 0)
                dteType = a.GetType("EnvDTE.DTE", false, false);

            Type debuggerType = a.GetType("EnvDTE.Debugger", false, false),
                debugModeType = a.GetType("EnvDTE.dbgDebugMode", false, false);

            if (piType == null || projectType == null || dteType == null || debuggerType == null || debugModeType == null)
                return false;

            object ppProject, ppDTE, debugger, currDbgMode;
            object pi = dh.GetService(piType);
            if (pi == null)
                return false;

            // Walks property getters from the project item to its project, then to DTE, then to
            // the debugger, and reads the current mode.
            ppProject = piType.GetMethod("get_ContainingProject").Invoke(pi, null);
            ppDTE = projectType.GetMethod("get_DTE").Invoke(ppProject, null);
            debugger = dteType.GetMethod("get_Debugger").Invoke(ppDTE, null);
            currDbgMode = debuggerType.GetMethod("get_CurrentMode").Invoke(debugger, null);

            // The mode is compared by enum name, so any other mode, such as a run or break mode,
            // counts as debugging.
            if (Enum.GetName(debugModeType, currDbgMode) == "dbgDesignMode")
                return false;

            return true;
        }

        public static bool IsInDesignMode()
        {
            if (_designMode == null)
            {
                // The license check comes first. Only when it reports runtime are the entry
                // assembly names examined.
                if (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    _designMode = true;
                    return true;
                }
                else
                {
                    var asm = Assembly.GetEntryAssembly()?.FullName;
                    if (!string.IsNullOrEmpty(asm))
                    {
                        // Matches a DesignToolsServer assembly signed with the given public key
                        // token.
                        if (asm.StartsWith("DesignToolsServer") && asm.EndsWith("PublicKeyToken=31bf3856ad364e35"))
                        {
                            _designMode = true;
                            return true;
                        }
                        else if(asm.ToLower().Equals("devenv.exe"))
                        {
                            _designMode = true;
                            return true;
                        }
                    }
                    // False is stored only after every check has failed.
                    _designMode = false;
                }
            }
            return _designMode.Value;
        }
    }
}
