/*
 * Builds one shared, fixed table that maps string keys to string values, and answers lookups
 * against it after lower-casing the requested name. The protected constructor fills a private
 * dictionary with pairs, where each key and each value is the result of a `cz.j` call with a
 * numeric argument. The static `_namedNativeColor` field creates the one instance that callers
 * use. After the constructor returns, `_toCssRgbaColor` only reads the table, so no call order is
 * needed beyond the type's own static initialization.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Construction is limited to this class and its subclasses, so callers normally reach the
    /// table through the static `_namedNativeColor` instance rather than creating their own.
    /// </summary>
    public class _NamedNativeColor
    {
        /// <summary>
        /// The lookup table is private and is written only by the constructor, so every instance
        /// carries the same contents. `readonly` fixes the dictionary reference, but the
        /// dictionary's contents can still change.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, string> _namedColors;
        /// <summary>
        /// All entries are added here in one pass. A new entry must go in this constructor, because
        /// no other shown member writes to the table.
        /// </summary>
        protected _NamedNativeColor()
        {
            // The table starts empty. Every entry comes from the `set` calls below, so an empty
            // constructor body would make every lookup miss.
            this._namedColors = new System.Collections.Generic.Dictionary<string, string>();
            // Each `set` pairs a key (the first `cz.j` result) with a value (the second). A key
            // must be stored in lower case, because `_toCssRgbaColor` lowers the requested name
            // before the lookup and could never match a key that contains capitals.
            this._namedColors.set(cz.j("", 61804), cz.j("", 61523));
            this._namedColors.set(cz.j("", 63150), cz.j("", 60306));
            this._namedColors.set(cz.j("", 61455), cz.j("", 59172));
            this._namedColors.set(cz.j("", 59905), cz.j("", 58240));
            this._namedColors.set(cz.j("", 59919), cz.j("", 63512));
            this._namedColors.set(cz.j("", 62233), cz.j("", 58573));

            this._namedColors.set(cz.j("", 57922), cz.j("", 63328));
            this._namedColors.set(cz.j("", 62388), cz.j("", 63723));
            this._namedColors.set(cz.j("", 59029), cz.j("", 60304));
            this._namedColors.set(cz.j("", 58137), cz.j("", 62004));
            this._namedColors.set(cz.j("", 62273), cz.j("", 62510));
            this._namedColors.set(cz.j("", 62868), cz.j("", 63404));

            this._namedColors.set(cz.j("", 57611), cz.j("", 63333));
            this._namedColors.set(cz.j("", 62205), cz.j("", 59564));
            this._namedColors.set(cz.j("", 61766), cz.j("", 61787));
            this._namedColors.set(cz.j("", 58064), cz.j("", 60989));
            this._namedColors.set(cz.j("", 60409), cz.j("", 61674));
            this._namedColors.set(cz.j("", 57948), cz.j("", 58238));

            this._namedColors.set(cz.j("", 59124), cz.j("", 60177));
            this._namedColors.set(cz.j("", 60571), cz.j("", 62030));
            this._namedColors.set(cz.j("", 62232), cz.j("", 63218));
            this._namedColors.set(cz.j("", 61237), cz.j("", 59661));
            this._namedColors.set(cz.j("", 58893), cz.j("", 60453));
            this._namedColors.set(cz.j("", 57774), cz.j("", 62721));

            this._namedColors.set(cz.j("", 61829), cz.j("", 62247));
            this._namedColors.set(cz.j("", 62257), cz.j("", 62950));
            this._namedColors.set(cz.j("", 63651), cz.j("", 60457));
            this._namedColors.set(cz.j("", 57703), cz.j("", 60593));
            this._namedColors.set(cz.j("", 58951), cz.j("", 62048));
            this._namedColors.set(cz.j("", 63165), cz.j("", 60052));

            this._namedColors.set(cz.j("", 58031), cz.j("", 61855));
            this._namedColors.set(cz.j("", 63255), cz.j("", 61996));
            this._namedColors.set(cz.j("", 58870), cz.j("", 62194));
            this._namedColors.set(cz.j("", 60166), cz.j("", 61574));
            this._namedColors.set(cz.j("", 58219), cz.j("", 62509));
            this._namedColors.set(cz.j("", 59315), cz.j("", 58412));

            this._namedColors.set(cz.j("", 60058), cz.j("", 62348));
            this._namedColors.set(cz.j("", 60397), cz.j("", 57354));
            this._namedColors.set(cz.j("", 59197), cz.j("", 59988));
            this._namedColors.set(cz.j("", 62606), cz.j("", 61543));
            this._namedColors.set(cz.j("", 63742), cz.j("", 58143));
            this._namedColors.set(cz.j("", 62086), cz.j("", 61140));

            this._namedColors.set(cz.j("", 57937), cz.j("", 63000));
            // This line passes the same value argument, 61140, as the line three above it. The two
            // different keys therefore get their value from identical `cz.j` calls.
            this._namedColors.set(cz.j("", 60482), cz.j("", 61140));
            this._namedColors.set(cz.j("", 57437), cz.j("", 62401));
            this._namedColors.set(cz.j("", 61426), cz.j("", 58956));
            this._namedColors.set(cz.j("", 58518), cz.j("", 58116));
            this._namedColors.set(cz.j("", 62738), cz.j("", 59523));

            this._namedColors.set(cz.j("", 61080), cz.j("", 62821));
            this._namedColors.set(cz.j("", 61490), cz.j("", 63451));
            this._namedColors.set(cz.j("", 58224), cz.j("", 60398));
            this._namedColors.set(cz.j("", 60738), cz.j("", 59922));
            this._namedColors.set(cz.j("", 61724), cz.j("", 62560));
            this._namedColors.set(cz.j("", 62836), cz.j("", 61841));

            this._namedColors.set(cz.j("", 60944), cz.j("", 59007));
            this._namedColors.set(cz.j("", 61048), cz.j("", 59007));
            this._namedColors.set(cz.j("", 63300), cz.j("", 61893));
            this._namedColors.set(cz.j("", 59002), cz.j("", 63307));
            this._namedColors.set(cz.j("", 61894), cz.j("", 61680));
            this._namedColors.set(cz.j("", 62779), cz.j("", 57692));

            this._namedColors.set(cz.j("", 60610), cz.j("", 63551));
            this._namedColors.set(cz.j("", 59249), cz.j("", 60136));
            this._namedColors.set(cz.j("", 62893), cz.j("", 59465));
            this._namedColors.set(cz.j("", 62521), cz.j("", 59546));
            this._namedColors.set(cz.j("", 63404), cz.j("", 62544));
            this._namedColors.set(cz.j("", 58701), cz.j("", 61002));

            this._namedColors.set(cz.j("", 61319), cz.j("", 59276));
            this._namedColors.set(cz.j("", 59212), cz.j("", 58229));
            this._namedColors.set(cz.j("", 57633), cz.j("", 62809));
            this._namedColors.set(cz.j("", 60007), cz.j("", 62176));
            this._namedColors.set(cz.j("", 62675), cz.j("", 59830));
            this._namedColors.set(cz.j("", 63544), cz.j("", 62116));

            this._namedColors.set(cz.j("", 60191), cz.j("", 61613));
            this._namedColors.set(cz.j("", 58304), cz.j("", 59904));
            this._namedColors.set(cz.j("", 58028), cz.j("", 63679));
            this._namedColors.set(cz.j("", 58377), cz.j("", 63269));
            this._namedColors.set(cz.j("", 60306), cz.j("", 61697));
            this._namedColors.set(cz.j("", 58781), cz.j("", 58190));

            this._namedColors.set(cz.j("", 63328), cz.j("", 60090));
            this._namedColors.set(cz.j("", 58937), cz.j("", 62134));
            this._namedColors.set(cz.j("", 62849), cz.j("", 60527));
            this._namedColors.set(cz.j("", 63498), cz.j("", 62469));
            this._namedColors.set(cz.j("", 62456), cz.j("", 58919));
            this._namedColors.set(cz.j("", 57519), cz.j("", 57746));

            // This line and the next both use 60864 as the value argument, so their two keys are
            // filled from the same value call.
            this._namedColors.set(cz.j("", 60433), cz.j("", 60864));
            this._namedColors.set(cz.j("", 63188), cz.j("", 60864));
            this._namedColors.set(cz.j("", 60666), cz.j("", 59473));
            this._namedColors.set(cz.j("", 61591), cz.j("", 60311));
            this._namedColors.set(cz.j("", 60205), cz.j("", 61144));
            this._namedColors.set(cz.j("", 63555), cz.j("", 62274));

            this._namedColors.set(cz.j("", 60270), cz.j("", 58897));
            this._namedColors.set(cz.j("", 60208), cz.j("", 62322));
            this._namedColors.set(cz.j("", 59238), cz.j("", 58897));
            this._namedColors.set(cz.j("", 57913), cz.j("", 61701));
            this._namedColors.set(cz.j("", 60085), cz.j("", 58448));
            this._namedColors.set(cz.j("", 59742), cz.j("", 57651));

            this._namedColors.set(cz.j("", 58071), cz.j("", 61307));
            this._namedColors.set(cz.j("", 59535), cz.j("", 57833));
            this._namedColors.set(cz.j("", 61788), cz.j("", 62194));
            this._namedColors.set(cz.j("", 61852), cz.j("", 58035));
            this._namedColors.set(cz.j("", 61303), cz.j("", 58150));
            this._namedColors.set(cz.j("", 58912), cz.j("", 57842));

            this._namedColors.set(cz.j("", 60618), cz.j("", 59626));
            this._namedColors.set(cz.j("", 58511), cz.j("", 63417));
            this._namedColors.set(cz.j("", 62835), cz.j("", 62642));
            this._namedColors.set(cz.j("", 60719), cz.j("", 63635));
            this._namedColors.set(cz.j("", 59626), cz.j("", 59999));
            this._namedColors.set(cz.j("", 61593), cz.j("", 62247));

            this._namedColors.set(cz.j("", 61530), cz.j("", 59885));
            this._namedColors.set(cz.j("", 61512), cz.j("", 61508));
            this._namedColors.set(cz.j("", 60724), cz.j("", 57678));
            this._namedColors.set(cz.j("", 60660), cz.j("", 63258));
            this._namedColors.set(cz.j("", 60513), cz.j("", 59961));
            this._namedColors.set(cz.j("", 58036), cz.j("", 58474));

            this._namedColors.set(cz.j("", 58100), cz.j("", 59074));
            this._namedColors.set(cz.j("", 62592), cz.j("", 62752));
            this._namedColors.set(cz.j("", 62704), cz.j("", 62109));
            this._namedColors.set(cz.j("", 59876), cz.j("", 57755));
            this._namedColors.set(cz.j("", 61200), cz.j("", 59371));
            this._namedColors.set(cz.j("", 59982), cz.j("", 63248));

            this._namedColors.set(cz.j("", 59887), cz.j("", 60201));
            this._namedColors.set(cz.j("", 60484), cz.j("", 59626));
            this._namedColors.set(cz.j("", 58543), cz.j("", 61783));
            this._namedColors.set(cz.j("", 62288), cz.j("", 62809));
            this._namedColors.set(cz.j("", 60780), cz.j("", 61917));
            this._namedColors.set(cz.j("", 57821), cz.j("", 60923));

            this._namedColors.set(cz.j("", 63361), cz.j("", 62777));
            this._namedColors.set(cz.j("", 62708), cz.j("", 62777));
            this._namedColors.set(cz.j("", 57602), cz.j("", 58325));
            this._namedColors.set(cz.j("", 59670), cz.j("", 57353));
            this._namedColors.set(cz.j("", 63667), cz.j("", 59099));
            this._namedColors.set(cz.j("", 58259), cz.j("", 60674));

            this._namedColors.set(cz.j("", 62033), cz.j("", 61413));
            this._namedColors.set(cz.j("", 58400), cz.j("", 59856));
            this._namedColors.set(cz.j("", 62394), cz.j("", 57700));
            this._namedColors.set(cz.j("", 62365), cz.j("", 59683));
            this._namedColors.set(cz.j("", 60546), cz.j("", 61980));
            this._namedColors.set(cz.j("", 62407), cz.j("", 60177));

            this._namedColors.set(cz.j("", 61730), cz.j("", 57635));
            this._namedColors.set(cz.j("", 61134), cz.j("", 59855));
            this._namedColors.set(cz.j("", 61210), cz.j("", 63606));
            this._namedColors.set(cz.j("", 63161), cz.j("", 61527));
            this._namedColors.set(cz.j("", 61425), cz.j("", 61285));
            this._namedColors.set(cz.j("", 63631), cz.j("", 63217));

            this._namedColors.set(cz.j("", 58895), cz.j("", 58339));
            this._namedColors.set(cz.j("", 62936), cz.j("", 60094));
            // This is the last entry. The table's contents are complete once the constructor
            // returns, so any later lookup through the shared instance sees all of these pairs.
            this._namedColors.set(cz.j("", 59051), cz.j("", 60344));
        }

        /// <summary>
        /// Looks up the caller's name without regard to case and returns the stored value. For
        /// example, a name given in mixed case is first lowered and then matched against the
        /// lower-case keys filled in above. What comes back for a name that has no entry depends on
        /// the dictionary's `get`.
        /// </summary>
        public string _toCssRgbaColor(string name)
        {
            // Lower-casing happens before the `get`, so the table holds one entry per name rather
            // than one per spelling. This works only because the keys were stored lower-case.
            return this._namedColors.get(name.toLowerCase());
        }
        /// <summary>
        /// Creates the single shared instance, so the full table is built once when the type is
        /// first initialized rather than on each lookup. Code that needs the table should use this
        /// field instead of constructing a subclass, which would build a second identical table.
        /// </summary>
        public static readonly _NamedNativeColor _namedNativeColor = new _NamedNativeColor();
    }
}
