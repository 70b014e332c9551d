// GrapeCity.QuaveRen.BarCodes.GC.InnerCCACore
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Turns a text value into a small stacked bar code matrix built from modulo-929 codewords and
	/// row address patterns. CCA_Value checks and converts the text. CodeConv then packs it into a
	/// bit stream with mode-switching compaction and pads the stream to one of a fixed set of sizes
	/// for the current column count. It converts the bits to base-928 codewords and appends
	/// Reed-Solomon check codewords, which also fixes the variant and row count. DrawBar then turns
	/// the codewords into a boolean module grid, using the per-variant address tables. Because the
	/// bit buffer, bit count, mode, codewords and variant are shared instance state, set Column and
	/// Encoding first, then CCA_Value, then call CodeConv before reading Row or calling DrawBar.
	/// </summary>
	internal class InnerCCACore
	{
		/// <summary>
		/// Compaction modes for the bit stream. The current one lives in _encMode and changes only
		/// when the compaction loops or GeneratePad write a latch pattern, so the decoder can track
		/// it from the bits alone.
		/// </summary>
		private enum ENC_MODE
		{
			Numeric,
			Alphanumeric,
			ISO646,
			Alpha
		}

		/// <summary>
		/// What follows the AI90 element in the value: nothing, a separator and then AI 21, a
		/// separator and then AI 8004, or a separator and then any other AI. CodeConv writes a 1-
		/// or 2-bit flag from this.
		/// </summary>
		private enum AIFollowAI90
		{
			None,
			Other,
			AI21,
			AI8004
		}

		private string _ccaValue;

		/// <summary>
		/// Byte form of the value that GeneralPurposeDataCompaction reads. CodeConv may replace it
		/// with a copy that has a separator inserted at the resume position.
		/// </summary>
		private byte[] _ccaSymbol;

		/// <summary>
		/// Number of data columns, 2, 3 or 4 in the switches below. It selects the bit sizes, the
		/// variant range, the element count and which row address patterns DrawBar draws.
		/// </summary>
		private int _symbolColumn;

		/// <summary>
		/// Row count, set by GenerateReedSolomonEcc from the chosen variant, so it is only
		/// meaningful after CodeConv.
		/// </summary>
		private int _symbolRow;

		private ENC_MODE _encMode;

		/// <summary>
		/// Bit buffer holding 16 bits per element, filled most significant bit first. PutBits ORs
		/// into it and GetBit reads it with the same layout.
		/// </summary>
		private int[] _binaryString;

		private const string ONLY_ISO646 = "abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ";

		/// <summary>
		/// Row i holds 2 to the power i as seven base-928 digits, most significant at column 0.
		/// Encode928 adds these rows for each set bit of a block of up to 69 bits, so rows 0..68
		/// are needed.
		/// </summary>
		private static int[,] _pwr928 = new int[69, 7];

		/// <summary>
		/// Data codewords followed by check codewords. The 28 slots fit the largest case: 20 data
		/// plus 8 check codewords for 4 columns, which is also 7 rows times 4 columns.
		/// </summary>
		private int[] _ccaCodeWords;

		/// <summary>
		/// Index 0..16 into each 17-entry block of ccaVariants and aRAPTable. Columns 2, 3 and 4
		/// use 0-6, 7-11 and 12-16.
		/// </summary>
		private int _variant;

		/// <summary>
		/// Count of bits written so far. It is also the position where PutBits writes next and the
		/// length Encode928 converts.
		/// </summary>
		private int _putBitsCount;

		/// <summary>
		/// Passed to StringToByteArray whenever text is turned into the bytes that compaction
		/// reads.
		/// </summary>
		private Encoding _encoding;

		/// <summary>
		/// Byte value the compaction loops treat as the separator. IsNumeric and the loops compare
		/// against the literal 240, which is the same value.
		/// </summary>
		protected const byte FNC1 = 240;

		/// <summary>
		/// Three blocks of 17 entries indexed by _variant: [v] is the row count, [17+v] the number
		/// of check codewords and [34+v] the start offset into ccaCoeffs.
		/// </summary>
		private static int[] ccaVariants = new int[51]
		{
			5,
			6,
			7,
			8,
			9,
			10,
			12,
			4,
			5,
			6,
			7,
			8,
			3,
			4,
			5,
			6,
			7,
			4,
			4,
			5,
			5,
			6,
			6,
			7,
			4,
			5,
			6,
			7,
			7,
			4,
			5,
			6,
			7,
			8,
			0,
			0,
			4,
			4,
			9,
			9,
			15,
			0,
			4,
			9,
			15,
			15,
			0,
			4,
			9,
			15,
			22
		};

		/// <summary>
		/// Generator coefficients grouped per check-codeword count. With the offsets in
		/// ccaVariants, 4 check codewords use entries 0-3, 5 use 4-8, 6 use 9-14, 7 use 15-21 and 8
		/// use 22-29.
		/// </summary>
		private static int[] ccaCoeffs = new int[30]
		{
			522,
			568,
			723,
			809,
			427,
			919,
			460,
			155,
			566,
			861,
			285,
			19,
			803,
			17,
			766,
			76,
			925,
			537,
			597,
			784,
			691,
			437,
			237,
			308,
			436,
			284,
			646,
			653,
			428,
			379
		};

		/// <summary>
		/// Four blocks of 17 entries indexed by _variant: starting left, centre and right row
		/// address index, then the starting cluster times 3, which DrawBar divides by 3.
		/// </summary>
		private static int[] aRAPTable = new int[68]
		{
			39,
			1,
			32,
			8,
			14,
			43,
			20,
			11,
			1,
			5,
			15,
			21,
			40,
			43,
			46,
			34,
			29,
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			43,
			33,
			37,
			47,
			1,
			20,
			23,
			26,
			14,
			9,
			19,
			33,
			12,
			40,
			46,
			23,
			52,
			23,
			13,
			17,
			27,
			33,
			52,
			3,
			6,
			46,
			41,
			6,
			0,
			3,
			3,
			3,
			0,
			3,
			3,
			0,
			3,
			6,
			6,
			0,
			0,
			0,
			0,
			3
		};

		/// <summary>
		/// Ten-module patterns for the left and right row address columns. DrawBar walks indices
		/// 1..52 and wraps from 53 back to 1, so entry 0 is never drawn once a row advances.
		/// </summary>
		private static uint[] RAPLR = new uint[53] {
			0u, 802u, 930u, 946u, 818u, 882u, 890u, 826u, 954u, 922u, 986u, 970u, 906u, 778u, 794u, 786u,
			914u, 978u, 982u, 980u, 916u, 948u, 932u, 934u, 942u, 940u, 936u, 808u, 812u, 814u, 806u, 822u,
			950u, 918u, 790u, 788u, 820u, 884u, 868u, 870u, 878u, 876u, 872u, 840u, 856u, 860u, 862u, 846u,
			844u, 836u, 838u, 834u, 866u
		};

		/// <summary>
		/// Ten-module patterns for the centre row address column, indexed and wrapped the same way
		/// as RAPLR.
		/// </summary>
		private static uint[] RAPC = new uint[53] {
			0u, 718u, 590u, 622u, 558u, 550u, 566u, 534u, 530u, 538u, 570u, 562u, 546u, 610u, 626u, 634u,
			762u, 754u, 758u, 630u, 628u, 612u, 614u, 582u, 578u, 706u, 738u, 742u, 740u, 748u, 620u, 556u,
			552u, 616u, 744u, 712u, 716u, 708u, 710u, 646u, 654u, 652u, 668u, 664u, 696u, 688u, 656u, 720u,
			592u, 600u, 604u, 732u, 734u
		};

		/// <summary>
		/// Three clusters of 929 seventeen-module codeword patterns, one per codeword value.
		/// DrawBar uses the cluster that cycles 0, 1, 2 from row to row.
		/// </summary>
		private static uint[][] CODEMAP_Datas = new uint[3][]
		{
			new uint[929]
			{
				120256u, 125680u, 128380u, 120032u, 125560u, 128318u, 108736u, 119920u, 108640u, 86080u, 108592u, 86048u, 110016u, 120560u, 125820u, 109792u, 120440u, 125758u, 88256u, 109680u,
				88160u, 89536u, 110320u, 120700u, 89312u, 110200u, 120638u, 89200u, 110140u, 89840u, 110460u, 89720u, 110398u, 89980u, 128506u, 119520u, 125304u, 128190u, 107712u, 119408u, 125244u, 107616u,
				119352u, 84032u, 107568u, 119324u, 84000u, 107544u, 83984u, 108256u, 119672u, 125374u, 85184u, 108144u, 119612u, 85088u, 108088u, 119582u, 85040u, 108060u, 85728u, 108408u, 119742u, 85616u,
				108348u, 85560u, 108318u, 85880u, 108478u, 85820u, 85790u, 107200u, 119152u, 125116u, 107104u, 119096u, 125086u, 83008u, 107056u, 119068u, 82976u, 107032u, 82960u, 82952u, 83648u, 107376u,
				119228u, 83552u, 107320u, 119198u, 83504u, 107292u, 83480u, 83468u, 83824u, 107452u, 83768u, 107422u, 83740u, 83900u, 106848u, 118968u, 125022u, 82496u, 106800u, 118940u, 82464u, 106776u,
				118926u, 82448u, 106764u, 82440u, 106758u, 82784u, 106936u, 119006u, 82736u, 106908u, 82712u, 106894u, 82700u, 82694u, 106974u, 82830u, 82240u, 106672u, 118876u, 82208u, 106648u, 118862u,
				82192u, 106636u, 82184u, 106630u, 82180u, 82352u, 82328u, 82316u, 82080u, 118830u, 106572u, 106566u, 82050u, 117472u, 124280u, 127678u, 103616u, 117360u, 124220u, 103520u, 117304u, 124190u,
				75840u, 103472u, 75808u, 104160u, 117624u, 124350u, 76992u, 104048u, 117564u, 76896u, 103992u, 76848u, 76824u, 77536u, 104312u, 117694u, 77424u, 104252u, 77368u, 77340u, 77688u, 104382u,
				77628u, 77758u, 121536u, 126320u, 128700u, 121440u, 126264u, 128670u, 111680u, 121392u, 126236u, 111648u, 121368u, 126222u, 111632u, 121356u, 103104u, 117104u, 124092u, 112320u, 103008u, 117048u,
				124062u, 112224u, 121656u, 126366u, 93248u, 74784u, 102936u, 117006u, 93216u, 112152u, 93200u, 75456u, 103280u, 117180u, 93888u, 75360u, 103224u, 117150u, 93792u, 112440u, 121758u, 93744u,
				75288u, 93720u, 75632u, 103356u, 94064u, 75576u, 103326u, 94008u, 112542u, 93980u, 75708u, 94140u, 75678u, 94110u, 121184u, 126136u, 128606u, 111168u, 121136u, 126108u, 111136u, 121112u,
				126094u, 111120u, 121100u, 111112u, 111108u, 102752u, 116920u, 123998u, 111456u, 102704u, 116892u, 91712u, 74272u, 121244u, 116878u, 91680u, 74256u, 102668u, 91664u, 111372u, 102662u, 74244u,
				74592u, 102840u, 116958u, 92000u, 74544u, 102812u, 91952u, 111516u, 102798u, 91928u, 74508u, 74502u, 74680u, 102878u, 92088u, 74652u, 92060u, 74638u, 92046u, 92126u, 110912u, 121008u,
				126044u, 110880u, 120984u, 126030u, 110864u, 120972u, 110856u, 120966u, 110852u, 110850u, 74048u, 102576u, 116828u, 90944u, 74016u, 102552u, 116814u, 90912u, 111000u, 121038u, 90896u, 73992u,
				102534u, 90888u, 110982u, 90884u, 74160u, 102620u, 91056u, 74136u, 102606u, 91032u, 111054u, 91020u, 74118u, 91014u, 91100u, 91086u, 110752u, 120920u, 125998u, 110736u, 120908u, 110728u,
				120902u, 110724u, 110722u, 73888u, 102488u, 116782u, 90528u, 73872u, 102476u, 90512u, 110796u, 102470u, 90504u, 73860u, 90500u, 73858u, 73944u, 90584u, 90572u, 90566u, 120876u, 120870u,
				110658u, 102444u, 73800u, 90312u, 90308u, 90306u, 101056u, 116080u, 123580u, 100960u, 116024u, 70720u, 100912u, 115996u, 70688u, 100888u, 70672u, 70664u, 71360u, 101232u, 116156u, 71264u,
				101176u, 116126u, 71216u, 101148u, 71192u, 71180u, 71536u, 101308u, 71480u, 101278u, 71452u, 71612u, 71582u, 118112u, 124600u, 127838u, 105024u, 118064u, 124572u, 104992u, 118040u, 124558u,
				104976u, 118028u, 104968u, 118022u, 100704u, 115896u, 123486u, 105312u, 100656u, 115868u, 79424u, 70176u, 118172u, 115854u, 79392u, 105240u, 100620u, 79376u, 70152u, 79368u, 70496u, 100792u,
				115934u, 79712u, 70448u, 118238u, 79664u, 105372u, 100750u, 79640u, 70412u, 79628u, 70584u, 100830u, 79800u, 70556u, 79772u, 70542u, 70622u, 79838u, 122176u, 126640u, 128860u, 122144u,
				126616u, 128846u, 122128u, 126604u, 122120u, 126598u, 122116u, 104768u, 117936u, 124508u, 113472u, 104736u, 126684u, 124494u, 113440u, 122264u, 126670u, 113424u, 104712u, 117894u, 113416u, 122246u,
				104706u, 69952u, 100528u, 115804u, 78656u, 69920u, 100504u, 115790u, 96064u, 78624u, 104856u, 117966u, 96032u, 113560u, 122318u, 100486u, 96016u, 78600u, 104838u, 96008u, 69890u, 70064u,
				100572u, 78768u, 70040u, 100558u, 96176u, 78744u, 104910u, 96152u, 113614u, 70022u, 78726u, 70108u, 78812u, 70094u, 96220u, 78798u, 122016u, 126552u, 128814u, 122000u, 126540u, 121992u,
				126534u, 121988u, 121986u, 104608u, 117848u, 124462u, 113056u, 104592u, 126574u, 113040u, 122060u, 117830u, 113032u, 104580u, 113028u, 104578u, 113026u, 69792u, 100440u, 115758u, 78240u, 69776u,
				100428u, 95136u, 78224u, 104652u, 100422u, 95120u, 113100u, 69764u, 95112u, 78212u, 69762u, 78210u, 69848u, 100462u, 78296u, 69836u, 95192u, 78284u, 69830u, 95180u, 78278u, 69870u, 95214u,
				121936u, 126508u, 121928u, 126502u, 121924u, 121922u, 104528u, 117804u, 112848u, 104520u, 117798u, 112840u, 121958u, 112836u, 104514u, 112834u, 69712u, 100396u, 78032u, 69704u, 100390u, 94672u,
				78024u, 104550u, 94664u, 112870u, 69698u, 94660u, 78018u, 94658u, 78060u, 94700u, 94694u, 126486u, 121890u, 117782u, 104484u, 104482u, 69672u, 77928u, 94440u, 69666u, 77922u, 99680u,
				68160u, 99632u, 68128u, 99608u, 115342u, 68112u, 99596u, 68104u, 99590u, 68448u, 99768u, 115422u, 68400u, 99740u, 68376u, 99726u, 68364u, 68358u, 68536u, 99806u, 68508u, 68494u,
				68574u, 101696u, 116400u, 123740u, 101664u, 116376u, 101648u, 116364u, 101640u, 116358u, 101636u, 67904u, 99504u, 115292u, 72512u, 67872u, 116444u, 115278u, 72480u, 101784u, 116430u, 72464u,
				67848u, 99462u, 72456u, 101766u, 67842u, 68016u, 99548u, 72624u, 67992u, 99534u, 72600u, 101838u, 72588u, 67974u, 68060u, 72668u, 68046u, 72654u, 118432u, 124760u, 127918u, 118416u,
				124748u, 118408u, 124742u, 118404u, 118402u, 101536u, 116312u, 105888u, 101520u, 116300u, 105872u, 118476u, 116294u, 105864u, 101508u, 105860u, 101506u, 105858u, 67744u, 99416u, 72096u, 67728u,
				116334u, 80800u, 72080u, 101580u, 99398u, 80784u, 105932u, 67716u, 80776u, 72068u, 67714u, 72066u, 67800u, 99438u, 72152u, 67788u, 80856u, 72140u, 67782u, 80844u, 72134u, 67822u, 72174u,
				80878u, 126800u, 128940u, 126792u, 128934u, 126788u, 126786u, 118352u, 124716u, 122576u, 126828u, 124710u, 122568u, 126822u, 122564u, 118338u, 122562u, 101456u, 116268u, 105680u, 101448u,
				116262u, 114128u, 105672u, 118374u, 114120u, 122598u, 101442u, 114116u, 105666u, 114114u, 67664u, 99372u, 71888u, 67656u, 99366u, 80336u, 71880u, 101478u, 97232u, 80328u, 105702u, 67650u,
				97224u, 114150u, 71874u, 97220u, 67692u, 71916u, 67686u, 80364u, 71910u, 97260u, 80358u, 97254u, 126760u, 128918u, 126756u, 126754u, 118312u, 124694u, 122472u, 126774u, 122468u, 118306u,
				122466u, 101416u, 116246u, 105576u, 101412u, 113896u, 105572u, 101410u, 113892u, 105570u, 113890u, 67624u, 99350u, 71784u, 101430u, 80104u, 71780u, 67618u, 96744u, 80100u, 71778u, 96740u,
				80098u, 96738u, 71798u, 96758u, 126738u, 122420u, 122418u, 105524u, 113780u, 113778u, 71732u, 79988u, 96500u, 96498u, 66880u, 66848u, 98968u, 66832u, 66824u, 66820u, 66992u, 66968u,
				66956u, 66950u, 67036u, 67022u, 100000u, 99984u, 115532u, 99976u, 115526u, 99972u, 99970u, 66720u, 98904u, 69024u, 100056u, 98892u, 69008u, 100044u, 69000u, 100038u, 68996u, 66690u,
				68994u, 66776u, 98926u, 69080u, 100078u, 69068u, 66758u, 69062u, 66798u, 69102u, 116560u, 116552u, 116548u, 116546u, 99920u, 102096u, 116588u, 115494u, 102088u, 116582u, 102084u, 99906u,
				102082u, 66640u, 68816u, 66632u, 98854u, 73168u, 68808u, 66628u, 73160u, 68804u, 66626u, 73156u, 68802u, 66668u, 68844u, 66662u, 73196u, 68838u, 73190u, 124840u, 124836u, 124834u,
				116520u, 118632u, 124854u, 118628u, 116514u, 118626u, 99880u, 115478u, 101992u, 116534u, 106216u, 101988u, 99874u, 106212u, 101986u, 106210u, 66600u, 98838u, 68712u, 99894u, 72936u, 68708u,
				66594u, 81384u, 72932u, 68706u, 81380u, 72930u, 66614u, 68726u, 72950u, 81398u, 128980u, 128978u, 124820u, 126900u, 124818u, 126898u, 116500u, 118580u, 116498u, 122740u, 118578u, 122738u,
				99860u, 101940u, 99858u, 106100u, 101938u, 114420u
			},
			new uint[929]
			{
				128352u, 129720u, 125504u, 128304u, 129692u, 125472u, 128280u, 129678u, 125456u, 128268u, 125448u, 128262u, 125444u, 125792u, 128440u, 129758u, 120384u, 125744u, 128412u, 120352u, 125720u, 128398u,
				120336u, 125708u, 120328u, 125702u, 120324u, 120672u, 125880u, 128478u, 110144u, 120624u, 125852u, 110112u, 120600u, 125838u, 110096u, 120588u, 110088u, 120582u, 110084u, 110432u, 120760u, 125918u,
				89664u, 110384u, 120732u, 89632u, 110360u, 120718u, 89616u, 110348u, 89608u, 110342u, 89952u, 110520u, 120798u, 89904u, 110492u, 89880u, 110478u, 89868u, 90040u, 110558u, 90012u, 89998u,
				125248u, 128176u, 129628u, 125216u, 128152u, 129614u, 125200u, 128140u, 125192u, 128134u, 125188u, 125186u, 119616u, 125360u, 128220u, 119584u, 125336u, 128206u, 119568u, 125324u, 119560u, 125318u,
				119556u, 119554u, 108352u, 119728u, 125404u, 108320u, 119704u, 125390u, 108304u, 119692u, 108296u, 119686u, 108292u, 108290u, 85824u, 108464u, 119772u, 85792u, 108440u, 119758u, 85776u, 108428u,
				85768u, 108422u, 85764u, 85936u, 108508u, 85912u, 108494u, 85900u, 85894u, 85980u, 85966u, 125088u, 128088u, 129582u, 125072u, 128076u, 125064u, 128070u, 125060u, 125058u, 119200u, 125144u, 128110u,
				119184u, 125132u, 119176u, 125126u, 119172u, 119170u, 107424u, 119256u, 125166u, 107408u, 119244u, 107400u, 119238u, 107396u, 107394u, 83872u, 107480u, 119278u, 83856u, 107468u, 83848u, 107462u, 83844u,
				83842u, 83928u, 107502u, 83916u, 83910u, 83950u, 125008u, 128044u, 125000u, 128038u, 124996u, 124994u, 118992u, 125036u, 118984u, 125030u, 118980u, 118978u, 106960u, 119020u, 106952u, 119014u, 106948u, 106946u,
				82896u, 106988u, 82888u, 106982u, 82884u, 82882u, 82924u, 82918u, 124968u, 128022u, 124964u, 124962u, 118888u, 124982u, 118884u, 118882u, 106728u, 118902u, 106724u, 106722u, 82408u, 106742u, 82404u, 82402u,
				124948u, 124946u, 118836u, 118834u, 106612u, 106610u, 124224u, 127664u, 129372u, 124192u, 127640u, 129358u, 124176u, 127628u, 124168u, 127622u, 124164u, 124162u, 117568u, 124336u, 127708u, 117536u, 124312u, 127694u,
				117520u, 124300u, 117512u, 124294u, 117508u, 117506u, 104256u, 117680u, 124380u, 104224u, 117656u, 124366u, 104208u, 117644u, 104200u, 117638u, 104196u, 104194u, 77632u, 104368u, 117724u, 77600u, 104344u, 117710u,
				77584u, 104332u, 77576u, 104326u, 77572u, 77744u, 104412u, 77720u, 104398u, 77708u, 77702u, 77788u, 77774u, 128672u, 129880u, 93168u, 128656u, 129868u, 92664u, 128648u, 129862u, 92412u, 128644u, 128642u, 124064u, 127576u,
				129326u, 126368u, 124048u, 129902u, 126352u, 128716u, 127558u, 126344u, 124036u, 126340u, 124034u, 126338u, 117152u, 124120u, 127598u, 121760u, 117136u, 124108u, 121744u, 126412u, 124102u, 121736u, 117124u, 121732u, 117122u,
				121730u, 103328u, 117208u, 124142u, 112544u, 103312u, 117196u, 112528u, 121804u, 117190u, 112520u, 103300u, 112516u, 103298u, 112514u, 75680u, 103384u, 117230u, 94112u, 75664u, 103372u, 94096u, 112588u, 103366u, 94088u, 75652u,
				94084u, 75650u, 75736u, 103406u, 94168u, 75724u, 94156u, 75718u, 94150u, 75758u, 128592u, 129836u, 91640u, 128584u, 129830u, 91388u, 128580u, 91262u, 128578u, 123984u, 127532u, 126160u, 123976u, 127526u, 126152u, 128614u,
				126148u, 123970u, 126146u, 116944u, 124012u, 121296u, 116936u, 124006u, 121288u, 126182u, 121284u, 116930u, 121282u, 102864u, 116972u, 111568u, 102856u, 116966u, 111560u, 121318u, 111556u, 102850u, 111554u, 74704u, 102892u,
				92112u, 74696u, 102886u, 92104u, 111590u, 92100u, 74690u, 92098u, 74732u, 92140u, 74726u, 92134u, 128552u, 129814u, 90876u, 128548u, 90750u, 128546u, 123944u, 127510u, 126056u, 128566u, 126052u, 123938u, 126050u, 116840u,
				123958u, 121064u, 116836u, 121060u, 116834u, 121058u, 102632u, 116854u, 111080u, 121078u, 111076u, 102626u, 111074u, 74216u, 102646u, 91112u, 74212u, 91108u, 74210u, 91106u, 74230u, 91126u, 128532u, 90494u, 128530u, 123924u,
				126004u, 123922u, 126002u, 116788u, 120948u, 116786u, 120946u, 102516u, 110836u, 102514u, 110834u, 73972u, 90612u, 73970u, 90610u, 128522u, 123914u, 125978u, 116762u, 120890u, 102458u, 110714u, 123552u, 127320u, 129198u,
				123536u, 127308u, 123528u, 127302u, 123524u, 123522u, 116128u, 123608u, 127342u, 116112u, 123596u, 116104u, 123590u, 116100u, 116098u, 101280u, 116184u, 123630u, 101264u, 116172u, 101256u, 116166u, 101252u, 101250u, 71584u,
				101336u, 116206u, 71568u, 101324u, 71560u, 101318u, 71556u, 71554u, 71640u, 101358u, 71628u, 71622u, 71662u, 127824u, 129452u, 79352u, 127816u, 129446u, 79100u, 127812u, 78974u, 127810u, 123472u, 127276u, 124624u, 123464u,
				127270u, 124616u, 127846u, 124612u, 123458u, 124610u, 115920u, 123500u, 118224u, 115912u, 123494u, 118216u, 124646u, 118212u, 115906u, 118210u, 100816u, 115948u, 105424u, 100808u, 115942u, 105416u, 118246u, 105412u, 100802u, 105410u,
				70608u, 100844u, 79824u, 70600u, 100838u, 79816u, 105446u, 79812u, 70594u, 79810u, 70636u, 79852u, 70630u, 79846u, 129960u, 95728u, 113404u, 129956u, 95480u, 113278u, 129954u, 95356u, 95294u, 127784u, 129430u, 78588u,
				128872u, 129974u, 95996u, 78462u, 128868u, 127778u, 95870u, 128866u, 123432u, 127254u, 124520u, 123428u, 126696u, 128886u, 123426u, 126692u, 124514u, 126690u, 115816u, 123446u, 117992u, 115812u, 122344u, 117988u, 115810u, 122340u,
				117986u, 122338u, 100584u, 115830u, 104936u, 100580u, 113640u, 104932u, 100578u, 113636u, 104930u, 113634u, 70120u, 100598u, 78824u, 70116u, 96232u, 78820u, 70114u, 96228u, 78818u, 96226u, 70134u, 78838u, 129940u, 94968u,
				113022u, 129938u, 94844u, 94782u, 127764u, 78206u, 128820u, 127762u, 95102u, 128818u, 123412u, 124468u, 123410u, 126580u, 124466u, 126578u, 115764u, 117876u, 115762u, 122100u, 117874u, 122098u, 100468u, 104692u, 100466u, 113140u,
				104690u, 113138u, 69876u, 78324u, 69874u, 95220u, 78322u, 95218u, 129930u, 94588u, 94526u, 127754u, 128794u, 123402u, 124442u, 126522u, 115738u, 117818u, 121978u, 100410u, 104570u, 112890u, 69754u, 78074u, 94714u, 94398u,
				123216u, 127148u, 123208u, 127142u, 123204u, 123202u, 115408u, 123244u, 115400u, 123238u, 115396u, 115394u, 99792u, 115436u, 99784u, 115430u, 99780u, 99778u, 68560u, 99820u, 68552u, 99814u, 68548u, 68546u, 68588u, 68582u,
				127400u, 129238u, 72444u, 127396u, 72318u, 127394u, 123176u, 127126u, 123752u, 123172u, 123748u, 123170u, 123746u, 115304u, 123190u, 116456u, 115300u, 116452u, 115298u, 116450u, 99560u, 115318u, 101864u, 99556u, 101860u, 99554u,
				101858u, 68072u, 99574u, 72680u, 68068u, 72676u, 68066u, 72674u, 68086u, 72694u, 129492u, 80632u, 105854u, 129490u, 80508u, 80446u, 127380u, 72062u, 127924u, 127378u, 80766u, 127922u, 123156u, 123700u, 123154u, 124788u,
				123698u, 124786u, 115252u, 116340u, 115250u, 118516u, 116338u, 118514u, 99444u, 101620u, 99442u, 105972u, 101618u, 105970u, 67828u, 72180u, 67826u, 80884u, 72178u, 80882u, 97008u, 114044u, 96888u, 113982u, 96828u, 96798u,
				129482u, 80252u, 130010u, 97148u, 80190u, 97086u, 127370u, 127898u, 128954u, 123146u, 123674u, 124730u, 126842u, 115226u, 116282u, 118394u, 122618u, 99386u, 101498u, 105722u, 114170u, 67706u, 71930u, 80378u, 96632u, 113854u,
				96572u, 96542u, 80062u, 96702u, 96444u, 96414u, 96350u, 123048u, 123044u, 123042u, 115048u, 123062u, 115044u, 115042u, 99048u, 115062u, 99044u, 99042u, 67048u, 99062u, 67044u, 67042u, 67062u, 127188u, 68990u, 127186u,
				123028u, 123316u, 123026u, 123314u, 114996u, 115572u, 114994u, 115570u, 98932u, 100084u, 98930u, 100082u, 66804u, 69108u, 66802u, 69106u, 129258u, 73084u, 73022u, 127178u, 127450u, 123018u, 123290u, 123834u, 114970u, 115514u,
				116602u, 98874u, 99962u, 102138u, 66682u, 68858u, 73210u, 81272u, 106174u, 81212u, 81182u, 72894u, 81342u, 97648u, 114364u, 97592u, 114334u, 97564u, 97550u, 81084u, 97724u, 81054u, 97694u, 97464u, 114270u, 97436u,
				97422u, 80990u, 97502u, 97372u, 97358u, 97326u, 114868u, 114866u, 98676u, 98674u, 66292u, 66290u, 123098u, 114842u, 115130u, 98618u, 99194u, 66170u, 67322u, 69310u, 73404u, 73374u, 81592u, 106334u, 81564u, 81550u,
				73310u, 81630u, 97968u, 114524u, 97944u, 114510u, 97932u, 97926u, 81500u, 98012u, 81486u, 97998u, 97880u, 114478u, 97868u, 97862u, 81454u, 97902u, 97836u, 97830u, 69470u, 73564u, 73550u, 81752u, 106414u, 81740u,
				81734u, 73518u, 81774u, 81708u, 81702u
			},
			new uint[929]
			{
				109536u, 120312u, 86976u, 109040u, 120060u, 86496u, 108792u, 119934u, 86256u, 108668u, 86136u, 129744u, 89056u, 110072u, 129736u, 88560u, 109820u, 129732u, 88312u, 109694u, 129730u, 88188u,
				128464u, 129772u, 89592u, 128456u, 129766u, 89340u, 128452u, 89214u, 128450u, 125904u, 128492u, 125896u, 128486u, 125892u, 125890u, 120784u, 125932u, 120776u, 125926u, 120772u, 120770u, 110544u,
				120812u, 110536u, 120806u, 110532u, 84928u, 108016u, 119548u, 84448u, 107768u, 119422u, 84208u, 107644u, 84088u, 107582u, 84028u, 129640u, 85488u, 108284u, 129636u, 85240u, 108158u, 129634u,
				85116u, 85054u, 128232u, 129654u, 85756u, 128228u, 85630u, 128226u, 125416u, 128246u, 125412u, 125410u, 119784u, 125430u, 119780u, 119778u, 108520u, 119798u, 108516u, 108514u, 83424u, 107256u,
				119166u, 83184u, 107132u, 83064u, 107070u, 83004u, 82974u, 129588u, 83704u, 107390u, 129586u, 83580u, 83518u, 128116u, 83838u, 128114u, 125172u, 125170u, 119284u, 119282u, 107508u, 107506u, 82672u,
				106876u, 82552u, 106814u, 82492u, 82462u, 129562u, 82812u, 82750u, 128058u, 125050u, 119034u, 82296u, 106686u, 82236u, 82206u, 82366u, 82108u, 82078u, 76736u, 103920u, 117500u, 76256u, 103672u,
				117374u, 76016u, 103548u, 75896u, 103486u, 75836u, 129384u, 77296u, 104188u, 129380u, 77048u, 104062u, 129378u, 76924u, 76862u, 127720u, 129398u, 77564u, 127716u, 77438u, 127714u, 124392u,
				127734u, 124388u, 124386u, 117736u, 124406u, 117732u, 117730u, 104424u, 117750u, 104420u, 104418u, 112096u, 121592u, 126334u, 92608u, 111856u, 121468u, 92384u, 111736u, 121406u, 92272u, 111676u,
				92216u, 111646u, 92188u, 75232u, 103160u, 117118u, 93664u, 74992u, 103036u, 93424u, 112252u, 102974u, 93304u, 74812u, 93244u, 74782u, 93214u, 129332u, 75512u, 103294u, 129908u, 129330u,
				93944u, 75388u, 129906u, 93820u, 75326u, 93758u, 127604u, 75646u, 128756u, 127602u, 94078u, 128754u, 124148u, 126452u, 124146u, 126450u, 117236u, 121844u, 117234u, 121842u, 103412u, 103410u,
				91584u, 111344u, 121212u, 91360u, 111224u, 121150u, 91248u, 111164u, 91192u, 111134u, 91164u, 91150u, 74480u, 102780u, 91888u, 74360u, 102718u, 91768u, 111422u, 91708u, 74270u, 91678u,
				129306u, 74620u, 129850u, 92028u, 74558u, 91966u, 127546u, 128634u, 124026u, 126202u, 116986u, 121338u, 102906u, 90848u, 110968u, 121022u, 90736u, 110908u, 90680u, 110878u, 90652u, 90638u,
				74104u, 102590u, 91000u, 74044u, 90940u, 74014u, 90910u, 74174u, 91070u, 90480u, 110780u, 90424u, 110750u, 90396u, 90382u, 73916u, 90556u, 73886u, 90526u, 90296u, 110686u, 90268u, 90254u,
				73822u, 90334u, 90204u, 90190u, 71136u, 101112u, 116094u, 70896u, 100988u, 70776u, 100926u, 70716u, 70686u, 129204u, 71416u, 101246u, 129202u, 71292u, 71230u, 127348u, 71550u, 127346u, 123636u,
				123634u, 116212u, 116210u, 101364u, 101362u, 79296u, 105200u, 118140u, 79072u, 105080u, 118078u, 78960u, 105020u, 78904u, 104990u, 78876u, 78862u, 70384u, 100732u, 79600u, 70264u, 100670u, 79480u,
				105278u, 79420u, 70174u, 79390u, 129178u, 70524u, 129466u, 79740u, 70462u, 79678u, 127290u, 127866u, 123514u, 124666u, 115962u, 118266u, 100858u, 113376u, 122232u, 126654u, 95424u, 113264u, 122172u,
				95328u, 113208u, 122142u, 95280u, 113180u, 95256u, 113166u, 95244u, 78560u, 104824u, 117950u, 95968u, 78448u, 104764u, 95856u, 113468u, 104734u, 95800u, 78364u, 95772u, 78350u, 95758u, 70008u, 100542u,
				78712u, 69948u, 96120u, 78652u, 69918u, 96060u, 78622u, 96030u, 70078u, 78782u, 96190u, 94912u, 113008u, 122044u, 94816u, 112952u, 122014u, 94768u, 112924u, 94744u, 112910u, 94732u, 94726u, 78192u, 104636u,
				95088u, 78136u, 104606u, 95032u, 113054u, 95004u, 78094u, 94990u, 69820u, 78268u, 69790u, 95164u, 78238u, 95134u, 94560u, 112824u, 121950u, 94512u, 112796u, 94488u, 112782u, 94476u, 94470u, 78008u, 104542u, 94648u,
				77980u, 94620u, 77966u, 94606u, 69726u, 78046u, 94686u, 94384u, 112732u, 94360u, 112718u, 94348u, 94342u, 77916u, 94428u, 77902u, 94414u, 94296u, 112686u, 94284u, 94278u, 77870u, 94318u, 94252u, 94246u, 68336u,
				99708u, 68216u, 99646u, 68156u, 68126u, 68476u, 68414u, 127162u, 123258u, 115450u, 99834u, 72416u, 101752u, 116414u, 72304u, 101692u, 72248u, 101662u, 72220u, 72206u, 67960u, 99518u, 72568u, 67900u, 72508u,
				67870u, 72478u, 68030u, 72638u, 80576u, 105840u, 118460u, 80480u, 105784u, 118430u, 80432u, 105756u, 80408u, 105742u, 80396u, 80390u, 72048u, 101564u, 80752u, 71992u, 101534u, 80696u, 71964u, 80668u,
				71950u, 80654u, 67772u, 72124u, 67742u, 80828u, 72094u, 80798u, 114016u, 122552u, 126814u, 96832u, 113968u, 122524u, 96800u, 113944u, 122510u, 96784u, 113932u, 96776u, 113926u, 96772u, 80224u, 105656u, 118366u, 97120u,
				80176u, 105628u, 97072u, 114076u, 105614u, 97048u, 80140u, 97036u, 80134u, 97030u, 71864u, 101470u, 80312u, 71836u, 97208u, 80284u, 71822u, 97180u, 80270u, 97166u, 67678u, 71902u, 80350u, 97246u, 96576u, 113840u,
				122460u, 96544u, 113816u, 122446u, 96528u, 113804u, 96520u, 113798u, 96516u, 96514u, 80048u, 105564u, 96688u, 80024u, 105550u, 96664u, 113870u, 96652u, 80006u, 96646u, 71772u, 80092u, 71758u, 96732u, 80078u, 96718u,
				96416u, 113752u, 122414u, 96400u, 113740u, 96392u, 113734u, 96388u, 96386u, 79960u, 105518u, 96472u, 79948u, 96460u, 79942u, 96454u, 71726u, 79982u, 96494u, 96336u, 113708u, 96328u, 113702u, 96324u, 96322u, 79916u,
				96364u, 79910u, 96358u, 96296u, 113686u, 96292u, 96290u, 79894u, 96310u, 66936u, 99006u, 66876u, 66846u, 67006u, 68976u, 100028u, 68920u, 99998u, 68892u, 68878u, 66748u, 69052u, 66718u, 69022u, 73056u,
				102072u, 116574u, 73008u, 102044u, 72984u, 102030u, 72972u, 72966u, 68792u, 99934u, 73144u, 68764u, 73116u, 68750u, 73102u, 66654u, 68830u, 73182u, 81216u, 106160u, 118620u, 81184u, 106136u, 118606u, 81168u,
				106124u, 81160u, 106118u, 81156u, 81154u, 72880u, 101980u, 81328u, 72856u, 101966u, 81304u, 106190u, 81292u, 72838u, 81286u, 68700u, 72924u, 68686u, 81372u, 72910u, 81358u, 114336u, 122712u, 126894u, 114320u, 122700u,
				114312u, 122694u, 114308u, 114306u, 81056u, 106072u, 118574u, 97696u, 81040u, 106060u, 97680u, 114380u, 106054u, 97672u, 81028u, 97668u, 81026u, 97666u, 72792u, 101934u, 81112u, 72780u, 97752u, 81100u, 72774u, 97740u, 81094u, 97734u,
				68654u, 72814u, 81134u, 97774u, 114256u, 122668u, 114248u, 122662u, 114244u, 114242u, 80976u, 106028u, 97488u, 80968u, 106022u, 97480u, 114278u, 97476u, 80962u, 97474u, 72748u, 81004u, 72742u, 97516u, 80998u, 97510u, 114216u, 122646u,
				114212u, 114210u, 80936u, 106006u, 97384u, 80932u, 97380u, 80930u, 97378u, 72726u, 80950u, 97398u, 114196u, 114194u, 80916u, 97332u, 80914u, 97330u, 66236u, 66206u, 67256u, 99166u, 67228u, 67214u, 66142u, 67294u,
				69296u, 100188u, 69272u, 100174u, 69260u, 69254u, 67164u, 69340u, 67150u, 69326u, 73376u, 102232u, 116654u, 73360u, 102220u, 73352u, 102214u, 73348u, 73346u, 69208u, 100142u, 73432u, 102254u, 73420u, 69190u, 73414u, 67118u, 69230u, 73454u,
				106320u, 118700u, 106312u, 118694u, 106308u, 106306u, 73296u, 102188u, 81616u, 106348u, 102182u, 81608u, 73284u, 81604u, 73282u, 81602u, 69164u, 73324u, 69158u, 81644u, 73318u, 81638u, 122792u, 126934u, 122788u, 122786u, 106280u, 118678u,
				114536u, 106276u, 114532u, 106274u, 114530u, 73256u, 102166u, 81512u, 73252u, 98024u, 81508u, 73250u, 98020u, 81506u, 98018u, 69142u, 73270u, 81526u, 98038u, 122772u, 122770u, 106260u, 114484u, 106258u, 114482u, 73236u, 81460u, 73234u,
				97908u, 81458u, 97906u, 122762u, 106250u, 114458u, 73226u, 81434u, 97850u, 66396u, 66382u, 67416u, 99246u, 67404u, 67398u, 66350u, 67438u, 69456u, 100268u, 69448u, 100262u, 69444u, 69442u, 67372u, 69484u, 67366u, 69478u, 102312u,
				116694u, 102308u, 102306u, 69416u, 100246u, 73576u, 102326u, 73572u, 69410u, 73570u, 67350u, 69430u, 73590u, 118740u, 118738u, 102292u, 106420u, 102290u, 106418u, 69396u, 73524u, 69394u, 81780u, 73522u, 81778u, 118730u, 102282u, 106394u,
				69386u, 73498u, 81722u, 66476u, 66470u, 67496u, 99286u, 67492u, 67490u, 66454u, 67510u, 100308u, 100306u, 67476u, 69556u, 67474u, 69554u, 116714u
			}
		};

		/// <summary>
		/// No range check. Values other than 2, 3 and 4 fall to the defaults of the switches below,
		/// so it must be set before CodeConv.
		/// </summary>
		public int Column
		{
			get
			{
				return _symbolColumn;
			}
			set
			{
				_symbolColumn = value;
			}
		}

		/// <summary>
		/// Valid only after CodeConv has run GenerateReedSolomonEcc.
		/// </summary>
		public int Row => _symbolRow;

		/// <summary>
		/// Must be set before CCA_Value, because the setter converts the text to bytes right away.
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				return _encoding;
			}
			set
			{
				_encoding = value;
			}
		}

		public string CCA_Value
		{
			get
			{
				return _ccaValue;
			}
			// Null becomes an empty string. Text with any character outside the pattern throws
			// BadValue and leaves the previous value and bytes unchanged.
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				string pattern = "^[A-Za-z0-9!\"%&'()+:;<=>?_ *,-./\u2000]*$";
				if (Regex.IsMatch(value, pattern))
				{
					_ccaSymbol = InnerBarCodeBase.StringToByteArray(value, Encoding);
					_ccaValue = value;
					return;
				}
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}
		}

		/// <summary>
		/// Width in modules for each column count, two more than GetElementCount returns for the
		/// same count. Any other column count gives 0.
		/// </summary>
		public int ComponentWidth
		{
			get
			{
				switch (_symbolColumn)
				{
				case 2:
					return 57;
				case 3:
					return 74;
				case 4:
					return 101;
				default:
					return 0;
				}
			}
		}

		/// <summary>
		/// Fills the shared power table once, before any instance can call Encode928.
		/// </summary>
		static InnerCCACore()
		{
			Init928();
		}

		/// <summary>
		/// Defaults to 4 columns. The 197-element buffer leaves far more room than the 197-bit
		/// maximum needs, since each element holds 16 bits.
		/// </summary>
		public InnerCCACore()
		{
			_ccaCodeWords = new int[28];
			_binaryString = new int[197];
			_putBitsCount = 0;
			_encMode = ENC_MODE.Numeric;
			_symbolColumn = 4;
		}

		/// <summary>
		/// Encodes _ccaValue into _ccaCodeWords. It writes a leading method prefix, either for a
		/// date and lot pattern or for an AI 90 pattern, then compacts the rest of the data. Next
		/// it pads up to the chosen capacity, packs the bits into base-928 codewords and appends
		/// error correction. The bits and the encoding mode start afresh on each run. position
		/// counts characters of the value already covered by the prefix, and compaction continues
		/// from there in _ccaSymbol.
		/// </summary>
		public void CodeConv()
		{
			string ccaValue = _ccaValue;
			// A fresh buffer is needed because PutBits ORs bits into place; bits left from an
			// earlier run would corrupt the new stream.
			_binaryString = new int[197];
			_putBitsCount = 0;
			_encMode = ENC_MODE.Numeric;
			int position = 0;
			Match match = null;
			int purposeSymbolSize;
			int codeWordsCount;
			// Matches a value that starts with AI 11 or 17 and six date digits, or with just "10".
			// A lot number group "10..." up to the first separator may follow.
			if ((match = Regex.Match(ccaValue, "^(?<DateAI>(((?<ProductDate>11)|(?<ExpireDate>17))[0-9]{6}|(?<NoDate>10)))(?<LotNumber>(10)[^\u2000]+)?")).Success)
			{
				string dateAI = match.Groups["DateAI"].Value;
				string productDate = match.Groups["ProductDate"].Value;
				string expireDate = match.Groups["ExpireDate"].Value;
				string noDate = match.Groups["NoDate"].Value;
				string lotNumber = match.Groups["LotNumber"].Value;
				// Bits "10" mark the date and lot prefix method.
				PutBits(2, 2);
				if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
				{
					position += 2;
					// position is 2 here, so the digits read are the six that follow the AI.
					int year = int.Parse(dateAI.Substring(position, 2));
					int month = int.Parse(dateAI.Substring(position + 2, 2));
					int day = int.Parse(dateAI.Substring(position + 4, 2));
					// Packs the date as year*384 + (month-1)*32 + day. For "251231" this is 25*384
					// + 11*32 + 31 = 9983, which fits the 16 bits written next.
					int dateValue = year * 32 * 12 + (month - 1) * 32 + day;
					PutBits(dateValue, 16);
					position += 6;
					// One flag bit: 0 when the AI was 11, 1 when it was 17.
					PutBits(string.IsNullOrEmpty(productDate) ? 1 : 0, 1);
				}
				else if (!string.IsNullOrEmpty(noDate))
				{
					// Bits "11" after the method bits mark that no date is encoded. Only the two
					// AI digits are skipped.
					PutBits(3, 2);
					position += 2;
				}
				if (!string.IsNullOrEmpty(lotNumber) && string.IsNullOrEmpty(noDate))
				{
					// A lot number after a date only has its "10" AI digits skipped. Its data is
					// left for general compaction.
					position += 2;
				}
				else if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
				{
					// A date with no lot number: a separator is inserted right after the date in
					// the byte copy, so compaction resumes on that separator.
					_ccaSymbol = InnerBarCodeBase.StringToByteArray(ccaValue.Insert(position, '\u2000'.ToString()), Encoding);
				}
			}
			// Separate from the date check; a value starting with "90" can never match the date
			// pattern. The element is "90", an optional 1-3 digit number without a leading zero,
			// one capital, then digits, capitals or *,-./ up to the first other character.
			if ((match = Regex.Match(ccaValue, "^(?<AI90>90)(?<AI90Data>(?<Numeric>[1-9][0-9]?[0-9]?)?(?<UpperCase>[A-Z])[0-9A-Z\\*,-./]*)")).Success)
			{
				string ai90 = match.Groups["AI90"].Value;
				string ai90Data = match.Groups["AI90Data"].Value;
				// Bits "11" mark the AI90 method; the AI digits themselves are not encoded.
				PutBits(3, 2);
				position += 2;
				// At most three digits, so the value stays below 1000 and fits the 10-bit field
				// used in the escape form.
				int numericValue = (match.Groups["Numeric"].Value != string.Empty) ? int.Parse(match.Groups["Numeric"].Value) : 0;
				char upperCase = match.Groups["UpperCase"].Value[0];
				string prefix = match.Groups["Numeric"].Value + match.Groups["UpperCase"].Value;
				// The scheme is chosen from the part after the number and capital only. Its flag
				// is "10" for Numeric, "0" for Alphanumeric and "11" for Alpha.
				ENC_MODE encMode = GetAI90EncodationScheme(ai90Data.Substring(prefix.Length, ai90Data.Length - prefix.Length));
				switch (encMode)
				{
				case ENC_MODE.Numeric:
					PutBits(2, 2);
					break;
				case ENC_MODE.Alphanumeric:
					PutBits(0, 1);
					break;
				case ENC_MODE.Alpha:
					PutBits(3, 2);
					break;
				}
				// The following-AI flag is "0" for none or other, "10" for AI 21 and "11" for AI
				// 8004.
				AIFollowAI90 followingAI = GetPurposeAIFollowedAI90(ccaValue, match.Value);
				switch (followingAI)
				{
				case AIFollowAI90.None:
				case AIFollowAI90.Other:
					PutBits(0, 1);
					break;
				case AIFollowAI90.AI21:
					PutBits(2, 2);
					break;
				case AIFollowAI90.AI8004:
					PutBits(3, 2);
					break;
				}
				int specialUpperCaseValue = GetSpecialUpperCaseValue(upperCase);
				// Short form: 5-bit number and 4-bit letter code. It applies only when the number
				// is below 31 and the capital is one of the 16 letters GetSpecialUpperCaseValue
				// knows. Otherwise 31 in 5 bits escapes to a 10-bit number and a 5-bit letter
				// counted from 'A'. For "9045C": 31, 45, then 2.
				if (numericValue >= 31 || specialUpperCaseValue == -1)
				{
					PutBits(31, 5);
					PutBits(numericValue, 10);
					PutBits(upperCase - 65, 5);
				}
				else
				{
					PutBits(numericValue, 5);
					PutBits(specialUpperCaseValue, 4);
				}
				position += prefix.Length;
				_encMode = encMode;
				// Rest of the element after the prefix. For "9012BXY" the prefix is "12B",
				// position is 5 and the remainder is "XY".
				string remainder = ccaValue.Substring(position, match.Length - position);
				bool endsWithFnc1 = false;
				if (!string.IsNullOrEmpty(remainder))
				{
					if (followingAI != AIFollowAI90.None)
					{
						// Something follows the element. The appended separator stands for the one
						// at ccaValue[match.Length], so position += remainder.Length lands on the
						// next AI.
						remainder += '\u2000'.ToString();
					}
					else if (_encMode == ENC_MODE.Alpha)
					{
						// Alpha mode needs a trailing separator to write its 31 terminator even
						// when nothing follows. This separator is not in ccaValue, so position
						// steps back one first. For "903AXYZ": position 4, minus 1 is 3, plus 4 is
						// 7, the end of the value.
						remainder += '\u2000'.ToString();
						position--;
					}
					byte[] data = InnerBarCodeBase.StringToByteArray(remainder, Encoding);
					int ai90SymbolSize = 0;
					// The last argument tells Alpha mode that the element is the whole value. The
					// size that call picks is discarded; GeneratePad later works from the final
					// bit count.
					endsWithFnc1 = GeneralPurposeDataCompactionAI90(0, data, ref ai90SymbolSize, ccaValue.Equals(match.Value));
					position += remainder.Length;
				}
				else
				{
					// Nothing remains after the prefix. This is treated as ending on the
					// separator, and position skips the real separator if there is one.
					endsWithFnc1 = true;
					if (followingAI != AIFollowAI90.None)
					{
						position++;
					}
				}
				if (followingAI == AIFollowAI90.AI21 || followingAI == AIFollowAI90.AI8004)
				{
					// The AI 21 or 8004 digits are implied by the flag bits, so they are skipped
					// too.
					position += ((followingAI == AIFollowAI90.AI21) ? 2 : 4);
					if (endsWithFnc1)
					{
						// The separator was consumed without bits, so one is inserted after the
						// skipped AI digits for general compaction to encode.
						_ccaSymbol = InnerBarCodeBase.StringToByteArray(ccaValue.Insert(position, '\u2000'.ToString()), Encoding);
					}
					_encMode = ENC_MODE.Numeric;
				}
				else if (endsWithFnc1 && followingAI != AIFollowAI90.None)
				{
					// The separator was consumed without writing bits, so position steps back onto
					// it in ccaValue and general compaction encodes it.
					position--;
				}
			}
			purposeSymbolSize = 0;
			if (_putBitsCount == 0)
			{
				// With no prefix method, a single 0 bit starts the stream. The date method begins
				// with bits 10 and AI90 with 11, so the first bit tells them apart.
				PutBits(0, 1);
			}
			// position may already be at or past the end of the bytes. The loop then runs no
			// iterations.
			GeneralPurposeDataCompaction(position, _ccaSymbol, ref purposeSymbolSize);
			// purposeSymbolSize is still 0 unless compaction ended on a single trailing digit.
			// GeneratePad then picks the size from the bit count.
			GeneratePad(purposeSymbolSize);
			// Returns only the number of data codewords. The check codewords are appended after
			// them.
			codeWordsCount = Encode928(_binaryString, _ccaCodeWords, _putBitsCount);
			GenerateReedSolomonEcc(codeWordsCount);
		}

		/// <summary>
		/// Gives a 4-bit code (0-15) for 16 specific capitals. Any other letter gives -1, which
		/// forces CodeConv to use the escape form with a full 5-bit letter.
		/// </summary>
		private int GetSpecialUpperCaseValue(char UpperCase)
		{
			int result = -1;
			switch (UpperCase)
			{
			case 'B':
				result = 0;
				break;
			case 'D':
				result = 1;
				break;
			case 'H':
				result = 2;
				break;
			case 'I':
				result = 3;
				break;
			case 'J':
				result = 4;
				break;
			case 'K':
				result = 5;
				break;
			case 'L':
				result = 6;
				break;
			case 'N':
				result = 7;
				break;
			case 'P':
				result = 8;
				break;
			case 'Q':
				result = 9;
				break;
			case 'R':
				result = 10;
				break;
			case 'S':
				result = 11;
				break;
			case 'T':
				result = 12;
				break;
			case 'V':
				result = 13;
				break;
			case 'W':
				result = 14;
				break;
			case 'Z':
				result = 15;
				break;
			}
			return result;
		}

		/// <summary>
		/// AI90FullStr is the matched prefix of strVal. When the two are not equal, strVal is
		/// longer, so strVal[length] is the character right after the element. Only a separator
		/// there leads to the AI 21, AI 8004 or other checks; any other character counts as None.
		/// </summary>
		private AIFollowAI90 GetPurposeAIFollowedAI90(string strVal, string AI90FullStr)
		{
			int length = AI90FullStr.Length;
			if (AI90FullStr.Equals(strVal))
			{
				return AIFollowAI90.None;
			}
			if (strVal[length] == '\u2000')
			{
				if (strVal.Length - length - 1 >= 2 && strVal.Substring(length + 1, 2) == "21")
				{
					return AIFollowAI90.AI21;
				}
				if (strVal.Length - length - 1 >= 4 && strVal.Substring(length + 1, 4) == "8004")
				{
					return AIFollowAI90.AI8004;
				}
				return AIFollowAI90.Other;
			}
			return AIFollowAI90.None;
		}

		/// <summary>
		/// Returns as soon as any of *,-./ is seen. Otherwise Alpha wins only with strictly more
		/// capitals than digits, so "AB1" gives Alpha, while "A1" and the empty string give
		/// Numeric.
		/// </summary>
		private ENC_MODE GetAI90EncodationScheme(string ai90Str)
		{
			int upperCaseCount = 0;
			int digitCount = 0;
			List<char> list = new List<char>
			{
				'*',
				',',
				'-',
				'.',
				'/'
			};
			string text = ai90Str;
			for (int i = 0; i < text.Length; i++)
			{
				char item = text[i];
				if (list.Contains(item))
				{
					return ENC_MODE.Alphanumeric;
				}
				if (item >= 'A' && item <= 'Z')
				{
					upperCaseCount++;
				}
				if (item >= '0' && item <= '9')
				{
					digitCount++;
				}
			}
			if (upperCaseCount > digitCount)
			{
				return ENC_MODE.Alpha;
			}
			return ENC_MODE.Numeric;
		}

		/// <summary>
		/// Module count of one row: 10 per row address pattern, 17 per codeword, plus one final
		/// bar. Two columns give 10+17+17+10+1 = 55. Three give 17+10+17+17+10+1 = 72, with no left
		/// pattern. Four give 10+17+17+10+17+17+10+1 = 99.
		/// </summary>
		public int GetElementCount()
		{
			int result = 0;
			switch (_symbolColumn)
			{
			case 2:
				result = 55;
				break;
			case 3:
				result = 72;
				break;
			case 4:
				result = 99;
				break;
			}
			return result;
		}

		/// <summary>
		/// Needs CodeConv first, because _variant, _symbolRow and the codewords come from it. Each
		/// row takes as many codewords as there are columns, in order from _ccaCodeWords.
		/// </summary>
		public bool[,] DrawBar()
		{
			int elementCount = GetElementCount();
			bool[,] array = new bool[_symbolRow, elementCount];
			int startLeftRap = aRAPTable[_variant];
			int startCenterRap = aRAPTable[_variant + 17];
			int startRightRap = aRAPTable[_variant + 34];
			// The stored value is 0, 3 or 6, so dividing by 3 gives the cluster index 0, 1 or 2.
			int startCluster = aRAPTable[_variant + 51] / 3;
			int leftRap = startLeftRap;
			int rightRap = startRightRap;
			int centerRap = startCenterRap;
			int cluster = startCluster;
			int codeWordIndex = 0;
			// Never reset between rows. Each row writes exactly elementCount modules, so column %
			// elementCount starts every row at 0.
			int column = 0;
			for (int row = 0; row < _symbolRow; row++)
			{
				uint pattern;
				// Three-column symbols have no left row address pattern.
				if (_symbolColumn != 3)
				{
					pattern = RAPLR[leftRap];
					// Scans the 10 pattern bits from the top. The first inner loop writes a bar
					// for each set bit and the second a space for each clear bit, so every bit
					// becomes one module.
					for (uint mask = 512u; mask > 0; )
					{
						int runLength = 0;
						while (((pattern & mask) != 0) && mask != 0)
						{
							array[row, column % elementCount] = true;
							column++;
							runLength++;
							mask >>= 1;
						}
						runLength = 0;
						while (((pattern & mask) == 0) && mask != 0)
						{
							array[row, column % elementCount] = false;
							column++;
							runLength++;
							mask >>= 1;
						}
					}
				}
				// Codeword patterns are 17 bits, so the scan starts at 65536 (bit 16).
				pattern = CODEMAP_Datas[cluster][_ccaCodeWords[codeWordIndex++]];
				for (uint mask = 65536u; mask > 0; )
				{
					int runLength = 0;
					while (((pattern & mask) != 0) && mask != 0)
					{
						array[row, column % elementCount] = true;
						column++;
						runLength++;
						mask >>= 1;
					}
					runLength = 0;
					while (((pattern & mask) == 0) && mask != 0)
					{
						array[row, column % elementCount] = false;
						column++;
						runLength++;
						mask >>= 1;
					}
				}
				// Only four-column symbols place a second codeword before the centre pattern.
				if (_symbolColumn == 4)
				{
					pattern = CODEMAP_Datas[cluster][_ccaCodeWords[codeWordIndex++]];
					for (uint mask = 65536u; mask > 0; )
					{
						int runLength = 0;
						while (((pattern & mask) != 0) && mask != 0)
						{
							array[row, column % elementCount] = true;
							column++;
							runLength++;
							mask >>= 1;
						}
						runLength = 0;
						while (((pattern & mask) == 0) && mask != 0)
						{
							array[row, column % elementCount] = false;
							column++;
							runLength++;
							mask >>= 1;
						}
					}
				}
				// Two-column symbols have no centre row address pattern.
				if (_symbolColumn != 2)
				{
					pattern = RAPC[centerRap];
					for (uint mask = 512u; mask > 0; )
					{
						int runLength = 0;
						while (((pattern & mask) != 0) && mask != 0)
						{
							array[row, column % elementCount] = true;
							column++;
							runLength++;
							mask >>= 1;
						}
						runLength = 0;
						while (((pattern & mask) == 0) && mask != 0)
						{
							array[row, column % elementCount] = false;
							column++;
							runLength++;
							mask >>= 1;
						}
					}
				}
				// Two more codewords follow the centre pattern; two-column symbols stop after one,
				// giving two per row.
				for (int i = 0; i < 2; i++)
				{
					pattern = CODEMAP_Datas[cluster][_ccaCodeWords[codeWordIndex++]];
					for (uint mask = 65536u; mask > 0; )
					{
						int runLength = 0;
						while (((pattern & mask) != 0) && mask != 0)
						{
							array[row, column % elementCount] = true;
							column++;
							runLength++;
							mask >>= 1;
						}
						runLength = 0;
						while (((pattern & mask) == 0) && mask != 0)
						{
							array[row, column % elementCount] = false;
							column++;
							runLength++;
							mask >>= 1;
						}
					}
					if (_symbolColumn == 2)
					{
						break;
					}
				}
				pattern = RAPLR[rightRap];
				for (uint mask = 512u; mask > 0; )
				{
					int runLength = 0;
					while (((pattern & mask) != 0) && mask != 0)
					{
						array[row, column % elementCount] = true;
						column++;
						runLength++;
						mask >>= 1;
					}
					runLength = 0;
					while (((pattern & mask) == 0) && mask != 0)
					{
						array[row, column % elementCount] = false;
						column++;
						runLength++;
						mask >>= 1;
					}
				}
				// One closing bar module after the right pattern completes the row width.
				array[row, column % elementCount] = true;
				column++;
				// Each row moves all three address indices and the cluster forward by one. The
				// address indices cycle 1..52 and the cluster cycles 0..2.
				leftRap++;
				centerRap++;
				rightRap++;
				cluster++;
				if (leftRap == 53)
				{
					leftRap = 1;
				}
				if (centerRap == 53)
				{
					centerRap = 1;
				}
				if (rightRap == 53)
				{
					rightRap = 1;
				}
				if (cluster == 3)
				{
					cluster = 0;
				}
			}
			return array;
		}

		/// <summary>
		/// Chooses the variant from the data codeword count. That sets the row count, the number of
		/// check codewords and the coefficient offset. The check codewords are then computed as the
		/// remainder of polynomial division modulo 929 and appended. For 4 columns and 20 data
		/// codewords, variant 16 gives 7 rows and 8 check codewords from ccaCoeffs[22..29].
		/// </summary>
		private void GenerateReedSolomonEcc(int codeWordsCount)
		{
			_variant = GetPurposeVariant(_symbolColumn, codeWordsCount);
			_symbolRow = ccaVariants[_variant];
			int eccCount = ccaVariants[17 + _variant];
			int coeffOffset = ccaVariants[34 + _variant];
			// Eight registers cover the largest check-codeword count; only the first eccCount are
			// used.
			int[] ecc = new int[8];
			for (int i = 0; i < 8; i++)
			{
				ecc[i] = 0;
			}
			for (int j = 0; j < codeWordsCount; j++)
			{
				// Feedback combines the next data codeword with the top register, as in a
				// shift-register division.
				int feedback = (_ccaCodeWords[j] + ecc[eccCount - 1]) % 929;
				for (int k = eccCount - 1; k >= 0; k--)
				{
					if (k == 0)
					{
						ecc[k] = (929 - feedback * ccaCoeffs[coeffOffset + k] % 929) % 929;
					}
					else
					{
						// Adding 929 before subtracting keeps the value non-negative, because
						// feedback*coeff % 929 is at most 928. Each register shifts up from the
						// one below it.
						ecc[k] = (ecc[k - 1] + 929 - feedback * ccaCoeffs[coeffOffset + k] % 929) % 929;
					}
				}
			}
			for (int k = 0; k < eccCount; k++)
			{
				if (ecc[k] != 0)
				{
					// Negates each register modulo 929; zero stays zero.
					ecc[k] = 929 - ecc[k];
				}
			}
			// Registers are written from the highest down, directly after the data codewords.
			for (int k = eccCount - 1; k >= 0; k--)
			{
				_ccaCodeWords[codeWordsCount] = ecc[k];
				codeWordsCount++;
			}
		}

		/// <summary>
		/// Encodes data from pos to the end in the current mode. Each step either consumes bytes
		/// and writes their bits, or writes a latch pattern and switches mode without consuming, so
		/// the same byte is read again in the new mode. purposeSymbolSize is set only when a single
		/// trailing digit is encoded.
		/// </summary>
		private void GeneralPurposeDataCompaction(int pos, byte[] data, ref int purposeSymbolSize)
		{
			for (int remaining = data.Length - pos; remaining > 0; remaining = data.Length - pos)
			{
				byte current = data[pos];
				switch (_encMode)
				{
				case ENC_MODE.Numeric:
				{
					if (remaining != 1)
					{
						// Two numeric-class bytes form a pair, with the separator counted as digit
						// 10. Two separators are refused because 11*10+10+8 = 128 would not fit in
						// 7 bits.
						if (IsNumeric(current) && IsNumeric(data[pos + 1]) && (current != 240 || data[pos + 1] != 240))
						{
							int firstDigit = (current == 240) ? 10 : (current - 48);
							pos++;
							current = data[pos];
							int secondDigit = (current == 240) ? 10 : (current - 48);
							pos++;
							// Pair value is 11*first + second + 8. "12" gives 21 and "9" followed
							// by a separator gives 116, both within 7 bits.
							int pairValue = 11 * firstDigit + secondDigit + 8;
							PutBits(pairValue, 7);
							break;
						}
						// Not a pair: write "0000", latch to Alphanumeric and reread the same
						// byte.
						PutBits(0, 4);
						_encMode = ENC_MODE.Alphanumeric;
						break;
					}
					if (IsNumeric(current) && current != 240)
					{
						// A single final digit depends on how many bits remain before the size its
						// bits would reach.
						purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
						int freeBits = purposeSymbolSize - _putBitsCount;
						if (freeBits >= 4 && freeBits <= 6)
						{
							// With 4 to 6 free bits the digit goes in 4 bits as digit+1 and zeros
							// fill the rest. At 73 bits of a 78-bit size, '3' becomes 0100 then
							// one 0 bit.
							int digitValue = current - 48 + 1;
							PutBits(digitValue, 4);
							PutBits(0, freeBits - 4);
						}
						else if (freeBits >= 7)
						{
							// With 7 or more free bits the digit is paired with a separator value
							// of 10. '5' gives 11*5+10+8 = 73.
							int digitValue = 11 * (current - 48) + 10 + 8;
							PutBits(digitValue, 7);
						}
						else
						{
							// Fewer than 4 free bits: the size is chosen as if 4 more bits were
							// present, which moves to the next size. For 4 columns at 76 bits that
							// is 108, and the 7-bit value then fits.
							purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
							int digitValue = 11 * (current - 48) + 10 + 8;
							PutBits(digitValue, 7);
						}
						pos++;
					}
					else
					{
						// A lone trailing separator or non-digit latches to Alphanumeric with
						// "0000" and is reread.
						PutBits(0, 4);
						_encMode = ENC_MODE.Alphanumeric;
					}
					break;
				}
				case ENC_MODE.Alphanumeric:
				{
					if (current == 240)
					{
						// The separator is 15 in 5 bits and returns to Numeric mode.
						PutBits(15, 5);
						_encMode = ENC_MODE.Numeric;
						pos++;
						break;
					}
					if (current >= 48 && current <= 57)
					{
						// Counts the numeric-class bytes (digits or separator) starting at the
						// current digit.
						int digitRunEnd = pos + 1;
						while (digitRunEnd < data.Length && IsNumeric(data[digitRunEnd]))
						{
							digitRunEnd++;
						}
						// Switches back to Numeric with "000" for 6 or more such bytes, or for 4
						// or more that run to the end. "123456" and a final "1234" switch, while
						// "12345A" is sent digit by digit.
						if (digitRunEnd - pos >= 6 || (digitRunEnd - pos >= 4 && digitRunEnd == data.Length))
						{
							PutBits(0, 3);
							_encMode = ENC_MODE.Numeric;
						}
						else
						{
							// A digit is digit+5 in 5 bits, so '7' becomes 12.
							PutBits(current - 48 + 5, 5);
							pos++;
						}
					}
					else if (current >= 65 && current <= 90)
					{
						// A capital is its index from 'A' plus 32 in 6 bits, so 'C' becomes 34.
						PutBits(current - 65 + 32, 6);
						pos++;
					}
					else if ("abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ".IndexOf((char)current) != -1)
					{
						// A character that only ISO646 mode covers writes 00100, latches to ISO646
						// and is reread.
						PutBits(4, 5);
						_encMode = ENC_MODE.ISO646;
					}
					else
					{
						// '*', ',', '-', '.' and '/' map to 58-62 in 6 bits.
						int symbolIndex = "*,-./".IndexOf((char)current);
						if (symbolIndex != -1)
						{
							PutBits(symbolIndex + 58, 6);
						}
						pos++;
					}
					break;
				}
				case ENC_MODE.ISO646:
				{
					// IsNumeric also counts the separator, so this branch can begin on it.
					if (IsNumeric(current))
					{
						int runEnd = pos + 1;
						while (runEnd < data.Length && IsNumeric(data[runEnd]))
						{
							runEnd++;
						}
						// A run of at least 4 numeric-class bytes is extended over every following
						// character that Alphanumeric can encode. Numeric mode is taken if the
						// span reaches the end or is wider than 10.
						if (runEnd - pos >= 4)
						{
							while (runEnd < data.Length && "abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ".IndexOf((char)data[runEnd]) == -1)
							{
								runEnd++;
							}
							if (runEnd == data.Length || runEnd - pos > 10)
							{
								PutBits(0, 3);
								_encMode = ENC_MODE.Numeric;
								break;
							}
						}
					}
					else
					{
						// Measures how many characters from here need no ISO646-only coding.
						int runEnd = pos;
						while (runEnd < data.Length && "abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ".IndexOf((char)data[runEnd]) == -1)
						{
							runEnd++;
						}
						// More than 10 such characters return to Alphanumeric with 00100, where
						// capitals cost 6 bits instead of 7.
						if (runEnd - pos > 10)
						{
							PutBits(4, 5);
							_encMode = ENC_MODE.Alphanumeric;
							break;
						}
					}
					if (current == 240)
					{
						// As in Alphanumeric mode, the separator is 15 in 5 bits and returns to
						// Numeric.
						PutBits(15, 5);
						_encMode = ENC_MODE.Numeric;
						pos++;
					}
					else if (current >= 48 && current <= 57)
					{
						// Digits use the same 5-bit values as in Alphanumeric mode.
						PutBits(current - 48 + 5, 5);
						pos++;
					}
					else if (current >= 65 && current <= 90)
					{
						// 'A'..'Z' become 64..89 in 7 bits.
						PutBits(current - 65 + 64, 7);
						pos++;
					}
					else if (current >= 97 && current <= 122)
					{
						// 'a'..'z' become 90..115 in 7 bits.
						PutBits(current - 97 + 90, 7);
						pos++;
					}
					else
					{
						// Punctuation and space take their index in this list plus 232 in 8 bits,
						// so '!' is 232 and space is 252.
						int symbolIndex = "!\"%&'()*+,-./:;<=>?_ ".IndexOf((char)current);
						if (symbolIndex != -1)
						{
							PutBits(symbolIndex + 232, 8);
						}
						pos++;
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Same compaction as GeneralPurposeDataCompaction, limited to Numeric, Alphanumeric and
		/// Alpha modes. The AI90 remainder holds only digits, capitals and *,-./, so it never
		/// reaches the ISO646 latch. It returns true when Numeric mode meets a separator as the
		/// last byte; that separator is consumed without writing bits so the caller can place it
		/// again.
		/// </summary>
		private bool GeneralPurposeDataCompactionAI90(int pos, byte[] data, ref int purposeSymbolSize, bool allIsAI90Element)
		{
			bool result = false;
			for (int remaining = data.Length - pos; remaining > 0; remaining = data.Length - pos)
			{
				byte current = data[pos];
				switch (_encMode)
				{
				case ENC_MODE.Numeric:
				{
					if (remaining != 1)
					{
						if (IsNumeric(current) && IsNumeric(data[pos + 1]) && (current != 240 || data[pos + 1] != 240))
						{
							int firstDigit = (current == 240) ? 10 : (current - 48);
							pos++;
							current = data[pos];
							int secondDigit = (current == 240) ? 10 : (current - 48);
							pos++;
							int pairValue = 11 * firstDigit + secondDigit + 8;
							PutBits(pairValue, 7);
							break;
						}
						PutBits(0, 4);
						_encMode = ENC_MODE.Alphanumeric;
						break;
					}
					if (IsNumeric(current) && current != 240)
					{
						purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
						int freeBits = purposeSymbolSize - _putBitsCount;
						if (freeBits >= 4 && freeBits <= 6)
						{
							int digitValue = current - 48 + 1;
							PutBits(digitValue, 4);
							PutBits(0, freeBits - 4);
						}
						else if (freeBits >= 7)
						{
							int digitValue = 11 * (current - 48) + 10 + 8;
							PutBits(digitValue, 7);
						}
						else
						{
							purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount + 4);
							int digitValue = 11 * (current - 48) + 10 + 8;
							PutBits(digitValue, 7);
						}
						pos++;
					}
					else if (current == 240)
					{
						// A final separator in Numeric mode writes nothing. It is only reported
						// through the return value.
						result = true;
						pos++;
					}
					else
					{
						PutBits(0, 4);
						_encMode = ENC_MODE.Alphanumeric;
					}
					break;
				}
				case ENC_MODE.Alphanumeric:
				{
					if (current == 240)
					{
						PutBits(15, 5);
						_encMode = ENC_MODE.Numeric;
						pos++;
						break;
					}
					if (current >= 48 && current <= 57)
					{
						int digitRunEnd = pos + 1;
						while (digitRunEnd < data.Length && IsNumeric(data[digitRunEnd]))
						{
							digitRunEnd++;
						}
						if (digitRunEnd - pos >= 6 || (digitRunEnd - pos >= 4 && digitRunEnd == data.Length))
						{
							PutBits(0, 3);
							_encMode = ENC_MODE.Numeric;
						}
						else
						{
							PutBits(current - 48 + 5, 5);
							pos++;
						}
					}
					else if (current >= 65 && current <= 90)
					{
						PutBits(current - 65 + 32, 6);
						pos++;
					}
					else if ("abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ".IndexOf((char)current) != -1)
					{
						PutBits(4, 5);
						_encMode = ENC_MODE.ISO646;
					}
					else
					{
						int symbolIndex = "*,-./".IndexOf((char)current);
						if (symbolIndex != -1)
						{
							PutBits(symbolIndex + 58, 6);
						}
						pos++;
					}
					break;
				}
				case ENC_MODE.Alpha:
					if (current >= 48 && current <= 57)
					{
						// Alpha mode writes digits as the byte value plus 4 in 6 bits, so '0'
						// becomes 52.
						PutBits(current + 4, 6);
					}
					if (current >= 65 && current <= 90)
					{
						// Capitals take 5 bits counted from 'A'.
						PutBits(current - 65, 5);
					}
					if (current == 240)
					{
						// When the element is the whole value and fewer than 5 bits remain in the
						// current size, the terminating separator is dropped rather than forcing a
						// larger size.
						if (allIsAI90Element)
						{
							purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
							if (purposeSymbolSize - _putBitsCount < 5)
							{
								pos++;
								break;
							}
						}
						// Otherwise 31 in 5 bits ends Alpha mode and returns to Numeric.
						PutBits(31, 5);
						_encMode = ENC_MODE.Numeric;
					}
					// Any other byte is passed over without writing bits.
					pos++;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Fills the stream to purposeSymbolSize, or to the size for the current bit count when
		/// none was set. In Numeric mode it first writes "0000" to reach Alphanumeric, then repeats
		/// 00100 and ends with 0010, 001 or zeros. From Numeric with 13 bits left: 0000, 00100,
		/// 0010.
		/// </summary>
		private void GeneratePad(int purposeSymbolSize)
		{
			int remaining = 0;
			if (purposeSymbolSize == 0)
			{
				purposeSymbolSize = GetPurposeSymbolSize(_symbolColumn, _putBitsCount);
			}
			remaining = purposeSymbolSize - _putBitsCount;
			if (remaining > 0)
			{
				while (remaining > 0)
				{
					if (_encMode == ENC_MODE.Numeric)
					{
						_encMode = ENC_MODE.Alphanumeric;
						if (remaining >= 4)
						{
							PutBits(0, 4);
							remaining -= 4;
							continue;
						}
						PutBits(0, remaining);
						remaining = 0;
					}
					else
					{
						if (remaining >= 5)
						{
							PutBits(4, 5);
							remaining -= 5;
							continue;
						}
						if (remaining == 4)
						{
							PutBits(2, 4);
							remaining -= 4;
							continue;
						}
						if (remaining == 3)
						{
							PutBits(1, 3);
							remaining -= 3;
							continue;
						}
						PutBits(0, remaining);
						remaining = 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns the smallest fixed bit size that holds putBitsCount. Sizes are 59, 78, 88, 108,
		/// 118, 138 and 167 for 2 columns, 78, 98, 118, 138 and 167 for 3, and 78, 108, 138, 167
		/// and 197 for 4. Larger counts throw TooBigValue; for 2 columns, 60 bits give 78.
		/// </summary>
		private int GetPurposeSymbolSize(int symbolColumn, int putBitsCount)
		{
			int result = 0;
			switch (symbolColumn)
			{
			case 2:
				if (putBitsCount > 167)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				}
				if (putBitsCount <= 167)
				{
					result = 167;
				}
				if (putBitsCount <= 138)
				{
					result = 138;
				}
				if (putBitsCount <= 118)
				{
					result = 118;
				}
				if (putBitsCount <= 108)
				{
					result = 108;
				}
				if (putBitsCount <= 88)
				{
					result = 88;
				}
				if (putBitsCount <= 78)
				{
					result = 78;
				}
				if (putBitsCount <= 59)
				{
					result = 59;
				}
				break;
			case 3:
				if (putBitsCount > 167)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				}
				if (putBitsCount <= 167)
				{
					result = 167;
				}
				if (putBitsCount <= 138)
				{
					result = 138;
				}
				if (putBitsCount <= 118)
				{
					result = 118;
				}
				if (putBitsCount <= 98)
				{
					result = 98;
				}
				if (putBitsCount <= 78)
				{
					result = 78;
				}
				break;
			case 4:
				if (putBitsCount > 197)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				}
				if (putBitsCount <= 197)
				{
					result = 197;
				}
				if (putBitsCount <= 167)
				{
					result = 167;
				}
				if (putBitsCount <= 138)
				{
					result = 138;
				}
				if (putBitsCount <= 108)
				{
					result = 108;
				}
				if (putBitsCount <= 78)
				{
					result = 78;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Maps the data codeword count from Encode928 to a variant index. Each padded size lands
		/// on one of the listed counts: 108 bits are one 69-bit block of 7 codewords plus 39 bits
		/// giving 39/10+1 = 4, so 11, and 197 bits give 7+7+6 = 20.
		/// </summary>
		private int GetPurposeVariant(int symbolColumn, int codeWordsCount)
		{
			int result = 0;
			switch (symbolColumn)
			{
			case 2:
				switch (codeWordsCount)
				{
				case 6:
					result = 0;
					break;
				case 8:
					result = 1;
					break;
				case 9:
					result = 2;
					break;
				case 11:
					result = 3;
					break;
				case 12:
					result = 4;
					break;
				case 14:
					result = 5;
					break;
				case 17:
					result = 6;
					break;
				}
				break;
			case 3:
				switch (codeWordsCount)
				{
				case 8:
					result = 7;
					break;
				case 10:
					result = 8;
					break;
				case 12:
					result = 9;
					break;
				case 14:
					result = 10;
					break;
				case 17:
					result = 11;
					break;
				}
				break;
			case 4:
				switch (codeWordsCount)
				{
				case 8:
					result = 12;
					break;
				case 11:
					result = 13;
					break;
				case 14:
					result = 14;
					break;
				case 17:
					result = 15;
					break;
				case 20:
					result = 16;
					break;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// True for '0'..'9' and for the separator byte 240.
		/// </summary>
		private bool IsNumeric(byte ch)
		{
			if ((ch < 48 || ch > 57) && ch != 240)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends the low len bits of val most significant first, spanning word boundaries as
		/// needed. Bits of val above len are not masked off, so callers keep val within len bits.
		/// With 14 bits used, PutBits(5, 3) puts "10" at the bottom of word 0 and sets bit 15 of
		/// word 1.
		/// </summary>
		private void PutBits(int val, int len)
		{
			int index = _putBitsCount / 16;
			int freeBits = 16 - _putBitsCount % 16;
			_putBitsCount += len;
			while (len > 0)
			{
				// A negative shift means the value ends inside this word and is shifted left;
				// otherwise only its top bits that fit are shifted down into this word.
				int shift = len - freeBits;
				if (index >= _binaryString.Length)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				}
				// Bits are ORed in, so the buffer has to start at zero for each encoding.
				_binaryString[index] |= ((shift < 0) ? (val << -shift) : (val >> shift)) & 0xFFFF;
				len -= freeBits;
				freeBits = 16;
				index++;
			}
		}

		/// <summary>
		/// Starts from 1 and doubles it 68 times, keeping seven base-928 digits per row with
		/// carries. Row 10 (1024) is 1 and 96, since 1024 = 928 + 96. The top digit is never
		/// reduced.
		/// </summary>
		private static void Init928()
		{
			int[] digits = new int[7];
			digits[6] = 1;
			int index = 5;
			while (index >= 0)
			{
				digits[index] = 0;
				index--;
			}
			int column = 0;
			while (column < 7)
			{
				_pwr928[0, column] = digits[column];
				column++;
			}
			for (int i = 1; i < 69; i++)
			{
				int carry = 0;
				for (int j = 6; j >= 1; j--)
				{
					// Doubles each digit from the least significant up and adds the carry from the
					// digit below.
					carry = 2 * digits[j] + carry / 928;
					_pwr928[i, j] = (digits[j] = carry % 928);
				}
				_pwr928[i, 0] = (digits[0] = 2 * digits[0] + carry / 928);
			}
		}

		/// <summary>
		/// Converts the bit stream in blocks of 69 bits. Each full block becomes 7 codewords, and a
		/// shorter final block of n bits becomes n/10+1 codewords (20 bits give 3). Returns the
		/// total count; codeword blocks start 7 slots apart.
		/// </summary>
		private int Encode928(int[] bitString, int[] codeWords, int bitLng)
		{
			int start = 0;
			int codeWordOffset = start;
			int bitPosition = start;
			int codeWordCount = 0;
			while (bitPosition < bitLng)
			{
				int bitCount = Math.Min(bitLng - bitPosition, 69);
				int blockSize = bitCount / 10 + 1;
				codeWordCount += blockSize;
				for (int i = 0; i < blockSize; i++)
				{
					codeWords[codeWordOffset + i] = 0;
				}
				for (int j = 0; j < bitCount; j++)
				{
					// j counts from the least significant bit of the block, matching row j of the
					// power table.
					if (!GetBit(bitString, bitPosition + bitCount - j - 1))
					{
						continue;
					}
					for (int k = 0; k < blockSize; k++)
					{
						// Only the last blockSize digits of each power row are used, since a
						// shorter block has a smaller value that fits in fewer digits.
						codeWords[codeWordOffset + k] += _pwr928[j, k + 7 - blockSize];
					}
				}
				// Normalises the summed digits from least significant up, carrying each overflow
				// into the next higher codeword.
				for (int m = blockSize - 1; m > 0; m--)
				{
					codeWords[codeWordOffset + m - 1] += codeWords[codeWordOffset + m] / 928;
					codeWords[codeWordOffset + m] %= 928;
				}
				bitPosition += 69;
				codeWordOffset += 7;
			}
			return codeWordCount;
		}

		/// <summary>
		/// Reads bit bitPos from 16-bit elements, most significant first, matching how PutBits
		/// writes: bit 0 is 0x8000 of element 0.
		/// </summary>
		private bool GetBit(int[] bitStr, int bitPos)
		{
			int mask = 32768 >> (bitPos & 0xF);
			return (bitStr[bitPos >> 4] & mask) != 0;
		}
	}
}
