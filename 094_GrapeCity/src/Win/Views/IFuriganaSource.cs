/*
 * Supplies the furigana source text and the target control, raises TextSourceChanged and offers
 * preferred segments. It takes an IME device through StartEditing and UpdateImeDevice, ends with
 * EndEditing and is disposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;

namespace GrapeCity.Win.Views
{
    internal interface IFuriganaSource : IDisposable
    {
        string TextSource { get; }
        event EventHandler<TextSourceChangedEventArgs> TextSourceChanged;
        Control Target { get; }
        FuriganaSegments PreferredFuriganaSegments { get; }
        void StartEditing(Ime imeDevice);
        void EndEditing();
        void UpdateImeDevice(Ime imeDevice);
        void Initiate();
    }
}
