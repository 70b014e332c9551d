/*
 * One parsed wildcard element: Type is one of the four constants, and Pattern holds the single
 * literal character of a NORMAL token and an empty string for every other type.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
#pragma warning disable CS1591 // 공개된 형식 또는 멤버에 대한 XML 주석이 없습니다.
namespace GrapeCity.CalcEngine
{
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public struct WildcardToken
  {
    public const int WILDCARD_TYPE_MULTI = 0;
    public const int WILDCARD_TYPE_SINGLE = 1;
    public const int WILDCARD_TYPE_NORMAL = 2;
    /// <summary>
    /// Marks the end of a token list; ParseTokens appends one to every list.
    /// </summary>
    public const int WILDCARD_TYPE_NULL = 3;

    public int Type;
    internal string Pattern;

    public WildcardToken(int type)
    {
      Type = type;
      Pattern = "";
    }
    public WildcardToken(char token)
    {
      Type = WILDCARD_TYPE_NORMAL;
      Pattern = token.ToString();
    }
  }
}
