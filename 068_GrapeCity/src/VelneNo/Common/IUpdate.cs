/*
 * Update-suspension contract whose begin, end, disable and enable calls each return an int, with
 * UpdateCount alongside.
 */
namespace VelneNo.Common
{
    internal interface IUpdate
    {
        // Methods
        int BeginUpdate();
        int DisableUpdate();
        int EnableUpdate();
        int EndUpdate();
        void Update();

        // Properties
        int UpdateCount { get; }
    }
}
