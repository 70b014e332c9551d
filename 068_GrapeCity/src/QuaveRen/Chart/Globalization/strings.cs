using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.Chart.Globalization
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class strings
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal strings()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					// The table is not part of the sources, so a text is given back as its key.
					resourceMan = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39603), typeof(strings).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string LocalizedText001 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39655), resourceCulture);

		internal static string LocalizedText002 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39664), resourceCulture);

		internal static string LocalizedText003 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39429), resourceCulture);

		internal static string LocalizedText004 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39457), resourceCulture);

		internal static string LocalizedText005 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39473), resourceCulture);

		internal static string LocalizedText006 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39502), resourceCulture);

		internal static string LocalizedText007 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39526), resourceCulture);

		internal static string LocalizedText008 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39547), resourceCulture);

		internal static string LocalizedText009 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39825), resourceCulture);

		internal static string LocalizedText010 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39852), resourceCulture);

		internal static string LocalizedText011 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39868), resourceCulture);

		internal static string LocalizedText012 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39892), resourceCulture);

		internal static string LocalizedText013 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39919), resourceCulture);

		internal static string LocalizedText014 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39682), resourceCulture);

		internal static string LocalizedText015 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39696), resourceCulture);

		internal static string LocalizedText016 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39723), resourceCulture);

		internal static string LocalizedText017 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39737), resourceCulture);

		internal static string LocalizedText018 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39763), resourceCulture);

		internal static string LocalizedText019 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39778), resourceCulture);

		internal static string LocalizedText020 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39797), resourceCulture);

		internal static string LocalizedText021 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40085), resourceCulture);

		internal static string LocalizedText022 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40118), resourceCulture);

		internal static string LocalizedText023 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40143), resourceCulture);

		internal static string LocalizedText024 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40165), resourceCulture);

		internal static string LocalizedText025 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39943), resourceCulture);

		internal static string LocalizedText026 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39964), resourceCulture);

		internal static string LocalizedText027 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(39999), resourceCulture);

		internal static string LocalizedText028 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40023), resourceCulture);

		internal static string LocalizedText029 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40055), resourceCulture);

		internal static string LocalizedText030 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40332), resourceCulture);

		internal static string LocalizedText031 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40366), resourceCulture);

		internal static string LocalizedText032 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40399), resourceCulture);

		internal static string LocalizedText033 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40417), resourceCulture);

		internal static string LocalizedText034 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40446), resourceCulture);

		internal static string LocalizedText035 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40209), resourceCulture);

		internal static string LocalizedText036 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40228), resourceCulture);

		internal static string LocalizedText037 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40257), resourceCulture);

		internal static string LocalizedText038 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40287), resourceCulture);

		internal static string LocalizedText039 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40304), resourceCulture);

		internal static string LocalizedText040 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40584), resourceCulture);

		internal static string LocalizedText041 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40619), resourceCulture);

		internal static string LocalizedText042 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40644), resourceCulture);

		internal static string LocalizedText043 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40672), resourceCulture);

		internal static string LocalizedText044 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40697), resourceCulture);

		internal static string LocalizedText045 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40470), resourceCulture);

		internal static string LocalizedText046 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40493), resourceCulture);

		internal static string LocalizedText047 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40524), resourceCulture);

		internal static string LocalizedText048 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40561), resourceCulture);

		internal static string LocalizedText049 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40850), resourceCulture);

		internal static string LocalizedText050 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40876), resourceCulture);

		internal static string LocalizedText051 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40912), resourceCulture);

		internal static string LocalizedText052 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40944), resourceCulture);

		internal static string LocalizedText053 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40724), resourceCulture);

		internal static string LocalizedText054 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40766), resourceCulture);

		internal static string LocalizedText055 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40800), resourceCulture);

		internal static string LocalizedText056 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41088), resourceCulture);

		internal static string LocalizedText057 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41121), resourceCulture);

		internal static string LocalizedText058 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41148), resourceCulture);

		internal static string LocalizedText059 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41172), resourceCulture);

		internal static string LocalizedText060 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41205), resourceCulture);

		internal static string LocalizedText061 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(40981), resourceCulture);

		internal static string LocalizedText062 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41010), resourceCulture);

		internal static string LocalizedText063 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41043), resourceCulture);

		internal static string LocalizedText064 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41070), resourceCulture);

		internal static string LocalizedText065 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41354), resourceCulture);

		internal static string LocalizedText066 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41380), resourceCulture);

		internal static string LocalizedText067 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41419), resourceCulture);

		internal static string LocalizedText068 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41450), resourceCulture);

		internal static string LocalizedText069 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41234), resourceCulture);

		internal static string LocalizedText070 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41266), resourceCulture);

		internal static string LocalizedText071 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41297), resourceCulture);

		internal static string LocalizedText072 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41324), resourceCulture);

		internal static string LocalizedText073 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41615), resourceCulture);

		internal static string LocalizedText074 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41642), resourceCulture);

		internal static string LocalizedText075 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41672), resourceCulture);

		internal static string LocalizedText076 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41714), resourceCulture);

		internal static string LocalizedText077 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41484), resourceCulture);

		internal static string LocalizedText078 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41523), resourceCulture);

		internal static string LocalizedText079 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41554), resourceCulture);

		internal static string LocalizedText080 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41581), resourceCulture);

		internal static string LocalizedText081 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41871), resourceCulture);

		internal static string LocalizedText082 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41892), resourceCulture);

		internal static string LocalizedText083 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41921), resourceCulture);

		internal static string LocalizedText084 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41950), resourceCulture);

		internal static string LocalizedText085 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41972), resourceCulture);

		internal static string LocalizedText086 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41749), resourceCulture);

		internal static string LocalizedText087 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41777), resourceCulture);

		internal static string LocalizedText088 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41810), resourceCulture);

		internal static string LocalizedText089 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41837), resourceCulture);

		internal static string LocalizedText090 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42119), resourceCulture);

		internal static string LocalizedText091 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42147), resourceCulture);

		internal static string LocalizedText092 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42168), resourceCulture);

		internal static string LocalizedText093 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42199), resourceCulture);

		internal static string LocalizedText094 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42216), resourceCulture);

		internal static string LocalizedText095 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(41991), resourceCulture);

		internal static string LocalizedText096 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42018), resourceCulture);

		internal static string LocalizedText097 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42046), resourceCulture);

		internal static string LocalizedText098 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42068), resourceCulture);

		internal static string LocalizedText099 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42096), resourceCulture);

		internal static string LocalizedText100 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42390), resourceCulture);

		internal static string LocalizedText101 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42412), resourceCulture);

		internal static string LocalizedText102 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42446), resourceCulture);

		internal static string LocalizedText103 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42468), resourceCulture);

		internal static string LocalizedText104 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42246), resourceCulture);

		internal static string LocalizedText105 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42279), resourceCulture);

		internal static string LocalizedText106 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42300), resourceCulture);

		internal static string LocalizedText107 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42329), resourceCulture);

		internal static string LocalizedText108 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42358), resourceCulture);

		internal static string LocalizedText109 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42646), resourceCulture);

		internal static string LocalizedText110 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42672), resourceCulture);

		internal static string LocalizedText111 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42700), resourceCulture);

		internal static string LocalizedText112 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42734), resourceCulture);

		internal static string LocalizedText113 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42505), resourceCulture);

		internal static string LocalizedText114 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42533), resourceCulture);

		internal static string LocalizedText115 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42570), resourceCulture);

		internal static string LocalizedText116 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42593), resourceCulture);

		internal static string LocalizedText117 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42618), resourceCulture);

		internal static string LocalizedText118 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42892), resourceCulture);

		internal static string LocalizedText119 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42918), resourceCulture);

		internal static string LocalizedText120 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42943), resourceCulture);

		internal static string LocalizedText121 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42971), resourceCulture);

		internal static string LocalizedText122 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42994), resourceCulture);

		internal static string LocalizedText123 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42779), resourceCulture);

		internal static string LocalizedText124 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42803), resourceCulture);

		internal static string LocalizedText125 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42827), resourceCulture);

		internal static string LocalizedText126 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42850), resourceCulture);

		internal static string LocalizedText127 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(42872), resourceCulture);

		internal static string LocalizedText128 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43158), resourceCulture);

		internal static string LocalizedText129 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43196), resourceCulture);

		internal static string LocalizedText130 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43224), resourceCulture);

		internal static string LocalizedText131 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43008), resourceCulture);

		internal static string LocalizedText132 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43041), resourceCulture);

		internal static string LocalizedText133 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43064), resourceCulture);

		internal static string LocalizedText134 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43095), resourceCulture);

		internal static string LocalizedText135 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43122), resourceCulture);

		internal static string LocalizedText136 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43410), resourceCulture);

		internal static string LocalizedText137 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43447), resourceCulture);

		internal static string LocalizedText138 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43469), resourceCulture);

		internal static string LocalizedText139 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43506), resourceCulture);

		internal static string LocalizedText140 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43276), resourceCulture);

		internal static string LocalizedText141 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43300), resourceCulture);

		internal static string LocalizedText142 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43330), resourceCulture);

		internal static string LocalizedText143 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43356), resourceCulture);

		internal static string LocalizedText144 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43380), resourceCulture);

		internal static string LocalizedText145 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43675), resourceCulture);

		internal static string LocalizedText146 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43707), resourceCulture);

		internal static string LocalizedText147 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43728), resourceCulture);

		internal static string LocalizedText148 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43758), resourceCulture);

		internal static string LocalizedText149 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43539), resourceCulture);

		internal static string LocalizedText150 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43571), resourceCulture);

		internal static string LocalizedText151 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43597), resourceCulture);

		internal static string LocalizedText152 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43635), resourceCulture);

		internal static string LocalizedText153 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43927), resourceCulture);

		internal static string LocalizedText154 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43957), resourceCulture);

		internal static string LocalizedText155 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43995), resourceCulture);

		internal static string LocalizedText156 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44025), resourceCulture);

		internal static string LocalizedText157 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43802), resourceCulture);

		internal static string LocalizedText158 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43828), resourceCulture);

		internal static string LocalizedText159 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43866), resourceCulture);

		internal static string LocalizedText160 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(43892), resourceCulture);

		internal static string LocalizedText161 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44187), resourceCulture);

		internal static string LocalizedText162 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44209), resourceCulture);

		internal static string LocalizedText163 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44233), resourceCulture);

		internal static string LocalizedText164 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44259), resourceCulture);

		internal static string LocalizedText165 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44277), resourceCulture);

		internal static string LocalizedText166 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44044), resourceCulture);

		internal static string LocalizedText167 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44072), resourceCulture);

		internal static string LocalizedText168 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44101), resourceCulture);

		internal static string LocalizedText169 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44124), resourceCulture);

		internal static string LocalizedText170 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44153), resourceCulture);

		internal static string LocalizedText171 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44439), resourceCulture);

		internal static string LocalizedText172 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44456), resourceCulture);

		internal static string LocalizedText173 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44481), resourceCulture);

		internal static string LocalizedText174 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44506), resourceCulture);

		internal static string LocalizedText175 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44528), resourceCulture);

		internal static string LocalizedText176 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44303), resourceCulture);

		internal static string LocalizedText177 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44325), resourceCulture);

		internal static string LocalizedText178 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44348), resourceCulture);

		internal static string LocalizedText179 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44373), resourceCulture);

		internal static string LocalizedText180 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44410), resourceCulture);

		internal static string LocalizedText181 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44699), resourceCulture);

		internal static string LocalizedText182 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44726), resourceCulture);

		internal static string LocalizedText183 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44771), resourceCulture);

		internal static string LocalizedText184 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44796), resourceCulture);

		internal static string LocalizedText185 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44578), resourceCulture);

		internal static string LocalizedText186 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44609), resourceCulture);

		internal static string LocalizedText187 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44643), resourceCulture);

		internal static string LocalizedText188 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44661), resourceCulture);

		internal static string LocalizedText189 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44947), resourceCulture);

		internal static string LocalizedText190 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44968), resourceCulture);

		internal static string LocalizedText191 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44994), resourceCulture);

		internal static string LocalizedText192 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45014), resourceCulture);

		internal static string LocalizedText193 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45033), resourceCulture);

		internal static string LocalizedText194 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45054), resourceCulture);

		internal static string LocalizedText195 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44823), resourceCulture);

		internal static string LocalizedText196 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44847), resourceCulture);

		internal static string LocalizedText197 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44866), resourceCulture);

		internal static string LocalizedText198 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44886), resourceCulture);

		internal static string LocalizedText199 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(44910), resourceCulture);

		internal static string LocalizedText200 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45194), resourceCulture);

		internal static string LocalizedText201 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45223), resourceCulture);

		internal static string LocalizedText202 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45244), resourceCulture);

		internal static string LocalizedText203 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45275), resourceCulture);

		internal static string LocalizedText204 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45300), resourceCulture);

		internal static string LocalizedText205 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45064), resourceCulture);

		internal static string LocalizedText206 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45090), resourceCulture);

		internal static string LocalizedText207 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45109), resourceCulture);

		internal static string LocalizedText208 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45128), resourceCulture);

		internal static string LocalizedText209 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45154), resourceCulture);

		internal static string LocalizedText210 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45176), resourceCulture);

		internal static string LocalizedText211 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45460), resourceCulture);

		internal static string LocalizedText212 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45484), resourceCulture);

		internal static string LocalizedText213 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45510), resourceCulture);

		internal static string LocalizedText214 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45534), resourceCulture);

		internal static string LocalizedText215 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45552), resourceCulture);

		internal static string LocalizedText216 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45324), resourceCulture);

		internal static string LocalizedText217 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45348), resourceCulture);

		internal static string LocalizedText218 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45378), resourceCulture);

		internal static string LocalizedText219 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45396), resourceCulture);

		internal static string LocalizedText220 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45420), resourceCulture);

		internal static string LocalizedText221 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45703), resourceCulture);

		internal static string LocalizedText222 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45720), resourceCulture);

		internal static string LocalizedText223 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45740), resourceCulture);

		internal static string LocalizedText224 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45775), resourceCulture);

		internal static string LocalizedText225 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45802), resourceCulture);

		internal static string LocalizedText226 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45579), resourceCulture);

		internal static string LocalizedText227 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45599), resourceCulture);

		internal static string LocalizedText228 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45617), resourceCulture);

		internal static string LocalizedText229 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45637), resourceCulture);

		internal static string LocalizedText230 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45663), resourceCulture);

		internal static string LocalizedText231 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45681), resourceCulture);

		internal static string LocalizedText232 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45963), resourceCulture);

		internal static string LocalizedText233 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45989), resourceCulture);

		internal static string LocalizedText234 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46014), resourceCulture);

		internal static string LocalizedText235 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46037), resourceCulture);

		internal static string LocalizedText236 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46056), resourceCulture);

		internal static string LocalizedText237 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45825), resourceCulture);

		internal static string LocalizedText238 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45850), resourceCulture);

		internal static string LocalizedText239 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45879), resourceCulture);

		internal static string LocalizedText240 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45910), resourceCulture);

		internal static string LocalizedText241 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(45932), resourceCulture);

		internal static string LocalizedText242 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46220), resourceCulture);

		internal static string LocalizedText243 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46248), resourceCulture);

		internal static string LocalizedText244 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46286), resourceCulture);

		internal static string LocalizedText245 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46312), resourceCulture);

		internal static string LocalizedText246 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46088), resourceCulture);

		internal static string LocalizedText247 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46112), resourceCulture);

		internal static string LocalizedText248 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46143), resourceCulture);

		internal static string LocalizedText249 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46167), resourceCulture);

		internal static string LocalizedText250 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46194), resourceCulture);

		internal static string LocalizedText251 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46476), resourceCulture);

		internal static string LocalizedText252 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46507), resourceCulture);

		internal static string LocalizedText253 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46539), resourceCulture);

		internal static string LocalizedText254 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46558), resourceCulture);

		internal static string LocalizedText255 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46579), resourceCulture);

		internal static string LocalizedText256 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46343), resourceCulture);

		internal static string LocalizedText257 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46357), resourceCulture);

		internal static string LocalizedText258 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46390), resourceCulture);

		internal static string LocalizedText259 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46417), resourceCulture);

		internal static string LocalizedText260 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46444), resourceCulture);

		internal static string LocalizedText261 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46735), resourceCulture);

		internal static string LocalizedText262 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46762), resourceCulture);

		internal static string LocalizedText263 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46791), resourceCulture);

		internal static string LocalizedText264 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46815), resourceCulture);

		internal static string LocalizedText265 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46832), resourceCulture);

		internal static string LocalizedText266 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46607), resourceCulture);

		internal static string LocalizedText267 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46634), resourceCulture);

		internal static string LocalizedText268 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46652), resourceCulture);

		internal static string LocalizedText269 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46677), resourceCulture);

		internal static string LocalizedText270 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46700), resourceCulture);

		internal static string LocalizedText271 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46980), resourceCulture);

		internal static string LocalizedText272 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47010), resourceCulture);

		internal static string LocalizedText273 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47032), resourceCulture);

		internal static string LocalizedText274 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47063), resourceCulture);

		internal static string LocalizedText275 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47085), resourceCulture);

		internal static string LocalizedText276 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46859), resourceCulture);

		internal static string LocalizedText277 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46881), resourceCulture);

		internal static string LocalizedText278 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46915), resourceCulture);

		internal static string LocalizedText279 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46938), resourceCulture);

		internal static string LocalizedText280 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(46969), resourceCulture);

		internal static string LocalizedText281 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47252), resourceCulture);

		internal static string LocalizedText282 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47284), resourceCulture);

		internal static string LocalizedText283 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47312), resourceCulture);

		internal static string LocalizedText284 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47344), resourceCulture);

		internal static string LocalizedText285 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47126), resourceCulture);

		internal static string LocalizedText286 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47152), resourceCulture);

		internal static string LocalizedText287 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47180), resourceCulture);

		internal static string LocalizedText288 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47214), resourceCulture);

		internal static string LocalizedText289 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47501), resourceCulture);

		internal static string LocalizedText290 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47539), resourceCulture);

		internal static string LocalizedText291 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47565), resourceCulture);

		internal static string LocalizedText292 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47603), resourceCulture);

		internal static string LocalizedText293 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47375), resourceCulture);

		internal static string LocalizedText294 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47407), resourceCulture);

		internal static string LocalizedText295 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47428), resourceCulture);

		internal static string LocalizedText296 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47461), resourceCulture);

		internal static string LocalizedText297 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47747), resourceCulture);

		internal static string LocalizedText298 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47772), resourceCulture);

		internal static string LocalizedText299 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47806), resourceCulture);

		internal static string LocalizedText300 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47843), resourceCulture);

		internal static string LocalizedText301 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47622), resourceCulture);

		internal static string LocalizedText302 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47657), resourceCulture);

		internal static string LocalizedText303 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47687), resourceCulture);

		internal static string LocalizedText304 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47713), resourceCulture);

		internal static string LocalizedText305 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47743), resourceCulture);

		internal static string LocalizedText306 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48025), resourceCulture);

		internal static string LocalizedText307 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48053), resourceCulture);

		internal static string LocalizedText308 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48076), resourceCulture);

		internal static string LocalizedText309 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48104), resourceCulture);

		internal static string LocalizedText310 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47884), resourceCulture);

		internal static string LocalizedText311 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47919), resourceCulture);

		internal static string LocalizedText312 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47950), resourceCulture);

		internal static string LocalizedText313 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(47979), resourceCulture);

		internal static string LocalizedText314 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48260), resourceCulture);

		internal static string LocalizedText315 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48290), resourceCulture);

		internal static string LocalizedText316 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48317), resourceCulture);

		internal static string LocalizedText317 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48348), resourceCulture);

		internal static string LocalizedText318 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48128), resourceCulture);

		internal static string LocalizedText319 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48168), resourceCulture);

		internal static string LocalizedText320 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48211), resourceCulture);

		internal static string LocalizedText321 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48243), resourceCulture);

		internal static string LocalizedText322 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48528), resourceCulture);

		internal static string LocalizedText323 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48569), resourceCulture);

		internal static string LocalizedText324 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48605), resourceCulture);

		internal static string LocalizedText325 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48385), resourceCulture);

		internal static string LocalizedText326 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48425), resourceCulture);

		internal static string LocalizedText327 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48457), resourceCulture);

		internal static string LocalizedText328 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48488), resourceCulture);

		internal static string LocalizedText329 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48775), resourceCulture);

		internal static string LocalizedText330 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48796), resourceCulture);

		internal static string LocalizedText331 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48843), resourceCulture);

		internal static string LocalizedText332 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48875), resourceCulture);

		internal static string LocalizedText333 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48659), resourceCulture);

		internal static string LocalizedText334 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48690), resourceCulture);

		internal static string LocalizedText335 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48721), resourceCulture);

		internal static string LocalizedText336 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48752), resourceCulture);

		internal static string LocalizedText337 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49042), resourceCulture);

		internal static string LocalizedText338 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49068), resourceCulture);

		internal static string LocalizedText339 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49099), resourceCulture);

		internal static string LocalizedText340 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49125), resourceCulture);

		internal static string LocalizedText341 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48898), resourceCulture);

		internal static string LocalizedText342 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48922), resourceCulture);

		internal static string LocalizedText343 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48953), resourceCulture);

		internal static string LocalizedText344 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(48991), resourceCulture);

		internal static string LocalizedText345 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49018), resourceCulture);

		internal static string LocalizedText346 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49306), resourceCulture);

		internal static string LocalizedText347 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49327), resourceCulture);

		internal static string LocalizedText348 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49344), resourceCulture);

		internal static string LocalizedText349 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49380), resourceCulture);

		internal static string LocalizedText350 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49162), resourceCulture);

		internal static string LocalizedText351 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49186), resourceCulture);

		internal static string LocalizedText352 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49205), resourceCulture);

		internal static string LocalizedText353 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49228), resourceCulture);

		internal static string LocalizedText354 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49258), resourceCulture);

		internal static string LocalizedText355 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49538), resourceCulture);

		internal static string LocalizedText356 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49562), resourceCulture);

		internal static string LocalizedText357 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49590), resourceCulture);

		internal static string LocalizedText358 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49611), resourceCulture);

		internal static string LocalizedText359 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49628), resourceCulture);

		internal static string LocalizedText360 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49648), resourceCulture);

		internal static string LocalizedText361 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49416), resourceCulture);

		internal static string LocalizedText362 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49440), resourceCulture);

		internal static string LocalizedText363 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49471), resourceCulture);

		internal static string LocalizedText364 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49490), resourceCulture);

		internal static string LocalizedText365 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49511), resourceCulture);

		internal static string LocalizedText366 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49532), resourceCulture);

		internal static string LocalizedText367 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49815), resourceCulture);

		internal static string LocalizedText368 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49832), resourceCulture);

		internal static string LocalizedText369 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49856), resourceCulture);

		internal static string LocalizedText370 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49883), resourceCulture);

		internal static string LocalizedText371 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49906), resourceCulture);

		internal static string LocalizedText372 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49673), resourceCulture);

		internal static string LocalizedText373 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49699), resourceCulture);

		internal static string LocalizedText374 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49719), resourceCulture);

		internal static string LocalizedText375 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49743), resourceCulture);

		internal static string LocalizedText376 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49761), resourceCulture);

		internal static string LocalizedText377 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(49791), resourceCulture);

		internal static string LocalizedText378 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(50071), resourceCulture);

		internal static string LocalizedText379 => ResourceManager.GetString(GrapeCity.QuaveRen.Chart.Rendering.StringTable.GetString(50088), resourceCulture);
	}
}
