/*
 * Decides whether a calling assembly may use this assembly's internals. It compares the caller's
 * public key, as uppercase hex, with the PublicKey= part of each InternalsVisibleTo attribute
 * declared here. The executing assembly itself always passes, and any exception during the check
 * yields false.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Linq;

/// <summary>
/// フレンドアセンブリの判定を行います。
/// </summary>
internal sealed class FriendAssemblyChecker
{
    /// <summary>
    /// 指定したアセンブリからJPAddressへのフレンドアクセスが許可されているかどうかを取得します。
    /// </summary>
    internal static bool IsFriendAssembly(Assembly callingAssembly)
    {
        if (callingAssembly == null)
        {
            throw new ArgumentNullException("callingAssembly");
        }

        try
        {
			if (callingAssembly == Assembly.GetExecutingAssembly())
			{
				return true;
			}

            var att = (InternalsVisibleToAttribute[])Assembly.GetExecutingAssembly().
                GetCustomAttributes(typeof(InternalsVisibleToAttribute), false);

            var publicKey = string.Join("", callingAssembly.GetName().GetPublicKey()
                .Select(n => n.ToString("x2"))).ToUpper();

            for (var i = 0; i < att.Length; i++)
            {
                var attName = att[i].AssemblyName;

                // 公開キーを取得
                var keyStart = attName.LastIndexOf("PublicKey=");
                // An attribute without a PublicKey= part ends the search with false, even if a
                // later attribute would match.
                if (keyStart < 0)
                {
                    return false;
                }

                // 10 is the length of "PublicKey=", so only the key text after it is compared,
                // both sides uppercased.
                var allow = attName.Substring(keyStart + 10).ToUpperInvariant();
                if (string.CompareOrdinal(publicKey, allow) == 0)
                {
                    return true;
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }
}
