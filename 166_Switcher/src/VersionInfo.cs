#region Using directives
using System;
using System.Windows.Forms;
#endregion

/// <summary>
/// Version numbers are broken up into three parts: major, minor,
/// and build. The major and minor make up the overall version number
/// of the product. It is generally displayed like x.y (x.ybeta for
/// betas). The build (or revision) number is incremented for
/// every build. This number along with the product/UI combination
/// make up a unique identifier for a build.
/// </summary>
internal static class VersionInfo 
{
	/// <summary>Full version number, "13.3.18800.0"</summary>
	public const  string Version         = "13.3.18800.0";
}
