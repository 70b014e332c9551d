/*
 * Declares a parameterless event that is raised when the model changes.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress
{
    internal interface INotifyModelChanged
    {
        event Action ModelChanged;
    }
}
