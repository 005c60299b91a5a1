/*
 * Builds a fixed in-memory table of numbered BarcodeElement definitions and resolves integer ids
 * against it. The static constructor fills every static field once, before any member is first
 * used, and takes each text from StringTable by integer key. FindItem walks Elements in array
 * order. It either returns an entry whose number equals the id, or, for entries flagged by
 * HasExtraDigit(), builds a new element for an id above 1000 whose digits minus the last equal
 * that entry's number. PrimaryLabel, SecondaryLabel and FixedLengthIds are set alongside the
 * table, but FindItem does not read them.
 */
#pragma warning disable

using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using App.Models;
using ResourceStrings;


namespace App.Catalog
	{
			/// <summary>
			/// Holds no per-call state. Lookups depend only on the id passed in and on the table
			/// built at type initialization, which nothing in this class changes afterward.
			/// </summary>
			internal static class ItemCatalog
			{
				/// <summary>
				/// NoInlining stops the JIT from folding FindItem into its callers, so it always
				/// runs as its own call frame.
				/// </summary>
				[MethodImpl(MethodImplOptions.NoInlining)]
				public static BarcodeElement? FindItem(int id)
				{
					// This is a linear scan in declaration order, and the first entry that passes
					// either test wins. With this table no id above 1000 can pass both tests on
					// different entries. The four-digit exact entries truncate to 700, 800, 801,
					// 802, 810, 811 and 820, and none of those is a flagged entry. So for now the
					// order of Elements affects only speed, not which entry is returned.
					foreach (BarcodeElement item in ItemCatalog.Elements)
					{
						// An exact match counts only for entries whose HasExtraDigit() is false. For a
						// HasExtraDigit() entry such as 310, id 310 fails here and then fails the id >
						// 1000 test below, so it is skipped.
						if (item.Number() == id && !item.HasExtraDigit())
						{
							// An exact hit returns the stored entry as built in the static
							// constructor. Its HasExtraDigit() is false on this path, because the
							// test above requires it.
							return item;
						}
						// A derived match needs three things: the entry has HasExtraDigit() true, the
						// id is above 1000, and the id with its last digit dropped equals the
						// entry number. Integer division truncates, so 3100 through 3109 all map
						// to entry 310. An id with a different leading part, such as 7001, fails
						// this test but can still match exactly above.
						if (!item.HasExtraDigit() || id <= 1000 || item.Number() != id / 10)
						{
							// Skipping instead of returning keeps the scan going, so a later entry
							// can still match. For example, id 3925 passes over 390 and 391 (3925
							// / 10 is 392), then stops at entry 392 and takes the derived branch
							// there.
							continue;
						}
						// Each derived hit constructs a new element on every call. It carries the
						// full requested id, and Width(), Height(), Spacing(), Offset(), Data()
						// and Label() come from the matched entry. The last constructor slot gets
						// false, the slot that holds true for every flagged entry in Elements.
						// Example: id 3103 matches entry 310 and yields an element numbered 3103
						// with 310's values 6, 6, 0, 0.
						return new BarcodeElement(id, item.Width(), item.Height(), item.Spacing(), item.Offset(), item.Data(), item.Label(), false);
					}
					// Null is returned in three cases: an id of 1000 or less with no exact entry
					// (including every negative id), an id that equals a flagged entry's number
					// exactly (such as 310), and a longer id whose truncated value names no
					// flagged entry. Ids of five or more digits truncate to 1000 or more. Every
					// flagged entry is below 1000, and every exact entry has at most four digits,
					// so such ids always return null.
					return null;
				}

				/// <summary>
				/// The runtime runs this type initializer once, before the first access to any
				/// static member, and blocks other threads until it finishes. If any
				/// StringTable.GetString call throws here, the failure surfaces as a
				/// TypeInitializationException. Every later use of the class then throws again, so
				/// the catalog stays unusable for the rest of the process.
				/// </summary>
				static ItemCatalog()
				{
					// Fetched once at type initialization. The field is public and not readonly,
					// so it keeps this value only until some other code assigns to it.
					PrimaryLabel = StringTable.GetString(9916);
					// Same one-time lookup as PrimaryLabel, under its own key. The stored string
					// does not change when StringTable is queried again later.
					SecondaryLabel = StringTable.GetString(10084);
					// Holds 22 ids in ascending order, kept as a list separate from Elements and
					// not checked against it. It contains ids such as 3, 14 and 41 that have no
					// Elements entry, and it leaves out 10 and 21, which do have one. Changing
					// either list does not update the other.
					FixedLengthIds = new int[] { 0, 1, 2, 3, 4, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 31, 32, 33, 34, 35, 36, 41 };
					// The order here is FindItem's scan order and is not numeric: 37 follows 369,
					// 703 follows 7004, and 90 through 99 close the list. Order starts to matter
					// only if a new entry could answer the same id as an existing one. The last
					// argument is true only for the 31x through 36x entries, 390 through 393 and
					// 703, which are the entries reachable through a longer id. A flagged entry
					// with a four-digit number would be reachable only by five-digit ids.
					Elements = new BarcodeElement[]
					{
						new BarcodeElement(0, 18, 18, 0, 0, StringTable.GetString(10166), StringTable.GetString(10244), false),
						new BarcodeElement(1, 14, 14, 0, 0, StringTable.GetString(10256), StringTable.GetString(10322), false),
						new BarcodeElement(2, 14, 14, 0, 0, StringTable.GetString(10334), StringTable.GetString(10396), false),
						new BarcodeElement(10, 0, 0, 1, 20, StringTable.GetString(10414), StringTable.GetString(10456), false),
						new BarcodeElement(11, 6, 6, 0, 0, StringTable.GetString(10478), StringTable.GetString(10530), false),
						new BarcodeElement(12, 6, 6, 0, 0, StringTable.GetString(10552), StringTable.GetString(10590), false),
						new BarcodeElement(13, 6, 6, 0, 0, StringTable.GetString(10610), StringTable.GetString(10660), false),
						new BarcodeElement(15, 6, 6, 0, 0, StringTable.GetString(10682), StringTable.GetString(10736), false),
						new BarcodeElement(16, 6, 6, 0, 0, StringTable.GetString(10784), StringTable.GetString(10830), false),
						new BarcodeElement(17, 6, 6, 0, 0, StringTable.GetString(10848), StringTable.GetString(10900), false),
						new BarcodeElement(20, 2, 2, 0, 0, StringTable.GetString(10936), StringTable.GetString(10954), false),
						new BarcodeElement(21, 0, 0, 1, 20, StringTable.GetString(10972), StringTable.GetString(11002), false),
						new BarcodeElement(240, 0, 0, 1, 30, StringTable.GetString(11018), StringTable.GetString(11082), false),
						new BarcodeElement(241, 0, 0, 1, 30, StringTable.GetString(11112), StringTable.GetString(11156), false),
						new BarcodeElement(242, 1, 6, 0, 0, StringTable.GetString(11188), StringTable.GetString(11252), false),
						new BarcodeElement(243, 0, 0, 1, 20, StringTable.GetString(11278), StringTable.GetString(11334), false),
						new BarcodeElement(250, 0, 0, 1, 30, StringTable.GetString(11344), StringTable.GetString(11394), false),
						new BarcodeElement(251, 0, 0, 1, 30, StringTable.GetString(11430), StringTable.GetString(11486), false),
						new BarcodeElement(253, 13, 13, 1, 17, StringTable.GetString(11518), StringTable.GetString(11598), false),
						new BarcodeElement(254, 0, 0, 1, 20, StringTable.GetString(11610), StringTable.GetString(11660), false),
						new BarcodeElement(255, 13, 25, 0, 0, StringTable.GetString(11710), StringTable.GetString(11766), false),
						new BarcodeElement(30, 1, 8, 0, 0, StringTable.GetString(11776), StringTable.GetString(11868), false),
						new BarcodeElement(310, 6, 6, 0, 0, StringTable.GetString(11892), StringTable.GetString(11998), true),
						new BarcodeElement(311, 6, 6, 0, 0, StringTable.GetString(12032), StringTable.GetString(12162), true),
						new BarcodeElement(312, 6, 6, 0, 0, StringTable.GetString(12186), StringTable.GetString(12338), true),
						new BarcodeElement(313, 6, 6, 0, 0, StringTable.GetString(12360), StringTable.GetString(12528), true),
						new BarcodeElement(314, 6, 6, 0, 0, StringTable.GetString(12552), StringTable.GetString(12654), true),
						new BarcodeElement(315, 6, 6, 0, 0, StringTable.GetString(12678), StringTable.GetString(12778), true),
						new BarcodeElement(316, 6, 6, 0, 0, StringTable.GetString(12810), StringTable.GetString(12922), true),
						new BarcodeElement(320, 6, 6, 0, 0, StringTable.GetString(12958), StringTable.GetString(13058), true),
						new BarcodeElement(321, 6, 6, 0, 0, StringTable.GetString(13092), StringTable.GetString(13222), true),
						new BarcodeElement(322, 6, 6, 0, 0, StringTable.GetString(13246), StringTable.GetString(13372), true),
						new BarcodeElement(323, 6, 6, 0, 0, StringTable.GetString(13396), StringTable.GetString(13524), true),
						new BarcodeElement(324, 6, 6, 0, 0, StringTable.GetString(13548), StringTable.GetString(13700), true),
						new BarcodeElement(325, 6, 6, 0, 0, StringTable.GetString(13722), StringTable.GetString(13870), true),
						new BarcodeElement(326, 6, 6, 0, 0, StringTable.GetString(13892), StringTable.GetString(14042), true),
						new BarcodeElement(327, 6, 6, 0, 0, StringTable.GetString(14064), StringTable.GetString(14232), true),
						new BarcodeElement(328, 6, 6, 0, 0, StringTable.GetString(14256), StringTable.GetString(14420), true),
						new BarcodeElement(329, 6, 6, 0, 0, StringTable.GetString(14444), StringTable.GetString(14610), true),
						new BarcodeElement(330, 6, 6, 0, 0, StringTable.GetString(14634), StringTable.GetString(14690), true),
						new BarcodeElement(331, 6, 6, 0, 0, StringTable.GetString(14728), StringTable.GetString(14798), true),
						new BarcodeElement(332, 6, 6, 0, 0, StringTable.GetString(14832), StringTable.GetString(14924), true),
						new BarcodeElement(333, 6, 6, 0, 0, StringTable.GetString(14956), StringTable.GetString(15064), true),
						new BarcodeElement(334, 6, 6, 0, 0, StringTable.GetString(15098), StringTable.GetString(15140), true),
						new BarcodeElement(335, 6, 6, 0, 0, StringTable.GetString(15174), StringTable.GetString(15224), true),
						new BarcodeElement(336, 6, 6, 0, 0, StringTable.GetString(15258), StringTable.GetString(15320), true),
						new BarcodeElement(337, 6, 6, 0, 0, StringTable.GetString(15358), StringTable.GetString(15414), true),
						new BarcodeElement(340, 6, 6, 0, 0, StringTable.GetString(15438), StringTable.GetString(15488), true),
						new BarcodeElement(341, 6, 6, 0, 0, StringTable.GetString(15526), StringTable.GetString(15596), true),
						new BarcodeElement(342, 6, 6, 0, 0, StringTable.GetString(15630), StringTable.GetString(15696), true),
						new BarcodeElement(343, 6, 6, 0, 0, StringTable.GetString(15730), StringTable.GetString(15798), true),
						new BarcodeElement(344, 6, 6, 0, 0, StringTable.GetString(15832), StringTable.GetString(15924), true),
						new BarcodeElement(345, 6, 6, 0, 0, StringTable.GetString(15956), StringTable.GetString(16044), true),
						new BarcodeElement(346, 6, 6, 0, 0, StringTable.GetString(16076), StringTable.GetString(16166), true),
						new BarcodeElement(347, 6, 6, 0, 0, StringTable.GetString(16198), StringTable.GetString(16306), true),
						new BarcodeElement(348, 6, 6, 0, 0, StringTable.GetString(16340), StringTable.GetString(16444), true),
						new BarcodeElement(349, 6, 6, 0, 0, StringTable.GetString(16478), StringTable.GetString(16584), true),
						new BarcodeElement(350, 6, 6, 0, 0, StringTable.GetString(16618), StringTable.GetString(16720), true),
						new BarcodeElement(351, 6, 6, 0, 0, StringTable.GetString(16744), StringTable.GetString(16842), true),
						new BarcodeElement(352, 6, 6, 0, 0, StringTable.GetString(16866), StringTable.GetString(16966), true),
						new BarcodeElement(353, 6, 6, 0, 0, StringTable.GetString(16990), StringTable.GetString(17032), true),
						new BarcodeElement(354, 6, 6, 0, 0, StringTable.GetString(17066), StringTable.GetString(17104), true),
						new BarcodeElement(355, 6, 6, 0, 0, StringTable.GetString(17138), StringTable.GetString(17178), true),
						new BarcodeElement(356, 6, 6, 0, 0, StringTable.GetString(17212), StringTable.GetString(17322), true),
						new BarcodeElement(357, 6, 6, 0, 0, StringTable.GetString(17354), StringTable.GetString(17478), true),
						new BarcodeElement(360, 6, 6, 0, 0, StringTable.GetString(17512), StringTable.GetString(17612), true),
						new BarcodeElement(361, 6, 6, 0, 0, StringTable.GetString(17644), StringTable.GetString(17756), true),
						new BarcodeElement(362, 6, 6, 0, 0, StringTable.GetString(17788), StringTable.GetString(17838), true),
						new BarcodeElement(363, 6, 6, 0, 0, StringTable.GetString(17872), StringTable.GetString(17934), true),
						new BarcodeElement(364, 6, 6, 0, 0, StringTable.GetString(17968), StringTable.GetString(18080), true),
						new BarcodeElement(365, 6, 6, 0, 0, StringTable.GetString(18108), StringTable.GetString(18216), true),
						new BarcodeElement(366, 6, 6, 0, 0, StringTable.GetString(18244), StringTable.GetString(18354), true),
						new BarcodeElement(367, 6, 6, 0, 0, StringTable.GetString(18382), StringTable.GetString(18444), true),
						new BarcodeElement(368, 6, 6, 0, 0, StringTable.GetString(18482), StringTable.GetString(18540), true),
						new BarcodeElement(369, 6, 6, 0, 0, StringTable.GetString(18578), StringTable.GetString(18638), true),
						new BarcodeElement(37, 1, 8, 0, 0, StringTable.GetString(18676), StringTable.GetString(18720), false),
						new BarcodeElement(390, 1, 15, 0, 0, StringTable.GetString(18734), StringTable.GetString(18820), true),
						new BarcodeElement(391, 4, 18, 0, 0, StringTable.GetString(18836), StringTable.GetString(18936), true),
						new BarcodeElement(392, 1, 15, 0, 0, StringTable.GetString(18952), StringTable.GetString(19110), true),
						new BarcodeElement(393, 4, 18, 0, 0, StringTable.GetString(19124), StringTable.GetString(19284), true),
						new BarcodeElement(400, 0, 0, 1, 30, StringTable.GetString(19298), StringTable.GetString(19366), false),
						new BarcodeElement(401, 0, 0, 1, 30, StringTable.GetString(19394), StringTable.GetString(19498), false),
						new BarcodeElement(402, 17, 17, 0, 0, StringTable.GetString(19510), StringTable.GetString(19600), false),
						new BarcodeElement(403, 0, 0, 1, 30, StringTable.GetString(19612), StringTable.GetString(19640), false),
						new BarcodeElement(410, 13, 13, 0, 0, StringTable.GetString(19654), StringTable.GetString(19744), false),
						new BarcodeElement(411, 13, 13, 0, 0, StringTable.GetString(19770), StringTable.GetString(19860), false),
						new BarcodeElement(412, 13, 13, 0, 0, StringTable.GetString(19878), StringTable.GetString(19956), false),
						new BarcodeElement(413, 13, 13, 0, 0, StringTable.GetString(19986), StringTable.GetString(20106), false),
						new BarcodeElement(414, 13, 13, 0, 0, StringTable.GetString(20134), StringTable.GetString(20262), false),
						new BarcodeElement(415, 13, 13, 0, 0, StringTable.GetString(20278), StringTable.GetString(20372), false),
						new BarcodeElement(420, 0, 0, 1, 20, StringTable.GetString(20388), StringTable.GetString(20522), false),
						new BarcodeElement(421, 3, 3, 1, 9, StringTable.GetString(20550), StringTable.GetString(20662), false),
						new BarcodeElement(422, 3, 3, 0, 0, StringTable.GetString(20690), StringTable.GetString(20760), false),
						new BarcodeElement(423, 4, 15, 0, 0, StringTable.GetString(20776), StringTable.GetString(20838), false),
						new BarcodeElement(424, 3, 3, 0, 0, StringTable.GetString(20892), StringTable.GetString(20938), false),
						new BarcodeElement(425, 3, 3, 0, 0, StringTable.GetString(20976), StringTable.GetString(21024), false),
						new BarcodeElement(426, 3, 3, 0, 0, StringTable.GetString(21070), StringTable.GetString(21144), false),
						new BarcodeElement(427, 0, 0, 1, 3, StringTable.GetString(21192), StringTable.GetString(21254), false),
						new BarcodeElement(7001, 13, 13, 0, 0, StringTable.GetString(21294), StringTable.GetString(21344), false),
						new BarcodeElement(7002, 0, 0, 1, 30, StringTable.GetString(21354), StringTable.GetString(21448), false),
						new BarcodeElement(7003, 10, 10, 0, 0, StringTable.GetString(21468), StringTable.GetString(21520), false),
						new BarcodeElement(7004, 1, 4, 0, 0, StringTable.GetString(21546), StringTable.GetString(21578), false),
						new BarcodeElement(703, 3, 3, 1, 27, StringTable.GetString(21610), StringTable.GetString(21714), true),
						new BarcodeElement(710, 0, 0, 1, 20, StringTable.GetString(21744), StringTable.GetString(21870), false),
						new BarcodeElement(711, 0, 0, 1, 20, StringTable.GetString(21890), StringTable.GetString(22014), false),
						new BarcodeElement(712, 0, 0, 1, 20, StringTable.GetString(22034), StringTable.GetString(22154), false),
						new BarcodeElement(713, 0, 0, 1, 20, StringTable.GetString(22172), StringTable.GetString(22296), false),
						new BarcodeElement(8001, 14, 14, 0, 0, StringTable.GetString(22316), StringTable.GetString(22448), false),
						new BarcodeElement(8002, 0, 0, 1, 20, StringTable.GetString(22472), StringTable.GetString(22548), false),
						new BarcodeElement(8003, 14, 14, 0, 16, StringTable.GetString(22564), StringTable.GetString(22650), false),
						new BarcodeElement(8004, 0, 0, 1, 30, StringTable.GetString(22662), StringTable.GetString(22748), false),
						new BarcodeElement(8005, 6, 6, 0, 0, StringTable.GetString(22760), StringTable.GetString(22814), false),
						new BarcodeElement(8006, 18, 18, 0, 0, StringTable.GetString(22846), StringTable.GetString(22946), false),
						new BarcodeElement(8007, 0, 0, 1, 34, StringTable.GetString(22960), StringTable.GetString(23044), false),
						new BarcodeElement(8008, 8, 12, 0, 0, StringTable.GetString(23056), StringTable.GetString(23114), false),
						new BarcodeElement(8010, 0, 0, 1, 30, StringTable.GetString(23136), StringTable.GetString(23208), false),
						new BarcodeElement(8011, 1, 12, 0, 0, StringTable.GetString(23220), StringTable.GetString(23334), false),
						new BarcodeElement(8017, 18, 18, 0, 0, StringTable.GetString(23360), StringTable.GetString(23624), false),
						new BarcodeElement(8018, 18, 18, 0, 0, StringTable.GetString(23658), StringTable.GetString(23924), false),
						new BarcodeElement(8019, 1, 10, 0, 0, StringTable.GetString(23960), StringTable.GetString(24042), false),
						new BarcodeElement(8020, 0, 0, 1, 25, StringTable.GetString(24054), StringTable.GetString(24116), false),
						new BarcodeElement(8100, 6, 6, 0, 0, StringTable.GetString(24132), StringTable.GetString(24192), false),
						new BarcodeElement(8101, 10, 10, 0, 0, StringTable.GetString(24198), StringTable.GetString(24258), false),
						new BarcodeElement(8102, 2, 2, 0, 0, StringTable.GetString(24264), StringTable.GetString(24324), false),
						new BarcodeElement(8110, 0, 0, 1, 70, StringTable.GetString(24330), StringTable.GetString(24436), false),
						new BarcodeElement(8200, 0, 0, 1, 70, StringTable.GetString(24442), StringTable.GetString(24490), false),
						new BarcodeElement(90, 0, 0, 1, 30, StringTable.GetString(24516), StringTable.GetString(24624), false),
						new BarcodeElement(91, 0, 0, 1, 30, StringTable.GetString(24644), StringTable.GetString(24704), false),
						new BarcodeElement(92, 0, 0, 1, 30, StringTable.GetString(24724), StringTable.GetString(24784), false),
						new BarcodeElement(93, 0, 0, 1, 30, StringTable.GetString(24804), StringTable.GetString(24864), false),
						new BarcodeElement(94, 0, 0, 1, 30, StringTable.GetString(24884), StringTable.GetString(24944), false),
						new BarcodeElement(95, 0, 0, 1, 30, StringTable.GetString(24964), StringTable.GetString(25024), false),
						new BarcodeElement(96, 0, 0, 1, 30, StringTable.GetString(25044), StringTable.GetString(25104), false),
						new BarcodeElement(97, 0, 0, 1, 30, StringTable.GetString(25124), StringTable.GetString(25184), false),
						new BarcodeElement(98, 0, 0, 1, 30, StringTable.GetString(25204), StringTable.GetString(25264), false),
						new BarcodeElement(99, 0, 0, 1, 30, StringTable.GetString(25284), StringTable.GetString(25344), false)
					};
				}

				/// <summary>
				/// This field is public and writable, so an assignment anywhere changes what every
				/// later reader sees. It starts as the StringTable text fetched in the static
				/// constructor.
				/// </summary>
				public static string PrimaryLabel;

				/// <summary>
				/// Has the same lifetime as PrimaryLabel: it is set once from its own StringTable
				/// key and stays open to reassignment by any code.
				/// </summary>
				public static string SecondaryLabel;

				/// <summary>
				/// readonly fixes only the array reference, not its contents. A caller that stores
				/// into an element of this array changes the list for every other user of the
				/// class.
				/// </summary>
				public static readonly int[] FixedLengthIds;

				/// <summary>
				/// The field is private, and within this class only FindItem reads it, by
				/// enumeration. The table therefore stays as the static constructor built it.
				/// Adding or changing an entry means editing the initializer above.
				/// </summary>
				private static readonly BarcodeElement[] Elements;
			}
	}
