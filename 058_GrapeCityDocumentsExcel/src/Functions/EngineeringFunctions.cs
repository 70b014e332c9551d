/*
 * Provides numeric helpers for spreadsheet engineering functions: a normal-distribution-based
 * probability, complex-number text, Bessel function evaluation, unit conversion and radix parsing
 * and formatting in ten-digit two's complement. Unit conversion runs ConvertUnits → FindUnit →
 * AllowsPrefix over static UnitEntry tables, each ended by a default entry whose null Name stops
 * the scans, with MetricPrefixes supplying optional one-letter prefixes. BesselY builds Yn by
 * recurrence from BesselY0 and BesselY1. Those two call BesselJ0 and BesselJ1, and all four
 * evaluate rational approximations through EvaluatePolynomial and EvaluateMonicPolynomial. Some
 * methods report failure through a ref CalcError; the Bessel routines report it by returning
 * OverflowValue or its negation.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Text;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Excel.Functions
{
    internal static class EngineeringFunctions
    {
        internal static readonly double MaxDoubleValue = Double.MaxValue;
        /// <summary>
        /// BesselK returns this value when its result would overflow or x is not positive, and
        /// BesselY, BesselY0 and BesselY1 return its negation for x ≤ 0. Callers can tell these
        /// cases from a real result only by comparing against it.
        /// </summary>
        internal static readonly double OverflowValue = Double.MaxValue;
        internal static readonly double SqrtTwoOverPi = 0.7978845608028654;
        internal static readonly double ThreePiOver4 = 2.356194490192345;
        internal static readonly double TwoOverPi = 0.6366197723675814;
        internal static readonly double PiOver4 = 0.7853981633974483;
        /// <summary>
        /// Stopping threshold for BesselK's series loops: a loop ends once the newest term,
        /// relative to the running sum, is no larger than this.
        /// </summary>
        internal static readonly double MachineEpsilon = 1.1102230246251565e-16;
        /// <summary>
        /// BesselK seeds its digamma values with −EulerGamma, which is ψ(1), and builds ψ(k+1) by
        /// adding 1/k at each step.
        /// </summary>
        internal static readonly double EulerGamma = 0.5772156649015329;

        /// <summary>
        /// Returns 0.0 whenever err is set, so callers must check err before using the value.
        /// </summary>
        internal static double NormalTwoSidedProbability(ref CalcError err, double prob, double? accum)
        {
            // An error already in err is kept; Num is written only when no earlier error was
            // recorded.
            if (double.IsNaN(prob) || (accum != null && double.IsNaN((double) accum)))
            {
                if ((err) == CalcError.None)
                    err = CalcError.Num;
                return 0.0;
            }

            // 2·Cdf(x·√2) − 1 is the identity that turns a standard normal distribution function
            // into erf(x). If Cdf is that function, prob = 0 gives Cdf(0) = 0.5 and dx = 0.
            var dr = NormSDistFunction.Cdf(ref err, prob * Math.Sqrt(2.0));
            if ((err) != CalcError.None)
                return 0.0;
            var dx = dr * 2 - 1;
            // With accum, the result becomes the difference of the two values, the one at accum
            // minus the one at prob. Each Cdf call can set err, and the method bails out after
            // either call.
            if (accum != null)
            {
                dr = NormSDistFunction.Cdf(ref err, (double) accum * Math.Sqrt(2.0));
                if ((err) != CalcError.None)
                    return 0.0;
                dx = dr * 2 - 1 - dx;
            }

            return dx;
        }

        /// <summary>
        /// convertComplex
        /// </summary>
        internal static string ComplexToText(ref CalcError err, Complex prob, string suffix = "i")
        {
            // Any NaN or infinite part makes the method set err to Num unconditionally and return
            // an empty string; finite values are passed with the suffix to Complex.ToString.
            if (double.IsNaN(prob.Real) || double.IsInfinity(prob.Real) || double.IsNaN(prob.Imaginary) ||
                double.IsInfinity(prob.Imaginary))
            {
                err = CalcError.Num;
                return string.Empty;
            }

            return prob.ToString(suffix);
        }

        /// <summary>
        /// coserieconverged(x, n, bodd).
        /// </summary>
        internal static double BesselJSeries(ref CalcError err, double x, int n, bool bodd)
        {
            // Sums the power series Σ (±1)^k (x/2)^(n+2k) / (k!·(n+k)!); bodd true adds every
            // term, which is the series of the modified Bessel function In, and bodd false
            // alternates signs, which is the series of Jn. A negative order gives NaN.
            if (n < 0) return Double.NaN; //必ずここは0または正
            // Caps the loop at 100 terms so a series that never settles in double precision still
            // returns.
            var max = 100;
            var curr = x * 0.5;
            var x2 = curr * curr;
            curr = Math.Pow(curr, n);
            // The running state keeps the terms exact without recomputing powers: curr holds
            // (x/2)^(n+2k), prod holds n!·k!, and dn holds (n+1)…(n+k), so prod·dn = k!·(n+k)!.
            double prod = NumericExtensions.Factorial(n); //(n!)
            var count = 0.0;
            var dn = 1.0;
            var sum = n;

            var p0 = curr / prod;
            // prev starts just off p0 so the first loop test passes. When p0 is 0 (x = 0 with n >
            // 0) prev is also 0, the loop is skipped and 0 is returned.
            var prev = p0 * 0.9;
            if (bodd)
            {
                // Stops when adding a term no longer changes p0, meaning the term is below double
                // resolution at that sum, or when max reaches 0.
                while (p0 != prev && max != 0)
                {
                    curr *= x2;
                    count++;
                    prod *= count;
                    sum++;
                    dn *= sum;

                    prev = p0;
                    p0 += curr / prod / dn;
                    max--;
                }
            }
            else
            {
                // pm starts false, so the first correction (k = 1) is subtracted. For n = 0 and x
                // = 2 the partial sums are 1, 0, 0.25, 0.2222…, approaching J0(2) ≈ 0.2239.
                bool pm = false;
                while (p0 != prev && max != 0)
                {
                    curr *= x2;
                    count++;
                    prod *= count;
                    sum++;
                    dn *= sum;

                    prev = p0;
                    if (pm)
                        p0 += curr / prod / dn;
                    else
                        p0 -= curr / prod / dn;
                    max--;
                    pm = !pm;
                }
            }

            return p0;
        }


        /// <summary>
        /// A table row: Name is matched case-sensitively by FindUnit, and Factor is how many of
        /// this unit equal one of the table's first entry. A default UnitEntry, whose Name is null,
        /// marks the end of a table.
        /// </summary>
        internal struct UnitEntry
        {
            public string Name;
            public double Factor;

            public UnitEntry(string name, double factor)
            {
                this.Name = name;
                this.Factor = factor;
            }
        }

        internal static readonly double KelvinOffset = 273.15;

        /// <summary>
        /// The tables below read these constants, and static readonly initializers run in textual
        /// order. A constant moved below a table that uses it would still be 0.0 when the table is
        /// built, and that table would get a 0.0 factor. In ForceUnits, converting 2 "N" to "dyn"
        /// gives 2 × 1 / 1 × 100000 / 1 = 200000.
        /// </summary>
        internal static readonly double DynePerNewton = 100000.0;
        internal static readonly double PondPerNewton = 101.971621297793;
        internal static readonly double PoundForcePerNewton = 0.224808924;

        //force
        internal static readonly UnitEntry[] ForceUnits = new UnitEntry[6]
        {
            new UnitEntry("N", 1.0),
            new UnitEntry("dyn", DynePerNewton),
            new UnitEntry("lbf", PoundForcePerNewton),
            new UnitEntry("dy", DynePerNewton),
            new UnitEntry("pond", PondPerNewton),
            new UnitEntry()
        };

        /// <summary>
        /// OneOver192 and OneOver768 are built from OneNinetySixth: 1/96 × 0.5 = 1/192, and 1/192 ×
        /// 0.25 = 1/768.
        /// </summary>
        internal static readonly double OneThird = 1.0 / 3.0;
        internal static readonly double OneSixth = 1.0 / 6.0;
        internal static readonly double OneFortyEighth = 1.0 / 48.0;
        internal static readonly double OneNinetySixth = 1.0 / 96.0;
        internal static readonly double OneOver192 = OneNinetySixth * 0.5;
        internal static readonly double OneOver768 = OneOver192 * 0.25;
        /// <summary>
        /// Like the fractions above, these values are used only as VolumeUnits factors, each giving
        /// the count of its unit per one "tsp", the entry with factor 1.0.
        /// </summary>
        internal static readonly double LitrePerCubicMetre = 0.00492892159375;
        internal static readonly double UkPintCubicMetres = 0.008675585;
        internal static readonly double MetricTeaspoonCubicMetres = 0.98578431875;
        internal static readonly double UkGallonCubicMetres = 0.00108421117790233;
        internal static readonly double CubicAngstrom = 4.92892159375E+24;
        internal static readonly double BarrelCubicMetres = 3.10019841269841E-05;
        internal static readonly double BushelCubicMetres = 0.000139870932189991;
        internal static readonly double CubicFootCubicMetres = 0.00017406322337963;
        internal static readonly double CubicInchCubicMetres = 0.30078125;
        internal static readonly double CubicLightYear = 5.82073596534524E-54;
        internal static readonly double CubicMetre = 4.92892159375E-06;
        internal static readonly double CubicMile = 1.18251117637581E-15;
        internal static readonly double CubicYard = 6.44678605109739E-06;
        internal static readonly double NauticalMileCubed = 7.7594146898722E-16;
        internal static readonly double PicaCubed = 112266.0;
        internal static readonly double GrossRegisterTon = 1.7406322337963E-06;
        internal static readonly double MeasurementTonCubicMetres = 4.35158058449074E-06;

        //volume
        internal static readonly UnitEntry[] VolumeUnits = new UnitEntry[]
        {
            new UnitEntry("tsp", 1.0),
            new UnitEntry("tspm", MetricTeaspoonCubicMetres),
            new UnitEntry("tbs", OneThird),
            new UnitEntry("oz", OneSixth),
            new UnitEntry("cup", OneFortyEighth),
            new UnitEntry("pt", OneNinetySixth),
            new UnitEntry("qt", OneOver192),
            new UnitEntry("gal", OneOver768),
            new UnitEntry("l", LitrePerCubicMetre),
            new UnitEntry("L", LitrePerCubicMetre),
            new UnitEntry("uk_pt", UkPintCubicMetres),
            new UnitEntry("us_pt", OneNinetySixth),
            new UnitEntry("lt", LitrePerCubicMetre),
            new UnitEntry("uk_gal", UkGallonCubicMetres),
            new UnitEntry("ang3", CubicAngstrom),
            new UnitEntry("ang^3", CubicAngstrom),
            new UnitEntry("barrel", BarrelCubicMetres),
            new UnitEntry("bushel", BushelCubicMetres),
            new UnitEntry("ft3", CubicFootCubicMetres),
            new UnitEntry("ft^3", CubicFootCubicMetres),
            new UnitEntry("in3", CubicInchCubicMetres),
            new UnitEntry("in^3", CubicInchCubicMetres),
            new UnitEntry("ly3", CubicLightYear),
            new UnitEntry("ly^3", CubicLightYear),
            new UnitEntry("m3", CubicMetre),
            new UnitEntry("m^3", CubicMetre),
            new UnitEntry("mi3", CubicMile),
            new UnitEntry("mi^3", CubicMile),
            new UnitEntry("yd3", CubicYard),
            new UnitEntry("yd^3", CubicYard),
            new UnitEntry("Nmi3", NauticalMileCubed),
            new UnitEntry("Nmi^3", NauticalMileCubed),
            new UnitEntry("Picapt3", PicaCubed),
            new UnitEntry("Picapt^3", PicaCubed),
            new UnitEntry("Pica3", PicaCubed),
            new UnitEntry("Pica^3", PicaCubed),
            new UnitEntry("GRT", GrossRegisterTon),
            new UnitEntry("regton", GrossRegisterTon),
            new UnitEntry("MTON", MeasurementTonCubicMetres),
            new UnitEntry()
        };

        /// <summary>
        /// HorsepowerWatts is the "W"/"w" factor relative to "HP" in PowerUnits, and it is also
        /// used below to derive HorsepowerHourPerJoule.
        /// </summary>
        internal static readonly double HorsepowerWatts = 745.701;
        internal static readonly double MetricHorsepowerWatts = 1.013869665424; //Cheval-vapeur

        //power
        internal static readonly UnitEntry[] PowerUnits = new UnitEntry[6]
        {
            new UnitEntry("HP", 1.0),
            new UnitEntry("W", HorsepowerWatts),
            new UnitEntry("h", 1.0),
            new UnitEntry("w", HorsepowerWatts),
            new UnitEntry("PS", MetricHorsepowerWatts),
            new UnitEntry()
        };

        /// <summary>
        /// The only non-base factor in MagneticFluxUnits: one "T" converts to 10000 "ga".
        /// </summary>
        internal static readonly double GaussPerTesla = 10000.0;

        //magnetic
        internal static readonly UnitEntry[] MagneticFluxUnits = new UnitEntry[3]
        {
            new UnitEntry("T", 1.0),
            new UnitEntry("ga", GaussPerTesla),
            new UnitEntry()
        };

        internal static readonly double ElectronChargeJoules = 9.999995193E+06;

        internal static readonly double ThermochemicalCaloriePerJoule = 0.239005736137667;
        internal static readonly double CaloriePerJoule = 0.238846191;
        internal static readonly double ElectronVoltPerJoule = 6.24150964712042E+18;

        /// <summary>
        /// Derived rather than written out: 1 / (3600 × 745.701) = 1 / 2684523.6 ≈ 3.725E-07.
        /// </summary>
        internal static readonly double HorsepowerHourPerJoule = 1 / (3600 * HorsepowerWatts);

        internal static readonly double WattHourPerJoule = 0.0002777777777777778;
        internal static readonly double FootPoundPerJoule = 0.737562149277265;
        /// <summary>
        /// The lower-case names in EnergyUnits ("ev", "hh", "wh", "btu") repeat these factors
        /// because FindUnit's exact lookup with string.Equals is case-sensitive, so each spelling
        /// needs its own row.
        /// </summary>
        internal static readonly double BtuPerJoule = 0.000947817120313317;

        //energy
        internal static readonly UnitEntry[] EnergyUnits = new UnitEntry[14]
        {
            new UnitEntry("J", 1.0),
            new UnitEntry("e", ElectronChargeJoules),
            new UnitEntry("c", ThermochemicalCaloriePerJoule),
            new UnitEntry("cal", CaloriePerJoule),
            new UnitEntry("eV", ElectronVoltPerJoule),
            new UnitEntry("HPh", HorsepowerHourPerJoule),
            new UnitEntry("Wh", WattHourPerJoule),
            new UnitEntry("flb", FootPoundPerJoule),
            new UnitEntry("BTU", BtuPerJoule),
            new UnitEntry("ev", ElectronVoltPerJoule),
            new UnitEntry("hh", HorsepowerHourPerJoule),
            new UnitEntry("wh", WattHourPerJoule),
            new UnitEntry("btu", BtuPerJoule),
            new UnitEntry()
        };

        /// <summary>
        /// Each time factor is derived from the one before: 24 × 365.25 = 8766 hours, 60 × 8766 =
        /// 525960 minutes and 60 × 525960 = 31557600 seconds per "yr". Converting 1 "day" to "hr"
        /// gives 1 / 365.25 × 8766 = 24.
        /// </summary>
        internal static readonly double DaysPerYear = 365.25;
        internal static readonly double HoursPerYear = 24 * DaysPerYear;
        internal static readonly double MinutesPerYear = 60 * HoursPerYear;
        internal static readonly double SecondsPerYear = 60 * MinutesPerYear;

        //time
        internal static readonly UnitEntry[] TimeUnits = new UnitEntry[9]
        {
            new UnitEntry("yr", 1.0),
            new UnitEntry("day", DaysPerYear),
            new UnitEntry("d", DaysPerYear),
            new UnitEntry("hr", HoursPerYear),
            new UnitEntry("mn", MinutesPerYear),
            new UnitEntry("min", MinutesPerYear),
            new UnitEntry("sec", SecondsPerYear),
            new UnitEntry("s", SecondsPerYear),
            new UnitEntry()
        };

        /// <summary>
        /// In PressureUnits, "p" and "P" carry the same factor 1.0 as "Pa". "Pa" is matched exactly
        /// before any prefix split is tried, so its leading "P" is not read as a prefix.
        /// </summary>
        internal static readonly double AtmospherePerPascal = 9.869233E-06;
        internal static readonly double MillimetreMercuryPerPascal = 0.00750061708;
        internal static readonly double TorrPerPascal = 0.0075006168270417;

        //pressure
        internal static readonly UnitEntry[] PressureUnits = new UnitEntry[8]
        {
            new UnitEntry("Pa", 1.0),
            new UnitEntry("atm", AtmospherePerPascal),
            new UnitEntry("mmHg", MillimetreMercuryPerPascal),
            new UnitEntry("p", 1.0),
            new UnitEntry("at", AtmospherePerPascal),
            new UnitEntry("Torr", TorrPerPascal),
            new UnitEntry("P", 1.0),
            new UnitEntry()
        };

        //mass
        internal static readonly double SlugPerGram = 6.85217658567918E-05;
        /// <summary>
        /// These factors fill MassUnits, each giving the count of its unit per one "g", the entry
        /// with factor 1.0.
        /// </summary>
        internal static readonly double PoundMassPerGram = 0.002204622915;
        internal static readonly double AtomicMassUnitPerGram = 6.02214179421676E+23;
        internal static readonly double OuncePerGram = 0.035273972;
        internal static readonly double GrainPerGram = 15.4323583529414;
        internal static readonly double HundredweightPerGram = 2.20462262184878E-05;
        internal static readonly double UkHundredweightPerGram = 1.96841305522212E-05;
        internal static readonly double StonePerGram = 0.00015747304441777;
        internal static readonly double ShortTonPerGram = 1.10231131092439E-06;
        internal static readonly double LongTonPerGram = 9.84206527611061E-07;

        /// <summary>
        /// The declared length must equal the number of initializers, sentinel included. Adding a
        /// row without raising the size does not compile.
        /// </summary>
        internal static readonly UnitEntry[] MassUnits = new UnitEntry[16]
        {
            new UnitEntry("g", 1.0),
            new UnitEntry("sg", SlugPerGram),
            new UnitEntry("lbm", PoundMassPerGram),
            new UnitEntry("u", AtomicMassUnitPerGram),
            new UnitEntry("ozm", OuncePerGram),
            new UnitEntry("grain", GrainPerGram),
            new UnitEntry("cwt", HundredweightPerGram),
            new UnitEntry("shweight", HundredweightPerGram),
            new UnitEntry("uk_cwt", UkHundredweightPerGram),
            new UnitEntry("hweight", UkHundredweightPerGram),
            new UnitEntry("stone", StonePerGram),
            new UnitEntry("ton", ShortTonPerGram),
            new UnitEntry("uk_ton", LongTonPerGram),
            new UnitEntry("LTON", LongTonPerGram),
            new UnitEntry("brton", LongTonPerGram),
            new UnitEntry()
        };

        /// <summary>
        /// Multipliers for MetricPrefixes, which FindUnit uses as its prefix table; a prefixed
        /// source unit is multiplied by this value and a prefixed target unit is divided by it.
        /// </summary>
        internal static readonly double Yotta = 1E+24;
        internal static readonly double Zetta = 1E+21;
        internal static readonly double Exa = 1E+18;
        internal static readonly double Peta = 1E+15;
        internal static readonly double Tera = 1E+12;
        internal static readonly double Giga = 1E+09;
        internal static readonly double Mega = 1E+06;
        internal static readonly double Kilo = 1000.0;
        internal static readonly double Hecto = 100.0;
        internal static readonly double Deca = 10.0;
        internal static readonly double Deci = 0.1;
        internal static readonly double Centi = 0.01;
        internal static readonly double Milli = 0.001;
        internal static readonly double Micro = 1E-06;
        internal static readonly double Nano = 1E-09;
        internal static readonly double Pico = 1E-12;
        internal static readonly double Femto = 1E-15;
        internal static readonly double Atto = 1E-18;
        internal static readonly double Zepto = 1E-21;
        internal static readonly double Yocto = 1E-24;

        //SI PREFIX
        internal static readonly UnitEntry[] MetricPrefixes = new UnitEntry[]
        {
            new UnitEntry("Y", Yotta),
            new UnitEntry("Z", Zetta),
            new UnitEntry("E", Exa),
            new UnitEntry("P", Peta),
            new UnitEntry("T", Tera),
            new UnitEntry("G", Giga),
            new UnitEntry("M", Mega),
            new UnitEntry("k", Kilo),
            new UnitEntry("h", Hecto),
            new UnitEntry("e", Deca),
            new UnitEntry("d", Deci),
            new UnitEntry("c", Centi),
            new UnitEntry("m", Milli),
            new UnitEntry("u", Micro),
            new UnitEntry("n", Nano),
            new UnitEntry("p", Pico),
            new UnitEntry("f", Femto),
            new UnitEntry("a", Atto),
            new UnitEntry("z", Zepto),
            new UnitEntry("y", Yocto),
            new UnitEntry()
        };

        /// <summary>
        /// Length factors count each unit per one "m". The ft, yd and mi values are chained from
        /// InchPerMetre by 12, 3 and 1760, so changing InchPerMetre changes all four.
        /// </summary>
        internal static readonly double NauticalMilePerMetre = 0.0005399568034557236;

        //distance
        internal static readonly double InchPerMetre = 39.37007874015748;
        internal static readonly double FootPerMetre = InchPerMetre / 12.0;
        internal static readonly double YardPerMetre = FootPerMetre / 3.0;
        internal static readonly double MilePerMetre = YardPerMetre / 1760.0;
        internal static readonly double AngstromPerMetre = 10000000000.0;
        internal static readonly double PicaPointPerMetre = 2834.645669;
        internal static readonly double KilometrePerMetre = 0.001;
        internal static readonly double EllPerMetre = 0.874890638670166;
        internal static readonly double LightYearPerMetre = 1.05700083402462E-16;
        internal static readonly double ParsecPerMetre = 3.24077928966473E-17;
        internal static readonly double PicaEmPerMetre = 236.220472440945;
        internal static readonly double SurveyMilePerMetre = 0.00062136994949495;

        /// <summary>
        /// Rows such as "mi", "m", "ft" and "pc" begin with a letter that is also a prefix name.
        /// Because FindUnit tries exact names first, "mi" is read as a whole unit and not as a
        /// prefix plus "i".
        /// </summary>
        internal static readonly UnitEntry[] LengthUnits = new UnitEntry[17]
        {
            new UnitEntry("m", 1.0),
            new UnitEntry("mi", MilePerMetre),
            new UnitEntry("Nmi", NauticalMilePerMetre),
            new UnitEntry("in", InchPerMetre),
            new UnitEntry("ft", FootPerMetre),
            new UnitEntry("yd", YardPerMetre),
            new UnitEntry("ang", AngstromPerMetre),
            new UnitEntry("Pica", PicaPointPerMetre),
            new UnitEntry("km", KilometrePerMetre),
            new UnitEntry("ell", EllPerMetre),
            new UnitEntry("ly", LightYearPerMetre),
            new UnitEntry("parsec", ParsecPerMetre),
            new UnitEntry("pc", ParsecPerMetre),
            new UnitEntry("Picapt", PicaPointPerMetre),
            new UnitEntry("pica", PicaEmPerMetre),
            new UnitEntry("survey_mi", SurveyMilePerMetre),
            new UnitEntry()
        };

        //area
        internal static readonly UnitEntry[] AreaUnits = new UnitEntry[26]
        {
            new UnitEntry("uk_acre", 1.0),
            new UnitEntry("us_acre", 0.999996000004),
            new UnitEntry("ang^2", 4.0468564224E+23),
            new UnitEntry("ang2", 4.0468564224E+23),
            new UnitEntry("ar", 40.468564224),
            new UnitEntry("ft2", 43560.0),
            new UnitEntry("ft^2", 43560.0),
            new UnitEntry("ha", 0.40468564224),
            new UnitEntry("in2", 6272640.0),
            new UnitEntry("in^2", 6272640.0),
            new UnitEntry("ly2", 4.52135342619881E-29),
            new UnitEntry("ly^2", 4.52135342619881E-29),
            new UnitEntry("m2", 4046.8564224),
            new UnitEntry("m^2", 4046.8564224),
            new UnitEntry("Morgen", 1.61874256896),
            new UnitEntry("mi2", 0.0015625),
            new UnitEntry("mi^2", 0.0015625),
            new UnitEntry("Nmi2", 0.0011798745452934),
            new UnitEntry("Nmi^2", 0.0011798745452934),
            new UnitEntry("Picapt2", 3.251736576E+10),
            new UnitEntry("Pica2", 3.251736576E+10),
            new UnitEntry("Pica^2", 3.251736576E+10),
            new UnitEntry("Picapt^2", 3.251736576E+10),
            new UnitEntry("yd2", 4840.0),
            new UnitEntry("yd^2", 4840.0),
            new UnitEntry()
        };

        /// <summary>
        /// Converting 16 "bit" to "byte" gives 16 × 1 / 1 × 0.125 / 1 = 2.
        /// </summary>
        internal static readonly UnitEntry[] DataUnits = new UnitEntry[3]
        {
            new UnitEntry("bit", 1.0),
            new UnitEntry("byte", 0.125),
            new UnitEntry()
        };

        //speed
        internal static readonly UnitEntry[] SpeedUnits = new UnitEntry[8]
        {
            new UnitEntry("admkn", 1.0),
            new UnitEntry("kn", 1.000639309),
            new UnitEntry("m/h", 1853.184),
            new UnitEntry("m/hr", 1853.184),
            new UnitEntry("m/s", 0.514773333333333),
            new UnitEntry("m/sec", 0.514773333333333),
            new UnitEntry("mph", 1.15151515151515),
            new UnitEntry()
        };

        /// <summary>
        /// Whole unit strings that FindUnit must never split into a prefix plus a unit. They are
        /// compared against the entire input, not against its tail after a prefix.
        /// </summary>
        private static readonly string[] ExcludedPrefixUnits = new string[]
        {
            "cup", "mmHg", "J", "sec", "cel", "kel", "hh", "Wh", "wh", "flb", "BTU"
        };

        /// <summary>
        /// Scans the whole list without stopping early; any entry that compares equal through
        /// context.h turns the result false.
        /// </summary>
        private static bool AllowsPrefix(string str, InvariantFormats context)
        {
            var result = true;
            foreach (var nv in ExcludedPrefixUnits)
            {
                if (context.h.Compare(str, nv) == 0)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// convert
        /// </summary>
        internal static bool ConvertUnits(UnitEntry[] from, UnitEntry[] to, string s1,
            string s2, double @in, ref double @out, InvariantFormats context)
        {
            // d2 and d3 receive the unit factors of s1 and s2, and d1 and d0 receive their prefix
            // multipliers, which are 1.0 when there is no prefix.
            double d2 = 0.0;
            double d1 = 0.0;
            double d3;
            double d0 = 0.0;
            d3 = 0.0;

            // Either name failing to resolve returns false and leaves out unchanged.
            if (!FindUnit(from, to, s1, ref d2, ref d1, context))
            {
                return false;
            }

            if (!FindUnit(from, to, s2, ref d3, ref d0, context))
            {
                return false;
            }

            // Guards the two divisors. Table factors are non-zero, and the null-named sentinel row
            // is never matched, so this check covers only unexpected zero factors.
            if (d2 == 0.0 || d0 == 0.0)
            {
                return false;
            }

            // Divides by the source unit factor to reach the table's base unit, then multiplies by
            // the target unit factor. The prefix scales the source up and the target down.
            // Converting 3 with d1 = 0.001 and all other factors 1 gives 0.003.
            @out = @in * d1 / d2 * d3 / d0;

            return true;
        }

        private static bool FindUnit(UnitEntry[] from, UnitEntry[] to, string str,
            ref double a1, ref double a2, InvariantFormats context)
        {
            // a2 is reset to 1.0 so an unprefixed match leaves ConvertUnits with a neutral
            // multiplier.
            a2 = 1.0;
            var prefixFound = false;
            var counter = 0;
            // An exact, case-sensitive name match wins before any prefix is considered. The scan
            // depends on the table ending in a null-named row; without it the loop runs past the
            // end of the array.
            for (; from[counter].Name != null; counter++)
            {
                if (str.Equals(from[counter].Name))
                {
                    a1 = from[counter].Factor;
                    return true;
                }
            }

            // Compares only the first character of str with the first character of each prefix
            // name. The loop does not break, so if several entries matched, the last one's factor
            // would be kept. str must be non-null; an exact-match miss on null already fails at
            // str.Equals.
            if (to != null)
            {
                counter = 0;
                for (; to[counter].Name != null; counter++)
                {
                    if (context.h.Compare(str, 0, 1, to[counter].Name, 0, 1, CompareOptions.None) == 0
                        && AllowsPrefix(str, context))
                    {
                        a2 = to[counter].Factor;
                        prefixFound = true;
                    }
                }
            }

            // Looks up the rest of str, from index 1, through StringHelper.CompareRange against
            // each unit name. A match counts only when a prefix was found and the whole string is
            // not one of ExcludedPrefixUnits.
            counter = 0;
            for (; from[counter].Name != null; counter++)
            {
                if (prefixFound && StringHelper.CompareRange(str, 1, from[counter].Name, 0, from[counter].Name.Length, CompareOptions.None, context) == 0
                    && AllowsPrefix(str, context))
                {
                    a1 = from[counter].Factor;
                    return true;
                }
            }

            // Reached when there is no exact name and no prefix plus known unit; a2 may already
            // hold a prefix factor, but ConvertUnits discards it on false.
            return false;
        }

        /* Bessel function Kn(x) */
        internal static double BesselK(int n, double x)
        {
            double k, factorial, coefficient, denominator, power, negQuarter, term, sum;
            double quarterX2, scale, twoOverX, logTerm, psiK, psiN, result;
            double mu, odd, eightX, count, numerator, magnitude, previous;
            int i, order;
            // Only the absolute order is used afterwards, so negative n yields the same value as
            // its positive counterpart.
            if (n < 0)
            {
                order = -n;
            }
            else
            {
                order = n;
            }

            // Orders above 31 and non-positive x are not evaluated; OverflowValue is returned
            // instead.
            if (order > 31)
            {
                return OverflowValue;
            }

            if (x <= 0.0)
            {
                return OverflowValue;
            }

            // For x up to 9.55 the result is built from the series form of Kn: a finite sum for
            // the negative powers of x, plus an infinite sum weighted by digamma values and a
            // logarithm.
            if (!(x > 9.55))
            {
                /* Power series for small x */
                result = 0.0;
                quarterX2 = 0.25 * x * x;
                factorial = 1.0;
                psiN = 0.0;
                scale = 1.0;
                twoOverX = 2.0 / x;

                // After this loop, factorial holds order! and psiN holds ψ(order) = −γ + 1 + 1/2 +
                // … + 1/(order−1). For order 3, factorial = 6 and psiN = −γ + 1.5.
                if (order > 0)
                {
                    psiN = -EulerGamma;
                    k = 1.0;
                    for (i = 1; i < order; i++)
                    {
                        psiN += 1.0 / k;
                        k += 1.0;
                        factorial *= k;
                    }

                    // scale becomes (2/x)^order, one factor of 2/x here and one per pass of the
                    // loop below, and the finite-sum result is later multiplied by it.
                    scale = twoOverX;
                    if (order == 1)
                    {
                        result = 1.0 / x;
                    }
                    else
                    {
                        // coefficient/denominator runs through (order−1−i)!/i! while power is
                        // (−x²/4)^i, giving the finite sum ½·Σ
                        // (order−1−i)!/i!·(−x²/4)^i·(2/x)^order. For order 1 that sum is just 1/x,
                        // set directly above.
                        coefficient = factorial / order;
                        denominator = 1.0;
                        sum = coefficient;
                        negQuarter = -quarterX2;
                        power = 1.0;
                        for (i = 1; i < order; i++)
                        {
                            coefficient /= order - i;
                            denominator *= i;
                            power *= negQuarter;
                            term = coefficient * power / denominator;
                            sum += term;
                            // Both checks test whether the next addition or multiplication would
                            // pass OverflowValue and return OverflowValue before it can.
                            if (OverflowValue - Math.Abs(term) < Math.Abs(sum))
                            {
                                return OverflowValue;
                            }

                            if (twoOverX > 1.0 && OverflowValue / twoOverX < scale)
                            {
                                return OverflowValue;
                            }

                            scale *= twoOverX;
                        }

                        sum *= 0.5;
                        term = Math.Abs(sum);

                        // The same overflow test is applied in both directions before the final
                        // product sum × scale.
                        if (scale > 1.0 && OverflowValue / scale < term)
                        {
                            return OverflowValue;
                        }

                        if (term > 1.0 && OverflowValue / term < scale)
                        {
                            return OverflowValue;
                        }

                        result = sum * scale;
                    }
                }

                // Each series term is weighted by ψ(k+1) + ψ(order+k+1) − 2·ln(x/2). psiK and psiN
                // hold the two digamma values, and logTerm holds the logarithm.
                logTerm = 2.0 * Math.Log(0.5 * x);
                psiK = -EulerGamma;
                if (order == 0)
                {
                    psiN = psiK;
                    term = 1.0;
                }
                else
                {
                    psiN += 1.0 / order;
                    term = 1.0 / factorial;
                }

                // The first term is (ψ(1) + ψ(order+1) − logTerm) / order!; each later term
                // multiplies by (x²/4) / (k·(k+order)), the ratio between successive terms
                // (x/2)^(2k)/(k!·(order+k)!).
                sum = (psiK + psiN - logTerm) * term;
                k = 1.0;
                do
                {
                    term *= quarterX2 / (k * (k + order));
                    psiK += 1.0 / k;
                    psiN += 1.0 / (k + order);
                    sum += (psiK + psiN - logTerm) * term;
                    k += 1.0;
                } while (Math.Abs(term / sum) > MachineEpsilon);

                // Dividing by scale, which is (2/x)^order, supplies the (x/2)^order factor of the
                // infinite sum, and the sign flip below applies (−1)^order.
                sum = 0.5 * sum / scale;
                if ((order & 1) != 0)
                {
                    sum = -sum;
                } /* Negate if n is odd */

                result += sum;
                return result;
            }

            /* Asymptotic expansion for large x */
            if (x > Math.Log(OverflowValue))
            {
                // e^(−x) would underflow beyond ln(double.MaxValue), about 709.78, so the result
                // is taken as 0.
                return 0.0;
            }

            // Asymptotic series Σ Π (μ − (2j−1)²) / (j!·(8x)^j) with μ = 4·order². odd walks 1, 3,
            // 5, … and count walks j.
            k = order;
            mu = 4.0 * k * k;
            odd = 1.0;
            eightX = 8.0 * x;
            count = 1.0;
            term = 1.0;
            sum = term;

            previous = OverflowValue;
            i = 0;
            do
            {
                numerator = mu - odd * odd;
                term = term * numerator / (count * eightX);
                magnitude = Math.Abs(term);
                // Once at least order terms are in and a term grows in magnitude, the asymptotic
                // series has started to diverge, so summing stops before that term is added.
                if (i >= order && magnitude > previous)
                {
                    break;
                }

                previous = magnitude;
                sum += term;
                count += 1.0;
                odd += 2.0;
                i++;
            } while (Math.Abs(term / sum) > MachineEpsilon);

            // Scales the sum by e^(−x)·√(π/(2x)).
            result = Math.Exp(-x) * Math.Sqrt(Math.PI / (2.0 * x)) * sum;
            return result;
        }

        /* Bessel function Yn(x) by recurrence */
        internal static double BesselY(int n, double x)
        {
            double next, previous, current, twoK;
            int k, sign;

            // Y of order −n equals (−1)^n times Y of order n, so a negative odd order only flips
            // the sign of the order-n result.
            if (n < 0)
            {
                n = -n;
                if ((n & 1) == 0)
                {
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
            }
            else
            {
                sign = 1;
            }

            // Orders 0 and 1 go straight to BesselY0 and BesselY1, which handle x ≤ 0 themselves.
            if (n == 0)
            {
                return sign * BesselY0(x);
            }

            if (n == 1)
            {
                return sign * BesselY1(x);
            }

            // Orders of 2 and above with non-positive x return −OverflowValue before the
            // recurrence starts.
            if (x <= 0.0)
            {
                return -OverflowValue;
            }

            /* iterate upwards */
            previous = BesselY0(x);
            // Upward recurrence Y(k+1) = (2k/x)·Y(k) − Y(k−1), seeded with Y0 and Y1. For n = 2
            // one pass gives 2·Y1/x − Y0; for n = 3 a second pass uses twoK = 4.
            current = BesselY1(x);
            k = 1;
            twoK = 2 * k;
            do
            {
                next = twoK * current / x - previous;
                previous = current;
                current = next;
                twoK += 2.0;
                k++;
            } while (k < n);

            return sign * next;
        }

        /* Y0 Bessel function */
        internal static double BesselY0(double x)
        {
            double w, z, p, q, angle;

            // The coefficients are boxed doubles in object arrays, and the evaluators unbox them
            // with a (double) cast. An entry written as an integer literal would box an int and
            // make that cast throw InvalidCastException. The arrays are rebuilt on every call.
            object[] pNumerator = new object[7]
            {
                0.0007969367292973471, 0.08283523921074408, 1.239533716464143,
                5.447250030587687, 8.74716500199817, 5.303240382353949, 1.0
            };

            object[] pDenominator = new object[7]
            {
                0.0009244088105588637, 0.08562884743544745, 1.2535274390105895,
                5.470977403304171, 8.761908832370695, 5.306052882353947, 1.0
            };

            object[] qNumerator = new object[8]
            {
                -0.011366383889846916, -1.2825271867050931,
                -19.553954425773597, -93.20601521237683, -177.68116798048806,
                -147.07750515495118, -51.41053267665993, -6.050143506007285
            };

            object[] qDenominator = new object[7]
            {
                64.3178256118178, 856.4300259769806, 3882.4018360540163,
                7240.467741956525, 5930.727011873169, 2062.0933166032783,
                242.0057402402914
            };

            object[] seriesNumerator = new object[8]
            {
                15592.436785523574, -1.466392959039716E+07, 5.435264770518765E+09,
                -9.821360657179115E+11, 8.75906394395367E+13, -3.466283033847297E+15,
                4.4273326857256984E+16, -1.8495080043698668E+16
            };

            object[] seriesDenominator = new object[7]
            {
                1041.2835366425984, 626107.330137135, 2.6891963339381415E+08,
                8.64002487103935E+10, 2.0297961275010555E+13, 3.1715775284297505E+15,
                2.5059625617265306E+17
            };

            // Up to 5, Y0 is a rational function of x² plus (2/π)·ln(x)·J0(x). A numerator of
            // degree 7 reads all eight seriesNumerator entries; the monic denominator reads seven.
            if (x <= 5.0)
            {
                if (x <= 0.0)
                {
                    return -OverflowValue;
                }

                z = x * x;
                w = EvaluatePolynomial(z, seriesNumerator, 7) / EvaluateMonicPolynomial(z, seriesDenominator, 7);
                w += TwoOverPi * Math.Log(x) * BesselJ0(x);
                return w;
            }

            // Above 5, the result is √(2/π)/√x · (P·sin(x − π/4) + (5/x)·Q·cos(x − π/4)), with P
            // and Q rational functions of 25/x².
            w = 5.0 / x;
            z = 25.0 / (x * x);
            p = EvaluatePolynomial(z, pNumerator, 6) / EvaluatePolynomial(z, pDenominator, 6);
            q = EvaluatePolynomial(z, qNumerator, 7) / EvaluateMonicPolynomial(z, qDenominator, 7);
            angle = x - PiOver4;
            return (p * Math.Sin(angle) + w * q * Math.Cos(angle)) * SqrtTwoOverPi / Math.Sqrt(x);
        }

        /* Y1 Bessel function */
        internal static double BesselY1(double x)
        {
            double w, z, p, q, angle;

            // Same layout as BesselY0; the p and q arrays hold the same values that BesselJ1 uses.
            object[] qNumerator = new object[8]
            {
                0.05108625947501766, 4.982138729512334, 75.82382841325453,
                366.7796093601508, 710.8563049989261, 597.4896124006136,
                211.68875710057213, 25.207020585802372
            };

            object[] qDenominator = new object[7]
            {
                74.23732770356752, 1056.4488603826283, 4986.410583376536,
                9562.318924047562, 7997.041604473507, 2826.1927851763908,
                336.0936078106983
            };

            object[] pNumerator = new object[7]
            {
                0.0007621256162081731, 0.07313970569409176, 1.1271960812968493,
                5.112079511468076, 8.424045901417724, 5.214515986823615, 1.0
            };

            object[] pDenominator = new object[7]
            {
                0.0005713231280725487, 0.06884559087544954, 1.105142326340617,
                5.073863861286015, 8.399855543276042, 5.209828486823619, 1.0
            };

            object[] seriesNumerator = new object[6]
            {
                1.2632047479017804E+09, -6.473558763791603E+11, 1.1450951154182373E+14,
                -8.127702555013251E+15, 2.024394757135949E+17, -7.788771962659501E+17
            };

            object[] seriesDenominator = new object[8]
            {
                594.3015923461282, 235564.09294306856, 7.348119444597217E+07,
                1.8760131610870617E+10, 3.8823127749623857E+12, 6.205577271469538E+14,
                6.871410873553005E+16, 3.9727060811656064E+18
            };

            // Up to 5, Y1 is x times a rational function of x², plus (2/π)·(J1(x)·ln x − 1/x).
            // Non-positive x returns −OverflowValue first.
            if (x <= 5.0)
            {
                if (x <= 0.0)
                {
                    return -OverflowValue;
                }

                z = x * x;
                w = x * (EvaluatePolynomial(z, seriesNumerator, 5) / EvaluateMonicPolynomial(z, seriesDenominator, 8));
                w += TwoOverPi * (BesselJ1(x) * Math.Log(x) - 1.0 / x);

                return w;
            }

            // Above 5, the same amplitude-and-phase form as BesselY0 is used, with phase x − 3π/4
            // and z = (5/x)².
            w = 5.0 / x;
            z = w * w;
            p = EvaluatePolynomial(z, pNumerator, 6) / EvaluatePolynomial(z, pDenominator, 6);
            q = EvaluatePolynomial(z, qNumerator, 7) / EvaluateMonicPolynomial(z, qDenominator, 7);
            angle = x - ThreePiOver4;
            return (p * Math.Sin(angle) + w * q * Math.Cos(angle)) * SqrtTwoOverPi / Math.Sqrt(x);
        }

        /* J0 Bessel function */
        internal static double BesselJ0(double x2)
        {
            // The p and q arrays hold the same values as BesselY0's, since both large-x forms
            // share P and Q; they differ only in using cos and sin differently.
            object[] pNumerator = new object[7]
            {
                0.0007969367292973471, 0.08283523921074408, 1.239533716464143,
                5.447250030587687, 8.74716500199817, 5.303240382353949, 1.0
            };

            object[] pDenominator = new object[7]
            {
                0.0009244088105588637, 0.08562884743544745, 1.2535274390105895,
                5.470977403304171, 8.761908832370695, 5.306052882353947, 1.0
            };

            object[] qNumerator = new object[8]
            {
                -0.011366383889846916, -1.2825271867050931,
                -19.553954425773597, -93.20601521237683, -177.68116798048806,
                -147.07750515495118, -51.41053267665993, -6.050143506007285
            };

            object[] qDenominator = new object[7]
            {
                64.3178256118178, 856.4300259769806, 3882.4018360540163,
                7240.467741956525, 5930.727011873169, 2062.0933166032783,
                242.0057402402914
            };

            // Multiplying the rational part by (z − x4)·(z − x5) makes the small-x result exactly
            // zero at z = x4 and z = x5.
            double x4 = 5.783185962946784;
            double x5 = 30.471262343662087; //Z1,Z2

            object[] seriesNumerator = new object[4]
            {
                -4.794432209782018E+09, 1.9561749194655657E+12,
                -2.4924834436096772E+14, 9.708622510473064E+15
            };

            object[] seriesDenominator = new object[8]
            {
                499.563147152651, 173785.4016763747, 4.844096583399621E+07,
                1.1185553704535683E+10, 2.112775201154892E+12, 3.1051822985742256E+14,
                3.1812195594320496E+16, 1.7108629408104315E+18
            };

            double piOver4 = 0.7853981633974483;
            double sqrtTwoOverPi = 0.7978845608028654;

            // The function is even in its argument, so a negative input is folded onto its
            // absolute value.
            if (x2 < 0.0)
            {
                x2 = -x2;
            }

            double w, z;
            if (x2 <= 5.0)
            {
                z = x2 * x2;
                // Below 1E-5 only the first two series terms, 1 − x²/4, are kept.
                if (x2 < 1.0E-5)
                {
                    return 1.0 - z / 4.0;
                }

                return (z - x4) * (z - x5) * EvaluatePolynomial(z, seriesNumerator, 3) /
                       EvaluateMonicPolynomial(z, seriesDenominator, 8);
            }

            // Above 5, the result is √(2/π)/√x · (P·cos(x − π/4) − (5/x)·Q·sin(x − π/4)), with P
            // and Q rational functions of 25/x².
            w = 5.0 / x2;
            double q = 25.0 / (x2 * x2);
            double p = EvaluatePolynomial(q, pNumerator, 6) / EvaluatePolynomial(q, pDenominator, 6);
            q = EvaluatePolynomial(q, qNumerator, 7) / EvaluateMonicPolynomial(q, qDenominator, 7);
            double angle = x2 - piOver4;
            return (p * Math.Cos(angle) - w * q * Math.Sin(angle)) * sqrtTwoOverPi / Math.Sqrt(x2);
        }

        /* J1 Bessel function */
        internal static double BesselJ1(double x2)
        {
            // Same structure as BesselJ0, with its own small-x coefficients and the large-x P and
            // Q shared with BesselY1.
            object[] seriesNumerator = new object[4]
            {
                -8.999712257055594E+08, 4.5222829799819403E+11,
                -7.274942452218183E+13, 3.682957328638529E+15
            };

            object[] seriesDenominator = new object[8]
            {
                620.8364781180543, 256987.25675774884, 8.351467914319493E+07,
                2.215115954797925E+10, 4.749141220799914E+12, 7.843696078762359E+14,
                8.952223361846274E+16, 5.322786203326801E+18
            };

            object[] qNumerator = new object[8]
            {
                0.05108625947501766, 4.982138729512334, 75.82382841325453,
                366.7796093601508, 710.8563049989261, 597.4896124006136,
                211.68875710057213, 25.207020585802372
            };

            object[] qDenominator = new object[7]
            {
                74.23732770356752, 1056.4488603826283, 4986.410583376536,
                9562.318924047562, 7997.041604473507, 2826.1927851763908,
                336.0936078106983
            };

            object[] pNumerator = new object[7]
            {
                0.0007621256162081731, 0.07313970569409176, 1.1271960812968493,
                5.112079511468076, 8.424045901417724, 5.214515986823615, 1.0
            };

            object[] pDenominator = new object[7]
            {
                0.0005713231280725487, 0.06884559087544954, 1.105142326340617,
                5.073863861286015, 8.399855543276042, 5.209828486823619, 1.0
            };

            // x3 and x4 hold the same values as SqrtTwoOverPi and ThreePiOver4; x5 and x6 are the
            // values of z at which the small-x product is forced to zero.
            double x5 = 14.681970642123893;
            double x6 = 49.2184563216946;
            double ax, z, q, angle;
            double x3 = 0.7978845608028654;
            double x4 = 2.356194490192345;

            // The absolute value is used only to pick the branch; the small-x branch keeps the
            // signed argument.
            ax = x2;
            if (x2 < 0.0)
            {
                ax = -x2;
            }

            if (ax <= 5.0)
            {
                // The result is x times an even function of x, so J1 at −x is the negative of J1
                // at x in this branch.
                z = x2 * x2;
                ax = EvaluatePolynomial(z, seriesNumerator, 3) / EvaluateMonicPolynomial(z, seriesDenominator, 8);
                ax = ax * x2 * (z - x5) * (z - x6);
                return ax;
            }

            // ax is reused here as 5/x, and the result uses phase x − 3π/4.
            ax = 5.0 / x2;
            z = ax * ax;
            double p = EvaluatePolynomial(z, pNumerator, 6) / EvaluatePolynomial(z, pDenominator, 6);
            q = EvaluatePolynomial(z, qNumerator, 7) / EvaluateMonicPolynomial(z, qDenominator, 7);
            angle = x2 - x4;
            return (p * Math.Cos(angle) - ax * q * Math.Sin(angle)) * x3 / Math.Sqrt(x2);
        }

        /* Polynomial evaluators */
        /* evaluates polynomial of degree N */
        internal static double EvaluatePolynomial(double x, object[] a, int n)
        {
            // Horner evaluation with coefficients highest degree first: a[0]·x^n + … + a[n],
            // reading n+1 entries. With a = {2, 3, 4}, n = 2 and x = 10, p goes 2 → 23 → 234. The
            // do-while body runs at least once, so n must be at least 1.
            double p;
            int i;
            int dv = 0;
            p = (double) a[dv++];
            i = n;
            do
            {
                p = p * x + (double) a[dv++];
                --i;
            } while (i > 0);

            return p;
        }

        /* evaluates polynomial of degree N, assuming A[n-1] = 1.0 */
        internal static double EvaluateMonicPolynomial(double x, object[] a, int n)
        {
            // Treats the leading coefficient as 1 without storing it, reading only n entries: x^n
            // + a[0]·x^(n−1) + … + a[n−1]. With a = {3, 4}, n = 2 and x = 10, p goes 13 → 134. The
            // do-while body runs at least once, so n must be at least 2.
            double p;
            int i;
            int dv = 0;
            p = x + (double) a[dv++]; /* Avoid p = 1.0 * x ... */
            i = n - 1; /* ... and assume an extra (n+1)'th coef.  */
            do
            {
                p = p * x + (double) a[dv++];
                --i;
            } while (i > 0);

            return p;
        }

        #region internal static Hex

        internal static long ParseBaseTwosComplement(string str, int rx, out int length)
        {
            // Numbers are ten digits wide in base rx: mask is rx^10 and s is half of it. A parsed
            // value at or above s is taken as negative by subtracting mask, so for rx = 16,
            // "FFFFFFFFFF" is 16^10 − 1 and becomes −1.
            var mask = (long) Math.Pow(rx, 10.0);

            var s = mask >> 1;
            var my = 0L;
            length = 0;
            for (var z = 0; z < str.Length; z++)
            {
                int cu = 0;
                if ('0' <= str[z] && str[z] <= '9')
                    cu = str[z] - '0';
                else if ('A' <= str[z] && str[z] <= 'F')
                    cu = str[z] - 'A' + 10;
                else if ('a' <= str[z] && str[z] <= 'f')
                    cu = str[z] - 'a' + 10;
                else
                    break;

                // Parsing stops at the first character that is not a digit of base rx, so "12G" in
                // base 16 yields 18 with length 2. length tells callers how many leading
                // characters were consumed.
                if (cu < 0 || rx <= cu)
                    break;

                my = my * rx + cu;
                length++;
            }

            // In base 2, "1111111111" is 1023, which is at least s = 512, so it becomes 1023 −
            // 1024 = −1.
            if (s <= my)
                my -= mask;

            return my;
        }

        internal static string FormatBaseTwosComplement(long c, long rx, long u)
        {
            // Inverse of ParseBaseTwosComplement: a negative c gets rx^10 added, giving its
            // ten-digit complement, so −1 in base 16 becomes "FFFFFFFFFF".
            var sb = new StringBuilder();
            if (c < 0)
                c += (long) Math.Pow(rx, 10.0);

            // Each remainder is inserted at the front, so digits come out most significant first,
            // and values 10–15 print as A–F. For c = 0 the loop does not run and only the padding
            // below produces output.
            while (c > 0)
            {
                var mod = c % rx;

                if (0 <= mod && mod <= 9)
                    sb.Insert(0, "" + (char) ('0' + mod));
                else if (10 <= mod && mod <= 15)
                    sb.Insert(0, "" + (char) ('A' + (mod - 10)));

                c /= rx;
            }

            // Left-pads with zeros to at least u characters: 10 in base 2 with u = 8 gives
            // "00001010". When c is 0 and u is 0 or less, the result is an empty string.
            while (sb.Length < u)
                sb.Insert(0, "0");

            return sb.ToString();
        }

        #endregion
    }
}
