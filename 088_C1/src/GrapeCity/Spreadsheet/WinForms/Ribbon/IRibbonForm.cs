/*
 * Two callbacks that both receive ExecuteCommandEventArgs, one for a command's execution and one
 * for its completion.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public interface IRibbonForm
    {
        void OnExecuteCommand(object sender, ExecuteCommandEventArgs e);
        void OnExecuteCommandCompleted(object sender, ExecuteCommandEventArgs e);
    }
}
