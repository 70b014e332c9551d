/*
 * Runnable command tied to an owner of type T, raising OwnerChanged.
 */
using System;

namespace GrapeCity.Win.Views
{
    internal interface ICommand<T>
    {
        T Owner { get; set; }
        void Run();
        event EventHandler OwnerChanged;
    }
}
