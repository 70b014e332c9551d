/*
 * Auto-correction contract: word-to-correction lookup, delimiter set, on/off switch and an event.
 */
namespace VelneNo.Editor
{
    internal interface IAutoCorrect
    {
        event AutoCorrectEvent AutoCorrect;

        bool HasAutoCorrection(string word, out string correctWord);

        char[] AutoCorrectDelimiters { get; set; }
        bool AutoCorrection { get; set; }
    }
}
