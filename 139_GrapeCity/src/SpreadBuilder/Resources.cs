namespace GrapeCity.SpreadBuilder {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using GrapeCity.QuaveRen.SpreadBuilder.Compression;
    
    
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources() {}

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager(ResourceStrings.GetString(9885), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string LocalizedText1 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10070), resourceCulture);
            }
        }

        internal static string LocalizedText2 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10035), resourceCulture);
            }
        }

        internal static string LocalizedText3 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10006), resourceCulture);
            }
        }

        internal static string LocalizedText4 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10222), resourceCulture);
            }
        }

        internal static string LocalizedText5 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10186), resourceCulture);
            }
        }

        internal static string LocalizedText6 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10204), resourceCulture);
            }
        }

        internal static string LocalizedText7 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10160), resourceCulture);
            }
        }

        internal static string LocalizedText8 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(10123), resourceCulture);
            }
        }

        internal static string LocalizedText9 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9312), resourceCulture);
            }
        }

        internal static string LocalizedText10 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9283), resourceCulture);
            }
        }

        internal static string LocalizedText11 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9249), resourceCulture);
            }
        }

        internal static string LocalizedText12 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9260), resourceCulture);
            }
        }

        internal static string LocalizedText13 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9276), resourceCulture);
            }
        }

        internal static string LocalizedText14 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9234), resourceCulture);
            }
        }

        internal static string LocalizedText15 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9445), resourceCulture);
            }
        }

        internal static string LocalizedText16 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9464), resourceCulture);
            }
        }

        internal static string LocalizedText17 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9429), resourceCulture);
            }
        }

        internal static string LocalizedText18 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9389), resourceCulture);
            }
        }

        internal static string LocalizedText19 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9569), resourceCulture);
            }
        }

        internal static string LocalizedText20 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9558), resourceCulture);
            }
        }

        internal static string LocalizedText21 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9483), resourceCulture);
            }
        }

        internal static string LocalizedText22 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9672), resourceCulture);
            }
        }

        internal static string LocalizedText23 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9615), resourceCulture);
            }
        }

        internal static string LocalizedText24 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8777), resourceCulture);
            }
        }

        internal static string LocalizedText25 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8725), resourceCulture);
            }
        }

        internal static string LocalizedText26 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8871), resourceCulture);
            }
        }

        internal static string LocalizedText27 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8894), resourceCulture);
            }
        }

        internal static string LocalizedText28 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8863), resourceCulture);
            }
        }

        internal static string LocalizedText29 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9077), resourceCulture);
            }
        }

        internal static string LocalizedText30 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9041), resourceCulture);
            }
        }

        internal static string LocalizedText31 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9004), resourceCulture);
            }
        }

        internal static string LocalizedText32 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8973), resourceCulture);
            }
        }

        internal static string LocalizedText33 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9189), resourceCulture);
            }
        }

        internal static string LocalizedText34 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9160), resourceCulture);
            }
        }

        internal static string LocalizedText35 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9130), resourceCulture);
            }
        }

        internal static string LocalizedText36 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(9088), resourceCulture);
            }
        }

        internal static string LocalizedText37 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8291), resourceCulture);
            }
        }

        internal static string LocalizedText38 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8256), resourceCulture);
            }
        }

        internal static string LocalizedText39 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8235), resourceCulture);
            }
        }

        internal static string LocalizedText40 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8253), resourceCulture);
            }
        }

        internal static string LocalizedText41 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8212), resourceCulture);
            }
        }

        internal static string LocalizedText42 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8428), resourceCulture);
            }
        }

        internal static string LocalizedText43 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8400), resourceCulture);
            }
        }

        internal static string LocalizedText44 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8364), resourceCulture);
            }
        }

        internal static string LocalizedText45 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8334), resourceCulture);
            }
        }

        internal static string LocalizedText46 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8559), resourceCulture);
            }
        }

        internal static string LocalizedText47 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8525), resourceCulture);
            }
        }

        internal static string LocalizedText48 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8504), resourceCulture);
            }
        }

        internal static string LocalizedText49 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8476), resourceCulture);
            }
        }

        internal static string LocalizedText50 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8702), resourceCulture);
            }
        }

        internal static string LocalizedText51 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8671), resourceCulture);
            }
        }

        internal static string LocalizedText52 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8634), resourceCulture);
            }
        }

        internal static string LocalizedText53 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8593), resourceCulture);
            }
        }

        internal static string LocalizedText54 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7783), resourceCulture);
            }
        }

        internal static string LocalizedText55 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7747), resourceCulture);
            }
        }

        internal static string LocalizedText56 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7768), resourceCulture);
            }
        }

        internal static string LocalizedText57 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7680), resourceCulture);
            }
        }

        internal static string LocalizedText58 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7704), resourceCulture);
            }
        }

        internal static string LocalizedText59 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7915), resourceCulture);
            }
        }

        internal static string LocalizedText60 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7931), resourceCulture);
            }
        }

        internal static string LocalizedText61 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7897), resourceCulture);
            }
        }

        internal static string LocalizedText62 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7854), resourceCulture);
            }
        }

        internal static string LocalizedText63 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7814), resourceCulture);
            }
        }

        internal static string LocalizedText64 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8042), resourceCulture);
            }
        }

        internal static string LocalizedText65 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8003), resourceCulture);
            }
        }

        internal static string LocalizedText66 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8010), resourceCulture);
            }
        }

        internal static string LocalizedText67 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8013), resourceCulture);
            }
        }

        internal static string LocalizedText68 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8028), resourceCulture);
            }
        }

        internal static string LocalizedText69 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7979), resourceCulture);
            }
        }

        internal static string LocalizedText70 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7996), resourceCulture);
            }
        }

        internal static string LocalizedText71 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7952), resourceCulture);
            }
        }

        internal static string LocalizedText72 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8167), resourceCulture);
            }
        }

        internal static string LocalizedText73 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8183), resourceCulture);
            }
        }

        internal static string LocalizedText74 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8189), resourceCulture);
            }
        }

        internal static string LocalizedText75 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8143), resourceCulture);
            }
        }

        internal static string LocalizedText76 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8155), resourceCulture);
            }
        }

        internal static string LocalizedText77 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8115), resourceCulture);
            }
        }

        internal static string LocalizedText78 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8075), resourceCulture);
            }
        }

        internal static string LocalizedText79 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(8094), resourceCulture);
            }
        }

        internal static string LocalizedText80 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7282), resourceCulture);
            }
        }

        internal static string LocalizedText81 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7233), resourceCulture);
            }
        }

        internal static string LocalizedText82 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7251), resourceCulture);
            }
        }

        internal static string LocalizedText83 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7259), resourceCulture);
            }
        }

        internal static string LocalizedText84 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7204), resourceCulture);
            }
        }

        internal static string LocalizedText85 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7213), resourceCulture);
            }
        }

        internal static string LocalizedText86 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7169), resourceCulture);
            }
        }

        internal static string LocalizedText87 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7186), resourceCulture);
            }
        }

        internal static string LocalizedText88 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7392), resourceCulture);
            }
        }

        internal static string LocalizedText89 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7418), resourceCulture);
            }
        }

        internal static string LocalizedText90 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7370), resourceCulture);
            }
        }

        internal static string LocalizedText91 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7381), resourceCulture);
            }
        }

        internal static string LocalizedText92 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7339), resourceCulture);
            }
        }

        internal static string LocalizedText93 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7349), resourceCulture);
            }
        }

        internal static string LocalizedText94 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7305), resourceCulture);
            }
        }

        internal static string LocalizedText95 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7327), resourceCulture);
            }
        }

        internal static string LocalizedText96 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7534), resourceCulture);
            }
        }

        internal static string LocalizedText97 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7548), resourceCulture);
            }
        }

        internal static string LocalizedText98 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7504), resourceCulture);
            }
        }

        internal static string LocalizedText99 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7456), resourceCulture);
            }
        }

        internal static string LocalizedText100 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7481), resourceCulture);
            }
        }

        internal static string LocalizedText101 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7439), resourceCulture);
            }
        }

        internal static string LocalizedText102 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7454), resourceCulture);
            }
        }

        internal static string LocalizedText103 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7657), resourceCulture);
            }
        }

        internal static string LocalizedText104 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7679), resourceCulture);
            }
        }

        internal static string LocalizedText105 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7625), resourceCulture);
            }
        }

        internal static string LocalizedText106 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7643), resourceCulture);
            }
        }

        internal static string LocalizedText107 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7589), resourceCulture);
            }
        }

        internal static string LocalizedText108 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7607), resourceCulture);
            }
        }

        internal static string LocalizedText109 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7553), resourceCulture);
            }
        }

        internal static string LocalizedText110 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(7571), resourceCulture);
            }
        }

        internal static string LocalizedText111 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(6767), resourceCulture);
            }
        }

        internal static string LocalizedText112 {
            get {
                return ResourceManager.GetString(ResourceStrings.GetString(6727), resourceCulture);
            }
        }

        // Messages read by name (the message table is not part of the sources, so each gives back its name).

        internal static string ARGUMENTCANNOTBENULL {
            get {
                return ResourceManager.GetString("ARGUMENTCANNOTBENULL", resourceCulture);
            }
        }

        internal static string ARGUMENTOUTOFRANGECANNOTBENEGATIVE {
            get {
                return ResourceManager.GetString("ARGUMENTOUTOFRANGECANNOTBENEGATIVE", resourceCulture);
            }
        }

        internal static string ARGUMENTOUTSIDEOFBOUNDS {
            get {
                return ResourceManager.GetString("ARGUMENTOUTSIDEOFBOUNDS", resourceCulture);
            }
        }

        internal static string BEGINNINGOFFILENOTSUPPORTED {
            get {
                return ResourceManager.GetString("BEGINNINGOFFILENOTSUPPORTED", resourceCulture);
            }
        }

        internal static string BIFFVERSIONNOTYETIMPL {
            get {
                return ResourceManager.GetString("BIFFVERSIONNOTYETIMPL", resourceCulture);
            }
        }

        internal static string BOFTYPENOTSUPPORTED {
            get {
                return ResourceManager.GetString("BOFTYPENOTSUPPORTED", resourceCulture);
            }
        }

        internal static string COLUMNFROMRANGE {
            get {
                return ResourceManager.GetString("COLUMNFROMRANGE", resourceCulture);
            }
        }

        internal static string ERRORCOMPRESSINGMETAFILE {
            get {
                return ResourceManager.GetString("ERRORCOMPRESSINGMETAFILE", resourceCulture);
            }
        }

        internal static string ERRORCONVERTIMAGETOMETAFILE {
            get {
                return ResourceManager.GetString("ERRORCONVERTIMAGETOMETAFILE", resourceCulture);
            }
        }

        internal static string ERRORSERIALIZINGMARGINS {
            get {
                return ResourceManager.GetString("ERRORSERIALIZINGMARGINS", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKFILEPASS {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKFILEPASS", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKFILESHARING {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKFILESHARING", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALBOUNDSHEET {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALBOUNDSHEET", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALEOF {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALEOF", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALFONTRECORDS {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALFONTRECORDS", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALFORMAT {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALFORMAT", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALPASSWORD {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALPASSWORD", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALPROTECT {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALPROTECT", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSACCESSRECORD {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSACCESSRECORD", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSBOF {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSBOF", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSCODEPAGE {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSCODEPAGE", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSDSF {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSDSF", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSTABID {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSTABID", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALSTYLE {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALSTYLE", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALWINDOW1 {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALWINDOW1", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALWINDOWPROTECT {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALWINDOWPROTECT", resourceCulture);
            }
        }

        internal static string ERRORWORKBOOKGLOBALXF {
            get {
                return ResourceManager.GetString("ERRORWORKBOOKGLOBALXF", resourceCulture);
            }
        }

        internal static string ERRORWRITEACCESS {
            get {
                return ResourceManager.GetString("ERRORWRITEACCESS", resourceCulture);
            }
        }

        internal static string ERRORWRITINGSERUPRECORD {
            get {
                return ResourceManager.GetString("ERRORWRITINGSERUPRECORD", resourceCulture);
            }
        }

        internal static string ERRORWRITINGSHAREDSTRINGTABLE {
            get {
                return ResourceManager.GetString("ERRORWRITINGSHAREDSTRINGTABLE", resourceCulture);
            }
        }

        internal static string ERRORWRITINGWORKBOOKGLOBALS {
            get {
                return ResourceManager.GetString("ERRORWRITINGWORKBOOKGLOBALS", resourceCulture);
            }
        }

        internal static string ERRRORWRITINGSHEETSCOLLECTION {
            get {
                return ResourceManager.GetString("ERRRORWRITINGSHEETSCOLLECTION", resourceCulture);
            }
        }

        internal static string Exception_InvalidMargin {
            get {
                return ResourceManager.GetString("Exception_InvalidMargin", resourceCulture);
            }
        }

        internal static string FORMATRECORDDONOTSUPPORTTHISVERSION {
            get {
                return ResourceManager.GetString("FORMATRECORDDONOTSUPPORTTHISVERSION", resourceCulture);
            }
        }

        internal static string IMAGETYPEERROR {
            get {
                return ResourceManager.GetString("IMAGETYPEERROR", resourceCulture);
            }
        }

        internal static string INDEXERROR {
            get {
                return ResourceManager.GetString("INDEXERROR", resourceCulture);
            }
        }

        internal static string INDEXOUTSIDEOFBOUNDS {
            get {
                return ResourceManager.GetString("INDEXOUTSIDEOFBOUNDS", resourceCulture);
            }
        }

        internal static string INVALIDMARGINRECORD {
            get {
                return ResourceManager.GetString("INVALIDMARGINRECORD", resourceCulture);
            }
        }

        internal static string INVALIDMSOBLIPTYPE {
            get {
                return ResourceManager.GetString("INVALIDMSOBLIPTYPE", resourceCulture);
            }
        }

        internal static string InvalidURIError {
            get {
                return ResourceManager.GetString("InvalidURIError", resourceCulture);
            }
        }

        internal static string MSOFBTOPT {
            get {
                return ResourceManager.GetString("MSOFBTOPT", resourceCulture);
            }
        }

        internal static string MSOFBTOPTDATA {
            get {
                return ResourceManager.GetString("MSOFBTOPTDATA", resourceCulture);
            }
        }

        internal static string OBJMETAFILE {
            get {
                return ResourceManager.GetString("OBJMETAFILE", resourceCulture);
            }
        }

        internal static string ProtectedBy_Default {
            get {
                return ResourceManager.GetString("ProtectedBy_Default", resourceCulture);
            }
        }

        internal static string RESERVEDVALUE {
            get {
                return ResourceManager.GetString("RESERVEDVALUE", resourceCulture);
            }
        }

        internal static string ROWFROMRANGE {
            get {
                return ResourceManager.GetString("ROWFROMRANGE", resourceCulture);
            }
        }

        internal static string SHEETCOLINFOERROR {
            get {
                return ResourceManager.GetString("SHEETCOLINFOERROR", resourceCulture);
            }
        }

        internal static string SHEETDRAWINGLINEERROR {
            get {
                return ResourceManager.GetString("SHEETDRAWINGLINEERROR", resourceCulture);
            }
        }

        internal static string SHEETINDEXERROR {
            get {
                return ResourceManager.GetString("SHEETINDEXERROR", resourceCulture);
            }
        }

        internal static string SHEETLINEERROR {
            get {
                return ResourceManager.GetString("SHEETLINEERROR", resourceCulture);
            }
        }

        internal static string SHEETNAMENOTFOUND {
            get {
                return ResourceManager.GetString("SHEETNAMENOTFOUND", resourceCulture);
            }
        }

        internal static string SHEETNOTFOUND {
            get {
                return ResourceManager.GetString("SHEETNOTFOUND", resourceCulture);
            }
        }

        internal static string SHEETPAGEBREAKERROR {
            get {
                return ResourceManager.GetString("SHEETPAGEBREAKERROR", resourceCulture);
            }
        }

        internal static string SPECIFYPAGEBREAKS {
            get {
                return ResourceManager.GetString("SPECIFYPAGEBREAKS", resourceCulture);
            }
        }

        internal static string THESTRING {
            get {
                return ResourceManager.GetString("THESTRING", resourceCulture);
            }
        }

        internal static string UNEXCEPTEDIMAGETYPE {
            get {
                return ResourceManager.GetString("UNEXCEPTEDIMAGETYPE", resourceCulture);
            }
        }

        internal static string UNEXPECTEDERRORBOFRECORD {
            get {
                return ResourceManager.GetString("UNEXPECTEDERRORBOFRECORD", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT12 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT12", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT14 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT14", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT1BYTE {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT1BYTE", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT2 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT2", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT3 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT3", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT4 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT4", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT6 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT6", resourceCulture);
            }
        }

        internal static string VALUEMUSTFIT7 {
            get {
                return ResourceManager.GetString("VALUEMUSTFIT7", resourceCulture);
            }
        }

        internal static string VERSIONNOTIMPLBIFFCELLLABEL {
            get {
                return ResourceManager.GetString("VERSIONNOTIMPLBIFFCELLLABEL", resourceCulture);
            }
        }
    }
}
