using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Implements XML node description.
	/// </summary>
	internal interface IXmlNodeDescription
	{
		/// <summary>
		/// Gets a value that represents XML node name.
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Gets a collection that represents XML node attributes by name and value.
		/// </summary>
		IDictionary<string, string> Attributes { get; }
	}

	/// <summary>
	/// Defines constants map project kind GUIDs to programming language names.
	/// </summary>
	internal static class ProjectKindGuid
	{
	    /// <summary>
	    /// Language GUIDs from the code model for Visual Basic and C#.
	    /// </summary>
	    public const string VisualBasic = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
	    public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
	    /// <summary>
	    /// Project kind GUIDs for web site, web application and Silverlight projects.
	    /// </summary>
	    public const string StrProjectKindWebSite = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
	    public const string StrProjectKindWebApplication = "{349c5851-65df-11da-9384-00065b846f21}";
	    public const string StrProjectKindSilverlight = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";
	}
}
