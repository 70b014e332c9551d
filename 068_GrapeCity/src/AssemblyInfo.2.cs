using System;

using System.Reflection;

using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("")]

[assembly: AssemblyDescription("")]

[assembly: AssemblyConfiguration("")]

[assembly: AssemblyCompany("")]

[assembly: AssemblyProduct("")]

[assembly: AssemblyCopyright("Copyright (c) Example Vendor. All rights reserved.")]

[assembly: AssemblyTrademark("")]

[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(true)]
[assembly: AssemblyVersion("15.0.3.0")]
[assembly: AssemblyKeyFile("AssemblyLinked/QuaveRen.snk")]
[assembly: AssemblyKeyName("")]
[assembly: AssemblyDelaySign(false)]
[assembly: System.Runtime.InteropServices.ComVisible(false)]
[assembly: System.Runtime.InteropServices.Guid("bf9682ea-7ac3-47b3-b21f-3fc921dda3e9")]
