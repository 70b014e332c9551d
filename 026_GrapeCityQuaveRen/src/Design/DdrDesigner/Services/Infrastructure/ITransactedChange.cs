/*
 * A disposable change that can be swapped and then told it completed or rolled back.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal interface ITransactedChange : IDisposable
    {
        void Swap();

        void OnChangeComplete();

        void OnChangeRollback();
    }
}
