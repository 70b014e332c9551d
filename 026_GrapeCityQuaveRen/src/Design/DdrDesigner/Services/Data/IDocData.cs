/*
 * Document text data with reader and writer access, a settable modified flag, load state, name and
 * path, reload from a string, and events around changes, loading and saving.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
    interface IDocData : IDisposable
    {
        TextReader TextReader { get; }

        TextWriter TextWriter { get; }

        bool Modified { get; set; }

        bool IsLoaded { get; }

        string Name { get; }

        string Path { get; }

        event EventHandler DataChanged;

        event EventHandler Modifying;

        event EventHandler LoadCompleted;

        event EventHandler Saving;

        event EventHandler Saved;

        void ReloadContent(string content);
    }
}
