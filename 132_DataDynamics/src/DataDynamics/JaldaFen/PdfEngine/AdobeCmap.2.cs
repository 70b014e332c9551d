/*
 * Holds the Adobe-Japan1 to UCS2 CMap as PostScript CMap text, with its code space and range
 * entries, inside AdobeCmap.
 */
namespace DataDynamics.JaldaFen.PdfEngine
{
    internal partial class AdobeCmap
    {
        internal partial class AdobeCmapJapan1 : AdobeCmapBase
        {
            /// <summary>
            /// The verbatim literal keeps the CMap text, line breaks included, as written; a range
            /// line such as &lt;15&gt;&lt;1F&gt;2500 pairs a first and last hex code with a
            /// starting value.
            /// </summary>
            public const string c_MapData =
            @"
begincmap
/CIDInit /ProcSet findresource begin
12 dict begin
begincmap
/CIDSystemInfo
<< /Registry (Adobe)
/Ordering (Japan1)
/Supplement 5
>> def
/CMapName /Adobe-Japan1-UCS2 def
/CMapType 2 def
1 begincodespacerange
<0000> <FFFF>
endcodespacerange
7 begincidrange
<15><1F>2500
<22><7A>2510
<120><123>22EE
<125><168>22EF
<184><1C0>2701
<1DF>1DF2702
<1E0>1E02703
<1E1>1E12704
<1E2><21E>2706
<227><23E>2722
7 begincidrange
<37D>37D3013
<37E>37E2234
<466>4662116
<512>5122160
<5BE>5BE248C
<5DA>5DA249C
<644>64469BC
endcidrange
endcmap
CMapName currentdict /CMap defineresource pop
end
end";
        }
    }
}
