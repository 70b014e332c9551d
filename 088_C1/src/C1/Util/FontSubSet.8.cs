/*
 * Parses the script list and feature list of OpenType layout data from a BinaryReader into
 * ScriptTable, FeatureTable and feature-parameter objects, and defines FontFeature, the
 * tag/parameter pair used to request a feature. Each list reader reads a 16-bit count and then
 * records made of a 32-bit tag value and a 16-bit offset, and passes each resolved offset to a
 * per-item Read. Every Read and ReadList saves the stream position, seeks, and restores the
 * position in a finally block, so nested reads leave the caller's cursor on its next record.
 * Static arrays map raw tag values to enum members by position, with unknown values falling back
 * to DFLT or Unknown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace C1.Util
{
    #region FontSubSet

    internal partial class FontSubSet
    {
        #region Nested Types

        #region Utilities

        internal partial class LanguageTable
        {
            /// <summary>
            /// Builds the two-way mapping between LanguageTag members and raw tag values once,
            /// before any static member of LanguageTable is used.
            /// </summary>
            static LanguageTable()
            {
                // The position in this array defines the enum member: entry i corresponds to
                // LanguageTag value i + 1, so reordering or inserting entries changes which tag
                // every LanguageTag member stands for.
                cgd = new uint[]
                          {
                              1094861088u, 1094863648u, 1094928416u, 1094930976u, 1094998304u, 1095125792u, 1095127584u, 1095194400u,
                              1095323424u, 1095450912u, 1095521056u, 1095521312u, 1095583776u, 1095649056u, 1095782472u, 1095909664u,
                              1095911200u, 1095911712u, 1095912224u, 1095978272u, 1095980064u, 1096042528u, 1096176160u, 1096237344u,
                              1096371488u, 1096434208u, 1096434976u, 1111573536u, 1111573552u, 1111574304u, 1111575584u, 1111576096u,
                              1111577120u, 1111577888u, 1111638816u, 1111642656u, 1111705632u, 1111708192u, 1111775520u, 1111837728u,
                              1111837984u, 1111838240u, 1111966496u, 1111970080u, 1111970336u, 1112033568u, 1112035104u, 1112099616u,
                              1112099872u, 1112101664u, 1112164896u, 1112229408u, 1112295712u, 1112296224u, 1112296992u, 1112298528u,
                              1112359456u, 1112362016u, 1112494880u, 1112561952u, 1112687904u, 1112688672u, 1112688928u, 1112689952u,
                              1112692768u, 1112754208u, 1112754976u, 1112820000u, 1112822560u, 1112885024u, 1113151008u, 1128352544u,
                              1128354848u, 1128418080u, 1128612384u, 1128809760u, 1128810272u, 1128810528u, 1128810784u, 1128811296u,
                              1128811312u, 1128812320u, 1128812576u, 1128813088u, 1128808736u, 1128813856u, 1128814880u, 1128744736u,
                              1128939808u, 1128942880u, 1129140768u, 1129271328u, 1129271840u, 1129272096u, 1129336864u, 1129465120u,
                              1129468448u, 1129468960u, 1129529888u, 1129532448u, 1129535776u, 1129596704u, 1129663264u, 1145130528u,
                              1145131552u, 1145133088u, 1145262624u, 1145394464u, 1145524000u, 1145524768u, 1145587488u, 1145591328u,
                              1145655584u, 1145656864u, 1145721376u, 1145721392u, 1145980704u, 1145981472u, 1145981728u, 1146243360u,
                              1146440224u, 1146441248u, 1146768928u, 1161972000u, 1162039840u, 1162104608u, 1162234144u, 1162628128u,
                              1162693408u, 1162757920u, 1163024928u, 1163087904u, 1163089184u, 1163151648u, 1163219232u, 1163283232u,
                              1163284000u, 1163347232u, 1178684960u, 1178684976u, 1178685984u, 1178686496u, 1179209248u, 1179273504u,
                              1179403552u, 1179471904u, 1179534624u, 1179602464u, 1179603744u, 1179795744u, 1179796256u, 1179797792u,
                              1179798560u, 1179799584u, 1179926816u, 1179995168u, 1179997728u, 1195459616u, 1195459872u, 1195460384u,
                              1195461664u, 1195463200u, 1195464480u, 1195727392u, 1195984928u, 1195985952u, 1195985968u, 1196118048u,
                              1196182304u, 1196251680u, 1196314144u, 1196377888u, 1196379680u, 1196576288u, 1196576544u, 1196769568u,
                              1196770080u, 1196770848u, 1196771872u, 1196775968u, 1212238112u, 1212238880u, 1212240416u, 1212241184u,
                              1212241696u, 1212242208u, 1212242464u, 1212304928u, 1212502560u, 1212763168u, 1212763680u, 1213022496u,
                              1213025824u, 1213026080u, 1213088800u, 1213145120u, 1213352224u, 1213355552u, 1213550112u, 1213809952u,
                              1213809968u, 1229078816u, 1229079072u, 1229082400u, 1229606688u, 1229213472u, 1229735200u, 1229737760u,
                              1229865248u, 1229866016u, 1229866784u, 1229870368u, 1229998880u, 1230000200u, 1230129440u, 1230132256u,
                              1230195744u, 1230196000u, 1230258464u, 1230459424u, 1245793568u, 1245793824u, 1245795872u, 1245859616u,
                              1245926432u, 1246316832u, 1247101984u, 1247104032u, 1262567968u, 1262567984u, 1262568224u, 1262570528u,
                              1262571040u, 1262572064u, 1262572576u, 1262574112u, 1262765344u, 1262829856u, 1262830112u, 1262832416u,
                              1262961952u, 1263026464u, 1263029024u, 1263029536u, 1263031072u, 1263031328u, 1263031840u, 1263032096u,
                              1263094560u, 1263096352u, 1263096608u, 1263097120u, 1263158304u, 1263161376u, 1263226400u, 1263291680u,
                              1263354400u, 1263357472u, 1263357728u, 1263358752u, 1263360544u, 1263424032u, 1263485984u, 1263487008u,
                              1263487776u, 1263488544u, 1263488288u, 1263488560u, 1263489056u, 1263489568u, 1263489824u, 1263491616u,
                              1263553568u, 1263683872u, 1263684384u, 1263684640u, 1263684896u, 1263685152u, 1263686688u, 1263749152u,
                              1263749168u, 1263749408u, 1263750432u, 1263752992u, 1263878432u, 1263880480u, 1263881248u, 1263881504u,
                              1263882784u, 1263883552u, 1263884576u, 1264143136u, 1264145696u, 1279345696u, 1279346720u, 1279347488u,
                              1279348000u, 1279348512u, 1279349792u, 1279351328u, 1279480352u, 1279544096u, 1279613472u, 1279871520u,
                              1279872288u, 1279872544u, 1279873824u, 1279938592u, 1280002336u, 1280131360u, 1280131616u, 1280134944u,
                              1280136992u, 1280265504u, 1280459552u, 1280524832u, 1280527648u, 1280591904u, 1280596512u, 1280655648u,
                              1280655904u, 1280657184u, 1280657440u, 1280659232u, 1280723232u, 1296122912u, 1296123680u, 1296123936u,
                              1296124448u, 1296124704u, 1296124960u, 1296125216u, 1296125472u, 1296125984u, 1296126496u, 1296127776u,
                              1296191008u, 1296191264u, 1296255008u, 1296257568u, 1296319776u, 1296323104u, 1296387616u, 1296388640u,
                              1296450848u, 1296649760u, 1296652832u, 1296778272u, 1296781856u, 1296783136u, 1296844064u, 1296844576u,
                              1296846368u, 1296847392u, 1296849184u, 1296974880u, 1296975648u, 1296976160u, 1296976672u, 1296980000u,
                              1297041440u, 1297042208u, 1297042464u, 1297042976u, 1297044000u, 1297044256u, 1297238304u, 1297369120u,
                              1297371936u, 1297436192u, 1297437472u, 1297566752u, 1297569568u, 1297698336u, 1297763872u, 1312900896u,
                              1312901152u, 1312902688u, 1312903200u, 1312903968u, 1312904480u, 1312904736u, 1313034784u, 1313096224u,
                              1313096480u, 1313097504u, 1313100576u, 1313165344u, 1313167136u, 1313292576u, 1313296928u, 1313358624u,
                              1313428256u, 1313428768u, 1313557536u, 1313558304u, 1313621024u, 1313817888u, 1313818400u, 1313821216u,
                              1313822240u, 1314082080u, 1314082592u, 1314144544u, 1314148128u, 1314475296u, 1314475552u, 1314537760u,
                              1329809696u, 1329812000u, 1330266656u, 1330792736u, 1330794272u, 1330860832u, 1346453792u, 1346455328u,
                              1346456608u, 1346456864u, 1346457120u, 1346457632u, 1346457648u, 1346458400u, 1346458912u, 1346585376u,
                              1346585632u, 1346650912u, 1346851360u, 1346915104u, 1346979872u, 1346980896u, 1347176224u, 1347177248u,
                              1347244832u, 1347306016u, 1347373088u, 1347374624u, 1347571488u, 1347700512u, 1347899168u, 1363758624u,
                              1364542240u, 1364543520u, 1364548128u, 1364609312u, 1364674592u, 1380010528u, 1380012576u, 1380078880u,
                              1380143648u, 1380272672u, 1380532512u, 1380533792u, 1380537376u, 1380669216u, 1380799264u, 1380800800u,
                              1380928800u, 1380931872u, 1381194016u, 1381256480u, 1381318944u, 1381322272u, 1381322784u, 1381323552u,
                              1396786208u, 1396788768u, 1396790048u, 1396790304u, 1396791584u, 1396919840u, 1396920096u, 1397050144u,
                              1397050400u, 1397178656u, 1397182240u, 1397183264u, 1397246240u, 1397247520u, 1397309984u, 1397310496u,
                              1397311264u, 1397445408u, 1397446944u, 1396921120u, 1397506336u, 1397511712u, 1397574688u, 1397575456u,
                              1397637408u, 1397637424u, 1397638176u, 1397639200u, 1397639968u, 1397704480u, 1397706784u, 1397707808u,
                              1397836064u, 1397899808u, 1397900320u, 1397902112u, 1397903904u, 1397967904u, 1397968160u, 1398034720u,
                              1398098720u, 1398099488u, 1398100512u, 1398161696u, 1398162720u, 1398227232u, 1398229792u, 1398233632u,
                              1398297632u, 1398297888u, 1398361120u, 1398362656u, 1398362693u, 1398362698u, 1398362702u, 1398426656u,
                              1413562912u, 1413564960u, 1413565728u, 1413567520u, 1413698080u, 1413760032u, 1413827616u, 1413829664u,
                              1413958688u, 1413959200u, 1413960224u, 1413962016u, 1414021408u, 1414026272u, 1414087200u, 1414092320u,
                              1414221088u, 1414350880u, 1414352416u, 1414414624u, 1414415648u, 1414416160u, 1414480928u, 1414480944u,
                              1414547744u, 1414679328u, 1414743840u, 1414873376u, 1414876448u, 1414876192u, 1414878752u, 1414941728u,
                              1415006496u, 1415141920u, 1415204128u, 1415204640u, 1430539552u, 1430999584u, 1431126560u, 1431454752u,
                              1431519776u, 1431914272u, 1431978528u, 1447379744u, 1447382560u, 1447646240u, 1448037408u, 1448234784u,
                              1463885856u, 1463895840u, 1463898656u, 1464029728u, 1464159264u, 1464618528u, 1464616480u, 1465142560u,
                              1480737824u, 1481134880u, 1481261600u, 1481590560u, 1481655584u, 1497451296u, 1497452320u, 1497452576u,
                              1497514272u, 1497584160u, 1497973536u, 1497976096u, 1514488096u, 1514620960u, 1514684704u, 1514686496u,
                              1514688544u, 1514689312u, 1514689568u, 1515078688u, 1515539488u, 1515864352u
                          };
                // Reverse lookup from a raw value to its LanguageTag; Dictionary.Add throws on a
                // repeated key, so every entry in cgd must be distinct or the static constructor
                // fails.
                cgc = new Dictionary<uint, LanguageTag>(cgd.Length);
                // Index 0 maps to LanguageTag 1, index 1 to LanguageTag 2, and so on, which keeps
                // this dictionary and GetTagValue consistent with each other.
                for (int i = 0; i < cgd.Length; i++)
                    cgc.Add(cgd[i], (LanguageTag)(short)(i + 1));
            }

            /// <summary>
            /// Converts a LanguageTag back to the raw value stored for it in cgd.
            /// </summary>
            internal static uint GetTagValue(LanguageTag language)
            {
                // Enum values of zero or below, or beyond the table length, have no stored value
                // and yield 0; for example, a tag whose numeric value is 0 returns 0 rather than
                // reading cgd[-1].
                if ((short)language <= 0 || (short)language > cgd.Length)
                    return 0U;
                // The enum value is one-based while the array is zero-based, so LanguageTag 1
                // reads cgd[0].
                return cgd[(short)language - 1];
            }

            /// <summary>
            /// Resolves a raw value read from the font into a LanguageTag.
            /// </summary>
            internal static LanguageTag GetLanguageTag(uint value)
            {
                // Any value not present in the table resolves to DFLT, so an unrecognised language
                // record is still read but labelled as DFLT.
                LanguageTag q = LanguageTag.DFLT;
                LanguageTag found;
                if (cgc.TryGetValue(value, out found))
                    q = found;

                return q;
            }

        }

        #endregion Utilities

        #region Script internal classes

        /// <summary>
        /// Holds one script entry of the script list: its tag, the optional default language system
        /// and the language systems listed for it.
        /// </summary>
        internal class ScriptTable
        {
            /// <summary>
            /// Internal so instances only come from Read, which fills the private-set properties
            /// through an object initializer.
            /// </summary>
            internal ScriptTable()
            {
            }

            /// <summary>
            /// Reads a script table at an absolute stream offset; tag is supplied by the caller,
            /// which took it from the script record.
            /// </summary>
            internal static ScriptTable Read(long offset, BinaryReader reader, ScriptTag tag)
            {
                // Saved so the finally block can put the stream back where the caller left it,
                // even if a read throws.
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    LanguageTable _DefaultLangSys = null;

                    // The default language system offset is relative to the script table start;
                    // zero means the script has no default language system and DefaultLangSys
                    // stays null.
                    int defaultOffset = reader.ReadUInt16();
                    if (defaultOffset != 0)
                        _DefaultLangSys = LanguageTable.Read(offset + defaultOffset, reader, LanguageTag.DFLT);

                    // Number of language records that follow; a count of zero produces an empty
                    // array rather than null.
                    int count = reader.ReadUInt16();
                    LanguageTable[] langSysTables =
                        new LanguageTable[count];

                    // The two 2-byte fields above sit at the start of the script table, so
                    // stepping back four bytes from here gives that start. The language record
                    // offsets below are added to this value.
                    offset = reader.BaseStream.Position - 4;
                    // Each record is a 32-bit tag value followed by a 16-bit offset, six bytes in
                    // all, read in file order.
                    for (int i = 0; i < count; i++)
                    {
                        // Unknown tag values become DFLT through GetLanguageTag, so the array
                        // length always equals count even when tags are not recognised.
                        LanguageTag language =
                            LanguageTable.GetLanguageTag(reader.ReadUInt32());

                        long languageOffset = offset + reader.ReadUInt16();

                        // LanguageTable.Read receives an absolute offset; since every Read here
                        // restores the stream position, the loop continues with the next record
                        // afterwards.
                        langSysTables[i] = LanguageTable.Read(languageOffset, reader, language);
                    }

                    // The returned object keeps the language tables in file order.
                    return new ScriptTable
                    {
                        DefaultLangSys = _DefaultLangSys,
                        LangSysTables = langSysTables,
                        Tag = tag
                    };
                }
                finally
                {
                    // Restores the caller's position on both success and exception.
                    reader.BaseStream.Position = position;
                }
            }

            /// <summary>
            /// Reads the whole script list starting at offset and returns one ScriptTable per
            /// script record.
            /// </summary>
            internal static ScriptTable[] ReadList(long offset, BinaryReader reader)
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    // Script count; each following record is six bytes, a 32-bit tag value and a
                    // 16-bit offset.
                    int count = reader.ReadUInt16();

                    ScriptTable[] children =
                        new ScriptTable[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Tag values not in _Values map to ScriptTag.DFLT.
                        ScriptTag tag =
                            GetScriptTag(reader.ReadUInt32());

                        // Script record offsets are measured from the start of the script list,
                        // which is the offset this method was given.
                        long scriptOffset = offset + reader.ReadUInt16();

                        // Read seeks away and restores the position, so the next iteration reads
                        // the next record directly after this one.
                        children[i] = Read(scriptOffset, reader, tag);
                    }

                    return children;
                }
                finally
                {
                    // Leaves the stream where the caller had it, whatever this method read.
                    reader.BaseStream.Position = position;
                }
            }

            #region Utilities

            /// <summary>
            /// Reverse lookup from raw value to ScriptTag, built from _Values in the static
            /// constructor.
            /// </summary>
            private static Dictionary<uint, ScriptTag> _Map;
            /// <summary>
            /// Raw values indexed by ScriptTag value minus one.
            /// </summary>
            private static uint[] _Values;

            /// <summary>
            /// Runs once per process before first use, building both directions of the ScriptTag
            /// mapping.
            /// </summary>
            static ScriptTable()
            {
                // The position of each entry fixes the ScriptTag it corresponds to: entry i is
                // ScriptTag i + 1.
                _Values = new uint[]
                              {
                                  1145457748u, 1633971309u, 1634166882u, 1634234221u, 1634885986u, 1634889065u, 1634889070u, 1635152756u,
                                  1650551913u, 1650552181u, 1650553715u, 1650553963u, 1650814567u, 1651010419u, 1651402546u, 1651470447u,
                                  1651663208u, 1651663209u, 1651861353u, 1651861604u, 1652128365u, 1667328877u, 1667329651u, 1667330665u,
                                  1667785069u, 1667786098u, 1668247668u, 1668313716u, 1668903532u, 1684370994u, 1684371041u, 1685287540u,
                                  1685418092u, 1701280112u, 1701601889u, 1702127721u, 1734700914u, 1735029298u, 1735156071u, 1735357544u,
                                  1735549294u, 1735550315u, 1735748210u, 1735750194u, 1735750261u, 1751215719u, 1751215721u, 1751215727u,
                                  1751217266u, 1751474802u, 1751938423u, 1752002151u, 1752526439u, 1769234796u, 1784769903u, 1784772193u,
                                  1801546857u, 1801547361u, 1802002802u, 1802005874u, 1802006378u, 1802396722u, 1802396769u, 1802791017u,
                                  1818324577u, 1818324768u, 1818326126u, 1818587235u, 1818848610u, 1818848865u, 1818848866u, 1818850165u,
                                  1819894633u, 1819894889u, 1835100266u, 1835101796u, 1835101801u, 1835102819u, 1835103336u, 1835363940u,
                                  1835364963u, 1835364975u, 1835822386u, 1835825517u, 1836016745u, 1836019303u, 1836216175u, 1836344681u,
                                  1836412020u, 1836413795u, 1836674354u, 1836674418u, 1851880034u, 1851941236u, 1852143457u, 1852534560u,
                                  1869046125u, 1869374315u, 1869769576u, 1869773106u, 1869773153u, 1869834085u, 1869835617u, 1885432941u,
                                  1885435235u, 1885696621u, 1885888871u, 1885891689u, 1885891696u, 1885892216u, 1886155364u, 1886549097u,
                                  1919577703u, 1920298610u, 1935764850u, 1935766114u, 1935766898u, 1936158327u, 1936220535u, 1936224868u,
                                  1936286820u, 1936289380u, 1936289384u, 1936683617u, 1937075812u, 1937337455u, 1937338979u, 1952540514u,
                                  1952541554u, 1952541797u, 1952541813u, 1952542060u, 1952542311u, 1952544372u, 1952803890u, 1952803957u,
                                  1952869991u, 1952935015u, 1952997729u, 1952997737u, 1953063540u, 1953067624u, 1953328178u, 1969709426u,
                                  1986095392u, 2002874977u, 2020631919u, 2020832632u, 2036932640u
                              };
                // Add throws on duplicate keys, so the values above must all be distinct for the
                // type to initialise.
                _Map = new Dictionary<uint, ScriptTag>();
                for (int i = 0; i < _Values.Length; i++)
                    _Map.Add(_Values[i], (ScriptTag)(short)(i + 1));
            }

            /// <summary>
            /// Takes a one-based index, not a ScriptTag; an index of 0, a negative one or one past
            /// the array gives 0, and index 1 gives _Values[0].
            /// </summary>
            internal static uint GetTagValue(short index)
            {
                if (index <= 0 || index > _Values.Length)
                    return 0U;
                return _Values[index - 1];
            }

            /// <summary>
            /// Unknown raw values resolve to DFLT instead of failing, so parsing continues with
            /// unrecognised scripts.
            /// </summary>
            internal static ScriptTag GetScriptTag(uint value)
            {
                ScriptTag q = ScriptTag.DFLT;
                ScriptTag found;
                if (_Map.TryGetValue(value, out found))
                    q = found;

                return q;
            }

            #endregion Utilities

            /// <summary>
            /// Set only by Read from the tag passed in by ReadList.
            /// </summary>
            public ScriptTag Tag { get; private set; }
            /// <summary>
            /// Null when the script record has a zero default offset.
            /// </summary>
            public LanguageTable DefaultLangSys { get; private set; }
            /// <summary>
            /// Language systems in file order; possibly empty, never null when created by Read.
            /// </summary>
            public LanguageTable[] LangSysTables { get; private set; }
        }

        #endregion Script internal classes

        #region FeatureTable internal classes

        /// <summary>
        /// Holds one feature from the feature list: its tag, optional parameters and the lookup
        /// indices it refers to.
        /// </summary>
        public class FeatureTable
        {
            /// <summary>
            /// Internal so instances are only produced by Read.
            /// </summary>
            internal FeatureTable()
            {
            }

            /// <summary>
            /// Reads a feature table at an absolute offset; tag decides how the optional parameter
            /// block is interpreted.
            /// </summary>
            internal static FeatureTable Read(long offset, BinaryReader reader, FeatureTag tag)
            {
                // Saved and restored in finally so FeatureTable.ReadList can keep walking its
                // records.
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    FeatureParams _FeatureParams = null;

                    // Parameter offset is relative to the feature table start; zero means the
                    // feature has no parameter block.
                    int paramsOffset = reader.ReadUInt16();
                    // The offset field is always consumed, even when the block is not parsed, so
                    // the lookup count that follows is read from the right place.
                    if (paramsOffset != 0)
                    {
                        // This range check relies on cv01 through cv99 forming one contiguous run
                        // of FeatureTag values; a nonzero parameter offset on any tag outside both
                        // ranges leaves Params null.
                        if (tag >= FeatureTag.cv01 && tag <= FeatureTag.cv99)
                        {
                            // Parameter block position is the feature table start plus the
                            // relative offset read above.
                            _FeatureParams =
                                CharacterVariantParams.Read(offset + paramsOffset, reader);
                        }
                        else if (tag >= FeatureTag.ss01 && tag <= FeatureTag.ss20)
                        {
                            // Stylistic sets ss01 to ss20 use the smaller block read by
                            // StylisticSetParams.
                            _FeatureParams =
                                StylisticSetParams.Read(offset + paramsOffset, reader);
                        }
                    }

                    // Number of 16-bit lookup indices stored directly after the count.
                    int count = reader.ReadUInt16();
                    ushort[] lookupListIndices =
                        new ushort[count];
                    // Indices are kept as read, in file order, without checking them against any
                    // lookup list.
                    for (int i = 0; i < count; i++)
                        lookupListIndices[i] = reader.ReadUInt16();

                    // Params stays null for features without a parsed parameter block.
                    return new FeatureTable
                    {
                        Tag = tag,
                        Params = _FeatureParams,
                        LookupIndices = lookupListIndices
                    };
                }
                finally
                {
                    reader.BaseStream.Position = position;
                }
            }

            /// <summary>
            /// Reads the feature list at offset and returns one FeatureTable per feature record, in
            /// file order.
            /// </summary>
            internal static FeatureTable[] ReadList(long offset, BinaryReader reader)
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    // Feature count; each record that follows is a 32-bit tag value and a 16-bit
                    // offset.
                    int count = reader.ReadUInt16();

                    FeatureTable[] children =
                        new FeatureTable[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Unrecognised tag values become FeatureTag.Unknown, so the record is
                        // still read and counted.
                        FeatureTag tag =
                            GetFeatureTag(reader.ReadUInt32());

                        // Feature record offsets are relative to the feature list start, which is
                        // this method's offset argument.
                        long featureOffset = offset + reader.ReadUInt16();

                        // Read restores the stream position, so the loop resumes at the following
                        // record.
                        children[i] = Read(featureOffset, reader, tag);
                    }

                    return children;
                }
                finally
                {
                    // Restores the caller's stream position on success or failure.
                    reader.BaseStream.Position = position;
                }
            }

            #region Utilities

            /// <summary>
            /// Reverse lookup from raw value to FeatureTag, filled by the static constructor.
            /// </summary>
            private static Dictionary<uint, FeatureTag> _Map;
            /// <summary>
            /// Raw values indexed by FeatureTag value minus one.
            /// </summary>
            private static uint[] _Values;

            /// <summary>
            /// Builds the FeatureTag mapping once before first use of FeatureTable.
            /// </summary>
            static FeatureTable()
            {
                // Entry i corresponds to FeatureTag i + 1, so the order here must match the
                // FeatureTag enum, including the contiguous cv and ss runs that Read range-checks.
                _Values = new uint[]
                              {
                                  1633774708u, 1633842790u, 1633842797u, 1633842803u, 1634103907u, 1634429038u, 1651275622u, 1651275629u,
                                  1651275635u, 1667329140u, 1667330917u, 1667460464u, 1667654002u, 1667916660u, 1668049255u, 1668309876u,
                                  1668313968u, 1668511592u, 1668641395u, 1668689969u, 1668689970u, 1668689971u, 1668689972u, 1668689973u,
                                  1668689974u, 1668689975u, 1668689976u, 1668689977u, 1668690224u, 1668690225u, 1668690226u, 1668690227u,
                                  1668690228u, 1668690229u, 1668690230u, 1668690231u, 1668690232u, 1668690233u, 1668690480u, 1668690481u,
                                  1668690482u, 1668690483u, 1668690484u, 1668690485u, 1668690486u, 1668690487u, 1668690488u, 1668690489u,
                                  1668690736u, 1668690737u, 1668690738u, 1668690739u, 1668690740u, 1668690741u, 1668690742u, 1668690743u,
                                  1668690744u, 1668690745u, 1668690992u, 1668690993u, 1668690994u, 1668690995u, 1668690996u, 1668690997u,
                                  1668690998u, 1668690999u, 1668691000u, 1668691001u, 1668691248u, 1668691249u, 1668691250u, 1668691251u,
                                  1668691252u, 1668691253u, 1668691254u, 1668691255u, 1668691256u, 1668691257u, 1668691504u, 1668691505u,
                                  1668691506u, 1668691507u, 1668691508u, 1668691509u, 1668691510u, 1668691511u, 1668691512u, 1668691513u,
                                  1668691760u, 1668691761u, 1668691762u, 1668691763u, 1668691764u, 1668691765u, 1668691766u, 1668691767u,
                                  1668691768u, 1668691769u, 1668692016u, 1668692017u, 1668692018u, 1668692019u, 1668692020u, 1668692021u,
                                  1668692022u, 1668692023u, 1668692024u, 1668692025u, 1668692272u, 1668692273u, 1668692274u, 1668692275u,
                                  1668692276u, 1668692277u, 1668692278u, 1668692279u, 1668692280u, 1668692281u, 1664249955u, 1664250723u,
                                  1684632436u, 1684826471u, 1684959085u, 1685351539u, 1702391924u, 1717660788u, 1718185522u, 1718185523u,
                                  1718185569u, 1718378851u, 1718772067u, 1719101796u, 1751215206u, 1751215214u, 1751215220u, 1751741300u,
                                  1751871073u, 1751935335u, 1752065900u, 1752132207u, 1752656228u, 1768843636u, 1769172844u, 1769234796u,
                                  1784769652u, 1785739064u, 1785739315u, 1785739568u, 1785737268u, 1801810542u, 1818649188u, 1818847073u,
                                  1818914159u, 1819178349u, 1819239276u, 1819570785u, 1819570797u, 1835102827u, 1835361330u, 1835361385u,
                                  1835496043u, 1835756907u, 1836279156u, 1851878516u, 1852597099u, 1853188980u, 1853189490u, 1869509997u,
                                  1869636196u, 1869767790u, 1869770349u, 1885432948u, 1885561200u, 1886088801u, 1886287213u, 1886545254u,
                                  1886545267u, 1886614630u, 1886614643u, 1886873956u, 1903651172u, 1918987876u, 1919118452u, 1919644262u,
                                  1919707495u, 1919969382u, 1920229988u, 1920232545u, 1920232557u, 1920295545u, 1920365166u, 1935764596u,
                                  1936289382u, 1936292453u, 1936548720u, 1936552044u, 1936928817u, 1936928818u, 1936928819u, 1936928820u,
                                  1936928821u, 1936928822u, 1936928823u, 1936928824u, 1936928825u, 1936929072u, 1936929073u, 1936929074u,
                                  1936929075u, 1936929076u, 1936929077u, 1936929078u, 1936929079u, 1936929080u, 1936929081u, 1936929328u,
                                  1936946297u, 1937007464u, 1937072755u, 1937076339u, 1937208168u, 1953068140u, 1953131887u, 1953390957u,
                                  1953396077u, 1953653092u, 1953982820u, 1970170211u, 1986096244u, 1986098293u, 1986359924u, 1986552172u,
                                  1986686319u, 1986752097u, 1986753134u, 1987076460u, 1987212338u, 1987212402u, 2053468783u
                              };
                // Add throws if a value repeats, so every entry above must be distinct.
                _Map = new Dictionary<uint, FeatureTag>(_Values.Length);
                for (int i = 0; i < _Values.Length; i++)
                    _Map.Add(_Values[i], (FeatureTag)(i + 1));
            }

            /// <summary>
            /// Converts a FeatureTag back to its raw value; values of zero or below or beyond the
            /// array length give 0, and FeatureTag 1 gives _Values[0].
            /// </summary>
            internal static uint GetTagValue(FeatureTag tag)
            {
                int index = (int)tag;
                if (index <= 0 || index > _Values.Length)
                    return 0U;
                return _Values[index - 1];
            }

            /// <summary>
            /// Resolves a raw value read from a feature record into a FeatureTag.
            /// </summary>
            internal static FeatureTag GetFeatureTag(uint value)
            {
                // Values not in the table resolve to Unknown rather than throwing.
                FeatureTag q = FeatureTag.Unknown;
                FeatureTag found;
                if (_Map.TryGetValue(value, out found))
                    q = found;

                return q;
            }

            #endregion Utilities

            /// <summary>Gets the tag of this feature table.</summary>
            public FeatureTag Tag { get; private set; }

            /// <summary>Gets the params of this feature table if any.</summary>
            public FeatureParams Params { get; private set; }

            /// <summary>Gets the lookup indices present in this feature.</summary>
            public ushort[] LookupIndices { get; private set; }
        }

        /// <summary>Base class of all parameter classes that helps to access
        /// OpenType parameters to get additional information on Typographic features</summary>
        public abstract class FeatureParams
        {
        }

        /// <summary>
        /// Parameters defining the Character Variant feature 'cv01' - 'cv99'.
        /// </summary>
        public class CharacterVariantParams : FeatureParams
        {
            /// <summary>
            /// Internal so only Read creates instances.
            /// </summary>
            internal CharacterVariantParams()
            {
            }

            /// <summary>
            /// Reads a character-variant parameter block at an absolute offset and restores the
            /// stream position afterwards.
            /// </summary>
            internal static CharacterVariantParams Read(long offset, BinaryReader reader)
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    // The first 16-bit field is read and discarded; it only advances the stream to
                    // the name ID fields.
                    reader.ReadUInt16();
                    ushort featUILabelNameID = reader.ReadUInt16();
                    ushort featUITooltipTextNameID = reader.ReadUInt16();
                    ushort sampleTextNameID = reader.ReadUInt16();
                    ushort namedParameters = reader.ReadUInt16();
                    ushort firstParamUILabelNameID = reader.ReadUInt16();
                    // Number of 24-bit character values that follow the fixed fields.
                    int cnt_chars = Math.Max(0, (int)reader.ReadUInt16());

                    int[] characters =
                        new int[cnt_chars];
                    for (int i = 0; i < cnt_chars; i++)
                    {
                        // Each character value occupies three bytes.
                        byte[] utf24c =
                            reader.ReadBytes(3);

                        // Combines the three bytes most significant first; for bytes 0x01, 0x02,
                        // 0x03 this gives ((0x01 << 8 | 0x02) << 8) | 0x03 = 0x010203 = 66051.
                        characters[i] =
                            (((utf24c[0] << 8) |
                              (utf24c[1])) << 8) |
                            (utf24c[2]);
                    }

                    return new CharacterVariantParams
                    {
                        Characters = characters,
                        FeatUILabelNameID = featUILabelNameID,
                        FeatUITooltipTextNameID = featUITooltipTextNameID,
                        SampleTextNameID = sampleTextNameID,
                        NumNamedParameters = namedParameters,
                        FirstParamUILabelNameID = firstParamUILabelNameID
                    };
                }
                finally
                {
                    // Restores the caller's position whether or not the block was read fully.
                    reader.BaseStream.Position = position;
                }
            }

            /// <summary>Gets the characters for which the given feature provides variants.</summary>
            public int[] Characters { get; private set; }

            /// <summary>Gets the number of named parameters.</summary>
            public int NumNamedParameters { get; private set; }

            /// <summary>Gets the first name ID of a named parameter.</summary>
            public ushort FirstParamUILabelNameID { get; private set; }

            /// <summary>Gets the ID to be used for UI to represent the 
            /// Character Variant whose value is specified by the last digit of the tag.</summary>
            public ushort FeatUILabelNameID { get; private set; }

            /// <summary>Gets the ID to be used for tooltip text for the feature.</summary>
            public ushort FeatUITooltipTextNameID { get; private set; }

            /// <summary>Gets the name ID for the sample text.</summary>
            public ushort SampleTextNameID { get; private set; }
        }

        /// <summary>Parameters defining the Stylistic Set feature 'ss01' to 'ss20'.</summary>
        public class StylisticSetParams : FeatureParams
        {
            /// <summary>
            /// Internal so only Read creates instances.
            /// </summary>
            internal StylisticSetParams()
            {
            }

            /// <summary>
            /// Reads the stylistic-set parameter block, which consists of one 16-bit name ID here,
            /// then restores the stream position.
            /// </summary>
            internal static StylisticSetParams Read(long offset, BinaryReader reader)
            {
                long position = reader.BaseStream.Position;

                reader.BaseStream.Position = offset;
                try
                {
                    // The name ID is read directly after seeking to offset, with no version or
                    // format field skipped first.
                    return new StylisticSetParams
                    {
                        UINameID = reader.ReadUInt16()
                    };
                }
                finally
                {
                    // Restores the caller's position in every case.
                    reader.BaseStream.Position = position;
                }
            }

            /// <summary>Gets the name ID into 'name' table for the following 
            /// representative character sequence.</summary>
            public ushort UINameID { get; private set; }
        }

        #endregion FeatureTable internal classes

        #region FeatureList classes

        /// <summary>
        /// Defines a font feature as a tag/parameter pair.
        /// </summary>
        public class FontFeature
        {
            /// <summary>
            /// Stored parameter; kept even while the feature is disabled so that re-enabling
            /// restores it.
            /// </summary>
            private int _Parameter = 1;
            /// <summary>
            /// Parameter and EncodedParameter both report 0 while this is false.
            /// </summary>
            private bool _Enabled = true;

            /// <summary>Creates a feature with the default parameter.</summary>
            /// <param name="featureTag">The typographic feature to use.</param>
            public FontFeature(FeatureTag featureTag)
            {
                // With this constructor the feature is enabled with parameter 1, and
                // ApplyLastAlternativeIfNotAvailable keeps its default of false.
                FeatureTag = featureTag;
            }

            /// <summary>Creates a feature setting the enabled/disabled feature.</summary>
            /// <param name="featureTag">The typographic feature.</param>
            /// <param name="enabled">True or false to enabkle feature.</param>
            public FontFeature(FeatureTag featureTag, bool enabled)
            {
                FeatureTag = featureTag;
                // Disabling here also clears the stored parameter, so a later Enabled = true
                // starts from parameter 1.
                if (!enabled)
                {
                    _Parameter = 0;
                    _Enabled = false;
                }
            }

            /// <summary>Creates a feature passing a typographic feature tag and a parameter.</summary>
            /// <param name="featureTag">The typographic feature.</param>
            /// <param name="parameter">The parameter of the given feature.</param>
            /// <param name="applyLastAlternativeIfNotAvailable">Whether the last alternative should
            /// be applied if the given alternative was not available.</param>
            public FontFeature(FeatureTag featureTag, int parameter, bool applyLastAlternativeIfNotAvailable = true)
            {
                // This is the only constructor that defaults ApplyLastAlternativeIfNotAvailable to
                // true.
                FeatureTag = featureTag;
                ApplyLastAlternativeIfNotAvailable = applyLastAlternativeIfNotAvailable;

                // Any parameter of zero or below disables the feature and clears the stored value;
                // for example, parameter -3 gives Enabled false and Parameter 0.
                if (parameter > 0)
                {
                    _Parameter = parameter;
                }
                else
                {
                    _Parameter = 0;
                    _Enabled = false;
                }
            }

            /// <summary>Gets the typographic feature of this font feature.</summary>
            public FeatureTag FeatureTag { get; private set; }

            /// <summary>Gets or sets whether the feature is enabled or not.</summary>
            public bool Enabled
            {
                // Reflects the flag only; the stored parameter may still be nonzero while this
                // returns false.
                get { return _Enabled; }
                set
                {
                    // Disabling keeps the stored parameter, so setting Parameter 3, then Enabled
                    // false, then Enabled true brings Parameter back to 3.
                    if (!value)
                    {
                        _Enabled = false;
                        return;
                    }
                    // Enabling a feature whose stored parameter was cleared would otherwise report
                    // an enabled feature with parameter 0.
                    if (_Parameter == 0) // initialize argument to 1 by default
                    {
                        _Parameter = 1;
                    }
                    _Enabled = true;
                }
            }

            /// <summary>
            /// Gets or sets the feature parameter.
            /// </summary>
            public int Parameter
            {
                get
                {
                    // A disabled feature always reports 0, whatever value is stored.
                    if (_Enabled) return _Parameter;

                    return 0;
                }
                set
                {
                    // A positive value both stores the parameter and enables the feature; zero or
                    // negative disables it and clears the stored value.
                    if (value > 0)
                    {
                        _Parameter = value;
                        _Enabled = true;
                    }
                    else
                    {
                        _Parameter = 0;
                        _Enabled = false;
                    }
                }
            }

            /// <summary>Gets or sets whether if the given feature-parameter pair
            /// could not be applied, apply the last possible alternative instead.</summary>
            public bool ApplyLastAlternativeIfNotAvailable { get; set; }

            /// <summary>
            /// Packs the enabled state, parameter and fallback flag into one int: 0 when disabled,
            /// the negated parameter when the last alternative should be used as a fallback, the
            /// plain parameter otherwise.
            /// </summary>
            internal int EncodedParameter
            {
                get
                {
                    if (_Enabled)
                    {
                        // For example, parameter 2 with the fallback flag gives -2, and without it
                        // gives 2.
                        if (ApplyLastAlternativeIfNotAvailable)
                            return -_Parameter;

                        return _Parameter;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Compares two feature arrays element by element, so the same features in a different
            /// order are not equal.
            /// </summary>
            internal static bool AreEqual(FontFeature[] first, FontFeature[] second)
            {
                // Covers the same array instance and both arrays being null.
                if (first == second)
                    return true;

                // Exactly one null array, or arrays of different lengths, are never equal.
                if (first == null ||
                    second == null ||
                    first.Length != second.Length)
                    return false;

                for (int i = 0; i < first.Length; i++)
                {
                    if (!AreEqual(first[i], second[i]))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Two features match when their tags and encoded parameters match, so two disabled
            /// features with different stored parameters or fallback flags compare equal because
            /// both encode to 0.
            /// </summary>
            private static bool AreEqual(FontFeature first, FontFeature second)
            {
                // Covers the same instance and both entries being null.
                if (first == second)
                    return true;

                if (
                    first == null ||
                    second == null)
                    return false;

                // EncodedParameter folds in Enabled, Parameter and
                // ApplyLastAlternativeIfNotAvailable, so they need no separate comparison.
                return first.FeatureTag == second.FeatureTag &&
                    first.EncodedParameter == second.EncodedParameter;
            }
        }

        #endregion FeatureList classes

        #region TextFormatting

        public partial class TextFormat
        {
            /// <summary>
            /// Static collections shared by all TextFormat instances; none of them is assigned in
            /// this part of the class.
            /// </summary>
            private static ScriptCode[] _ScriptCodes;
            private static Dictionary<ScriptCode, FontSubSet.ScriptTag> ScriptCodeToTag;
            private static Dictionary<string, FontSubSet.Language> StringToLanguage;
            /// <summary>
            /// Per-instance formatting state; only the declarations appear here.
            /// </summary>
            private System.Drawing.Font _Font;
            private string _Text;
            private FontSubSet.FontFeature[] _FontFeatures;
            /// <summary>
            /// Nullable, so an unset font size stays distinguishable from any numeric size.
            /// </summary>
            private float? _FontSize;
            private float _Spacing;
            private FontSubSet.ScriptTag _ScriptTag;
            private FontSubSet.Language _Language;
            private FontSubSet.TextDecorations _TextDecorations;
            /// <summary>
            /// FontStyle from System.Drawing, kept separately from the Font field above.
            /// </summary>
            private FontStyle _FontStyle;
            private bool _RightToLeft;
            private object _Tag;
        }

        #endregion TextFormatting
        #endregion Nested Types

    }
    #endregion Subset
}
