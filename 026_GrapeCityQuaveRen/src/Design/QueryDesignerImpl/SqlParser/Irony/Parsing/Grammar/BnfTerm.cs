using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Data;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.SpecialActionsHints;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar
{
    /// <summary>Describes the type of terms that do not report a syntax error for an incomplete input at the end of file. </summary>
    internal enum TermReportGroupType
    {
        /// <summary>Normal behavior - report error </summary>
        Normal = 0,
        /// <summary>Do not report any expected terms; for ex., comments, whitespace,unmatched terminators. </summary>
        DoNotReport = 1,
        /// <summary>Show as 'operator' in expected terms </summary>
        Operator = 2
    }

    /// <summary>Associativity is a grammar term property used to resolve the shift-reduce conflict when parser constructs LALR automata. </summary>
    internal enum Associativity
    {
        /// <summary>
        /// Left groups a-b-c as (a-b)-c, and Right groups it as a-(b-c).
        /// </summary>
        Left,
        Right,
        /// <summary>
        /// Neutral sets no grouping either way.
        /// </summary>
        Neutral
    }

    /// <summary>Provides features required by samples for GrammarExplorer sample.</summary>
    /// <remarks>
    /// It is strongly recommended to implement the samples in the language that is being defined, and to use CodeOutline terminal to mark the sample text 
    /// in your grammar. This is done to simplify the task of developing your language - you have the same language for implementing and
    /// for samples as well.
    /// However the text marked with CodeOutline in grammar can be the minority of the sample (or there may be no such text at all).
    /// In these cases you should implement this interface in your grammar to return appropriate sample texts.
    /// Note that for Irony, Owner of the samples is a grammar, not terminal, and therefore implementation of interface and its method
    /// belongs with a grammar class.
    /// </remarks>
    internal interface ICanRunSample
    {
        /// <summary>Returns a text representing the sample, as a string with embedded newlines. </summary>
        /// <param name="args">Arguments for additional customization of sample - options to use, number of entities and 
        /// so on. The exact format and content 
        /// of the string is implementation-specific - it depends on the markup inside samples you provide in grammar.</param>
        /// <remarks>
        /// Usually you provide in grammar samples marked with CodeOutline terminal - in this case you simply
        /// return the string of marked sample (depending on arguments, if applicable).
        /// </remarks>
        /// <returns>Sample as string with embedded newlines.</returns>
        string RunSample(RunSampleArgs args);
    }

    /// <summary>Describes the level of grammar error detected when analyzing grammar.</summary>
    /// <remarks>
    /// Grammar analyzer creates a GrammarError object for all issues it may find, 
    /// assigning one of the values from this enum to GrammarError.Level field.
    /// </remarks>
    internal enum GrammarErrorLevel
    {
        /// <summary>
        /// Values rise from NoError (0) to InternalError (5). A test such as level &gt;= Conflict
        /// depends on this order, so new levels must be inserted by rank.
        /// </summary>
        NoError,
        Info,
        Warning,
        Conflict,
        Error,
        /// <summary>Internal error like an initialization error.</summary>
        InternalError
    }
}
