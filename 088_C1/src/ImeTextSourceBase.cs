/*
 * Finds and caches a license for product type T, separately for design time and run time, and per
 * thread. Design time reads a key file and an encoded start-date file from a per-machine or
 * per-user data folder. Run time searches ".gclicx" resources of the entry assembly and then of
 * every loaded assembly for a line that starts with the product GUID. That line is accepted only
 * if its encoded target text names the assembly by public key token or module name. After the
 * run-time search it may also trigger DiagnosticLog.
 */
using GrapeCity.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

#nullable enable

static class ImeTextSourceBase<T> where T : LicensedProduct2, new()
{
    /// <summary>
    /// ThreadStatic, and the class is generic, so each thread and each T build and keep their own
    /// license object.
    /// </summary>
    [ThreadStatic] private static NativeLicenseData<T>? designTimeCache;
    [ThreadStatic] private static NativeLicenseData<T>? runTimeCache;

    //	DesignTimeLicense
    public static NativeLicenseData<T> DesignTimeLicense
    {
        get
        {
            if( designTimeCache == null )
            {
                designTimeCache = CreateLicenseFromFiles( new T() );
            }

            return designTimeCache;
        }
    }

    //	RunTimeLicense (Exe/Dll)
    public static NativeLicenseData<T> RunTimeLicense
    {
        get
        {
            // First access on a thread does the full search; later accesses on that thread return
            // the same object.
            if( runTimeCache == null )
            {
                NativeLicenseData<T>? runTime = null;

                //	License Key/Serial Search
                if( runTime == null || runTime.State == ActivationState4.TrialExpired )
                {
                    NativeLicenseData<T>? tempLicense = FindLicense( new T() );
                    if( ( runTime == null ) || ( tempLicense != null && tempLicense.IsExpired ) )
                    {
                        // The search result becomes the run-time license; when nothing is found,
                        // the next step substitutes an empty-key placeholder with
                        // DateTime.MinValue as its start date.
                        runTime = tempLicense;
                    }
                }

                if( runTime == null )
                {
                    runTime = new NativeLicenseData<T>( null, true, DateTime.MinValue );
                }

                // Logging is best effort: any exception from locating the root or writing the dump
                // is swallowed, so a logging failure never blocks the license result.
                try
                {
                    if ( DiagnosticLog.InstallRoot == null )
                    {
                        DiagnosticLog.InstallRoot = GetLicenseRoot();
                    }
                    if (DiagnosticLog.HasLogDirectory() )
                    {
                        DiagnosticLog.WriteLog( new T() );
                    }
                }
                catch { }

                runTimeCache = runTime;
            }

            return runTimeCache;
        }
    }

    internal static string GetLicenseRoot()
    {
        bool isWindows = true;
        // Only the three listed platform values switch to the per-user folder; every other value
        // is treated as Windows.
        switch ( Environment.OSVersion.Platform )
        {
            case PlatformID.Unix:	//	MonoにおけるMacと、.NETCoreおけるLinuxの場合、PlatfomはUnixになる。
            case PlatformID.MacOSX:
            case (PlatformID)128:	//	GetFolderPathsにMonoExceptionが出るときはコレ。
                isWindows = false;
                break;
        }

        // The result is the machine-wide application data folder on Windows, or the per-user local
        // application data folder elsewhere, with a fixed subfolder appended.
        return Path.Combine(
                Environment.GetFolderPath( isWindows ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData ),
                "GrapeCity" );
    }
    private static NativeLicenseData<T> CreateLicenseFromFiles( T licenseParams )
    {
        string? licenseKey = null;
        string? dateEncryption = null;

        //  Search an <appdata>\GrapeCity\{guid}\key filter keyfile
        var userDataFolder = GetLicenseRoot();

        // Builds <root>/<product GUID>/.license, a file literally named ".license" inside a folder
        // named after the GUID; a missing file leaves the key null.
        string keyFilename = Path.Combine( userDataFolder, $"{licenseParams.ProductId}", ".license" );
        if( File.Exists( keyFilename ) )
        {
            licenseKey = File.ReadAllText( keyFilename );
            if( !string.IsNullOrEmpty( licenseKey ) )
            {
                licenseKey = licenseKey.Trim();
            }
        }

        // Same layout for the ".data" file, whose trimmed text is decoded into the start date
        // below.
        string dfilename = Path.Combine( userDataFolder, $"{licenseParams.ProductId}", ".data" );
        if( File.Exists( dfilename ) )
        {
            dateEncryption = File.ReadAllText( dfilename );
            if( !string.IsNullOrEmpty( dateEncryption ) )
            {
                dateEncryption = dateEncryption.Trim();
            }
        }

        DateTime begin = ParseCreationDate( licenseParams.ProductId, dateEncryption );

        // The key may still be null here when no key file exists.
        return new NativeLicenseData<T>( licenseKey!, false, begin );
    }

    /// <summary>
    /// Recovers a DateTime hidden in a GUID string by pairing its bytes with the product GUID's
    /// bytes. An empty input, a malformed GUID or an out-of-range value all give DateTime.MinValue.
    /// </summary>
    private static DateTime ParseCreationDate( Guid productGuid, string? dataLicenseKey )
    {
        if( string.IsNullOrEmpty( dataLicenseKey ) )
        {
            return DateTime.MinValue;
        }

        DateTime result = DateTime.MinValue;
        try
        {
            Guid guid = productGuid;
            Guid guid2 = Guid.Parse( dataLicenseKey! );

            Byte[] box = guid.ToByteArray();
            Byte[] data = guid2.ToByteArray();
            Int64 value = 0;

            for( Int32 i = 0; i < 8; i++ )
            {
                Int64 current = 0xFF;

                // Each of the 8 output bytes comes from one pair of input bytes. Both XORs of the
                // pair must agree for the byte to be used; otherwise the byte becomes 0xFF. For
                // example, XORs of 0x12 and 0x12 give 0x12, but XORs of 0x12 and 0x34 give 0xFF.
                if( ( box[i * 2 + 0] ^ data[i * 2 + 0] ) == ( box[i * 2 + 1] ^ data[i * 2 + 1] ) )
                {
                    current = ( box[i * 2 + 0] ^ data[i * 2 + 0] );
                }

                // Byte i goes into bits 8i to 8i+7, so the first pair fills the lowest byte of the
                // 64-bit value.
                value |= ( ( current & 0xFF ) << ( 8 * i ) );
            }

            result = DateTime.FromBinary( value );
        }
        catch { }

        return result;
    }

    //	エントリーアセンブリに埋め込まれているLicenseKeyを取得する。
    //	それに基づき、LicenseProviderを作成して返す。
    //	取得できなかった場合は、nullを返す。
    private static NativeLicenseData<T>? FindLicense( T licenseParams )
    {
        //	リソース情報から探す
        Assembly? ea = Assembly.GetEntryAssembly();

        // Search order is the entry assembly's own resources, then every loaded assembly bound to
        // the entry assembly, then every loaded assembly with no binding. The last tier is
        // accepted only under the two conditions below.
        if( ea != null )
        {
            //	リソース情報からgclmライセンスを見つける
            var lic = FindLicenseInAssembly( licenseParams, ea, null );
            if( lic != null )
            {
                return lic;
            }

            //	他のアセンブリからライセンスを見つける
            lic = FindLicenseInLoadedAssemblies( licenseParams, ea );
            if( lic != null )
            {
                return lic;
            }

            var foundLicense = FindLicenseInLoadedAssemblies( licenseParams, null );
            if ( foundLicense != null )
            {
                //RDL打開いたときの処理(EnterpriseまたはPluginライセンスで有効にする)
                //RDL打開いたときに、GCSpreadPluginをロードしていないため、GCSpreadPlugin側からエントリーアセンブリが特定できなかった。
                //マシンに入っているGCSpreadPluginでプラグインライセンス持っていたら、RDL開いたときに読みに行く処理としました。
                if ( licenseParams.SupportsOffline )
                {
                    return foundLicense;
                }
                string? message = foundLicense.ProductName;
                if ( !string.IsNullOrEmpty( message ) && message!.Contains( "[plugin-lic]" ) )
                {
                    return foundLicense;
                }
            }
            return null;
        }

        // With no entry assembly, the unbound search result is returned without the offline or
        // plugin checks.
        return FindLicenseInLoadedAssemblies( licenseParams, null );
    }

    private static NativeLicenseData<T>? FindLicenseInLoadedAssemblies( T licenseParams, Assembly? customAssembly )
    {
        // Returns the first match in AppDomain load order; later assemblies are not examined once
        // one matches.
        foreach( var item in AppDomain.CurrentDomain.GetAssemblies() )
        {
            var lic = FindLicenseInAssembly( licenseParams, item, customAssembly );
            if( lic != null )
            {
                return lic;
            }
        }

        return null;
    }

    private static NativeLicenseData<T>? FindLicenseInAssembly( T licenseParams, Assembly asm, Assembly? customAssembly )
    {
        //	動的アセンブリからは何も取れないので、おしまい。
        if( asm.IsDynamic )
        {
            return null;
        }

        //	全てのリソースを列挙する
        foreach( var item in asm.GetManifestResourceNames() )
        {
            // Only ".gclicx" resources are read. A resource that fails to open or parse is skipped
            // through the empty catch, and the search moves on to the next resource.
            if( item.EndsWith( ".gclicx", StringComparison.OrdinalIgnoreCase ) )
            {
                try
                {
                    Stream? st = asm.GetManifestResourceStream( item );
                    var result = FindLicenseInResource( licenseParams, asm, customAssembly, st! );

                    if( result != null )
                    {
                        return result;
                    }
                }
                catch { }
            }
        }

        return null;
    }

    private static NativeLicenseData<T>? FindLicenseInResource( T licenseParams, Assembly assembly, Assembly? costumAssembly, Stream stream )
    {
        List<string> list = new List<string>();
        // Disposing the reader also closes the resource stream.
        using( StreamReader sr = new StreamReader( stream ) )
        {
            while( !sr.EndOfStream )
            {
                list.Add( sr.ReadLine()! );
            }
        }

        // GUID.ToString() gives the hyphenated form, and the prefix test ignores case, so the GUID
        // may appear in either case in the resource.
        string prefix = licenseParams.ProductId.ToString();

        string? archive = null;
        foreach( string line in list )
        {
            // Only the first line starting with the GUID is used, even if later lines would also
            // match.
            if( !string.IsNullOrEmpty(line) && line.StartsWith( prefix, StringComparison.OrdinalIgnoreCase ) )
            {
                archive = line;
                break;
            }
        }

        if( !string.IsNullOrEmpty( archive ) )
        {
            return ParseLicenseLine( assembly, costumAssembly, archive! );
        }

        return null;
    }

    // guid;datetime;Company;key
    private static NativeLicenseData<T>? ParseLicenseLine( Assembly targetAssembly, Assembly? customAssembly, string archive )
    {
        var fields = archive.Split( ';' );
        // Exactly five semicolon fields are required; the key itself spans the last two, which are
        // rejoined with ';'.
        if( fields.Length != 5 )
        {
            //	ライセンスキーではない。
            return null;
        }

        // Field 1 is a DateTime in ToBinary form and field 2 is Base64 of UTF-8 text. Bad input
        // throws here, and FindLicenseInAssembly absorbs it.
        var begin = DateTime.FromBinary( long.Parse( fields[1], System.Globalization.CultureInfo.InvariantCulture ) );
        var comp  = System.Text.Encoding.UTF8.GetString( Convert.FromBase64String( fields[2] ) );
        var key   = fields[3] + ';' + fields[4];


        if( MatchesLicensedAssembly( targetAssembly, customAssembly, comp ) == true )
        {
            return new NativeLicenseData<T>( key, true, begin );
        }
        else
        {
            // Second chance when a binding assembly was given: the text may name the target alone,
            // provided target and binding assembly share a public key token.
            if( customAssembly != null )
            {
                if ( MatchesLicensedAssembly( targetAssembly, null, comp ) == true 
                && HaveSamePublicKey( targetAssembly, customAssembly ) == true)
                {
                    return new NativeLicenseData<T>( key, true, begin );
                }
            }

            return null;
        }
    }

    //	本アセンブリのライセンス対象であるかの判定
    private static bool MatchesLicensedAssembly( Assembly targetAssembly, Assembly? customAssembly, string company )
    {
        // With a binding assembly, the text must begin with that assembly's token or simple name
        // plus a dot, and that prefix is removed before the rest is checked. For example,
        // "MyApp.Plugin" with binding name "MyApp" leaves "Plugin".
        if( customAssembly != null )
        {
            bool matched = false;
            var pkt = GetPublicKeyTokenHex( customAssembly );
            if( !string.IsNullOrEmpty( pkt ) )
            {
                matched = TryStripPrefix( ref company, pkt! );
            }

            if( !matched )
            {
                string name = customAssembly!.GetName().Name;
                if( !string.IsNullOrEmpty( name ) )
                {
                    matched = TryStripPrefix( ref company, name! );
                }
            }

            if( !matched )
            {
                return false;
            }
        }

        //	PKTで照合
        var targetPkt = GetPublicKeyTokenHex( targetAssembly );
        // The remaining text matches if it equals the target's token hex (any case); otherwise
        // module names are tried.
        if( !string.IsNullOrEmpty( targetPkt ) && company.Equals( targetPkt, StringComparison.OrdinalIgnoreCase ) )
        {
            return true;
        }

        //	名前で照合
        return MatchesModuleName( targetAssembly, company );
    }

    //	名前からの特定　（元：IsEqualAssemblyName）
    private static bool MatchesModuleName( Assembly targetAssembly, string company )
    {
        // Extensions are dropped on both sides, so "Plugin.dll" and "Plugin" compare equal.
        company = StripExtension( company );

        //	ExeのEntryAssemblyは取れない場合がある。改めて調べにいく。
        if( string.IsNullOrEmpty( targetAssembly.Location ) )
        {
            // An assembly loaded without a file has an empty Location. For the entry assembly, the
            // executable name from the command line is compared instead.
            if( targetAssembly == Assembly.GetEntryAssembly() )
            {
                var args = Environment.GetCommandLineArgs();
                if( args != null && 0 < args.Length )
                {
                    string exe = StripExtension( new FileInfo( args[0] ).Name );
                    if( String.Compare( exe, company, StringComparison.OrdinalIgnoreCase ) == 0 )
                    {
                        return true;
                    }
                }
            }
        }

        var modules = targetAssembly.GetLoadedModules();
        foreach( var item in modules )
        {
            string name = StripExtension( item.Name );
            // Module names in angle brackets are placeholders, so the scope name is compared
            // instead.
            if( name.StartsWith( "<" ) && name.EndsWith( ">" ) )
            {
                name = StripExtension( item.ScopeName );
            }

            if( String.Compare( name, company, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                return true;
            }
        }

        return false;
    }

    private static string GetPublicKeyTokenHex( Assembly asm )
    {
        try
        {
            byte[] pkt = asm.GetName().GetPublicKeyToken();
            if( pkt != null && pkt.Length > 0 )
            {
                // Uppercase hex with no separators; for example, bytes 0xB7 and 0x7A give "B77A".
                // Unsigned assemblies or any failure give an empty string.
                return BitConverter.ToString( pkt ).Replace( "-", string.Empty );
            }
        }
        catch { }

        return string.Empty;
    }

    //	targetAssemblyの名前を含んだカスタムアセンブリであるか。
    private static bool HaveSamePublicKey( Assembly targetAssembly, Assembly customAssembly )
    {
        var targetPkt = GetPublicKeyTokenHex( targetAssembly );
        // An unsigned target never matches, even against an unsigned binding assembly.
        if( !string.IsNullOrEmpty( targetPkt ) )
        {
            var customPkt = GetPublicKeyTokenHex( customAssembly );
            if( String.Compare( targetPkt, customPkt, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                return true;
            }
        }

        return false;
    }

    private static bool TryStripPrefix( ref string company, string ext )
    {
        // An empty prefix counts as a match and leaves the text unchanged.
        if( string.IsNullOrEmpty( ext ) )
        {
            return true;
        }

        var target = ext + ".";

        if( company.StartsWith( target, StringComparison.OrdinalIgnoreCase ) )
        {
            company = company.Substring( target.Length );
            return true;
        }

        return false;
    }

    private static string StripExtension( string location )
    {
        // Only ".exe" and ".dll" (any case) are removed; "App.config" is returned unchanged.
        if( location.EndsWith( ".exe", StringComparison.OrdinalIgnoreCase ) ||
            location.EndsWith( ".dll", StringComparison.OrdinalIgnoreCase ) )
        {
            location = location.Substring( 0, location.Length - 4 );
        }
        return location;
    }
}
