/*
 * Passes the command-line arguments to NameCompleter and runs its action.
 */
namespace NameCompleter
{
    class Program
    {
        static void Main(string[] args)
        {
            NameCompleter completer = new NameCompleter(args);
            completer.RunAction();
        }
    }
}
