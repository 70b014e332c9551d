namespace Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator.My
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Collections.Specialized;
    using global::System.ComponentModel;
    using global::System.ComponentModel.Design;
    using global::System.Configuration;
    using global::System.Data;
    using global::System.Diagnostics;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Resources;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.Versioning;
    using global::System.Security.Permissions;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Xml;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;

    [DebuggerNonUserCode()]
    [HideModuleName()]
    [StandardModule()]
    internal sealed class MySettingsProperty
    {
        [HelpKeywordAttribute("My.Settings")]
        internal static global::Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator.My.MySettings Settings
        {
            get
            {
                return global::Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator.My.MySettings.Default;
            }
        }
    }
}
