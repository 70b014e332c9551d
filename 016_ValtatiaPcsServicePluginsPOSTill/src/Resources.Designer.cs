namespace Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Collections.Specialized;
    using global::System.ComponentModel;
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

    namespace My.Resources
    {
        [HideModuleName()]
        [StandardModule(), GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode()]
        internal sealed class Resources
        {
            private static ResourceManager resourceMan;
            private static CultureInfo resourceCulture;
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager
            {
                get
                {
                    if (object.ReferenceEquals(resourceMan, null))
                        resourceMan = new ResourceManager("Valtatia.PcsServicePlugins.POSTillSummaryInvoiceCreator.Resources", typeof(Resources).Assembly);
                    return resourceMan;
                }
            }

            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static CultureInfo Culture
            {
                get
                {
                    return resourceCulture;
                }

                set
                {
                    resourceCulture = value;
                }
            }
        }
    }
}
