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
    // again afterwards.
    public class AddressBoxEditorTests
    {
        private static readonly FieldInfo HookHandle = typeof(EditorHookBase).GetField("_hHook", BindingFlags.Instance | BindingFlags.NonPublic);

        // Runs the body with an address box editor of the nine parts (prefecture, city, town, area, each with its separator,
        // and the block number) over the test's postal data.
        private static void WithEditor(Action<AddressBoxEditor, AddressBoxRegionInfoField[], AddressBoxBlockCodeField> body)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KEN_ALL.DAT");
            AddressLookupTests.WriteDataFile(path, false);
            var hook = new EditorKeyboardHook();
            try
            {
                HookHandle.SetValue(hook, new IntPtr(1));
                Thread.SetData(Thread.GetNamedDataSlot(EditorKeyboardHook.DataSlotName), hook);
                var editor = new AddressBoxEditor();
                // the fields are measured through gdi32, which Mono lacks: no layout
                editor.SuspendLayout();
                var regions = new[] { new AddressBoxRegionInfoField(), new AddressBoxRegionInfoField(), new AddressBoxRegionInfoField(), new AddressBoxRegionInfoField() };
                var block = new AddressBoxBlockCodeField();
                editor.Fields.AddRange(new Field[] { regions[0], new AddressBoxSeparatorField(" "), regions[1], new AddressBoxSeparatorField(" "),
                    regions[2], new AddressBoxSeparatorField(" "), regions[3], new AddressBoxSeparatorField(" "), block });
                body(editor, regions, block);
                // not disposed: the editor's Dispose lets go of the IME font through gdi32, which Mono lacks
            }
            finally
            {
                HookHandle.SetValue(hook, IntPtr.Zero);
                Thread.SetData(Thread.GetNamedDataSlot(EditorKeyboardHook.DataSlotName), null);
                File.Delete(path);
            }
        }

        [Fact]
        public void ChoosingPrefectureCityAndTownFillsTheNextPartsAndTheZipCode()
        {
            WithEditor((editor, regions, block) =>
            {
                AddressBoxRegionInfoField prefecture = regions[0], city = regions[1], town = regions[2];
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
            });
        }

        [Fact]
        public void TheDropDownOfAFilteredPartOffersTheMatchingItemsAndTakesTheChoiceAsItsItem()
        {
            WithEditor((editor, regions, block) =>
            {
                regions[0].Text = "東京都";
                regions[1].Text = "千代田区";
                AddressBoxRegionInfoField town = regions[2];
                IInternalDropDown dropDown = town;
                Assert.Equal(new[] { "千代田", "皇居外苑" }, dropDown.DropDownItems);

                // the reading typed so far leaves the one town it starts
                town.RegionInfoSegment.FilterByCompositeReading(0, "ｺｳ");
                Assert.Equal(new[] { "皇居外苑" }, dropDown.DropDownItems);
                dropDown.SelectedIndex = 0;
                Assert.Equal("皇居外苑", town.Text);
                Assert.Equal("1000002", editor.ZipCode);

                town.ClearFiltering();
                Assert.Equal(new[] { "千代田", "皇居外苑" }, dropDown.DropDownItems);
                Assert.Equal(1, dropDown.SelectedIndex);
            });
        }
    }
}
