/*
 * Answers whether any method on the current call stack comes from an assembly named in a token
 * table. Tokens come from a fixed list, stored as known, and from the arguments of
 * SpreadLicenseAttribute instances on the executing assembly, stored as declared. The table
 * becomes active only once at least one such attribute exists. Each frame's assembly full name is
 * then tested against every active token, and declared tokens are ignored for frames of the
 * executing assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
internal sealed class SpreadLicenseAttribute : Attribute
{
	/// <summary>
	/// Each entry is an assembly simple name and a PublicKeyToken part, separated by ';'.
	/// MatchesToken looks for these parts in order within an assembly full name.
	/// </summary>
	private static readonly List<string> KnownTokens = new List<string>
	{
		"FarPoint.Win.Spread;PublicKeyToken=327c3516b1b18457",
		"FarPoint.Win.Spread;PublicKeyToken=a5fa960294d899e7",
		"GrapeCity.Spreadsheet.WinForms;PublicKeyToken=327c3516b1b18457",
		"GrapeCity.Spreadsheet.WinForms;PublicKeyToken=a5fa960294d899e7",
		"GrapeCity.Win.Spread;PublicKeyToken=327c3516b1b18457",
		"GrapeCity.Win.Spread;PublicKeyToken=a5fa960294d899e7",
		"FarPoint.SpreadDesigner;PublicKeyToken=327c3516b1b18457",
		"FarPoint.SpreadDesigner;PublicKeyToken=a5fa960294d899e7"
	};

	private static IDictionary<string, bool> activeTokens = null;

	/// <summary>
	/// Shared by every instance: the value is true for a known token and false for a declared one.
	/// </summary>
	private static readonly IDictionary<string, bool> tokenTable = new Dictionary<string, bool>();

	private static IDictionary<string, bool> AssemblyTokens
	{
		get
		{
			return tokenTable;
		}
	}

	/// <summary>
	/// Runs when reflection materialises attribute instances, so the attribute read in
	/// ActivateTokens is what adds declared tokens. A token that is both declared and known ends
	/// false, because this runs after RegisterKnownTokens.
	/// </summary>
	public SpreadLicenseAttribute(params string[] assemblyTokens)
	{
		foreach (string key in assemblyTokens)
		{
			AssemblyTokens[key] = false;
		}
	}

	/// <summary>
	/// Known tokens are written first; reading the attributes then adds the declared ones. Returns
	/// false when no attribute is declared, when this assembly's name has no PublicKeyToken part,
	/// or when no frame matches.
	/// </summary>
	internal static bool IsCallerLicensed()
	{
		RegisterKnownTokens();
		ActivateTokens();
		if (activeTokens == null || activeTokens.Count == 0)
		{
			return false;
		}
		string thisAssemblyQualifiedName = Assembly.GetExecutingAssembly().FullName;
		if (string.IsNullOrEmpty(thisAssemblyQualifiedName))
		{
			return false;
		}
		string thisAssemblyToken = GetPublicKeyToken(thisAssemblyQualifiedName);
		if (string.IsNullOrEmpty(thisAssemblyToken))
		{
			return false;
		}
		StackFrame[] frames = new StackTrace().GetFrames();
		if (frames == null || frames.Length == 0)
		{
			return false;
		}
		return frames.Any((StackFrame stackFrame) => IsLicensedFrame(stackFrame, thisAssemblyQualifiedName, thisAssemblyToken));
	}

	private static void RegisterKnownTokens()
	{
		if (activeTokens != null)
		{
			return;
		}
		foreach (string token in KnownTokens)
		{
			AssemblyTokens[token] = true;
		}
	}

	/// <summary>
	/// activeTokens stays null, and both steps repeat on later calls, until attributes are found
	/// and the table is non-empty; after that both steps return at once. A failed attribute read
	/// counts as no attributes.
	/// </summary>
	private static void ActivateTokens()
	{
		if (activeTokens != null)
		{
			return;
		}
		SpreadLicenseAttribute[] array = null;
		try
		{
			array = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(SpreadLicenseAttribute), inherit: false) as SpreadLicenseAttribute[];
		}
		catch
		{
		}
		if (array == null || array.Length == 0)
		{
			return;
		}
		if (AssemblyTokens.Count == 0)
		{
			return;
		}
		activeTokens = AssemblyTokens;
	}

	private static bool IsLicensedFrame(StackFrame frame, string assemblyName, string assemblyToken)
	{
		string stackFrameAssemblyQualifiedName = GetAssemblyName(frame);
		if (string.IsNullOrEmpty(stackFrameAssemblyQualifiedName))
		{
			return false;
		}
		string stackFrameToken = GetPublicKeyToken(stackFrameAssemblyQualifiedName);
		if (string.IsNullOrEmpty(stackFrameToken))
		{
			return false;
		}
		// A frame counts as this assembly only when both its full name and its token part equal
		// this assembly's. For such frames MatchesToken rejects declared tokens.
		bool isThisAssembly = string.Equals(stackFrameAssemblyQualifiedName, assemblyName) && string.Equals(stackFrameToken, assemblyToken);
		return activeTokens.Any((KeyValuePair<string, bool> token) => MatchesToken(token.Key, stackFrameAssemblyQualifiedName, isThisAssembly, token.Value));
	}

	private static string GetAssemblyName(StackFrame frame)
	{
		try
		{
			MethodBase method = frame.GetMethod();
			if (method == null)
			{
				return null;
			}
			Type reflectedType = method.ReflectedType;
			if (reflectedType == null)
			{
				return null;
			}
			Assembly assembly = reflectedType.Assembly;
			if (assembly == null)
			{
				return null;
			}
			return assembly.FullName;
		}
		catch
		{
		}
		return null;
	}

	/// <summary>
	/// Returns the tail from the last "PublicKeyToken=", compared case-insensitively, or null when
	/// there is none. Example: "A, Culture=neutral, PublicKeyToken=abc" gives "PublicKeyToken=abc".
	/// </summary>
	private static string GetPublicKeyToken(string assemblyName)
	{
		int num = assemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
		if (num == -1)
		{
			return null;
		}
		return assemblyName.Substring(num);
	}

	/// <summary>
	/// Each part is searched case-insensitively, starting after the previous match. Example: token
	/// "A;PublicKeyToken=abc" against "A, Culture=neutral, PublicKeyToken=abc" finds "A" at 0 and
	/// moves num to 1. It then finds the token part later, so num stays non-negative and the token
	/// matches. A part that is not found sets num to -1 and stops the loop.
	/// </summary>
	private static bool MatchesToken(string token, string assemblyName, bool isThisAssembly, bool isKnown)
	{
		if (isThisAssembly && !isKnown)
		{
			return false;
		}
		string[] array = token.Split(';');
		if (array == null && array.Length == 0)
		{
			return false;
		}
		int num = 0;
		string[] array2 = array;
		foreach (string value in array2)
		{
			num = assemblyName.IndexOf(value, num, StringComparison.OrdinalIgnoreCase);
			if (num == -1)
			{
				break;
			}
			num += value.Length;
		}
		return num >= 0;
	}
}
