/*
 * Decides whether license validation may be skipped because an allowed assembly is on the current
 * call stack. A static dictionary maps allow-list entries to a flag. Built-in entries are added
 * with true. Entries passed to instances of this attribute applied to the executing assembly are
 * added with false when reflection constructs them. IsCallerAllowed fills that dictionary and
 * freezes it once an attribute instance is found, then walks every stack frame and succeeds if any
 * frame's assembly full name matches any entry through MatchesToken.
 */
#nullable disable
using GrapeCity.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

/// <summary>
/// 列出允许跳过许可证验证的调用方程序集；调用堆栈中存在匹配的程序集时，验证将直接返回一个有效许可证；
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
internal sealed class AssemblyAllowListAttribute : Attribute
{
  /// <summary>
  /// Built-in entries, each an assembly name and a public key token separated by a semicolon; they
  /// get the flag true, which lets them match even frames from the executing assembly itself.
  /// </summary>
  private static readonly List<string> defaultTokens = new List<string>()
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
  /// <summary>
  /// Stays null until LoadAssemblyTokens finds at least one attribute instance; once set it refers
  /// to the same dictionary as tokens, and both loading methods then return at once.
  /// </summary>
  private static IDictionary<string, bool> activeTokens = (IDictionary<string, bool>) null;
  /// <summary>
  /// Shared by all instances: the key is an allow-list entry and the value tells whether it may
  /// match frames of the executing assembly (see MatchesToken).
  /// </summary>
  private static readonly IDictionary<string, bool> tokens = (IDictionary<string, bool>) new Dictionary<string, bool>();

  /// <summary>Initializes a new instance of the <see cref="T:AssemblyAllowListAttribute" /> class.</summary>
  /// <param name="allowedTokens">
  /// Semi-colon seperated list of allowed tokens in addition to the token used for 
  /// the FarPoint.Win.Spread, GrapeCity.Spreadsheet.WinForms, GrapeCity.Win.Spread assemblies.
  /// </param>
  public AssemblyAllowListAttribute(params string[] allowedTokens)
  {
    // Runs when GetCustomAttributes materializes the attribute; entries get false, so an entry
    // equal to a built-in one switches that built-in off for frames of the executing assembly.
    foreach (string allowedToken in allowedTokens)
      AssemblyAllowListAttribute.Tokens[allowedToken] = false;
  }

  private static IDictionary<string, bool> Tokens => AssemblyAllowListAttribute.tokens;

  /// <summary>Check whether the component can run in runtime mode</summary>
  /// <returns>true if the component can run in runtime mode, false otherwise.</returns>
  internal static bool IsCallerAllowed()
  {
    // Defaults must be added before LoadAssemblyTokens runs the attribute constructors, so that an
    // attribute entry overwrites a default one and not the other way round.
    AssemblyAllowListAttribute.AddDefaultTokens();
    AssemblyAllowListAttribute.LoadAssemblyTokens();
    // Without an attribute instance on the executing assembly there is no active list, so the
    // caller is not let through.
    if (AssemblyAllowListAttribute.activeTokens == null || AssemblyAllowListAttribute.activeTokens.Count == 0)
      return false;
    string assemblyName = Assembly.GetExecutingAssembly().FullName;
    if (string.IsNullOrEmpty(assemblyName))
      return false;
    string thisAssemblyToken = AssemblyAllowListAttribute.GetPublicKeyToken(assemblyName);
    if (string.IsNullOrEmpty(thisAssemblyToken))
      return false;
    // The walk covers this method's own frames up to the outermost caller; frames of the executing
    // assembly are checked too, but only entries flagged true can match them.
    StackFrame[] frames = new StackTrace().GetFrames();
    return frames != null && frames.Length != 0 && ((IEnumerable<StackFrame>) frames).Any<StackFrame>((Func<StackFrame, bool>) (stackFrame => AssemblyAllowListAttribute.IsAllowedFrame(stackFrame, assemblyName, thisAssemblyToken)));
  }

  private static void AddDefaultTokens()
  {
    if (AssemblyAllowListAttribute.activeTokens != null)
      return;
    foreach (string key in AssemblyAllowListAttribute.defaultTokens)
      AssemblyAllowListAttribute.Tokens[key] = true;
  }

  private static void LoadAssemblyTokens()
  {
    if (AssemblyAllowListAttribute.activeTokens != null)
      return;
    AssemblyAllowListAttribute[] assemblyScopedSettings = null;
    try
    {
      // Building the attribute instances runs the constructor, which adds their entries to tokens;
      // a failure is swallowed and leaves activeTokens null, so the next call tries again.
      assemblyScopedSettings = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyAllowListAttribute), false) as AssemblyAllowListAttribute[];
    }
    catch
    {
    }
    if (assemblyScopedSettings == null || assemblyScopedSettings.Length == 0)
      return;
    if (AssemblyAllowListAttribute.Tokens.Count == 0)
      return;
    // Publishes the filled dictionary; from now on both loaders return immediately.
    AssemblyAllowListAttribute.activeTokens = AssemblyAllowListAttribute.Tokens;
  }

  private static bool IsAllowedFrame(StackFrame period, string checkAssemblyName, string key)
  {
    string qualifiedName = AssemblyAllowListAttribute.GetFrameAssemblyName(period);
    if (string.IsNullOrEmpty(qualifiedName))
      return false;
    string frameToken = AssemblyAllowListAttribute.GetPublicKeyToken(qualifiedName);
    if (string.IsNullOrEmpty(frameToken))
      return false;
    // A frame counts as this assembly only if both its full name and its token text equal those of
    // the executing assembly.
    bool isThisAssembly = StringComparer.Ordinal.Equals(qualifiedName, checkAssemblyName) && StringComparer.Ordinal.Equals(frameToken, key);
    return ((IEnumerable<KeyValuePair<string, bool>>) AssemblyAllowListAttribute.activeTokens).Any<KeyValuePair<string, bool>>((Func<KeyValuePair<string, bool>, bool>) (token => AssemblyAllowListAttribute.MatchesToken(token.Key, qualifiedName, isThisAssembly, token.Value)));
  }

  private static string GetFrameAssemblyName(StackFrame frame)
  {
    try
    {
      // Frames whose method, reflected type or assembly is missing, or whose lookup throws, yield
      // null and are skipped by IsAllowedFrame.
      MethodBase method = frame.GetMethod();
      if ((object) method == null)
        return (string) null;
      Type reflectedType = method.ReflectedType;
      if ((object) reflectedType == null)
        return (string) null;
      Assembly assembly = reflectedType.Assembly;
      if ((object) assembly == null)
        return (string) null;
      return assembly.FullName;
    }
    catch
    {
    }
    return (string) null;
  }

  private static string GetPublicKeyToken(string fullName)
  {
    int num = fullName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
    // Example: for a name ending in ', PublicKeyToken=abc' the result is 'PublicKeyToken=abc'; a
    // name without the marker gives null, which callers treat as no match.
    return num != -1 ? fullName.Substring(num) : (string) null;
  }

  private static bool MatchesToken(string authorizedNames, string frameAssemblyName, bool isThisAssembly, bool optIn)
  {
    // Entries added through the attribute constructor carry false, so they never let a frame of
    // the executing assembly through.
    if (isThisAssembly && !optIn)
      return false;
    string[] strArray = authorizedNames.Split(';');
    if (strArray == null && strArray.Length == 0)
      return false;
    int num1 = 0;
    foreach (string str in strArray)
    {
      num1 = frameAssemblyName.IndexOf(str, num1, StringComparison.OrdinalIgnoreCase);
      if (num1 == -1)
        break;
      num1 += str.Length;
    }
    return num1 >= 0;
  }
}
