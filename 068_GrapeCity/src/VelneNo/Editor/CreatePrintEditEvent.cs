/*
 * Handler signature for print-edit creation, carrying CreatePrintEditEventArgs.
 */
namespace VelneNo.Editor
{
    internal delegate void CreatePrintEditEvent(object sender, CreatePrintEditEventArgs e);
}
