static class ProductInfo
{
	public const string ProductName = "Spread";
	public const string ProductEdition = "for Windows Forms";
	public const string ProductVersion = "19.1";
	public const string ProductMajorVersion = "19";
	/// <summary>
	/// HelpRegistryKeyWow6432 is the same key under the Wow6432Node branch, where 32-bit views of
	/// the registry are stored on 64-bit Windows.
	/// </summary>
	public const string HelpRegistryKey = @"Software\Microsoft\Windows\HTML Help";
	public const string HelpRegistryKeyWow6432 = @"Software\Wow6432Node\Microsoft\Windows\HTML Help";
	/// <summary>
	/// Joins to "Docs\Windows Forms\", with a trailing separator so a file name can be appended
	/// directly.
	/// </summary>
	public const string DocsFolderName = "Docs" + @"\Windows Forms" + @"\";
	/// <summary>
	/// Begins with a separator, so it is appended to a base path rather than used alone.
	/// </summary>
	public const string HelpFolderName = @"\SpreadWin19" + @"\Help" + @"\";
	public const string FullProductTitle = "Spread for Windows Forms";
	public const string InstallRegistryFolder = @"\MESCIUS\Spread.NET 19";
	public const string ProductNameWithVersion = "Spread for Windows Forms 19";
	public const string CopyrightFrom2004Full = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string FirstReleaseYear = "2002";
	public const string ProductTitle = "Spread for Windows Forms 19";
	public const string CopyrightFrom2004Short = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string CopyrightFrom2003Full = "Copyright © 2003-2026 SOLDENIX inc.";
	public const string CopyrightFrom2002Full = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string CopyrightFrom2003Short = "Copyright © 2003-2026 SOLDENIX inc.";
	public const string CopyrightFrom2007 = "Copyright © 2007-2026 SOLDENIX inc.";
	public const string CopyrightFrom2002Short = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string CopyrightFrom2006 = "Copyright © 2006-2026 SOLDENIX inc.";
	public const string CopyrightFrom2002Alt = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string CopyrightFrom2004Alt = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string CopyrightFrom2004Alt2 = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string CopyrightFrom2004Alt3 = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string CopyrightFrom2004Alt4 = "Copyright © 2004-2026 SOLDENIX inc.";
	public const string CopyrightFrom2005 = "Copyright © 2005-2026 SOLDENIX inc.";
	public const string CopyrightFrom2002Alt2 = "Copyright © 2002-2026 SOLDENIX inc.";
	public const string InstallDirRegistryPath = "FarPoint.Win.Spread\\v19.1.20264.0\\InstallDir";
	public const string DesignerProductName = "Spread Designer for Windows Forms";
}
