/*
 * Splits a string into consecutive pieces, each sized to fit the capacity that a static table
 * gives for one QR symbol size and error level, and returns them in input order. The table holds a
 * data-bit budget and per-class character allowances for 40 symbol sizes, from 21x21 to 177x177 in
 * steps of four, each at levels L, M, Q and H. CreateCoding starts a recursive walk. Each pass
 * looks up the table entry for the requested version and level, takes characters while the
 * allowances and an estimated bit size permit, records the piece and recurses on the rest. The
 * size estimate adds a fixed 4 bits, a length field whose width GetMaxLengthBits takes from
 * DataLengths, and eight bits per encoded byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Holds only static state: the capacity table and the length-field widths. The static
	/// constructor builds both once, and the shown code never reassigns them afterwards, so callers
	/// need no setup step before calling CreateCoding.
	/// </summary>
	static class QrCodeDividerManager
	{
		/// <summary>
		/// One entry per symbol size and error level. CreateCodingImpl selects with Where followed
		/// by FirstOrDefault, so only the first entry for a given Version and Level pair is ever
		/// used. A second entry added later for the same pair would have no effect. The field is
		/// readonly, so only the static constructor can assign it.
		/// </summary>
		static readonly List<QrCodeDividerSettings> Settings;

		/// <summary>
		/// The runtime runs this once, before the first access to any static member of the class.
		/// Other threads wait until it finishes, so no method can see a partly built table. The
		/// entries go into a local list that is handed to Settings only at the end.
		/// </summary>
		static QrCodeDividerManager()
		{
			// Entries are added size by size, each size in the order L, M, Q, H. The order does
			// not matter to the lookup, which matches on both Version and Level. Within a size the
			// budget shrinks as the level rises; the first block shows this with 152, 128, 104 and
			// 72 data bits. The allowances agree with the size estimate used later: with an 8-bit
			// length field, 17 bytes estimate to 4 + 8 + 136 = 148 bits, which fits under 152,
			// while 18 bytes would give 156.
			var items = new List<QrCodeDividerSettings>();

			//v21x21 lvl, L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v21x21,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 152,
						DigitalQuantity = 41,
						SymbolsQuantity = 25,
						BinaryQuantity = 17,
						KanjiQuantity = 10
					}
				});

			//v21x21 lvl, M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v21x21,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 128,
						DigitalQuantity = 34,
						SymbolsQuantity = 20,
						BinaryQuantity = 14,
						KanjiQuantity = 8
					}
				});

			//v21x21, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v21x21,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 104,
						DigitalQuantity = 27,
						SymbolsQuantity = 16,
						BinaryQuantity = 11,
						KanjiQuantity = 7
					}
				});

			//v21x21, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v21x21,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 72,
						DigitalQuantity = 17,
						SymbolsQuantity = 10,
						BinaryQuantity = 7,
						KanjiQuantity = 4
					}
				});

			//=========

			//v25x25, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v25x25,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 272,
						DigitalQuantity = 77,
						SymbolsQuantity = 47,
						BinaryQuantity = 32,
						KanjiQuantity = 20
					}
				});

			//v25x25, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v25x25,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 224,
						DigitalQuantity = 63,
						SymbolsQuantity = 38,
						BinaryQuantity = 26,
						KanjiQuantity = 16
					}
				});

			//v25x25, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v25x25,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 176,
						DigitalQuantity = 48,
						SymbolsQuantity = 29,
						BinaryQuantity = 20,
						KanjiQuantity = 12
					}
				});

			//v25x25, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v25x25,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 128,
						DigitalQuantity = 34,
						SymbolsQuantity = 20,
						BinaryQuantity = 14,
						KanjiQuantity = 8
					}
				});

			//=========

			//v29x29, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v29x29,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 440,
						DigitalQuantity = 127,
						SymbolsQuantity = 77,
						BinaryQuantity = 53,
						KanjiQuantity = 32
					}
				});

			//v29x29, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v29x29,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 352,
						DigitalQuantity = 101,
						SymbolsQuantity = 61,
						BinaryQuantity = 42,
						KanjiQuantity = 26
					}
				});

			//v29x29, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v29x29,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 272,
						DigitalQuantity = 77,
						SymbolsQuantity = 47,
						BinaryQuantity = 32,
						KanjiQuantity = 20
					}
				});

			//v29x29, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v29x29,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 208,
						DigitalQuantity = 58,
						SymbolsQuantity = 35,
						BinaryQuantity = 24,
						KanjiQuantity = 15
					}
				});
			//=========

			//v33x33, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v33x33,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 640,
						DigitalQuantity = 187,
						SymbolsQuantity = 114,
						BinaryQuantity = 78,
						KanjiQuantity = 48
					}
				});

			//v33x33, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v33x33,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 512,
						DigitalQuantity = 149,
						SymbolsQuantity = 90,
						BinaryQuantity = 62,
						KanjiQuantity = 38
					}
				});

			//v33x33, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v33x33,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 384,
						DigitalQuantity = 111,
						SymbolsQuantity = 67,
						BinaryQuantity = 46,
						KanjiQuantity = 28
					}
				});

			//v33x33, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v33x33,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 288,
						DigitalQuantity = 82,
						SymbolsQuantity = 50,
						BinaryQuantity = 34,
						KanjiQuantity = 21
					}
				});

			//=========

			//v37x37, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v37x37,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 864,
						DigitalQuantity = 255,
						SymbolsQuantity = 154,
						BinaryQuantity = 106,
						KanjiQuantity = 65
					}
				});

			//v37x37, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v37x37,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 688,
						DigitalQuantity = 202,
						SymbolsQuantity = 122,
						BinaryQuantity = 84,
						KanjiQuantity = 52
					}
				});

			//v37x37, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v37x37,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 496,
						DigitalQuantity = 144,
						SymbolsQuantity = 87,
						BinaryQuantity = 60,
						KanjiQuantity = 37
					}
				});

			//v37x37, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v37x37,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 368,
						DigitalQuantity = 106,
						SymbolsQuantity = 64,
						BinaryQuantity = 44,
						KanjiQuantity = 27
					}
				});

			//=========

			//v41x41, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v41x41,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1088,
						DigitalQuantity = 322,
						SymbolsQuantity = 195,
						BinaryQuantity = 134,
						KanjiQuantity = 82
					}
				});

			//v41x41, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v41x41,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 864,
						DigitalQuantity = 255,
						SymbolsQuantity = 154,
						BinaryQuantity = 106,
						KanjiQuantity = 65
					}
				});

			//v41x41, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v41x41,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 608,
						DigitalQuantity = 178,
						SymbolsQuantity = 108,
						BinaryQuantity = 74,
						KanjiQuantity = 45
					}
				});

			//v41x41, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v41x41,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 480,
						DigitalQuantity = 139,
						SymbolsQuantity = 84,
						BinaryQuantity = 58,
						KanjiQuantity = 36
					}
				});

			//=========

			//v45x45, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v45x45,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1248,
						DigitalQuantity = 370,
						SymbolsQuantity = 224,
						BinaryQuantity = 154,
						KanjiQuantity = 95
					}
				});

			//v45x45, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v45x45,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 992,
						DigitalQuantity = 293,
						SymbolsQuantity = 178,
						BinaryQuantity = 122,
						KanjiQuantity = 75
					}
				});

			//v45x45, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v45x45,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 704,
						DigitalQuantity = 207,
						SymbolsQuantity = 125,
						BinaryQuantity = 86,
						KanjiQuantity = 53
					}
				});

			//v45x45, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v45x45,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 528,
						DigitalQuantity = 154,
						SymbolsQuantity = 93,
						BinaryQuantity = 64,
						KanjiQuantity = 39
					}
				});
			//=========

			//v49x49, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v49x49,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1552,
						DigitalQuantity = 461,
						SymbolsQuantity = 279,
						BinaryQuantity = 192,
						KanjiQuantity = 118
					}
				});

			//v49x49, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v49x49,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1232,
						DigitalQuantity = 365,
						SymbolsQuantity = 221,
						BinaryQuantity = 152,
						KanjiQuantity = 93
					}
				});

			//v49x49, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v49x49,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 880,
						DigitalQuantity = 259,
						SymbolsQuantity = 157,
						BinaryQuantity = 108,
						KanjiQuantity = 66
					}
				});

			//v49x49, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v49x49,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 688,
						DigitalQuantity = 202,
						SymbolsQuantity = 122,
						BinaryQuantity = 84,
						KanjiQuantity = 52
					}
				});

			//=========

			//v53x53, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v53x53,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1856,
						DigitalQuantity = 552,
						SymbolsQuantity = 335,
						BinaryQuantity = 230,
						KanjiQuantity = 141
					}
				});

			//v53x53, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v53x53,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1456,
						DigitalQuantity = 432,
						SymbolsQuantity = 262,
						BinaryQuantity = 180,
						KanjiQuantity = 111
					}
				});

			//v53x53, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v53x53,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1056,
						DigitalQuantity = 312,
						SymbolsQuantity = 189,
						BinaryQuantity = 130,
						KanjiQuantity = 80
					}
				});

			//v53x53, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v53x53,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 800,
						DigitalQuantity = 235,
						SymbolsQuantity = 143,
						BinaryQuantity = 98,
						KanjiQuantity = 60
					}
				});

			//=========

			//v57x57, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v57x57,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2192,
						DigitalQuantity = 652,
						SymbolsQuantity = 395,
						BinaryQuantity = 271,
						KanjiQuantity = 167
					}
				});

			//v57x57, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v57x57,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1728,
						DigitalQuantity = 513,
						SymbolsQuantity = 311,
						BinaryQuantity = 213,
						KanjiQuantity = 131
					}
				});

			//v57x57, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v57x57,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1232,
						DigitalQuantity = 364,
						SymbolsQuantity = 221,
						BinaryQuantity = 151,
						KanjiQuantity = 93
					}
				});

			//v57x57, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v57x57,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 976,
						DigitalQuantity = 288,
						SymbolsQuantity = 174,
						BinaryQuantity = 119,
						KanjiQuantity = 74
					}
				});

			//=========

			//v61x61, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v61x61,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2592,
						DigitalQuantity = 772,
						SymbolsQuantity = 468,
						BinaryQuantity = 321,
						KanjiQuantity = 198
					}
				});

			//v61x61, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v61x61,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2032,
						DigitalQuantity = 604,
						SymbolsQuantity = 366,
						BinaryQuantity = 251,
						KanjiQuantity = 155
					}
				});

			//v61x61, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v61x61,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1440,
						DigitalQuantity = 427,
						SymbolsQuantity = 259,
						BinaryQuantity = 177,
						KanjiQuantity = 109
					}
				});

			//v61x61, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v61x61,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1120,
						DigitalQuantity = 331,
						SymbolsQuantity = 200,
						BinaryQuantity = 137,
						KanjiQuantity = 85
					}
				});

			//=========

			//v65x65, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v65x65,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2960,
						DigitalQuantity = 883,
						SymbolsQuantity = 535,
						BinaryQuantity = 367,
						KanjiQuantity = 226
					}
				});

			//v65x65, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v65x65,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2320,
						DigitalQuantity = 691,
						SymbolsQuantity = 419,
						BinaryQuantity = 287,
						KanjiQuantity = 177
					}
				});

			//v65x65, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v65x65,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1648,
						DigitalQuantity = 489,
						SymbolsQuantity = 296,
						BinaryQuantity = 203,
						KanjiQuantity = 125
					}
				});

			//v65x65, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v65x65,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1264,
						DigitalQuantity = 374,
						SymbolsQuantity = 227,
						BinaryQuantity = 155,
						KanjiQuantity = 96
					}
				});

			//=========

			//v69x69, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v69x69,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3424,
						DigitalQuantity = 1022,
						SymbolsQuantity = 619,
						BinaryQuantity = 425,
						KanjiQuantity = 262
					}
				});

			//v69x69, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v69x69,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2672,
						DigitalQuantity = 796,
						SymbolsQuantity = 483,
						BinaryQuantity = 331,
						KanjiQuantity = 204
					}
				});

			//v69x69, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v69x69,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1952,
						DigitalQuantity = 580,
						SymbolsQuantity = 352,
						BinaryQuantity = 241,
						KanjiQuantity = 149
					}
				});

			//v69x69, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v69x69,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1440,
						DigitalQuantity = 427,
						SymbolsQuantity = 259,
						BinaryQuantity = 177,
						KanjiQuantity = 109
					}
				});

			//=========

			//v73x73, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v73x73,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3688,
						DigitalQuantity = 1101,
						SymbolsQuantity = 667,
						BinaryQuantity = 458,
						KanjiQuantity = 282
					}
				});

			//v73x73, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v73x73,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2920,
						DigitalQuantity = 871,
						SymbolsQuantity = 528,
						BinaryQuantity = 362,
						KanjiQuantity = 223
					}
				});

			//v73x73, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v73x73,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2088,
						DigitalQuantity = 621,
						SymbolsQuantity = 376,
						BinaryQuantity = 258,
						KanjiQuantity = 159
					}
				});

			//v73x73, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v73x73,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1576,
						DigitalQuantity = 468,
						SymbolsQuantity = 283,
						BinaryQuantity = 194,
						KanjiQuantity = 120
					}
				});

			//=========

			//v77x77, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v77x77,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4184,
						DigitalQuantity = 1250,
						SymbolsQuantity = 758,
						BinaryQuantity = 520,
						KanjiQuantity = 320
					}
				});

			//v77x77, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v77x77,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3320,
						DigitalQuantity = 991,
						SymbolsQuantity = 600,
						BinaryQuantity = 412,
						KanjiQuantity = 254
					}
				});

			//v77x77, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v77x77,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2360,
						DigitalQuantity = 703,
						SymbolsQuantity = 426,
						BinaryQuantity = 292,
						KanjiQuantity = 180
					}
				});

			//v77x77, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v77x77,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 1784,
						DigitalQuantity = 530,
						SymbolsQuantity = 321,
						BinaryQuantity = 220,
						KanjiQuantity = 136
					}
				});

			//=========

			//v81x81, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v81x81,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4712,
						DigitalQuantity = 1408,
						SymbolsQuantity = 854,
						BinaryQuantity = 586,
						KanjiQuantity = 361
					}
				});

			//v81x81, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v81x81,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3624,
						DigitalQuantity = 1082,
						SymbolsQuantity = 656,
						BinaryQuantity = 450,
						KanjiQuantity = 277
					}
				});

			//v81x81, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v81x81,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2600,
						DigitalQuantity = 775,
						SymbolsQuantity = 470,
						BinaryQuantity = 322,
						KanjiQuantity = 198
					}
				});

			//v81x81, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v81x81,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2024,
						DigitalQuantity = 602,
						SymbolsQuantity = 365,
						BinaryQuantity = 250,
						KanjiQuantity = 154
					}
				});

			//=========

			//v85x85, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v85x85,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5176,
						DigitalQuantity = 1548,
						SymbolsQuantity = 938,
						BinaryQuantity = 644,
						KanjiQuantity = 397
					}
				});

			//v85x85, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v85x85,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4056,
						DigitalQuantity = 1212,
						SymbolsQuantity = 734,
						BinaryQuantity = 504,
						KanjiQuantity = 310
					}
				});

			//v85x85, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v85x85,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2936,
						DigitalQuantity = 876,
						SymbolsQuantity = 531,
						BinaryQuantity = 364,
						KanjiQuantity = 224
					}
				});

			//v85x85, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v85x85,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2264,
						DigitalQuantity = 674,
						SymbolsQuantity = 408,
						BinaryQuantity = 280,
						KanjiQuantity = 173
					}
				});

			//=========

			//v89x89, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v89x89,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5768,
						DigitalQuantity = 1725,
						SymbolsQuantity = 1046,
						BinaryQuantity = 718,
						KanjiQuantity = 442
					}
				});

			//v89x89, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v89x89,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4504,
						DigitalQuantity = 1346,
						SymbolsQuantity = 816,
						BinaryQuantity = 560,
						KanjiQuantity = 345
					}
				});

			//v89x89, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v89x89,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3176,
						DigitalQuantity = 948,
						SymbolsQuantity = 574,
						BinaryQuantity = 394,
						KanjiQuantity = 243
					}
				});

			//v89x89, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v89x89,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2504,
						DigitalQuantity = 746,
						SymbolsQuantity = 452,
						BinaryQuantity = 310,
						KanjiQuantity = 191
					}
				});

			//=========

			//v93x93, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v93x93,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6360,
						DigitalQuantity = 1903,
						SymbolsQuantity = 1153,
						BinaryQuantity = 792,
						KanjiQuantity = 488

					}
				});

			//v93x93, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v93x93,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5016,
						DigitalQuantity = 1500,
						SymbolsQuantity = 909,
						BinaryQuantity = 624,
						KanjiQuantity = 384
					}
				});

			//v93x93, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v93x93,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3560,
						DigitalQuantity = 1063,
						SymbolsQuantity = 644,
						BinaryQuantity = 442,
						KanjiQuantity = 272
					}
				});

			//v93x93, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v93x93,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 2728,
						DigitalQuantity = 813,
						SymbolsQuantity = 493,
						BinaryQuantity = 338,
						KanjiQuantity = 208
					}
				});

			//=========

			//v97x97, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v97x97,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6888,
						DigitalQuantity = 2061,
						SymbolsQuantity = 1249,
						BinaryQuantity = 858,
						KanjiQuantity = 528
					}
				});

			//v97x97, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v97x97,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5352,
						DigitalQuantity = 1600,
						SymbolsQuantity = 970,
						BinaryQuantity = 666,
						KanjiQuantity = 410
					}
				});

			//v97x97, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v97x97,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3880,
						DigitalQuantity = 1159,
						SymbolsQuantity = 702,
						BinaryQuantity = 482,
						KanjiQuantity = 297
					}
				});

			//v97x97, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v97x97,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3080,
						DigitalQuantity = 919,
						SymbolsQuantity = 557,
						BinaryQuantity = 382,
						KanjiQuantity = 235
					}
				});

			//=========

			//v101x101, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v101x101,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7456,
						DigitalQuantity = 2232,
						SymbolsQuantity = 1352,
						BinaryQuantity = 929,
						KanjiQuantity = 572
					}
				});

			//v101x101, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v101x101,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5712,
						DigitalQuantity = 1708,
						SymbolsQuantity = 1035,
						BinaryQuantity = 711,
						KanjiQuantity = 438
					}
				});

			//v101x101, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v101x101,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4096,
						DigitalQuantity = 1224,
						SymbolsQuantity = 742,
						BinaryQuantity = 509,
						KanjiQuantity = 314
					}
				});

			//v101x101, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v101x101,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3248,
						DigitalQuantity = 969,
						SymbolsQuantity = 587,
						BinaryQuantity = 403,
						KanjiQuantity = 248
					}
				});
			//=========

			//v105x105, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v105x105,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8048,
						DigitalQuantity = 2409,
						SymbolsQuantity = 1460,
						BinaryQuantity = 1003,
						KanjiQuantity = 618
					}
				});

			//v105x105, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v105x105,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6256,
						DigitalQuantity = 1872,
						SymbolsQuantity = 1134,
						BinaryQuantity = 779,
						KanjiQuantity = 480
					}
				});

			//v105x105, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v105x105,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4544,
						DigitalQuantity = 1358,
						SymbolsQuantity = 823,
						BinaryQuantity = 565,
						KanjiQuantity = 348
					}
				});

			//v105x105, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v105x105,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3536,
						DigitalQuantity = 1056,
						SymbolsQuantity = 640,
						BinaryQuantity = 439,
						KanjiQuantity = 270
					}
				});

			//=========

			//v109x109, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v109x109,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8752,
						DigitalQuantity = 2620,
						SymbolsQuantity = 1588,
						BinaryQuantity = 1091,
						KanjiQuantity = 672
					}
				});

			//v109x109, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v109x109,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6880,
						DigitalQuantity = 2059,
						SymbolsQuantity = 1248,
						BinaryQuantity = 857,
						KanjiQuantity = 528
					}
				});

			//v109x109, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v109x109,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4912,
						DigitalQuantity = 1468,
						SymbolsQuantity = 890,
						BinaryQuantity = 611,
						KanjiQuantity = 376
					}
				});

			//v109x109, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v109x109,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 3712,
						DigitalQuantity = 1108,
						SymbolsQuantity = 672,
						BinaryQuantity = 461,
						KanjiQuantity = 284
					}
				});

			//=========

			//v113x113, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v113x113,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9392,
						DigitalQuantity = 2812,
						SymbolsQuantity = 1704,
						BinaryQuantity = 1171,
						KanjiQuantity = 721
					}
				});

			//v113x113, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v113x113,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7312,
						DigitalQuantity = 2188,
						SymbolsQuantity = 1326,
						BinaryQuantity = 911,
						KanjiQuantity = 561
					}
				});

			//v113x113, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v113x113,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5312,
						DigitalQuantity = 1588,
						SymbolsQuantity = 963,
						BinaryQuantity = 661,
						KanjiQuantity = 407
					}
				});

			//v113x113, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v113x113,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4112,
						DigitalQuantity = 1228,
						SymbolsQuantity = 744,
						BinaryQuantity = 511,
						KanjiQuantity = 315
					}
				});

			//=========

			//v117x117, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v117x117,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10208,
						DigitalQuantity = 3057,
						SymbolsQuantity = 1853,
						BinaryQuantity = 1273,
						KanjiQuantity = 784
					}
				});

			//v117x117, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v117x117,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8000,
						DigitalQuantity = 2395,
						SymbolsQuantity = 1451,
						BinaryQuantity = 997,
						KanjiQuantity = 614
					}
				});

			//v117x117, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v117x117,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5744,
						DigitalQuantity = 1718,
						SymbolsQuantity = 1041,
						BinaryQuantity = 715,
						KanjiQuantity = 440
					}
				});

			//v117x117, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v117x117,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4304,
						DigitalQuantity = 1286,
						SymbolsQuantity = 779,
						BinaryQuantity = 535,
						KanjiQuantity = 330
					}
				});

			//=========

			//v121x121, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v121x121,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10960,
						DigitalQuantity = 3283,
						SymbolsQuantity = 1990,
						BinaryQuantity = 1367,
						KanjiQuantity = 842
					}
				});

			//v121x121, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v121x121,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8496,
						DigitalQuantity = 2544,
						SymbolsQuantity = 1542,
						BinaryQuantity = 1059,
						KanjiQuantity = 652
					}
				});

			//v121x121, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v121x121,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6032,
						DigitalQuantity = 1804,
						SymbolsQuantity = 1094,
						BinaryQuantity = 751,
						KanjiQuantity = 462
					}
				});

			//v121x121, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v121x121,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 4768,
						DigitalQuantity = 1425,
						SymbolsQuantity = 864,
						BinaryQuantity = 593,
						KanjiQuantity = 365
					}
				});

			//=========

			//v125x125, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v125x125,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 11744,
						DigitalQuantity = 3517,
						SymbolsQuantity = 2132,
						BinaryQuantity = 1465,
						KanjiQuantity = 902
					}
				});

			//v125x125, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v125x125,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9024,
						DigitalQuantity = 2701,
						SymbolsQuantity = 1637,
						BinaryQuantity = 1125,
						KanjiQuantity = 692
					}
				});

			//v125x125, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v125x125,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6464,
						DigitalQuantity = 1933,
						SymbolsQuantity = 1172,
						BinaryQuantity = 805,
						KanjiQuantity = 496
					}
				});

			//v125x125, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v125x125,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5024,
						DigitalQuantity = 1501,
						SymbolsQuantity = 910,
						BinaryQuantity = 625,
						KanjiQuantity = 385
					}
				});

			//=========

			//v129x129, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v129x129,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 12248,
						DigitalQuantity = 3669,
						SymbolsQuantity = 2223,
						BinaryQuantity = 1528,
						KanjiQuantity = 940
					}
				});

			//v129x129, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v129x129,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9544,
						DigitalQuantity = 2857,
						SymbolsQuantity = 1732,
						BinaryQuantity = 1190,
						KanjiQuantity = 732
					}
				});

			//v129x129, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v129x129,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6968,
						DigitalQuantity = 2085,
						SymbolsQuantity = 1263,
						BinaryQuantity = 868,
						KanjiQuantity = 534
					}
				});

			//v129x129, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v129x129,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5288,
						DigitalQuantity = 1581,
						SymbolsQuantity = 958,
						BinaryQuantity = 658,
						KanjiQuantity = 405
					}
				});

			//=========

			//v133x133, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v133x133,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 13048,
						DigitalQuantity = 3909,
						SymbolsQuantity = 2369,
						BinaryQuantity = 1628,
						KanjiQuantity = 1002
					}
				});

			//v133x133, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v133x133,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10136,
						DigitalQuantity = 3035,
						SymbolsQuantity = 1839,
						BinaryQuantity = 1264,
						KanjiQuantity = 778
					}
				});

			//v133x133, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v133x133,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7288,
						DigitalQuantity = 2181,
						SymbolsQuantity = 1322,
						BinaryQuantity = 908,
						KanjiQuantity = 559
					}
				});

			//v133x133, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v133x133,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5608,
						DigitalQuantity = 1677,
						SymbolsQuantity = 1016,
						BinaryQuantity = 698,
						KanjiQuantity = 430
					}
				});

			//=========

			//v137x137, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v137x137,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 13880,
						DigitalQuantity = 4158,
						SymbolsQuantity = 2520,
						BinaryQuantity = 1732,
						KanjiQuantity = 1066
					}
				});

			//v137x137, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v137x137,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10984,
						DigitalQuantity = 3289,
						SymbolsQuantity = 1994,
						BinaryQuantity = 1370,
						KanjiQuantity = 843
					}
				});

			//v137x137, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v137x137,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7880,
						DigitalQuantity = 2358,
						SymbolsQuantity = 1429,
						BinaryQuantity = 982,
						KanjiQuantity = 604
					}
				});

			//v137x137, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v137x137,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 5960,
						DigitalQuantity = 1782,
						SymbolsQuantity = 1080,
						BinaryQuantity = 742,
						KanjiQuantity = 457
					}
				});

			//=========

			//v141x141, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v141x141,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 14744,
						DigitalQuantity = 4417,
						SymbolsQuantity = 2677,
						BinaryQuantity = 1840,
						KanjiQuantity = 1132
					}
				});

			//v141x141, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v141x141,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 11640,
						DigitalQuantity = 3486,
						SymbolsQuantity = 2113,
						BinaryQuantity = 1452,
						KanjiQuantity = 894
					}
				});

			//v141x141, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v141x141,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8264,
						DigitalQuantity = 2473,
						SymbolsQuantity = 1499,
						BinaryQuantity = 1030,
						KanjiQuantity = 634
					}
				});

			//v141x141, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v141x141,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6344,
						DigitalQuantity = 1897,
						SymbolsQuantity = 1150,
						BinaryQuantity = 790,
						KanjiQuantity = 486
					}
				});
			//=========

			//v145x145, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v145x145,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 15640,
						DigitalQuantity = 4686,
						SymbolsQuantity = 2840,
						BinaryQuantity = 1952,
						KanjiQuantity = 1201
					}
				});

			//v145x145, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v145x145,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 12328,
						DigitalQuantity = 3693,
						SymbolsQuantity = 2238,
						BinaryQuantity = 1538,
						KanjiQuantity = 947
					}
				});

			//v145x145, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v145x145,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8920,
						DigitalQuantity = 2670,
						SymbolsQuantity = 1618,
						BinaryQuantity = 1112,
						KanjiQuantity = 684
					}
				});

			//v145x145, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v145x145,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 6760,
						DigitalQuantity = 2022,
						SymbolsQuantity = 1226,
						BinaryQuantity = 842,
						KanjiQuantity = 518
					}
				});

			//=========

			//v149x149, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v149x149,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 16568,
						DigitalQuantity = 4965,
						SymbolsQuantity = 3009,
						BinaryQuantity = 2068,
						KanjiQuantity = 1273
					}
				});

			//v149x149, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v149x149,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 13048,
						DigitalQuantity = 3909,
						SymbolsQuantity = 2369,
						BinaryQuantity = 1628,
						KanjiQuantity = 1002
					}
				});

			//v149x149, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v149x149,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9368,
						DigitalQuantity = 2805,
						SymbolsQuantity = 1700,
						BinaryQuantity = 1168,
						KanjiQuantity = 719
					}
				});

			//v149x149, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v149x149,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7208,
						DigitalQuantity = 2157,
						SymbolsQuantity = 1307,
						BinaryQuantity = 898,
						KanjiQuantity = 553
					}
				});

			//=========

			//v153x153, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v153x153,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 17528,
						DigitalQuantity = 5253,
						SymbolsQuantity = 3183,
						BinaryQuantity = 2188,
						KanjiQuantity = 1347
					}
				});

			//v153x153, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v153x153,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 13800,
						DigitalQuantity = 4134,
						SymbolsQuantity = 2506,
						BinaryQuantity = 1722,
						KanjiQuantity = 1060
					}
				});

			//v153x153, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v153x153,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9848,
						DigitalQuantity = 2949,
						SymbolsQuantity = 1787,
						BinaryQuantity = 1228,
						KanjiQuantity = 756
					}
				});

			//v153x153, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v153x153,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7688,
						DigitalQuantity = 2301,
						SymbolsQuantity = 1394,
						BinaryQuantity = 958,
						KanjiQuantity = 590
					}
				});

			//=========

			//v157x157, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v157x157,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 18448,
						DigitalQuantity = 5529,
						SymbolsQuantity = 3351,
						BinaryQuantity = 2303,
						KanjiQuantity = 1417
					}
				});

			//v157x157, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v157x157,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 14496,
						DigitalQuantity = 4343,
						SymbolsQuantity = 2632,
						BinaryQuantity = 1809,
						KanjiQuantity = 1113
					}
				});

			//v157x157, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v157x157,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10288,
						DigitalQuantity = 3081,
						SymbolsQuantity = 1867,
						BinaryQuantity = 1283,
						KanjiQuantity = 790
					}
				});

			//v157x157, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v157x157,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 7888,
						DigitalQuantity = 2361,
						SymbolsQuantity = 1431,
						BinaryQuantity = 983,
						KanjiQuantity = 605
					}
				});

			//=========

			//v161x161, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v161x161,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 19472,
						DigitalQuantity = 5836,
						SymbolsQuantity = 3537,
						BinaryQuantity = 2431,
						KanjiQuantity = 1496
					}
				});

			//v161x161, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v161x161,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 15312,
						DigitalQuantity = 4588,
						SymbolsQuantity = 2780,
						BinaryQuantity = 1911,
						KanjiQuantity = 1176
					}
				});

			//v161x161, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v161x161,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10832,
						DigitalQuantity = 3244,
						SymbolsQuantity = 1966,
						BinaryQuantity = 1351,
						KanjiQuantity = 832
					}
				});

			//v161x161, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v161x161,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8432,
						DigitalQuantity = 2524,
						SymbolsQuantity = 1530,
						BinaryQuantity = 1051,
						KanjiQuantity = 647
					}
				});

			//=========

			//v165x165, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v165x165,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 20528,
						DigitalQuantity = 6153,
						SymbolsQuantity = 3729,
						BinaryQuantity = 2563,
						KanjiQuantity = 1577
					}
				});

			//v165x165, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v165x165,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 15936,
						DigitalQuantity = 4775,
						SymbolsQuantity = 2894,
						BinaryQuantity = 1989,
						KanjiQuantity = 1224
					}
				});

			//v165x165, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v165x165,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 11408,
						DigitalQuantity = 3417,
						SymbolsQuantity = 2071,
						BinaryQuantity = 1423,
						KanjiQuantity = 876
					}
				});

			//v165x165, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v165x165,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 8768,
						DigitalQuantity = 2625,
						SymbolsQuantity = 1591,
						BinaryQuantity = 1093,
						KanjiQuantity = 673
					}
				});

			//=========

			//v169x169, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v169x169,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 21616,
						DigitalQuantity = 6479,
						SymbolsQuantity = 3927,
						BinaryQuantity = 2699,
						KanjiQuantity = 1661
					}
				});

			//v169x169, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v169x169,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 16816,
						DigitalQuantity = 5039,
						SymbolsQuantity = 3054,
						BinaryQuantity = 2099,
						KanjiQuantity = 1292
					}
				});

			//v169x169, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v169x169,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 12016,
						DigitalQuantity = 3599,
						SymbolsQuantity = 2181,
						BinaryQuantity = 1499,
						KanjiQuantity = 923
					}
				});

			//v169x169, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v169x169,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9136,
						DigitalQuantity = 2735,
						SymbolsQuantity = 1658,
						BinaryQuantity = 1139,
						KanjiQuantity = 701
					}
				});

			//=========

			//v173x173, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v173x173,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 22496,
						DigitalQuantity = 6743,
						SymbolsQuantity = 4087,
						BinaryQuantity = 2809,
						KanjiQuantity = 1729
					}
				});

			//v173x173, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v173x173,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 17728,
						DigitalQuantity = 5313,
						SymbolsQuantity = 3220,
						BinaryQuantity = 2213,
						KanjiQuantity = 1362
					}
				});

			//v173x173, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v173x173,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 12656,
						DigitalQuantity = 3791,
						SymbolsQuantity = 2298,
						BinaryQuantity = 1579,
						KanjiQuantity = 972
					}
				});

			//v173x173, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v173x173,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 9776,
						DigitalQuantity = 2927,
						SymbolsQuantity = 1774,
						BinaryQuantity = 1219,
						KanjiQuantity = 750
					}
				});

			//=========

			//v177x177, lvl L
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v177x177,
					Level = QRCodeErrorLevel.L,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 23648,
						DigitalQuantity = 7089,
						SymbolsQuantity = 4296,
						BinaryQuantity = 2953,
						KanjiQuantity = 1817
					}
				});

			//v177x177, lvl M
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v177x177,
					Level = QRCodeErrorLevel.M,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 18672,
						DigitalQuantity = 5596,
						SymbolsQuantity = 3391,
						BinaryQuantity = 2331,
						KanjiQuantity = 1435
					}
				});

			//v177x177, lvl Q
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v177x177,
					Level = QRCodeErrorLevel.Q,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 13328,
						DigitalQuantity = 3993,
						SymbolsQuantity = 2420,
						BinaryQuantity = 1663,
						KanjiQuantity = 1024
					}
				});

			//v177x177, lvl H
			items.Add(
				new QrCodeDividerSettings()
				{
					Version = QrCodeVersion.v177x177,
					Level = QRCodeErrorLevel.H,
					Capacity = new QrCodeDividerCapacity()
					{
						DataBits = 10208,
						DigitalQuantity = 3057,
						SymbolsQuantity = 1852,
						BinaryQuantity = 1273,
						KanjiQuantity = 784
					}
				});

			// Publishing the finished list here is the only assignment to the readonly field. It
			// also makes the whole table visible at once.
			Settings = items;
		}

		/// <summary>
		/// Mode codes understood by GetMaxLengthBits. Each is a distinct single bit, and the switch
		/// matches them exactly, so a combined value such as 3 is not recognised and falls to the
		/// default row.
		/// </summary>
		private const byte MODE_NUMERIC = 1;
		/// <summary>
		/// Selects the second row of DataLengths, whose widths 9, 11 and 13 are each one bit
		/// shorter than the numeric row's.
		/// </summary>
		private const byte MODE_ALPHABET = 2;
		/// <summary>
		/// CreateCodingImpl passes this value as the literal 4 when it computes maxLengthBits. It
		/// maps to the row {8, 16, 16}, so the length field is 8 bits in the lowest version band
		/// and 16 bits in both higher bands.
		/// </summary>
		private const byte MODE_BINARY = 4;
		/// <summary>
		/// Maps to the row {8, 10, 12}. The shown code never requests this mode.
		/// </summary>
		private const byte MODE_KANJI = 8;

		/// <summary>
		/// Length-field widths in bits. There is one row per mode, in the order MODE_NUMERIC,
		/// MODE_ALPHABET, MODE_BINARY, MODE_KANJI, followed by a fallback row for any other code.
		/// The three columns cover version values up to 9, 10 to 26, and above 26. Every row must
		/// keep exactly three entries, because GetMaxLengthBits reads indexes 0 to 2 without
		/// checking the length.
		/// </summary>
		static readonly byte[][] DataLengths = new byte[][] 
		{
			new byte[] {10, 12, 14},
			new byte[] {9, 11, 13},
			new byte[] {8, 16, 16},
			new byte[] {8, 10, 12},
			new byte[] {1, 2, 3}
		};

		/// <summary>
		/// Entry point. It returns the pieces in the order they occur in sourceValue, each piece
		/// being the prefix that follows the previous one. A null or empty sourceValue yields an
		/// empty list, never null. forceBinaryMode charges digits and symbols to the binary
		/// allowance and skips the mixed-mode plan, so pieces are sized only by their encoded byte
		/// length.
		/// </summary>
		internal static IList<string> CreateCoding(string sourceValue, QrCodeVersion sourceVersion, QRCodeErrorLevel sourceLevel, Encoding encoding, bool forceBinaryMode)
		{
			// Created once here and filled in place by every level of the recursion, which all
			// share this one accumulator.
			List<string> values = new List<string>();
			// Because the list is passed in, each recursion level can append its piece directly,
			// with no lists to return and merge.
			CreateCodingImpl(sourceValue, sourceVersion, sourceLevel, encoding, forceBinaryMode, values);
			// Returned as is, even when no piece was added.
			return values;
		}

		/// <summary>
		/// Cuts one piece off the front of sourceValue, appends it to values, then calls itself on
		/// what is left. The piece grows one char at a time. It stops when the divider reports it
		/// is filled or, once a binary or full-width char has been seen, when the encoded bytes no
		/// longer fit the bit budget. The char that triggers the stop is left out and becomes the
		/// first char of the next piece.
		/// </summary>
		private static void CreateCodingImpl(string sourceValue, QrCodeVersion sourceVersion, QRCodeErrorLevel sourceLevel, Encoding encoding, bool forceBinaryMode, IList<string> values)
		{
			// Recursive calls are made only with a non-empty remainder, so this check matters
			// mainly for the outermost call from CreateCoding, which then adds nothing.
			if (string.IsNullOrEmpty(sourceValue))
				return;

			// A new divider is built on every call, so there is one per piece, from the first
			// entry in Settings whose Level and Version both match the requested ones.
			QrCodeDividerSettings divider = new QrCodeDividerSettings(Settings.Where(x => x.Level == sourceLevel && x.Version == sourceVersion).FirstOrDefault());
			if (divider == null)
				return;

			// ToCharArray yields UTF-16 code units, so each pass handles one char. A character
			// outside the Basic Multilingual Plane is therefore classified and charged as two
			// separate chars.
			var chars = sourceValue.ToCharArray().ToList();
			// Holds the encoding of the candidate piece. It is filled only on passes where a
			// binary or full-width char has already been seen.
			byte[] bytes = new byte[0];
			// The piece being built. It only ever holds a prefix of sourceValue, because chars are
			// appended in order and only until the first rejection.
			string _value = "";
			// Number of chars accepted into _value. After the loop it is the start index of the
			// remainder.
			int count = 0;
			// Both flags are sticky. Once a char is charged as binary or full-width, the flag
			// stays set for the rest of this piece, so every later char, digits included, goes
			// through the byte-size check below.
			bool isbinary = false;
			// Kept apart from isbinary, but the two are only ever tested together, so either one
			// enables the size check.
			bool iskanji = false;

			//Max bits indicating the string width 
			int maxLengthBits = GetMaxLengthBits(4, (int)sourceVersion);

			// maxLengthBits, computed just above with the binary mode code, stays the same for the
			// whole piece because it depends only on the version: 8 for an integer version value
			// of 9 or less, 16 otherwise. Each pass charges the char to one allowance, asks the
			// divider whether the piece is full, and then, if the piece contains binary or
			// full-width text, checks the encoded size before accepting the char.
			foreach (char symbol in chars)
			{
				// Read on every pass. Its DataBits is the budget that the early return and the
				// size checks below compare against.
				var capacity = divider.Capacity;
				// A budget of zero or less ends the call at once, before values.Add. Neither the
				// piece built so far nor the remainder is recorded, and the recursion stops.
				if (capacity.DataBits <= 0)
					return;

				// Each character is charged to exactly one class, tested in the order digit,
				// full-width, symbol, then anything else as binary. In forced binary mode digits
				// and symbols are charged as binary.
				if (!forceBinaryMode && CharHelper.IsDigit(symbol))
				{
					// A digit costs one unit of DigitalQuantity and sets no flag. A piece made
					// only of digits and symbols is therefore limited by the IsFilled test alone,
					// never by the byte-size check.
					capacity.DigitalQuantity--;
				}
				else if (CharHelper.IsFullWidth(symbol))
				{
					// Set before the decrement and never cleared within this call, so every later
					// char in this piece takes the byte-size path.
					iskanji = true;
					// Full-width chars are charged here even in forced binary mode, because this
					// test, unlike the digit and symbol tests, has no forceBinaryMode condition.
					capacity.KanjiQuantity--;
				}
				else if (!forceBinaryMode && CharHelper.IsSymbol(symbol))
				{
					// Reached only when the char is neither a counted digit nor full-width.
					capacity.SymbolsQuantity--;
				}
				else
				{
					// Everything the tests above do not match ends up here, as does every digit or
					// symbol in forced binary mode.
					isbinary = true;
					// Charged under the same rule as the other classes: one unit per char,
					// whatever its encoded byte length.
					capacity.BinaryQuantity--;
				}

				// Asked after the charge, so when the divider reports full, the char just charged
				// is left out. The loop breaks before _value grows, and this char opens the next
				// piece.
				if (divider.IsFilled())
					break;

				// Pieces made only of digits and symbols skip the size estimate entirely and are
				// bounded by the allowances alone.
				if (isbinary || iskanji)
				{
					// Encodes the whole candidate piece, not just the new char, because the
					// estimate needs the total byte count and one char may take several bytes in
					// the given encoding.
					bytes = InnerBarCodeBase.StringToByteArray(_value + symbol.ToString(), encoding);
					// Quick estimate first. Example with maxLengthBits 8 and a budget of 152: at
					// 17 bytes the estimate is 4 + 8 + 136 = 148 and the char is accepted; at 18
					// bytes it is 156, and the checks below decide.
					if (EstimateSize(bytes, maxLengthBits) > capacity.DataBits)
					{
						// Filled by DetermineShortestEncodingPlan through ref. It stays 0 when
						// that call is skipped.
						int total = 0;
						// In forced binary mode the quick estimate is final. Short-circuit
						// evaluation skips the planner and the char is rejected. Otherwise
						// DetermineShortestEncodingPlan is asked to plan the same bytes from
						// offset 0 within DataBits for this version, and a returned size above
						// DataBits also rejects the char.
						if (forceBinaryMode || InnerQRCode.DetermineShortestEncodingPlan(bytes, 0, capacity.DataBits, (int)sourceVersion, ref total, false) > capacity.DataBits)
						{
							// The rejected char is not appended. The loop ends, and this char
							// starts the next piece.
							break;
						}
						else
						{
							// Even when the plan's size fits, the char is kept only if total is at
							// least the byte count. A smaller total ends the piece here. If both
							// tests pass, the char is accepted although the quick estimate was
							// over budget.
							if (total < bytes.Length)
								break;
						}
					}
				}

				// Reached only when no test rejected the char.
				_value += symbol.ToString();
				// Stays equal to _value.Length, because each accepted pass appends exactly one
				// char.
				count++;
			}

			// The piece is recorded before the recursive call, which keeps values in input order.
			// This line runs after a break or when the chars run out, but not after the early
			// return on a non-positive budget.
			values.Add(_value);
			// The remainder starts at index count. When every char was accepted it is empty and
			// the recursion ends. Example: with a 30-char input where the 18th char is rejected,
			// count is 17 and the remainder is the last 13 chars.
			string newSource = sourceValue.Substring(count, sourceValue.Length - count);
			if (!string.IsNullOrEmpty(newSource))
				CreateCodingImpl(newSource, sourceVersion, sourceLevel, encoding, forceBinaryMode, values);
		}

		/// <summary>
		/// Returns the length-field width for a mode code and a version value. The mode picks a row
		/// of DataLengths and the version band picks a column. Codes other than the four constants
		/// fall through to the last row, {1, 2, 3}.
		/// </summary>
		private static int GetMaxLengthBits(byte mode, int version)
		{
			// Assigned in every branch of the switch below, the default included.
			byte[] array = null;

			// Matches exact constant values only; the bits are not tested one by one.
			switch (mode)
			{
				case MODE_NUMERIC:
					array = DataLengths[0];
					break;
				case MODE_ALPHABET:
					array = DataLengths[1];
					break;
				// This is the branch the shown code uses, through the literal 4 passed from
				// CreateCodingImpl.
				case MODE_BINARY:
					array = DataLengths[2];
					break;
				case MODE_KANJI:
					array = DataLengths[3];
					break;
				default:
					// Any other code, 0 included, gets the fallback row's widths.
					array = DataLengths[4];
					break;
			}

			if (array == null)
			{
				return 0;
			}

			// version is the integer value of QrCodeVersion as cast by the caller. Any value of 9
			// or less, zero and negatives included, uses column 0. Example with MODE_BINARY:
			// version 5 gives 8.
			if (version <= 9) //{1;2;3;4;5;6;7;8;9}
			{
				return array[0];
			}

			// Values 10 to 26 use column 1. Example with MODE_BINARY: version 20 gives 16.
			if (version <= 26) //{10;11;12;13;14;15;16;17;18;19;20;21;22;23;24;25;26}
			{
				return array[1];
			}

			// Any value above 26, including values beyond 40, uses column 2. With MODE_BINARY,
			// version 30 gives 16, the same width as the middle band.
			return array[2];//{27;28;29;30;31;32;33;34;35;36;37;38;39;40}
		}

		/// <summary>
		/// Estimates the bits needed for the bytes as one segment: a fixed 4 bits, the length
		/// field, and 8 bits per byte, since the shift by 3 multiplies by 8. Example: 10 bytes with
		/// a 16-bit length field give 4 + 16 + 80 = 100. The estimate assumes a single mode
		/// throughout, which is why the caller may still consult DetermineShortestEncodingPlan
		/// before rejecting a char.
		/// </summary>
		private static int EstimateSize(byte[] m_Symbol, int maxLengthBits)
		{
			return 4 + maxLengthBits + (m_Symbol.Length << 3);
		}
	}
}
