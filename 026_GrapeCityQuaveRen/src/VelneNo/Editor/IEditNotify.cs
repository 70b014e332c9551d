/*
 * Notification contract that also exposes the first and last changed indices.
 */
using System.ComponentModel;
using System.Windows.Forms;
using VelneNo.Syntax;
using VelneNo.Common;

namespace VelneNo.Editor
{
    internal interface IEditNotify : VelneNo.Common.INotify, IUpdate
    {
        int FirstChanged { get; }
        int LastChanged { get; }
    }

}
