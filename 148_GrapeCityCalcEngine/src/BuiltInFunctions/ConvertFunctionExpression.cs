using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// CONVERT(number, from_unit, to_unit): converts between units of one kind (mass, distance,
    /// time, pressure, force, energy, power, magnetism, temperature, volume, area, information,
    /// speed). Metric units take decimal prefixes (kg, mm, GHz-style), information units binary ones
    /// too (kibyte); m2/m^2 and m3/m^3 square and cube the prefix.
    /// </summary>
    internal sealed class ConvertFunctionExpression : ThreeArgumentsFunctionExpression
    {
        private enum Kind { Mass, Distance, Time, Pressure, Force, Energy, Power, Magnetism, Temperature, Volume, Area, Information, Speed }

        private struct Unit
        {
            internal Kind Kind;
            internal double Factor;
            internal bool Prefixable;
            internal bool BinaryPrefixable;
            internal int Power;
        }

        private static readonly Dictionary<string, Unit> Units = CreateUnits();

        private static readonly Dictionary<string, double> Prefixes = new Dictionary<string, double>
        {
            { "Y", 1E24 }, { "Z", 1E21 }, { "E", 1E18 }, { "P", 1E15 }, { "T", 1E12 }, { "G", 1E9 }, { "M", 1E6 }, { "k", 1E3 },
            { "h", 1E2 }, { "da", 1E1 }, { "e", 1E1 }, { "d", 1E-1 }, { "c", 1E-2 }, { "m", 1E-3 }, { "u", 1E-6 }, { "n", 1E-9 },
            { "p", 1E-12 }, { "f", 1E-15 }, { "a", 1E-18 }, { "z", 1E-21 }, { "y", 1E-24 },
        };

        private static readonly Dictionary<string, double> BinaryPrefixes = new Dictionary<string, double>
        {
            { "Yi", Math.Pow(2, 80) }, { "Zi", Math.Pow(2, 70) }, { "Ei", Math.Pow(2, 60) }, { "Pi", Math.Pow(2, 50) },
            { "Ti", Math.Pow(2, 40) }, { "Gi", Math.Pow(2, 30) }, { "Mi", Math.Pow(2, 20) }, { "ki", Math.Pow(2, 10) },
        };

        public ConvertFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        private static Dictionary<string, Unit> CreateUnits()
        {
            var units = new Dictionary<string, Unit>(StringComparer.Ordinal);
            void Add(Kind kind, double factor, bool prefixable, params string[] names)
            {
                foreach (var name in names)
                    units[name] = new Unit { Kind = kind, Factor = factor, Prefixable = prefixable, Power = 1 };
            }
            void AddPower(Kind kind, double factor, bool prefixable, int power, params string[] names)
            {
                foreach (var name in names)
                    units[name] = new Unit { Kind = kind, Factor = factor, Prefixable = prefixable, Power = power };
            }
            // mass, in grams
            Add(Kind.Mass, 1, true, "g");
            Add(Kind.Mass, 14593.9029372064, false, "sg");
            Add(Kind.Mass, 453.59237, false, "lbm");
            Add(Kind.Mass, 1.66053886E-24, true, "u");
            Add(Kind.Mass, 28.349523125, false, "ozm");
            Add(Kind.Mass, 0.06479891, false, "grain");
            Add(Kind.Mass, 45359.237, false, "cwt", "shweight");
            Add(Kind.Mass, 50802.34544, false, "uk_cwt", "lcwt", "hweight");
            Add(Kind.Mass, 6350.29318, false, "stone");
            Add(Kind.Mass, 907184.74, false, "ton");
            Add(Kind.Mass, 1016046.9088, false, "uk_ton", "LTON", "brton");
            // distance, in meters
            Add(Kind.Distance, 1, true, "m");
            Add(Kind.Distance, 1609.344, false, "mi");
            Add(Kind.Distance, 1852, false, "Nmi");
            Add(Kind.Distance, 0.0254, false, "in");
            Add(Kind.Distance, 0.3048, false, "ft");
            Add(Kind.Distance, 0.9144, false, "yd");
            Add(Kind.Distance, 1E-10, true, "ang");
            Add(Kind.Distance, 1.143, false, "ell");
            Add(Kind.Distance, 9.4607304725808E15, true, "ly");
            Add(Kind.Distance, 3.08567758128155E16, true, "parsec", "pc");
            Add(Kind.Distance, 0.0254 / 72, false, "Picapt", "Pica");
            Add(Kind.Distance, 0.0254 / 6, false, "pica");
            Add(Kind.Distance, 1609.34721869444, false, "survey_mi");
            // time, in seconds
            Add(Kind.Time, 31557600, false, "yr");
            Add(Kind.Time, 86400, false, "day", "d");
            Add(Kind.Time, 3600, false, "hr");
            Add(Kind.Time, 60, false, "mn", "min");
            Add(Kind.Time, 1, true, "sec", "s");
            // pressure, in pascals
            Add(Kind.Pressure, 1, true, "Pa", "p");
            Add(Kind.Pressure, 101325, true, "atm", "at");
            Add(Kind.Pressure, 133.322, true, "mmHg");
            Add(Kind.Pressure, 6894.75729316836, false, "psi");
            Add(Kind.Pressure, 133.322368421053, false, "Torr");
            // force, in newtons
            Add(Kind.Force, 1, true, "N");
            Add(Kind.Force, 1E-5, true, "dyn", "dy");
            Add(Kind.Force, 4.4482216152605, false, "lbf");
            Add(Kind.Force, 0.00980665, true, "pond");
            // energy, in joules
            Add(Kind.Energy, 1, true, "J");
            Add(Kind.Energy, 1E-7, true, "e");
            Add(Kind.Energy, 4.184, true, "c");
            Add(Kind.Energy, 4.1868, true, "cal");
            Add(Kind.Energy, 1.602176487E-19, true, "eV", "ev");
            Add(Kind.Energy, 2684519.53769617, false, "HPh", "hh");
            Add(Kind.Energy, 3600, true, "Wh", "wh");
            Add(Kind.Energy, 1.3558179483314, false, "flb");
            Add(Kind.Energy, 1055.05585262, false, "BTU", "btu");
            // power, in watts
            Add(Kind.Power, 745.69987158227, false, "HP", "h");
            Add(Kind.Power, 735.49875, false, "PS");
            Add(Kind.Power, 1, true, "W", "w");
            // magnetism, in teslas
            Add(Kind.Magnetism, 1, true, "T");
            Add(Kind.Magnetism, 1E-4, true, "ga");
            // temperature: kelvin (others in ToKelvin)
            Add(Kind.Temperature, 0, false, "C", "cel", "F", "fah", "Rank", "Reau");
            Add(Kind.Temperature, 1, true, "K", "kel");
            // volume, in cubic meters
            Add(Kind.Volume, 4.92892159375E-6, false, "tsp");
            Add(Kind.Volume, 5E-6, false, "tspm");
            Add(Kind.Volume, 1.478676478125E-5, false, "tbs");
            Add(Kind.Volume, 2.95735295625E-5, false, "oz");
            Add(Kind.Volume, 2.365882365E-4, false, "cup");
            Add(Kind.Volume, 4.73176473E-4, false, "pt", "us_pt");
            Add(Kind.Volume, 5.6826125E-4, false, "uk_pt");
            Add(Kind.Volume, 9.46352946E-4, false, "qt");
            Add(Kind.Volume, 1.1365225E-3, false, "uk_qt");
            Add(Kind.Volume, 3.785411784E-3, false, "gal");
            Add(Kind.Volume, 4.54609E-3, false, "uk_gal");
            Add(Kind.Volume, 1E-3, true, "l", "L", "lt");
            Add(Kind.Volume, 0.158987294928, false, "barrel");
            Add(Kind.Volume, 0.03523907016688, false, "bushel");
            Add(Kind.Volume, 2.8316846592, false, "GRT", "regton");
            Add(Kind.Volume, 1.13267386368, false, "MTON");
            AddPower(Kind.Volume, 1E-10, true, 3, "ang3", "ang^3");
            AddPower(Kind.Volume, 0.3048, false, 3, "ft3", "ft^3");
            AddPower(Kind.Volume, 0.0254, false, 3, "in3", "in^3");
            AddPower(Kind.Volume, 9.4607304725808E15, true, 3, "ly3", "ly^3");
            AddPower(Kind.Volume, 1, true, 3, "m3", "m^3");
            AddPower(Kind.Volume, 1609.344, false, 3, "mi3", "mi^3");
            AddPower(Kind.Volume, 0.9144, false, 3, "yd3", "yd^3");
            AddPower(Kind.Volume, 1852, false, 3, "Nmi3", "Nmi^3");
            AddPower(Kind.Volume, 0.0254 / 72, false, 3, "Picapt3", "Picapt^3", "Pica3", "Pica^3");
            // area, in square meters
            Add(Kind.Area, 4046.8564224, false, "uk_acre");
            Add(Kind.Area, 4046.87260987425, false, "us_acre");
            Add(Kind.Area, 100, true, "ar");
            Add(Kind.Area, 10000, false, "ha");
            Add(Kind.Area, 2500, false, "Morgen");
            AddPower(Kind.Area, 1E-10, true, 2, "ang2", "ang^2");
            AddPower(Kind.Area, 0.3048, false, 2, "ft2", "ft^2");
            AddPower(Kind.Area, 0.0254, false, 2, "in2", "in^2");
            AddPower(Kind.Area, 9.4607304725808E15, true, 2, "ly2", "ly^2");
            AddPower(Kind.Area, 1, true, 2, "m2", "m^2");
            AddPower(Kind.Area, 1609.344, false, 2, "mi2", "mi^2");
            AddPower(Kind.Area, 1852, false, 2, "Nmi2", "Nmi^2");
            AddPower(Kind.Area, 0.0254 / 72, false, 2, "Picapt2", "Picapt^2", "Pica2", "Pica^2");
            AddPower(Kind.Area, 0.9144, false, 2, "yd2", "yd^2");
            // information, in bits
            units["bit"] = new Unit { Kind = Kind.Information, Factor = 1, Prefixable = true, BinaryPrefixable = true, Power = 1 };
            units["byte"] = new Unit { Kind = Kind.Information, Factor = 8, Prefixable = true, BinaryPrefixable = true, Power = 1 };
            // speed, in meters per second
            Add(Kind.Speed, 0.514773333333333, false, "admkn");
            Add(Kind.Speed, 1852.0 / 3600, false, "kn");
            Add(Kind.Speed, 1.0 / 3600, true, "m/h", "m/hr");
            Add(Kind.Speed, 1, true, "m/s", "m/sec");
            Add(Kind.Speed, 0.44704, false, "mph");
            return units;
        }

        /// <summary>
        /// Finds a unit, with a prefix when the unit takes one; the factor includes the prefix
        /// (squared or cubed for area and volume units).
        /// </summary>
        private static bool TryGetUnit(string name, out Unit unit, out double factor, out string baseName)
        {
            baseName = name;
            if (Units.TryGetValue(name, out unit))
            {
                factor = unit.Power == 1 ? unit.Factor : Math.Pow(unit.Factor, unit.Power);
                return true;
            }
            foreach (var prefixes in new[] { BinaryPrefixes, Prefixes })
            {
                foreach (var prefix in prefixes)
                {
                    if (name.Length > prefix.Key.Length && name.StartsWith(prefix.Key, StringComparison.Ordinal)
                        && Units.TryGetValue(name.Substring(prefix.Key.Length), out unit)
                        && (prefixes == BinaryPrefixes ? unit.BinaryPrefixable : unit.Prefixable))
                    {
                        baseName = name.Substring(prefix.Key.Length);
                        factor = Math.Pow(unit.Factor * prefix.Value, unit.Power);
                        return true;
                    }
                }
            }
            factor = 0;
            return false;
        }

        private static double ToKelvin(string unit, double value, double factor)
        {
            switch (unit)
            {
                case "C": case "cel": return value + 273.15;
                case "F": case "fah": return (value - 32) * 5 / 9 + 273.15;
                case "Rank": return value * 5 / 9;
                case "Reau": return value * 1.25 + 273.15;
            }
            return value * factor;
        }

        private static double FromKelvin(string unit, double kelvin, double factor)
        {
            switch (unit)
            {
                case "C": case "cel": return kelvin - 273.15;
                case "F": case "fah": return (kelvin - 273.15) * 9 / 5 + 32;
                case "Rank": return kelvin * 9 / 5;
                case "Reau": return (kelvin - 273.15) / 1.25;
            }
            return kelvin / factor;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double number = context.GetValue(startIndex).GetNumber(context);
            string from = context.GetValue(startIndex + 1).GetText(context);
            string to = context.GetValue(startIndex + 2).GetText(context);
            if (context.Error != CalcError.None)
                return;
            if (!TryGetUnit(from, out var fromUnit, out double fromFactor, out string fromName)
                || !TryGetUnit(to, out var toUnit, out double toFactor, out string toName)
                || fromUnit.Kind != toUnit.Kind)
            {
                context.Error = CalcError.NotAvailable;
                return;
            }
            if (fromUnit.Kind == Kind.Temperature)
                result.SetValue(context, FromKelvin(toName, ToKelvin(fromName, number, fromFactor), toFactor));
            else
                result.SetValue(context, number * fromFactor / toFactor);
        }
    }
}
