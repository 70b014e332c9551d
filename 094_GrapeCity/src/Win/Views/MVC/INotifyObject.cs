/*
 * Raises ObjectChanged; Browsable(false) keeps that event off property grids.
 */
using System.ComponentModel;

namespace GrapeCity.Win.Views.MVC
{
    internal interface INotifyObject
    {
        [Browsable(false)]
        event ObjectChangedEventHandler ObjectChanged;
    }
}
