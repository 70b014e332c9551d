using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Globalization
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal partial class strings
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal strings()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager Resources
		{
			get
			{
				if (resourceMan == null)
				{
					// The table is not part of the sources, so a text is given back as its key.
					resourceMan = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager(ResourceLookup.LookupValue(30947), typeof(strings).Assembly);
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

		internal static string Text001 => Resources.GetString(ResourceLookup.LookupValue(30907), resourceCulture);

		internal static string Text002 => Resources.GetString(ResourceLookup.LookupValue(30807), resourceCulture);

		internal static string Text003 => Resources.GetString(ResourceLookup.LookupValue(30835), resourceCulture);

		internal static string Text004 => Resources.GetString(ResourceLookup.LookupValue(30831), resourceCulture);

		internal static string Text005 => Resources.GetString(ResourceLookup.LookupValue(30772), resourceCulture);

		internal static string Text006 => Resources.GetString(ResourceLookup.LookupValue(30678), resourceCulture);

		internal static string Text007 => Resources.GetString(ResourceLookup.LookupValue(30715), resourceCulture);

		internal static string Text008 => Resources.GetString(ResourceLookup.LookupValue(30592), resourceCulture);

		internal static string Text009 => Resources.GetString(ResourceLookup.LookupValue(30629), resourceCulture);

		internal static string Text010 => Resources.GetString(ResourceLookup.LookupValue(30533), resourceCulture);

		internal static string Text011 => Resources.GetString(ResourceLookup.LookupValue(30565), resourceCulture);

		internal static string Text012 => Resources.GetString(ResourceLookup.LookupValue(30468), resourceCulture);

		internal static string Text013 => Resources.GetString(ResourceLookup.LookupValue(30497), resourceCulture);

		internal static string Text014 => Resources.GetString(ResourceLookup.LookupValue(30426), resourceCulture);

		internal static string Text015 => Resources.GetString(ResourceLookup.LookupValue(30463), resourceCulture);

		internal static string Text016 => Resources.GetString(ResourceLookup.LookupValue(30358), resourceCulture);

		internal static string Text017 => Resources.GetString(ResourceLookup.LookupValue(30349), resourceCulture);

		internal static string Text018 => Resources.GetString(ResourceLookup.LookupValue(30372), resourceCulture);

		internal static string Text019 => Resources.GetString(ResourceLookup.LookupValue(30299), resourceCulture);

		internal static string Text020 => Resources.GetString(ResourceLookup.LookupValue(30321), resourceCulture);

		internal static string Text021 => Resources.GetString(ResourceLookup.LookupValue(30311), resourceCulture);

		internal static string Text022 => Resources.GetString(ResourceLookup.LookupValue(30237), resourceCulture);

		internal static string Text023 => Resources.GetString(ResourceLookup.LookupValue(30259), resourceCulture);

		internal static string Text024 => Resources.GetString(ResourceLookup.LookupValue(30249), resourceCulture);

		internal static string Text025 => Resources.GetString(ResourceLookup.LookupValue(30175), resourceCulture);

		internal static string Text026 => Resources.GetString(ResourceLookup.LookupValue(30197), resourceCulture);

		internal static string Text027 => Resources.GetString(ResourceLookup.LookupValue(30187), resourceCulture);

		internal static string Text028 => Resources.GetString(ResourceLookup.LookupValue(30081), resourceCulture);

		internal static string Text029 => Resources.GetString(ResourceLookup.LookupValue(30142), resourceCulture);

		internal static string Text030 => Resources.GetString(ResourceLookup.LookupValue(30042), resourceCulture);

		internal static string Text031 => Resources.GetString(ResourceLookup.LookupValue(30071), resourceCulture);

		internal static string Text032 => Resources.GetString(ResourceLookup.LookupValue(29968), resourceCulture);

		internal static string Text033 => Resources.GetString(ResourceLookup.LookupValue(29961), resourceCulture);

		internal static string Text034 => Resources.GetString(ResourceLookup.LookupValue(29990), resourceCulture);

		internal static string Text035 => Resources.GetString(ResourceLookup.LookupValue(29919), resourceCulture);

		internal static string Text036 => Resources.GetString(ResourceLookup.LookupValue(29947), resourceCulture);

		internal static string Text037 => Resources.GetString(ResourceLookup.LookupValue(29843), resourceCulture);

		internal static string Text038 => Resources.GetString(ResourceLookup.LookupValue(29835), resourceCulture);

		internal static string Text039 => Resources.GetString(ResourceLookup.LookupValue(29859), resourceCulture);

		internal static string Text040 => Resources.GetString(ResourceLookup.LookupValue(29787), resourceCulture);

		internal static string Text041 => Resources.GetString(ResourceLookup.LookupValue(29819), resourceCulture);

		internal static string Text042 => Resources.GetString(ResourceLookup.LookupValue(29720), resourceCulture);

		internal static string Text043 => Resources.GetString(ResourceLookup.LookupValue(29746), resourceCulture);

		internal static string Text044 => Resources.GetString(ResourceLookup.LookupValue(29740), resourceCulture);

		internal static string Text045 => Resources.GetString(ResourceLookup.LookupValue(29638), resourceCulture);

		internal static string Text046 => Resources.GetString(ResourceLookup.LookupValue(29664), resourceCulture);

		internal static string Text047 => Resources.GetString(ResourceLookup.LookupValue(29679), resourceCulture);

		internal static string Text048 => Resources.GetString(ResourceLookup.LookupValue(29570), resourceCulture);

		internal static string Text049 => Resources.GetString(ResourceLookup.LookupValue(29630), resourceCulture);

		internal static string Text050 => Resources.GetString(ResourceLookup.LookupValue(29529), resourceCulture);

		internal static string Text051 => Resources.GetString(ResourceLookup.LookupValue(29553), resourceCulture);

		internal static string Text052 => Resources.GetString(ResourceLookup.LookupValue(29540), resourceCulture);

		internal static string Text053 => Resources.GetString(ResourceLookup.LookupValue(29446), resourceCulture);

		internal static string Text054 => Resources.GetString(ResourceLookup.LookupValue(29480), resourceCulture);

		internal static string Text055 => Resources.GetString(ResourceLookup.LookupValue(29386), resourceCulture);

		internal static string Text056 => Resources.GetString(ResourceLookup.LookupValue(29415), resourceCulture);

		internal static string Text057 => Resources.GetString(ResourceLookup.LookupValue(29316), resourceCulture);

		internal static string Text058 => Resources.GetString(ResourceLookup.LookupValue(29345), resourceCulture);

		internal static string Text059 => Resources.GetString(ResourceLookup.LookupValue(29275), resourceCulture);

		internal static string Text060 => Resources.GetString(ResourceLookup.LookupValue(29301), resourceCulture);

		internal static string Text061 => Resources.GetString(ResourceLookup.LookupValue(29295), resourceCulture);

		internal static string Text062 => Resources.GetString(ResourceLookup.LookupValue(29196), resourceCulture);

		internal static string Text063 => Resources.GetString(ResourceLookup.LookupValue(29222), resourceCulture);

		internal static string Text064 => Resources.GetString(ResourceLookup.LookupValue(29134), resourceCulture);

		internal static string Text065 => Resources.GetString(ResourceLookup.LookupValue(29072), resourceCulture);

		internal static string Text066 => Resources.GetString(ResourceLookup.LookupValue(29107), resourceCulture);

		internal static string Text067 => Resources.GetString(ResourceLookup.LookupValue(29014), resourceCulture);

		internal static string Text068 => Resources.GetString(ResourceLookup.LookupValue(29051), resourceCulture);

		internal static string Text069 => Resources.GetString(ResourceLookup.LookupValue(28959), resourceCulture);

		internal static string Text070 => Resources.GetString(ResourceLookup.LookupValue(28962), resourceCulture);

		internal static string Text071 => Resources.GetString(ResourceLookup.LookupValue(28869), resourceCulture);

		internal static string Text072 => Resources.GetString(ResourceLookup.LookupValue(28911), resourceCulture);

		internal static string Text073 => Resources.GetString(ResourceLookup.LookupValue(28852), resourceCulture);

		internal static string Text074 => Resources.GetString(ResourceLookup.LookupValue(28763), resourceCulture);

		internal static string Text075 => Resources.GetString(ResourceLookup.LookupValue(28769), resourceCulture);

		internal static string Text076 => Resources.GetString(ResourceLookup.LookupValue(28679), resourceCulture);

		internal static string Text077 => Resources.GetString(ResourceLookup.LookupValue(28734), resourceCulture);

		internal static string Text078 => Resources.GetString(ResourceLookup.LookupValue(4046), resourceCulture);

		internal static string Text079 => Resources.GetString(ResourceLookup.LookupValue(3998), resourceCulture);

		internal static string Text080 => Resources.GetString(ResourceLookup.LookupValue(4005), resourceCulture);

		internal static string Text081 => Resources.GetString(ResourceLookup.LookupValue(3935), resourceCulture);

		internal static string Text082 => Resources.GetString(ResourceLookup.LookupValue(3964), resourceCulture);

		internal static string Text083 => Resources.GetString(ResourceLookup.LookupValue(3948), resourceCulture);

		internal static string Text084 => Resources.GetString(ResourceLookup.LookupValue(3844), resourceCulture);

		internal static string Text085 => Resources.GetString(ResourceLookup.LookupValue(3897), resourceCulture);

		internal static string Text086 => Resources.GetString(ResourceLookup.LookupValue(3886), resourceCulture);

		internal static string Text087 => Resources.GetString(ResourceLookup.LookupValue(3776), resourceCulture);

		internal static string Text088 => Resources.GetString(ResourceLookup.LookupValue(3829), resourceCulture);

		internal static string Text089 => Resources.GetString(ResourceLookup.LookupValue(3815), resourceCulture);

		internal static string Text090 => Resources.GetString(ResourceLookup.LookupValue(3741), resourceCulture);

		internal static string Text091 => Resources.GetString(ResourceLookup.LookupValue(3726), resourceCulture);

		internal static string Text092 => Resources.GetString(ResourceLookup.LookupValue(3747), resourceCulture);

		internal static string Text093 => Resources.GetString(ResourceLookup.LookupValue(3657), resourceCulture);

		internal static string Text094 => Resources.GetString(ResourceLookup.LookupValue(3602), resourceCulture);

		internal static string Text095 => Resources.GetString(ResourceLookup.LookupValue(3641), resourceCulture);

		internal static string Text096 => Resources.GetString(ResourceLookup.LookupValue(3550), resourceCulture);

		internal static string Text097 => Resources.GetString(ResourceLookup.LookupValue(3582), resourceCulture);

		internal static string Text098 => Resources.GetString(ResourceLookup.LookupValue(3486), resourceCulture);

		internal static string Text099 => Resources.GetString(ResourceLookup.LookupValue(3515), resourceCulture);

		internal static string Text100 => Resources.GetString(ResourceLookup.LookupValue(3409), resourceCulture);

		internal static string Text101 => Resources.GetString(ResourceLookup.LookupValue(3402), resourceCulture);

		internal static string Text102 => Resources.GetString(ResourceLookup.LookupValue(3429), resourceCulture);

		internal static string Text103 => Resources.GetString(ResourceLookup.LookupValue(3333), resourceCulture);

		internal static string Text104 => Resources.GetString(ResourceLookup.LookupValue(3364), resourceCulture);

		internal static string Text105 => Resources.GetString(ResourceLookup.LookupValue(3278), resourceCulture);

		internal static string Text106 => Resources.GetString(ResourceLookup.LookupValue(3220), resourceCulture);

		internal static string Text107 => Resources.GetString(ResourceLookup.LookupValue(3256), resourceCulture);

		internal static string Text108 => Resources.GetString(ResourceLookup.LookupValue(3247), resourceCulture);

		internal static string Text109 => Resources.GetString(ResourceLookup.LookupValue(3145), resourceCulture);

		internal static string Text110 => Resources.GetString(ResourceLookup.LookupValue(3175), resourceCulture);

		internal static string Text111 => Resources.GetString(ResourceLookup.LookupValue(3074), resourceCulture);

		internal static string Text112 => Resources.GetString(ResourceLookup.LookupValue(3135), resourceCulture);

		internal static string Text113 => Resources.GetString(ResourceLookup.LookupValue(3031), resourceCulture);

		internal static string Text114 => Resources.GetString(ResourceLookup.LookupValue(3063), resourceCulture);

		internal static string Text115 => Resources.GetString(ResourceLookup.LookupValue(2962), resourceCulture);

		internal static string Text116 => Resources.GetString(ResourceLookup.LookupValue(2992), resourceCulture);

		internal static string Text117 => Resources.GetString(ResourceLookup.LookupValue(2991), resourceCulture);

		internal static string Text118 => Resources.GetString(ResourceLookup.LookupValue(2885), resourceCulture);

		internal static string Text119 => Resources.GetString(ResourceLookup.LookupValue(2912), resourceCulture);

		internal static string Text120 => Resources.GetString(ResourceLookup.LookupValue(2837), resourceCulture);

		internal static string Text121 => Resources.GetString(ResourceLookup.LookupValue(2826), resourceCulture);

		internal static string Text122 => Resources.GetString(ResourceLookup.LookupValue(2853), resourceCulture);

		internal static string Text123 => Resources.GetString(ResourceLookup.LookupValue(2783), resourceCulture);

		internal static string Text124 => Resources.GetString(ResourceLookup.LookupValue(2806), resourceCulture);

		internal static string Text125 => Resources.GetString(ResourceLookup.LookupValue(2798), resourceCulture);

		internal static string Text126 => Resources.GetString(ResourceLookup.LookupValue(2699), resourceCulture);

		internal static string Text127 => Resources.GetString(ResourceLookup.LookupValue(2730), resourceCulture);

		internal static string Text128 => Resources.GetString(ResourceLookup.LookupValue(2630), resourceCulture);

		internal static string Text129 => Resources.GetString(ResourceLookup.LookupValue(2685), resourceCulture);

		internal static string Text130 => Resources.GetString(ResourceLookup.LookupValue(2584), resourceCulture);

		internal static string Text131 => Resources.GetString(ResourceLookup.LookupValue(2609), resourceCulture);

		internal static string Text132 => Resources.GetString(ResourceLookup.LookupValue(2514), resourceCulture);

		internal static string Text133 => Resources.GetString(ResourceLookup.LookupValue(2549), resourceCulture);

		internal static string Text134 => Resources.GetString(ResourceLookup.LookupValue(2452), resourceCulture);

		internal static string Text135 => Resources.GetString(ResourceLookup.LookupValue(2488), resourceCulture);

		internal static string Text136 => Resources.GetString(ResourceLookup.LookupValue(2396), resourceCulture);

		internal static string Text137 => Resources.GetString(ResourceLookup.LookupValue(2402), resourceCulture);

		internal static string Text138 => Resources.GetString(ResourceLookup.LookupValue(2312), resourceCulture);

		internal static string Text139 => Resources.GetString(ResourceLookup.LookupValue(2343), resourceCulture);

		internal static string Text140 => Resources.GetString(ResourceLookup.LookupValue(2244), resourceCulture);

		internal static string Text141 => Resources.GetString(ResourceLookup.LookupValue(2300), resourceCulture);

		internal static string Text142 => Resources.GetString(ResourceLookup.LookupValue(2203), resourceCulture);

		internal static string Text143 => Resources.GetString(ResourceLookup.LookupValue(2235), resourceCulture);

		internal static string Text144 => Resources.GetString(ResourceLookup.LookupValue(2134), resourceCulture);

		internal static string Text145 => Resources.GetString(ResourceLookup.LookupValue(2165), resourceCulture);

		internal static string Text146 => Resources.GetString(ResourceLookup.LookupValue(2066), resourceCulture);

		internal static string Text147 => Resources.GetString(ResourceLookup.LookupValue(2062), resourceCulture);

		internal static string Text148 => Resources.GetString(ResourceLookup.LookupValue(2092), resourceCulture);

		internal static string Text149 => Resources.GetString(ResourceLookup.LookupValue(1997), resourceCulture);

		internal static string Text150 => Resources.GetString(ResourceLookup.LookupValue(1941), resourceCulture);

		internal static string Text151 => Resources.GetString(ResourceLookup.LookupValue(1973), resourceCulture);

		internal static string Text152 => Resources.GetString(ResourceLookup.LookupValue(1878), resourceCulture);

		internal static string Text153 => Resources.GetString(ResourceLookup.LookupValue(1907), resourceCulture);

		internal static string Text154 => Resources.GetString(ResourceLookup.LookupValue(1808), resourceCulture);

		internal static string Text155 => Resources.GetString(ResourceLookup.LookupValue(1805), resourceCulture);

		internal static string Text156 => Resources.GetString(ResourceLookup.LookupValue(1839), resourceCulture);

		internal static string Text157 => Resources.GetString(ResourceLookup.LookupValue(1781), resourceCulture);

		internal static string Text158 => Resources.GetString(ResourceLookup.LookupValue(1683), resourceCulture);

		internal static string Text159 => Resources.GetString(ResourceLookup.LookupValue(1716), resourceCulture);

		internal static string Text160 => Resources.GetString(ResourceLookup.LookupValue(1621), resourceCulture);

		internal static string Text161 => Resources.GetString(ResourceLookup.LookupValue(1650), resourceCulture);

		internal static string Text162 => Resources.GetString(ResourceLookup.LookupValue(1552), resourceCulture);

		internal static string Text163 => Resources.GetString(ResourceLookup.LookupValue(1547), resourceCulture);

		internal static string Text164 => Resources.GetString(ResourceLookup.LookupValue(1574), resourceCulture);

		internal static string Text165 => Resources.GetString(ResourceLookup.LookupValue(1473), resourceCulture);

		internal static string Text166 => Resources.GetString(ResourceLookup.LookupValue(1531), resourceCulture);

		internal static string Text167 => Resources.GetString(ResourceLookup.LookupValue(1434), resourceCulture);

		internal static string Text168 => Resources.GetString(ResourceLookup.LookupValue(1462), resourceCulture);

		internal static string Text169 => Resources.GetString(ResourceLookup.LookupValue(1365), resourceCulture);

		internal static string Text170 => Resources.GetString(ResourceLookup.LookupValue(1394), resourceCulture);

		internal static string Text171 => Resources.GetString(ResourceLookup.LookupValue(1384), resourceCulture);

		internal static string Text172 => Resources.GetString(ResourceLookup.LookupValue(1284), resourceCulture);

		internal static string Text173 => Resources.GetString(ResourceLookup.LookupValue(1343), resourceCulture);

		internal static string Text174 => Resources.GetString(ResourceLookup.LookupValue(1240), resourceCulture);

		internal static string Text175 => Resources.GetString(ResourceLookup.LookupValue(1231), resourceCulture);

		internal static string Text176 => Resources.GetString(ResourceLookup.LookupValue(1256), resourceCulture);

		internal static string Text177 => Resources.GetString(ResourceLookup.LookupValue(1157), resourceCulture);

		internal static string Text178 => Resources.GetString(ResourceLookup.LookupValue(1185), resourceCulture);

		internal static string Text179 => Resources.GetString(ResourceLookup.LookupValue(1115), resourceCulture);

		internal static string Text180 => Resources.GetString(ResourceLookup.LookupValue(1143), resourceCulture);

		internal static string Text181 => Resources.GetString(ResourceLookup.LookupValue(1049), resourceCulture);

		internal static string Text182 => Resources.GetString(ResourceLookup.LookupValue(1075), resourceCulture);

		internal static string Text183 => Resources.GetString(ResourceLookup.LookupValue(977), resourceCulture);

		internal static string Text184 => Resources.GetString(ResourceLookup.LookupValue(971), resourceCulture);

		internal static string Text185 => Resources.GetString(ResourceLookup.LookupValue(1001), resourceCulture);

		internal static string Text186 => Resources.GetString(ResourceLookup.LookupValue(904), resourceCulture);

		internal static string Text187 => Resources.GetString(ResourceLookup.LookupValue(931), resourceCulture);

		internal static string Text188 => Resources.GetString(ResourceLookup.LookupValue(862), resourceCulture);

		internal static string Text189 => Resources.GetString(ResourceLookup.LookupValue(889), resourceCulture);

		internal static string Text190 => Resources.GetString(ResourceLookup.LookupValue(793), resourceCulture);

		internal static string Text191 => Resources.GetString(ResourceLookup.LookupValue(823), resourceCulture);

		internal static string Text192 => Resources.GetString(ResourceLookup.LookupValue(723), resourceCulture);

		internal static string Text193 => Resources.GetString(ResourceLookup.LookupValue(753), resourceCulture);

		internal static string Text194 => Resources.GetString(ResourceLookup.LookupValue(750), resourceCulture);

		internal static string Text195 => Resources.GetString(ResourceLookup.LookupValue(650), resourceCulture);

		internal static string Text196 => Resources.GetString(ResourceLookup.LookupValue(685), resourceCulture);

		internal static string Text197 => Resources.GetString(ResourceLookup.LookupValue(582), resourceCulture);

		internal static string Text198 => Resources.GetString(ResourceLookup.LookupValue(637), resourceCulture);

		internal static string Text199 => Resources.GetString(ResourceLookup.LookupValue(531), resourceCulture);

		internal static string Text200 => Resources.GetString(ResourceLookup.LookupValue(521), resourceCulture);

		internal static string Text201 => Resources.GetString(ResourceLookup.LookupValue(544), resourceCulture);

		internal static string Text202 => Resources.GetString(ResourceLookup.LookupValue(476), resourceCulture);

		internal static string Text203 => Resources.GetString(ResourceLookup.LookupValue(501), resourceCulture);

		internal static string Text204 => Resources.GetString(ResourceLookup.LookupValue(493), resourceCulture);

		internal static string Text205 => Resources.GetString(ResourceLookup.LookupValue(389), resourceCulture);

		internal static string Text206 => Resources.GetString(ResourceLookup.LookupValue(446), resourceCulture);

		internal static string Text207 => Resources.GetString(ResourceLookup.LookupValue(344), resourceCulture);

		internal static string Text208 => Resources.GetString(ResourceLookup.LookupValue(370), resourceCulture);

		internal static string Text209 => Resources.GetString(ResourceLookup.LookupValue(284), resourceCulture);

		internal static string Text210 => Resources.GetString(ResourceLookup.LookupValue(312), resourceCulture);

		internal static string Text211 => Resources.GetString(ResourceLookup.LookupValue(192), resourceCulture);

		internal static string Text212 => Resources.GetString(ResourceLookup.LookupValue(255), resourceCulture);

		internal static string Text213 => Resources.GetString(ResourceLookup.LookupValue(152), resourceCulture);

		internal static string Text214 => Resources.GetString(ResourceLookup.LookupValue(177), resourceCulture);

		internal static string Text215 => Resources.GetString(ResourceLookup.LookupValue(174), resourceCulture);

		internal static string Text216 => Resources.GetString(ResourceLookup.LookupValue(78), resourceCulture);

		internal static string Text217 => Resources.GetString(ResourceLookup.LookupValue(17), resourceCulture);

		internal static string Text218 => Resources.GetString(ResourceLookup.LookupValue(11), resourceCulture);

		internal static string Text219 => Resources.GetString(ResourceLookup.LookupValue(46), resourceCulture);

		internal static string Text220 => Resources.GetString(ResourceLookup.LookupValue(8140), resourceCulture);

		internal static string Text221 => Resources.GetString(ResourceLookup.LookupValue(8164), resourceCulture);

		internal static string Text222 => Resources.GetString(ResourceLookup.LookupValue(8094), resourceCulture);

		internal static string Text223 => Resources.GetString(ResourceLookup.LookupValue(8124), resourceCulture);

		internal static string Text224 => Resources.GetString(ResourceLookup.LookupValue(8020), resourceCulture);

		internal static string Text225 => Resources.GetString(ResourceLookup.LookupValue(8053), resourceCulture);

		internal static string Text226 => Resources.GetString(ResourceLookup.LookupValue(7957), resourceCulture);

		internal static string Text227 => Resources.GetString(ResourceLookup.LookupValue(7984), resourceCulture);

		internal static string Text228 => Resources.GetString(ResourceLookup.LookupValue(7978), resourceCulture);

		internal static string Text229 => Resources.GetString(ResourceLookup.LookupValue(7885), resourceCulture);

		internal static string Text230 => Resources.GetString(ResourceLookup.LookupValue(7917), resourceCulture);

		internal static string Text231 => Resources.GetString(ResourceLookup.LookupValue(7819), resourceCulture);

		internal static string Text232 => Resources.GetString(ResourceLookup.LookupValue(7853), resourceCulture);

		internal static string Text233 => Resources.GetString(ResourceLookup.LookupValue(7793), resourceCulture);

		internal static string Text234 => Resources.GetString(ResourceLookup.LookupValue(7699), resourceCulture);

		internal static string Text235 => Resources.GetString(ResourceLookup.LookupValue(7733), resourceCulture);

		internal static string Text236 => Resources.GetString(ResourceLookup.LookupValue(7639), resourceCulture);

		internal static string Text237 => Resources.GetString(ResourceLookup.LookupValue(7670), resourceCulture);

		internal static string Text238 => Resources.GetString(ResourceLookup.LookupValue(7572), resourceCulture);

		internal static string Text239 => Resources.GetString(ResourceLookup.LookupValue(7606), resourceCulture);

		internal static string Text240 => Resources.GetString(ResourceLookup.LookupValue(7508), resourceCulture);

		internal static string Text241 => Resources.GetString(ResourceLookup.LookupValue(7541), resourceCulture);

		internal static string Text242 => Resources.GetString(ResourceLookup.LookupValue(7535), resourceCulture);

		internal static string Text243 => Resources.GetString(ResourceLookup.LookupValue(7431), resourceCulture);

		internal static string Text244 => Resources.GetString(ResourceLookup.LookupValue(7485), resourceCulture);

		internal static string Text245 => Resources.GetString(ResourceLookup.LookupValue(7379), resourceCulture);

		internal static string Text246 => Resources.GetString(ResourceLookup.LookupValue(7372), resourceCulture);

		internal static string Text247 => Resources.GetString(ResourceLookup.LookupValue(7400), resourceCulture);

		internal static string Text248 => Resources.GetString(ResourceLookup.LookupValue(7299), resourceCulture);

		internal static string Text249 => Resources.GetString(ResourceLookup.LookupValue(7356), resourceCulture);

		internal static string Text250 => Resources.GetString(ResourceLookup.LookupValue(7255), resourceCulture);

		internal static string Text251 => Resources.GetString(ResourceLookup.LookupValue(7281), resourceCulture);

		internal static string Text252 => Resources.GetString(ResourceLookup.LookupValue(7272), resourceCulture);

		internal static string Text253 => Resources.GetString(ResourceLookup.LookupValue(7199), resourceCulture);

		internal static string Text254 => Resources.GetString(ResourceLookup.LookupValue(7222), resourceCulture);

		internal static string Text255 => Resources.GetString(ResourceLookup.LookupValue(7120), resourceCulture);

		internal static string Text256 => Resources.GetString(ResourceLookup.LookupValue(7113), resourceCulture);

		internal static string Text257 => Resources.GetString(ResourceLookup.LookupValue(7139), resourceCulture);

		internal static string Text258 => Resources.GetString(ResourceLookup.LookupValue(7068), resourceCulture);

		internal static string Text259 => Resources.GetString(ResourceLookup.LookupValue(7091), resourceCulture);

		internal static string Text260 => Resources.GetString(ResourceLookup.LookupValue(6998), resourceCulture);

		internal static string Text261 => Resources.GetString(ResourceLookup.LookupValue(7029), resourceCulture);

		internal static string Text262 => Resources.GetString(ResourceLookup.LookupValue(6930), resourceCulture);

		internal static string Text263 => Resources.GetString(ResourceLookup.LookupValue(6973), resourceCulture);

		internal static string Text264 => Resources.GetString(ResourceLookup.LookupValue(6876), resourceCulture);

		internal static string Text265 => Resources.GetString(ResourceLookup.LookupValue(6910), resourceCulture);

		internal static string Text266 => Resources.GetString(ResourceLookup.LookupValue(6815), resourceCulture);

		internal static string Text267 => Resources.GetString(ResourceLookup.LookupValue(6845), resourceCulture);

		internal static string Text268 => Resources.GetString(ResourceLookup.LookupValue(6747), resourceCulture);

		internal static string Text269 => Resources.GetString(ResourceLookup.LookupValue(6771), resourceCulture);

		internal static string Text270 => Resources.GetString(ResourceLookup.LookupValue(6763), resourceCulture);

		internal static string Text271 => Resources.GetString(ResourceLookup.LookupValue(6661), resourceCulture);

		internal static string Text272 => Resources.GetString(ResourceLookup.LookupValue(6691), resourceCulture);

		internal static string Text273 => Resources.GetString(ResourceLookup.LookupValue(6621), resourceCulture);

		internal static string Text274 => Resources.GetString(ResourceLookup.LookupValue(6646), resourceCulture);

		internal static string Text275 => Resources.GetString(ResourceLookup.LookupValue(6547), resourceCulture);

		internal static string Text276 => Resources.GetString(ResourceLookup.LookupValue(6543), resourceCulture);

		internal static string Text277 => Resources.GetString(ResourceLookup.LookupValue(6563), resourceCulture);

		internal static string Text278 => Resources.GetString(ResourceLookup.LookupValue(6486), resourceCulture);

		internal static string Text279 => Resources.GetString(ResourceLookup.LookupValue(6512), resourceCulture);

		internal static string Text280 => Resources.GetString(ResourceLookup.LookupValue(6501), resourceCulture);

		internal static string Text281 => Resources.GetString(ResourceLookup.LookupValue(6426), resourceCulture);

		internal static string Text282 => Resources.GetString(ResourceLookup.LookupValue(6455), resourceCulture);

		internal static string Text283 => Resources.GetString(ResourceLookup.LookupValue(6447), resourceCulture);

		internal static string Text284 => Resources.GetString(ResourceLookup.LookupValue(6345), resourceCulture);

		internal static string Text285 => Resources.GetString(ResourceLookup.LookupValue(6370), resourceCulture);

		internal static string Text286 => Resources.GetString(ResourceLookup.LookupValue(6299), resourceCulture);

		internal static string Text287 => Resources.GetString(ResourceLookup.LookupValue(6325), resourceCulture);

		internal static string Text288 => Resources.GetString(ResourceLookup.LookupValue(6230), resourceCulture);

		internal static string Text289 => Resources.GetString(ResourceLookup.LookupValue(6262), resourceCulture);

		internal static string Text290 => Resources.GetString(ResourceLookup.LookupValue(6255), resourceCulture);

		internal static string Text291 => Resources.GetString(ResourceLookup.LookupValue(6153), resourceCulture);

		internal static string Text292 => Resources.GetString(ResourceLookup.LookupValue(6207), resourceCulture);

		internal static string Text293 => Resources.GetString(ResourceLookup.LookupValue(6105), resourceCulture);

		internal static string Text294 => Resources.GetString(ResourceLookup.LookupValue(6132), resourceCulture);

		internal static string Text295 => Resources.GetString(ResourceLookup.LookupValue(6122), resourceCulture);

		internal static string Text296 => Resources.GetString(ResourceLookup.LookupValue(6046), resourceCulture);

		internal static string Text297 => Resources.GetString(ResourceLookup.LookupValue(6067), resourceCulture);

		internal static string Text298 => Resources.GetString(ResourceLookup.LookupValue(6054), resourceCulture);

		internal static string Text299 => Resources.GetString(ResourceLookup.LookupValue(5981), resourceCulture);

		internal static string Text300 => Resources.GetString(ResourceLookup.LookupValue(6005), resourceCulture);

		internal static string Text301 => Resources.GetString(ResourceLookup.LookupValue(5994), resourceCulture);

		internal static string Text302 => Resources.GetString(ResourceLookup.LookupValue(5918), resourceCulture);

		internal static string Text303 => Resources.GetString(ResourceLookup.LookupValue(5942), resourceCulture);

		internal static string Text304 => Resources.GetString(ResourceLookup.LookupValue(5842), resourceCulture);

		internal static string Text305 => Resources.GetString(ResourceLookup.LookupValue(5837), resourceCulture);

		internal static string Text306 => Resources.GetString(ResourceLookup.LookupValue(5864), resourceCulture);

		internal static string Text307 => Resources.GetString(ResourceLookup.LookupValue(5761), resourceCulture);

		internal static string Text308 => Resources.GetString(ResourceLookup.LookupValue(5792), resourceCulture);

		internal static string Text309 => Resources.GetString(ResourceLookup.LookupValue(5716), resourceCulture);

		internal static string Text310 => Resources.GetString(ResourceLookup.LookupValue(5706), resourceCulture);

		internal static string Text311 => Resources.GetString(ResourceLookup.LookupValue(5759), resourceCulture);

		internal static string Text312 => Resources.GetString(ResourceLookup.LookupValue(5652), resourceCulture);

		internal static string Text313 => Resources.GetString(ResourceLookup.LookupValue(5642), resourceCulture);

		internal static string Text314 => Resources.GetString(ResourceLookup.LookupValue(5668), resourceCulture);

		internal static string Text315 => Resources.GetString(ResourceLookup.LookupValue(5568), resourceCulture);

		internal static string Text316 => Resources.GetString(ResourceLookup.LookupValue(5624), resourceCulture);

		internal static string Text317 => Resources.GetString(ResourceLookup.LookupValue(5614), resourceCulture);

		internal static string Text318 => Resources.GetString(ResourceLookup.LookupValue(5510), resourceCulture);

		internal static string Text319 => Resources.GetString(ResourceLookup.LookupValue(5564), resourceCulture);

		internal static string Text320 => Resources.GetString(ResourceLookup.LookupValue(5464), resourceCulture);

		internal static string Text321 => Resources.GetString(ResourceLookup.LookupValue(5488), resourceCulture);

		internal static string Text322 => Resources.GetString(ResourceLookup.LookupValue(5482), resourceCulture);

		internal static string Text323 => Resources.GetString(ResourceLookup.LookupValue(5376), resourceCulture);

		internal static string Text324 => Resources.GetString(ResourceLookup.LookupValue(5432), resourceCulture);

		internal static string Text325 => Resources.GetString(ResourceLookup.LookupValue(5421), resourceCulture);

		internal static string Text326 => Resources.GetString(ResourceLookup.LookupValue(5316), resourceCulture);

		internal static string Text327 => Resources.GetString(ResourceLookup.LookupValue(5368), resourceCulture);

		internal static string Text328 => Resources.GetString(ResourceLookup.LookupValue(5269), resourceCulture);

		internal static string Text329 => Resources.GetString(ResourceLookup.LookupValue(5298), resourceCulture);

		internal static string Text330 => Resources.GetString(ResourceLookup.LookupValue(5201), resourceCulture);

		internal static string Text331 => Resources.GetString(ResourceLookup.LookupValue(5189), resourceCulture);

		internal static string Text332 => Resources.GetString(ResourceLookup.LookupValue(5243), resourceCulture);

		internal static string Text333 => Resources.GetString(ResourceLookup.LookupValue(5231), resourceCulture);

		internal static string Text334 => Resources.GetString(ResourceLookup.LookupValue(5125), resourceCulture);

		internal static string Text335 => Resources.GetString(ResourceLookup.LookupValue(5179), resourceCulture);

		internal static string Text336 => Resources.GetString(ResourceLookup.LookupValue(5073), resourceCulture);

		internal static string Text337 => Resources.GetString(ResourceLookup.LookupValue(5071), resourceCulture);

		internal static string Text338 => Resources.GetString(ResourceLookup.LookupValue(5094), resourceCulture);

		internal static string Text339 => Resources.GetString(ResourceLookup.LookupValue(5023), resourceCulture);

		internal static string Text340 => Resources.GetString(ResourceLookup.LookupValue(5044), resourceCulture);

		internal static string Text341 => Resources.GetString(ResourceLookup.LookupValue(5035), resourceCulture);

		internal static string Text342 => Resources.GetString(ResourceLookup.LookupValue(4930), resourceCulture);

		internal static string Text343 => Resources.GetString(ResourceLookup.LookupValue(4989), resourceCulture);

		internal static string Text344 => Resources.GetString(ResourceLookup.LookupValue(4894), resourceCulture);

		internal static string Text345 => Resources.GetString(ResourceLookup.LookupValue(4920), resourceCulture);

		internal static string Text346 => Resources.GetString(ResourceLookup.LookupValue(4824), resourceCulture);

		internal static string Text347 => Resources.GetString(ResourceLookup.LookupValue(4852), resourceCulture);

		internal static string Text348 => Resources.GetString(ResourceLookup.LookupValue(4758), resourceCulture);

		internal static string Text349 => Resources.GetString(ResourceLookup.LookupValue(4788), resourceCulture);

		internal static string Text350 => Resources.GetString(ResourceLookup.LookupValue(4692), resourceCulture);

		internal static string Text351 => Resources.GetString(ResourceLookup.LookupValue(4684), resourceCulture);

		internal static string Text352 => Resources.GetString(ResourceLookup.LookupValue(4709), resourceCulture);

		internal static string Text353 => Resources.GetString(ResourceLookup.LookupValue(4637), resourceCulture);

		internal static string Text354 => Resources.GetString(ResourceLookup.LookupValue(4666), resourceCulture);

		internal static string Text355 => Resources.GetString(ResourceLookup.LookupValue(4568), resourceCulture);

		internal static string Text356 => Resources.GetString(ResourceLookup.LookupValue(4593), resourceCulture);

		internal static string Text357 => Resources.GetString(ResourceLookup.LookupValue(4497), resourceCulture);

		internal static string Text358 => Resources.GetString(ResourceLookup.LookupValue(4486), resourceCulture);

		internal static string Text359 => Resources.GetString(ResourceLookup.LookupValue(4537), resourceCulture);

		internal static string Text360 => Resources.GetString(ResourceLookup.LookupValue(4525), resourceCulture);

		internal static string Text361 => Resources.GetString(ResourceLookup.LookupValue(4447), resourceCulture);

		internal static string Text362 => Resources.GetString(ResourceLookup.LookupValue(4478), resourceCulture);

		internal static string Text363 => Resources.GetString(ResourceLookup.LookupValue(4379), resourceCulture);

		internal static string Text364 => Resources.GetString(ResourceLookup.LookupValue(4408), resourceCulture);

		internal static string Text365 => Resources.GetString(ResourceLookup.LookupValue(4309), resourceCulture);

		internal static string Text366 => Resources.GetString(ResourceLookup.LookupValue(4338), resourceCulture);

		internal static string Text367 => Resources.GetString(ResourceLookup.LookupValue(4333), resourceCulture);

		internal static string Text368 => Resources.GetString(ResourceLookup.LookupValue(4229), resourceCulture);

		internal static string Text369 => Resources.GetString(ResourceLookup.LookupValue(4284), resourceCulture);

		internal static string Text370 => Resources.GetString(ResourceLookup.LookupValue(4181), resourceCulture);

		internal static string Text371 => Resources.GetString(ResourceLookup.LookupValue(4210), resourceCulture);

		internal static string Text372 => Resources.GetString(ResourceLookup.LookupValue(4200), resourceCulture);

		internal static string Text373 => Resources.GetString(ResourceLookup.LookupValue(4127), resourceCulture);

		internal static string Text374 => Resources.GetString(ResourceLookup.LookupValue(4152), resourceCulture);

		internal static string Text375 => Resources.GetString(ResourceLookup.LookupValue(12240), resourceCulture);

		internal static string Text376 => Resources.GetString(ResourceLookup.LookupValue(12234), resourceCulture);

		internal static string Text377 => Resources.GetString(ResourceLookup.LookupValue(12260), resourceCulture);

		internal static string Text378 => Resources.GetString(ResourceLookup.LookupValue(12189), resourceCulture);

		internal static string Text379 => Resources.GetString(ResourceLookup.LookupValue(12215), resourceCulture);

		internal static string Text380 => Resources.GetString(ResourceLookup.LookupValue(12113), resourceCulture);

		internal static string Text381 => Resources.GetString(ResourceLookup.LookupValue(12107), resourceCulture);

		internal static string Text382 => Resources.GetString(ResourceLookup.LookupValue(12137), resourceCulture);

		internal static string Text383 => Resources.GetString(ResourceLookup.LookupValue(12034), resourceCulture);

		internal static string Text384 => Resources.GetString(ResourceLookup.LookupValue(12067), resourceCulture);

		internal static string Text385 => Resources.GetString(ResourceLookup.LookupValue(11968), resourceCulture);

		internal static string Text386 => Resources.GetString(ResourceLookup.LookupValue(12000), resourceCulture);

		internal static string Text387 => Resources.GetString(ResourceLookup.LookupValue(11932), resourceCulture);

		internal static string Text388 => Resources.GetString(ResourceLookup.LookupValue(11964), resourceCulture);

		internal static string Text389 => Resources.GetString(ResourceLookup.LookupValue(11870), resourceCulture);

		internal static string Text390 => Resources.GetString(ResourceLookup.LookupValue(11900), resourceCulture);

		internal static string Text391 => Resources.GetString(ResourceLookup.LookupValue(11800), resourceCulture);

		internal static string Text392 => Resources.GetString(ResourceLookup.LookupValue(11830), resourceCulture);

		internal static string Text393 => Resources.GetString(ResourceLookup.LookupValue(11735), resourceCulture);

		internal static string Text394 => Resources.GetString(ResourceLookup.LookupValue(11769), resourceCulture);

		internal static string Text395 => Resources.GetString(ResourceLookup.LookupValue(11671), resourceCulture);

		internal static string Text396 => Resources.GetString(ResourceLookup.LookupValue(11705), resourceCulture);

		internal static string Text397 => Resources.GetString(ResourceLookup.LookupValue(11605), resourceCulture);

		internal static string Text398 => Resources.GetString(ResourceLookup.LookupValue(11637), resourceCulture);

		internal static string Text399 => Resources.GetString(ResourceLookup.LookupValue(11536), resourceCulture);

		internal static string Text400 => Resources.GetString(ResourceLookup.LookupValue(11535), resourceCulture);

		internal static string Text401 => Resources.GetString(ResourceLookup.LookupValue(11561), resourceCulture);

		internal static string Text402 => Resources.GetString(ResourceLookup.LookupValue(11464), resourceCulture);

		internal static string Text403 => Resources.GetString(ResourceLookup.LookupValue(11494), resourceCulture);

		internal static string Text404 => Resources.GetString(ResourceLookup.LookupValue(11401), resourceCulture);

		internal static string Text405 => Resources.GetString(ResourceLookup.LookupValue(11438), resourceCulture);

		internal static string Text406 => Resources.GetString(ResourceLookup.LookupValue(11379), resourceCulture);

		internal static string Text407 => Resources.GetString(ResourceLookup.LookupValue(11373), resourceCulture);

		internal static string Text408 => Resources.GetString(ResourceLookup.LookupValue(11275), resourceCulture);

		internal static string Text409 => Resources.GetString(ResourceLookup.LookupValue(11301), resourceCulture);

		internal static string Text410 => Resources.GetString(ResourceLookup.LookupValue(11203), resourceCulture);

		internal static string Text411 => Resources.GetString(ResourceLookup.LookupValue(11263), resourceCulture);

		internal static string Text412 => Resources.GetString(ResourceLookup.LookupValue(11160), resourceCulture);

		internal static string Text413 => Resources.GetString(ResourceLookup.LookupValue(11188), resourceCulture);

		internal static string Text414 => Resources.GetString(ResourceLookup.LookupValue(11096), resourceCulture);

		internal static string Text415 => Resources.GetString(ResourceLookup.LookupValue(11125), resourceCulture);

		internal static string Text416 => Resources.GetString(ResourceLookup.LookupValue(11030), resourceCulture);

		internal static string Text417 => Resources.GetString(ResourceLookup.LookupValue(11057), resourceCulture);

		internal static string Text418 => Resources.GetString(ResourceLookup.LookupValue(10960), resourceCulture);

		internal static string Text419 => Resources.GetString(ResourceLookup.LookupValue(10954), resourceCulture);

		internal static string Text420 => Resources.GetString(ResourceLookup.LookupValue(10983), resourceCulture);

		internal static string Text421 => Resources.GetString(ResourceLookup.LookupValue(10888), resourceCulture);

		internal static string Text422 => Resources.GetString(ResourceLookup.LookupValue(10924), resourceCulture);

		internal static string Text423 => Resources.GetString(ResourceLookup.LookupValue(10868), resourceCulture);

		internal static string Text424 => Resources.GetString(ResourceLookup.LookupValue(10777), resourceCulture);

		internal static string Text425 => Resources.GetString(ResourceLookup.LookupValue(10809), resourceCulture);

		internal static string Text426 => Resources.GetString(ResourceLookup.LookupValue(10716), resourceCulture);

		internal static string Text427 => Resources.GetString(ResourceLookup.LookupValue(10723), resourceCulture);

		internal static string Text428 => Resources.GetString(ResourceLookup.LookupValue(10631), resourceCulture);

		internal static string Text429 => Resources.GetString(ResourceLookup.LookupValue(10667), resourceCulture);

		internal static string Text430 => Resources.GetString(ResourceLookup.LookupValue(10611), resourceCulture);

		internal static string Text431 => Resources.GetString(ResourceLookup.LookupValue(10515), resourceCulture);

		internal static string Text432 => Resources.GetString(ResourceLookup.LookupValue(10548), resourceCulture);

		internal static string Text433 => Resources.GetString(ResourceLookup.LookupValue(10541), resourceCulture);

		internal static string Text434 => Resources.GetString(ResourceLookup.LookupValue(10440), resourceCulture);

		internal static string Text435 => Resources.GetString(ResourceLookup.LookupValue(10465), resourceCulture);

		internal static string Text436 => Resources.GetString(ResourceLookup.LookupValue(10378), resourceCulture);

		internal static string Text437 => Resources.GetString(ResourceLookup.LookupValue(10410), resourceCulture);

		internal static string Text438 => Resources.GetString(ResourceLookup.LookupValue(10354), resourceCulture);

		internal static string Text439 => Resources.GetString(ResourceLookup.LookupValue(10259), resourceCulture);

		internal static string Text440 => Resources.GetString(ResourceLookup.LookupValue(10292), resourceCulture);

		internal static string Text441 => Resources.GetString(ResourceLookup.LookupValue(10197), resourceCulture);

		internal static string Text442 => Resources.GetString(ResourceLookup.LookupValue(10227), resourceCulture);

		internal static string Text443 => Resources.GetString(ResourceLookup.LookupValue(10129), resourceCulture);

		internal static string Text444 => Resources.GetString(ResourceLookup.LookupValue(10122), resourceCulture);

		internal static string Text445 => Resources.GetString(ResourceLookup.LookupValue(10152), resourceCulture);

		internal static string Text446 => Resources.GetString(ResourceLookup.LookupValue(10051), resourceCulture);

		internal static string Text447 => Resources.GetString(ResourceLookup.LookupValue(10107), resourceCulture);

		internal static string Text448 => Resources.GetString(ResourceLookup.LookupValue(10012), resourceCulture);

		internal static string Text449 => Resources.GetString(ResourceLookup.LookupValue(10046), resourceCulture);

		internal static string Text450 => Resources.GetString(ResourceLookup.LookupValue(9947), resourceCulture);

		internal static string Text451 => Resources.GetString(ResourceLookup.LookupValue(9975), resourceCulture);

		internal static string Text452 => Resources.GetString(ResourceLookup.LookupValue(9875), resourceCulture);

		internal static string Text453 => Resources.GetString(ResourceLookup.LookupValue(9871), resourceCulture);

		internal static string Text454 => Resources.GetString(ResourceLookup.LookupValue(9816), resourceCulture);

		internal static string Text455 => Resources.GetString(ResourceLookup.LookupValue(9825), resourceCulture);

		internal static string Text456 => Resources.GetString(ResourceLookup.LookupValue(9758), resourceCulture);

		internal static string Text457 => Resources.GetString(ResourceLookup.LookupValue(9784), resourceCulture);

		internal static string Text458 => Resources.GetString(ResourceLookup.LookupValue(9694), resourceCulture);

		internal static string Text459 => Resources.GetString(ResourceLookup.LookupValue(9700), resourceCulture);

		internal static string Text460 => Resources.GetString(ResourceLookup.LookupValue(9627), resourceCulture);

		internal static string Text461 => Resources.GetString(ResourceLookup.LookupValue(9650), resourceCulture);

		internal static string Text462 => Resources.GetString(ResourceLookup.LookupValue(9641), resourceCulture);

		internal static string Text463 => Resources.GetString(ResourceLookup.LookupValue(9536), resourceCulture);

		internal static string Text464 => Resources.GetString(ResourceLookup.LookupValue(9591), resourceCulture);

		internal static string Text465 => Resources.GetString(ResourceLookup.LookupValue(9489), resourceCulture);

		internal static string Text466 => Resources.GetString(ResourceLookup.LookupValue(9480), resourceCulture);

		internal static string Text467 => Resources.GetString(ResourceLookup.LookupValue(9509), resourceCulture);

		internal static string Text468 => Resources.GetString(ResourceLookup.LookupValue(9413), resourceCulture);

		internal static string Text469 => Resources.GetString(ResourceLookup.LookupValue(9441), resourceCulture);

		internal static string Text470 => Resources.GetString(ResourceLookup.LookupValue(9375), resourceCulture);

		internal static string Text471 => Resources.GetString(ResourceLookup.LookupValue(9405), resourceCulture);

		internal static string Text472 => Resources.GetString(ResourceLookup.LookupValue(9304), resourceCulture);

		internal static string Text473 => Resources.GetString(ResourceLookup.LookupValue(9333), resourceCulture);

		internal static string Text474 => Resources.GetString(ResourceLookup.LookupValue(9326), resourceCulture);

		internal static string Text475 => Resources.GetString(ResourceLookup.LookupValue(9228), resourceCulture);

		internal static string Text476 => Resources.GetString(ResourceLookup.LookupValue(9253), resourceCulture);

		internal static string Text477 => Resources.GetString(ResourceLookup.LookupValue(9180), resourceCulture);

		internal static string Text478 => Resources.GetString(ResourceLookup.LookupValue(9203), resourceCulture);

		internal static string Text479 => Resources.GetString(ResourceLookup.LookupValue(9194), resourceCulture);

		internal static string Text480 => Resources.GetString(ResourceLookup.LookupValue(9089), resourceCulture);

		internal static string Text481 => Resources.GetString(ResourceLookup.LookupValue(9147), resourceCulture);

		internal static string Text482 => Resources.GetString(ResourceLookup.LookupValue(9049), resourceCulture);

		internal static string Text483 => Resources.GetString(ResourceLookup.LookupValue(9073), resourceCulture);

		internal static string Text484 => Resources.GetString(ResourceLookup.LookupValue(9059), resourceCulture);

		internal static string Text485 => Resources.GetString(ResourceLookup.LookupValue(8990), resourceCulture);

		internal static string Text486 => Resources.GetString(ResourceLookup.LookupValue(9016), resourceCulture);

		internal static string Text487 => Resources.GetString(ResourceLookup.LookupValue(8918), resourceCulture);

		internal static string Text488 => Resources.GetString(ResourceLookup.LookupValue(8950), resourceCulture);

		internal static string Text489 => Resources.GetString(ResourceLookup.LookupValue(8859), resourceCulture);

		internal static string Text490 => Resources.GetString(ResourceLookup.LookupValue(8888), resourceCulture);

		internal static string Text491 => Resources.GetString(ResourceLookup.LookupValue(8794), resourceCulture);

		internal static string Text492 => Resources.GetString(ResourceLookup.LookupValue(8831), resourceCulture);

		internal static string Text493 => Resources.GetString(ResourceLookup.LookupValue(8705), resourceCulture);

		internal static string Text494 => Resources.GetString(ResourceLookup.LookupValue(8738), resourceCulture);

		internal static string Text495 => Resources.GetString(ResourceLookup.LookupValue(8646), resourceCulture);

		internal static string Text496 => Resources.GetString(ResourceLookup.LookupValue(8702), resourceCulture);

		internal static string Text497 => Resources.GetString(ResourceLookup.LookupValue(8603), resourceCulture);

		internal static string Text498 => Resources.GetString(ResourceLookup.LookupValue(8635), resourceCulture);

		internal static string Text499 => Resources.GetString(ResourceLookup.LookupValue(8622), resourceCulture);

		internal static string Text500 => Resources.GetString(ResourceLookup.LookupValue(8517), resourceCulture);

		internal static string Text501 => Resources.GetString(ResourceLookup.LookupValue(8553), resourceCulture);

		internal static string Text502 => Resources.GetString(ResourceLookup.LookupValue(8459), resourceCulture);

		internal static string Text503 => Resources.GetString(ResourceLookup.LookupValue(8483), resourceCulture);

		internal static string Text504 => Resources.GetString(ResourceLookup.LookupValue(8408), resourceCulture);

		internal static string Text505 => Resources.GetString(ResourceLookup.LookupValue(8433), resourceCulture);

		internal static string Text506 => Resources.GetString(ResourceLookup.LookupValue(8427), resourceCulture);

		internal static string Text507 => Resources.GetString(ResourceLookup.LookupValue(8323), resourceCulture);

		internal static string Text508 => Resources.GetString(ResourceLookup.LookupValue(8379), resourceCulture);

		internal static string Text509 => Resources.GetString(ResourceLookup.LookupValue(8279), resourceCulture);

		internal static string Text510 => Resources.GetString(ResourceLookup.LookupValue(8266), resourceCulture);

		internal static string Text511 => Resources.GetString(ResourceLookup.LookupValue(8289), resourceCulture);

		internal static string Text512 => Resources.GetString(ResourceLookup.LookupValue(8213), resourceCulture);

		internal static string Text513 => Resources.GetString(ResourceLookup.LookupValue(8205), resourceCulture);

		internal static string Text514 => Resources.GetString(ResourceLookup.LookupValue(8229), resourceCulture);

		internal static string Text515 => Resources.GetString(ResourceLookup.LookupValue(16350), resourceCulture);

		internal static string Text516 => Resources.GetString(ResourceLookup.LookupValue(16371), resourceCulture);

		internal static string Text517 => Resources.GetString(ResourceLookup.LookupValue(16358), resourceCulture);

		internal static string Text518 => Resources.GetString(ResourceLookup.LookupValue(16257), resourceCulture);

		internal static string Text519 => Resources.GetString(ResourceLookup.LookupValue(16310), resourceCulture);

		internal static string Text520 => Resources.GetString(ResourceLookup.LookupValue(16301), resourceCulture);

		internal static string Text521 => Resources.GetString(ResourceLookup.LookupValue(16197), resourceCulture);

		internal static string Text522 => Resources.GetString(ResourceLookup.LookupValue(16250), resourceCulture);

		internal static string Text523 => Resources.GetString(ResourceLookup.LookupValue(16147), resourceCulture);

		internal static string Text524 => Resources.GetString(ResourceLookup.LookupValue(16140), resourceCulture);

		internal static string Text525 => Resources.GetString(ResourceLookup.LookupValue(16162), resourceCulture);

		internal static string Text526 => Resources.GetString(ResourceLookup.LookupValue(16086), resourceCulture);

		internal static string Text527 => Resources.GetString(ResourceLookup.LookupValue(16078), resourceCulture);

		internal static string Text528 => Resources.GetString(ResourceLookup.LookupValue(16100), resourceCulture);

		internal static string Text529 => Resources.GetString(ResourceLookup.LookupValue(16030), resourceCulture);

		internal static string Text530 => Resources.GetString(ResourceLookup.LookupValue(16054), resourceCulture);

		internal static string Text531 => Resources.GetString(ResourceLookup.LookupValue(16045), resourceCulture);

		internal static string Text532 => Resources.GetString(ResourceLookup.LookupValue(15984), resourceCulture);

		internal static string Text533 => Resources.GetString(ResourceLookup.LookupValue(15976), resourceCulture);

		internal static string Text534 => Resources.GetString(ResourceLookup.LookupValue(15881), resourceCulture);

		internal static string Text535 => Resources.GetString(ResourceLookup.LookupValue(15912), resourceCulture);

		internal static string Text536 => Resources.GetString(ResourceLookup.LookupValue(15813), resourceCulture);

		internal static string Text537 => Resources.GetString(ResourceLookup.LookupValue(15867), resourceCulture);

		internal static string Text538 => Resources.GetString(ResourceLookup.LookupValue(15761), resourceCulture);

		internal static string Text539 => Resources.GetString(ResourceLookup.LookupValue(15751), resourceCulture);

		internal static string Text540 => Resources.GetString(ResourceLookup.LookupValue(15805), resourceCulture);

		internal static string Text541 => Resources.GetString(ResourceLookup.LookupValue(15699), resourceCulture);

		internal static string Text542 => Resources.GetString(ResourceLookup.LookupValue(15730), resourceCulture);

		internal static string Text543 => Resources.GetString(ResourceLookup.LookupValue(15633), resourceCulture);

		internal static string Text544 => Resources.GetString(ResourceLookup.LookupValue(15664), resourceCulture);

		internal static string Text545 => Resources.GetString(ResourceLookup.LookupValue(15663), resourceCulture);

		internal static string Text546 => Resources.GetString(ResourceLookup.LookupValue(15566), resourceCulture);

		internal static string Text547 => Resources.GetString(ResourceLookup.LookupValue(15597), resourceCulture);

		internal static string Text548 => Resources.GetString(ResourceLookup.LookupValue(15536), resourceCulture);

		internal static string Text549 => Resources.GetString(ResourceLookup.LookupValue(15444), resourceCulture);

		internal static string Text550 => Resources.GetString(ResourceLookup.LookupValue(15439), resourceCulture);

		internal static string Text551 => Resources.GetString(ResourceLookup.LookupValue(15469), resourceCulture);

		internal static string Text552 => Resources.GetString(ResourceLookup.LookupValue(15370), resourceCulture);

		internal static string Text553 => Resources.GetString(ResourceLookup.LookupValue(15394), resourceCulture);

		internal static string Text554 => Resources.GetString(ResourceLookup.LookupValue(15322), resourceCulture);

		internal static string Text555 => Resources.GetString(ResourceLookup.LookupValue(15356), resourceCulture);

		internal static string Text556 => Resources.GetString(ResourceLookup.LookupValue(15250), resourceCulture);

		internal static string Text557 => Resources.GetString(ResourceLookup.LookupValue(15240), resourceCulture);

		internal static string Text558 => Resources.GetString(ResourceLookup.LookupValue(15292), resourceCulture);

		internal static string Text559 => Resources.GetString(ResourceLookup.LookupValue(15274), resourceCulture);

		internal static string Text560 => Resources.GetString(ResourceLookup.LookupValue(15192), resourceCulture);

		internal static string Text561 => Resources.GetString(ResourceLookup.LookupValue(15178), resourceCulture);

		internal static string Text562 => Resources.GetString(ResourceLookup.LookupValue(15224), resourceCulture);

		internal static string Text563 => Resources.GetString(ResourceLookup.LookupValue(15214), resourceCulture);

		internal static string Text564 => Resources.GetString(ResourceLookup.LookupValue(15107), resourceCulture);

		internal static string Text565 => Resources.GetString(ResourceLookup.LookupValue(15145), resourceCulture);

		internal static string Text566 => Resources.GetString(ResourceLookup.LookupValue(15096), resourceCulture);

		internal static string Text567 => Resources.GetString(ResourceLookup.LookupValue(15005), resourceCulture);

		internal static string Text568 => Resources.GetString(ResourceLookup.LookupValue(15011), resourceCulture);

		internal static string Text569 => Resources.GetString(ResourceLookup.LookupValue(14916), resourceCulture);

		internal static string Text570 => Resources.GetString(ResourceLookup.LookupValue(14949), resourceCulture);

		internal static string Text571 => Resources.GetString(ResourceLookup.LookupValue(14852), resourceCulture);

		internal static string Text572 => Resources.GetString(ResourceLookup.LookupValue(14884), resourceCulture);

		internal static string Text573 => Resources.GetString(ResourceLookup.LookupValue(14790), resourceCulture);

		internal static string Text574 => Resources.GetString(ResourceLookup.LookupValue(14825), resourceCulture);

		internal static string Text575 => Resources.GetString(ResourceLookup.LookupValue(14727), resourceCulture);

		internal static string Text576 => Resources.GetString(ResourceLookup.LookupValue(14754), resourceCulture);

		internal static string Text577 => Resources.GetString(ResourceLookup.LookupValue(14683), resourceCulture);

		internal static string Text578 => Resources.GetString(ResourceLookup.LookupValue(14706), resourceCulture);

		internal static string Text579 => Resources.GetString(ResourceLookup.LookupValue(14696), resourceCulture);

		internal static string Text580 => Resources.GetString(ResourceLookup.LookupValue(14622), resourceCulture);

		internal static string Text581 => Resources.GetString(ResourceLookup.LookupValue(14644), resourceCulture);

		internal static string Text582 => Resources.GetString(ResourceLookup.LookupValue(14637), resourceCulture);

		internal static string Text583 => Resources.GetString(ResourceLookup.LookupValue(14537), resourceCulture);

		internal static string Text584 => Resources.GetString(ResourceLookup.LookupValue(14566), resourceCulture);

		internal static string Text585 => Resources.GetString(ResourceLookup.LookupValue(14520), resourceCulture);

		internal static string Text586 => Resources.GetString(ResourceLookup.LookupValue(14414), resourceCulture);

		internal static string Text587 => Resources.GetString(ResourceLookup.LookupValue(14341), resourceCulture);

		internal static string Text588 => Resources.GetString(ResourceLookup.LookupValue(14300), resourceCulture);

		internal static string Text589 => Resources.GetString(ResourceLookup.LookupValue(14229), resourceCulture);

		internal static string Text590 => Resources.GetString(ResourceLookup.LookupValue(14271), resourceCulture);

		internal static string Text591 => Resources.GetString(ResourceLookup.LookupValue(14145), resourceCulture);

		internal static string Text592 => Resources.GetString(ResourceLookup.LookupValue(14203), resourceCulture);

		internal static string Text593 => Resources.GetString(ResourceLookup.LookupValue(14108), resourceCulture);

		internal static string Text594 => Resources.GetString(ResourceLookup.LookupValue(14137), resourceCulture);

		internal static string Text595 => Resources.GetString(ResourceLookup.LookupValue(14045), resourceCulture);

		internal static string Text596 => Resources.GetString(ResourceLookup.LookupValue(14079), resourceCulture);

		internal static string Text597 => Resources.GetString(ResourceLookup.LookupValue(13960), resourceCulture);

		internal static string Text598 => Resources.GetString(ResourceLookup.LookupValue(13909), resourceCulture);

		internal static string Text599 => Resources.GetString(ResourceLookup.LookupValue(13925), resourceCulture);

		internal static string Text600 => Resources.GetString(ResourceLookup.LookupValue(13877), resourceCulture);

		internal static string Text601 => Resources.GetString(ResourceLookup.LookupValue(13761), resourceCulture);

		internal static string Text602 => Resources.GetString(ResourceLookup.LookupValue(13712), resourceCulture);

		internal static string Text603 => Resources.GetString(ResourceLookup.LookupValue(13729), resourceCulture);

		internal static string Text604 => Resources.GetString(ResourceLookup.LookupValue(13646), resourceCulture);

		internal static string Text605 => Resources.GetString(ResourceLookup.LookupValue(13592), resourceCulture);

		internal static string Text606 => Resources.GetString(ResourceLookup.LookupValue(13600), resourceCulture);

		internal static string Text607 => Resources.GetString(ResourceLookup.LookupValue(13504), resourceCulture);

		internal static string Text608 => Resources.GetString(ResourceLookup.LookupValue(13564), resourceCulture);

		internal static string Text609 => Resources.GetString(ResourceLookup.LookupValue(13471), resourceCulture);

		internal static string Text610 => Resources.GetString(ResourceLookup.LookupValue(13474), resourceCulture);

		internal static string Text611 => Resources.GetString(ResourceLookup.LookupValue(13385), resourceCulture);

		internal static string Text612 => Resources.GetString(ResourceLookup.LookupValue(13415), resourceCulture);

		internal static string Text613 => Resources.GetString(ResourceLookup.LookupValue(13321), resourceCulture);

		internal static string Text614 => Resources.GetString(ResourceLookup.LookupValue(13355), resourceCulture);

		internal static string Text615 => Resources.GetString(ResourceLookup.LookupValue(13262), resourceCulture);

		internal static string Text616 => Resources.GetString(ResourceLookup.LookupValue(13295), resourceCulture);

		internal static string Text617 => Resources.GetString(ResourceLookup.LookupValue(13195), resourceCulture);

		internal static string Text618 => Resources.GetString(ResourceLookup.LookupValue(13223), resourceCulture);

		internal static string Text619 => Resources.GetString(ResourceLookup.LookupValue(13128), resourceCulture);

		internal static string Text620 => Resources.GetString(ResourceLookup.LookupValue(13072), resourceCulture);

		internal static string Text621 => Resources.GetString(ResourceLookup.LookupValue(13104), resourceCulture);

		internal static string Text622 => Resources.GetString(ResourceLookup.LookupValue(13009), resourceCulture);

		internal static string Text623 => Resources.GetString(ResourceLookup.LookupValue(13049), resourceCulture);

		internal static string Text624 => Resources.GetString(ResourceLookup.LookupValue(12954), resourceCulture);

		internal static string Text625 => Resources.GetString(ResourceLookup.LookupValue(12962), resourceCulture);

		internal static string Text626 => Resources.GetString(ResourceLookup.LookupValue(12868), resourceCulture);

		internal static string Text627 => Resources.GetString(ResourceLookup.LookupValue(12909), resourceCulture);

		internal static string Text628 => Resources.GetString(ResourceLookup.LookupValue(12858), resourceCulture);

		internal static string Text629 => Resources.GetString(ResourceLookup.LookupValue(12765), resourceCulture);

		internal static string Text630 => Resources.GetString(ResourceLookup.LookupValue(12799), resourceCulture);

		internal static string Text631 => Resources.GetString(ResourceLookup.LookupValue(12673), resourceCulture);

		internal static string Text632 => Resources.GetString(ResourceLookup.LookupValue(12707), resourceCulture);

		internal static string Text633 => Resources.GetString(ResourceLookup.LookupValue(12662), resourceCulture);

		internal static string Text634 => Resources.GetString(ResourceLookup.LookupValue(12551), resourceCulture);

		internal static string Text635 => Resources.GetString(ResourceLookup.LookupValue(12502), resourceCulture);

		internal static string Text636 => Resources.GetString(ResourceLookup.LookupValue(12515), resourceCulture);

		internal static string Text637 => Resources.GetString(ResourceLookup.LookupValue(12447), resourceCulture);

		internal static string Text638 => Resources.GetString(ResourceLookup.LookupValue(12475), resourceCulture);

		internal static string Text639 => Resources.GetString(ResourceLookup.LookupValue(12375), resourceCulture);

		internal static string Text640 => Resources.GetString(ResourceLookup.LookupValue(12403), resourceCulture);

		internal static string Text641 => Resources.GetString(ResourceLookup.LookupValue(12398), resourceCulture);

		internal static string Text642 => Resources.GetString(ResourceLookup.LookupValue(12297), resourceCulture);

		internal static string Text643 => Resources.GetString(ResourceLookup.LookupValue(12324), resourceCulture);

		internal static string Text644 => Resources.GetString(ResourceLookup.LookupValue(53209), resourceCulture);

		internal static string Text645 => Resources.GetString(ResourceLookup.LookupValue(53233), resourceCulture);

		internal static string Text646 => Resources.GetString(ResourceLookup.LookupValue(53229), resourceCulture);

		internal static string Text647 => Resources.GetString(ResourceLookup.LookupValue(53129), resourceCulture);

		internal static string Text648 => Resources.GetString(ResourceLookup.LookupValue(53080), resourceCulture);

		internal static string Text649 => Resources.GetString(ResourceLookup.LookupValue(53094), resourceCulture);

		internal static string Text650 => Resources.GetString(ResourceLookup.LookupValue(53041), resourceCulture);

		internal static string Text651 => Resources.GetString(ResourceLookup.LookupValue(52959), resourceCulture);

		internal static string Text652 => Resources.GetString(ResourceLookup.LookupValue(52971), resourceCulture);

		internal static string Text653 => Resources.GetString(ResourceLookup.LookupValue(52915), resourceCulture);

		internal static string Text654 => Resources.GetString(ResourceLookup.LookupValue(52826), resourceCulture);

		internal static string Text655 => Resources.GetString(ResourceLookup.LookupValue(52842), resourceCulture);

		internal static string Text656 => Resources.GetString(ResourceLookup.LookupValue(52788), resourceCulture);

		internal static string Text657 => Resources.GetString(ResourceLookup.LookupValue(52702), resourceCulture);

		internal static string Text658 => Resources.GetString(ResourceLookup.LookupValue(52712), resourceCulture);

		internal static string Text659 => Resources.GetString(ResourceLookup.LookupValue(52658), resourceCulture);

		internal static string Text660 => Resources.GetString(ResourceLookup.LookupValue(52572), resourceCulture);

		internal static string Text661 => Resources.GetString(ResourceLookup.LookupValue(52582), resourceCulture);

		internal static string Text662 => Resources.GetString(ResourceLookup.LookupValue(52531), resourceCulture);

		internal static string Text663 => Resources.GetString(ResourceLookup.LookupValue(52446), resourceCulture);

		internal static string Text664 => Resources.GetString(ResourceLookup.LookupValue(52454), resourceCulture);

		internal static string Text665 => Resources.GetString(ResourceLookup.LookupValue(52404), resourceCulture);

		internal static string Text666 => Resources.GetString(ResourceLookup.LookupValue(52318), resourceCulture);

		internal static string Text667 => Resources.GetString(ResourceLookup.LookupValue(52326), resourceCulture);

		internal static string Text668 => Resources.GetString(ResourceLookup.LookupValue(52273), resourceCulture);

		internal static string Text669 => Resources.GetString(ResourceLookup.LookupValue(52160), resourceCulture);

		internal static string Text670 => Resources.GetString(ResourceLookup.LookupValue(52112), resourceCulture);

		internal static string Text671 => Resources.GetString(ResourceLookup.LookupValue(52153), resourceCulture);

		internal static string Text672 => Resources.GetString(ResourceLookup.LookupValue(52056), resourceCulture);

		internal static string Text673 => Resources.GetString(ResourceLookup.LookupValue(52090), resourceCulture);

		internal static string Text674 => Resources.GetString(ResourceLookup.LookupValue(51996), resourceCulture);

		internal static string Text675 => Resources.GetString(ResourceLookup.LookupValue(52006), resourceCulture);

		internal static string Text676 => Resources.GetString(ResourceLookup.LookupValue(51956), resourceCulture);

		internal static string Text677 => Resources.GetString(ResourceLookup.LookupValue(51845), resourceCulture);

		internal static string Text678 => Resources.GetString(ResourceLookup.LookupValue(51873), resourceCulture);

		internal static string Text679 => Resources.GetString(ResourceLookup.LookupValue(51805), resourceCulture);

		internal static string Text680 => Resources.GetString(ResourceLookup.LookupValue(51831), resourceCulture);

		internal static string Text681 => Resources.GetString(ResourceLookup.LookupValue(51732), resourceCulture);

		internal static string Text682 => Resources.GetString(ResourceLookup.LookupValue(51762), resourceCulture);

		internal static string Text683 => Resources.GetString(ResourceLookup.LookupValue(51667), resourceCulture);

		internal static string Text684 => Resources.GetString(ResourceLookup.LookupValue(51697), resourceCulture);

		internal static string Text685 => Resources.GetString(ResourceLookup.LookupValue(51606), resourceCulture);

		internal static string Text686 => Resources.GetString(ResourceLookup.LookupValue(51646), resourceCulture);

		internal static string Text687 => Resources.GetString(ResourceLookup.LookupValue(51547), resourceCulture);

		internal static string Text688 => Resources.GetString(ResourceLookup.LookupValue(51582), resourceCulture);

		internal static string Text689 => Resources.GetString(ResourceLookup.LookupValue(51483), resourceCulture);

		internal static string Text690 => Resources.GetString(ResourceLookup.LookupValue(51517), resourceCulture);

		internal static string Text691 => Resources.GetString(ResourceLookup.LookupValue(51394), resourceCulture);

		internal static string Text692 => Resources.GetString(ResourceLookup.LookupValue(51426), resourceCulture);

		internal static string Text693 => Resources.GetString(ResourceLookup.LookupValue(51329), resourceCulture);

		internal static string Text694 => Resources.GetString(ResourceLookup.LookupValue(51372), resourceCulture);

		internal static string Text695 => Resources.GetString(ResourceLookup.LookupValue(51318), resourceCulture);

		internal static string Text696 => Resources.GetString(ResourceLookup.LookupValue(51219), resourceCulture);

		internal static string Text697 => Resources.GetString(ResourceLookup.LookupValue(51248), resourceCulture);

		internal static string Text698 => Resources.GetString(ResourceLookup.LookupValue(51245), resourceCulture);

		internal static string Text699 => Resources.GetString(ResourceLookup.LookupValue(51192), resourceCulture);

		internal static string Text700 => Resources.GetString(ResourceLookup.LookupValue(51095), resourceCulture);

		internal static string Text701 => Resources.GetString(ResourceLookup.LookupValue(51130), resourceCulture);

		internal static string Text702 => Resources.GetString(ResourceLookup.LookupValue(51034), resourceCulture);

		internal static string Text703 => Resources.GetString(ResourceLookup.LookupValue(51068), resourceCulture);

		internal static string Text704 => Resources.GetString(ResourceLookup.LookupValue(50947), resourceCulture);

		internal static string Text705 => Resources.GetString(ResourceLookup.LookupValue(50984), resourceCulture);

		internal static string Text706 => Resources.GetString(ResourceLookup.LookupValue(50883), resourceCulture);

		internal static string Text707 => Resources.GetString(ResourceLookup.LookupValue(50936), resourceCulture);

		internal static string Text708 => Resources.GetString(ResourceLookup.LookupValue(50834), resourceCulture);

		internal static string Text709 => Resources.GetString(ResourceLookup.LookupValue(50831), resourceCulture);

		internal static string Text710 => Resources.GetString(ResourceLookup.LookupValue(50855), resourceCulture);

		internal static string Text711 => Resources.GetString(ResourceLookup.LookupValue(50782), resourceCulture);

		internal static string Text712 => Resources.GetString(ResourceLookup.LookupValue(50809), resourceCulture);

		internal static string Text713 => Resources.GetString(ResourceLookup.LookupValue(50798), resourceCulture);

		internal static string Text714 => Resources.GetString(ResourceLookup.LookupValue(50696), resourceCulture);

		internal static string Text715 => Resources.GetString(ResourceLookup.LookupValue(50725), resourceCulture);

		internal static string Text716 => Resources.GetString(ResourceLookup.LookupValue(50653), resourceCulture);

		internal static string Text717 => Resources.GetString(ResourceLookup.LookupValue(50676), resourceCulture);

		internal static string Text718 => Resources.GetString(ResourceLookup.LookupValue(50579), resourceCulture);

		internal static string Text719 => Resources.GetString(ResourceLookup.LookupValue(50608), resourceCulture);

		internal static string Text720 => Resources.GetString(ResourceLookup.LookupValue(50604), resourceCulture);

		internal static string Text721 => Resources.GetString(ResourceLookup.LookupValue(50507), resourceCulture);

		internal static string Text722 => Resources.GetString(ResourceLookup.LookupValue(50538), resourceCulture);

		internal static string Text723 => Resources.GetString(ResourceLookup.LookupValue(50442), resourceCulture);

		internal static string Text724 => Resources.GetString(ResourceLookup.LookupValue(50475), resourceCulture);
	}
}
