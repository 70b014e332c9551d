using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>A rule that smart printing tries, in the order of the sheet's PrintInfo.SmartPrintRules.</summary>
    public abstract class SmartPrintRule
    {
    }

    /// <summary>Widens the columns to their text.</summary>
    public class BestFitColumnRule : SmartPrintRule
    {
    }

    /// <summary>Turns the page to landscape.</summary>
    public class LandscapeRule : SmartPrintRule
    {
    }

    /// <summary>Scales the sheet down.</summary>
    public class ScaleRule : SmartPrintRule
    {
    }

    /// <summary>Takes a larger paper.</summary>
    public class SmartPaperRule : SmartPrintRule
    {
    }

    /// <summary>The smart print rules of a sheet's PrintInfo.</summary>
    public class SmartPrintRulesCollection : Collection<SmartPrintRule>
    {
    }

    public partial class PrintInfo
    {
        /// <summary>The rules that smart printing tries, in order.</summary>
        public SmartPrintRulesCollection SmartPrintRules { get; set; } = new SmartPrintRulesCollection();
    }
}
