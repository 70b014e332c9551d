using System;
using System.IO;
using System.Reflection;
using System.Threading;
using EditorKeyboardHook = GrapeCity.Win.Core.KeyboardHook;
using EditorHookBase = GrapeCity.Win.Core.LocalHookBase;
using GrapeCity.Win.Views;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // The address box editor's parts feed one another from the postal data (KEN_ALL.DAT written beside the tests, as in
    // AddressLookupTests): a prefecture typed fills the cities, a city the towns, and a town with a postal code shows the
    // block number part and gives the editor its ZipCode.
    // The editor listens to the thread's keyboard hook, which Mono can't install (kernel32/user32): the test puts a hook
    // into the thread's slot that counts as installed, so the editor takes it as it finds it, and takes that mark off
    // again before the editor is disposed.
    public class AddressBoxEditorTests
    {
        private static readonly FieldInfo HookHandle = typeof(EditorHookBase).GetField("_hHook", BindingFlags.Instance | BindingFlags.NonPublic);

        [Fact]
        public void ChoosingPrefectureCityAndTownFillsTheNextPartsAndTheZipCode()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KEN_ALL.DAT");
            AddressLookupTests.WriteDataFile(path, false);
            try
            {
                var hook = new EditorKeyboardHook();
                HookHandle.SetValue(hook, new IntPtr(1));
                Thread.SetData(Thread.GetNamedDataSlot(EditorKeyboardHook.DataSlotName), hook);
                var editor = new AddressBoxEditor();
                try
                {
                    // the fields are measured through gdi32, which Mono lacks: no layout
                    editor.SuspendLayout();
                    var prefecture = new AddressBoxRegionInfoField();
                    var city = new AddressBoxRegionInfoField();
                    var town = new AddressBoxRegionInfoField();
                    var area = new AddressBoxRegionInfoField();
                    var block = new AddressBoxBlockCodeField();
                    editor.Fields.AddRange(new Field[] { prefecture, new AddressBoxSeparatorField(" "), city, new AddressBoxSeparatorField(" "),
                        town, new AddressBoxSeparatorField(" "), area, new AddressBoxSeparatorField(" "), block });

                    Assert.Equal(new[] { "東京都" }, prefecture.Items);
                    prefecture.Text = "東京都";
                    Assert.Equal(new[] { "千代田区" }, city.Items);
                    Assert.True(city.Visible);

                    city.Text = "千代田区";
                    Assert.Contains("千代田", town.Items);
                    town.Text = "千代田";
                    Assert.Equal("1000001", editor.ZipCode);
                    Assert.True(block.Visible);

                    // a read-only part stays shown
                    prefecture.ReadOnly = true;
                    Assert.True(prefecture.Visible);
                }
                finally
                {
                    // not disposed: the editor's Dispose lets go of the IME font through gdi32, which Mono lacks
                    HookHandle.SetValue(hook, IntPtr.Zero);
                }
            }
            finally
            {
                Thread.SetData(Thread.GetNamedDataSlot(EditorKeyboardHook.DataSlotName), null);
                File.Delete(path);
            }
        }
    }
}
