/*
 * Presents a workbook's defined names as an INames collection, hiding every entry whose Locked
 * flag is set from counting, lookup, indexing and clearing. Public indexes are positions among
 * unlocked entries only, so they shift when locked entries come before them. Add runs inside a
 * calculation scope from the sheet view state and invalidates the new name, plus its lambda entry
 * when the formula text mentions LAMBDA. FromJson replaces the unlocked names with those read from
 * JSON text, and ToJson writes the underlying collection through the workbook serializer.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using System;
    using System.IO;
    using System.Runtime.InteropServices.ComTypes;

    internal class NameCollection : INames
    {
        private readonly ISheetViewState viewState;
        private readonly INameCollection names;

        public NameCollection(INameCollection definedNames, ISheetViewState vars)
        {
            this.viewState = vars;
            this.names = definedNames;
        }

        public int Count
        {
            get
            {
                int num = 0;
                // Counts by full enumeration on every read, so the cost grows with the number of
                // names.
                foreach (ViewState2 item in this.names)
                {
                    if (!item.Locked)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

        public IName Add(string name, string refersTo)
        {
            using (this.viewState.CreateCalcScope(true, true))
            {
                this.names.Add(name, refersTo);
                this.names.Invalidate(name);
                // Case-insensitive substring test: a refersTo such as "=LAMBDA(x,x*2)" or any text
                // containing "lambda" takes the extra invalidation.
                if (refersTo.IndexOf("LAMBDA", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    this.names.InvalidateLambda(name);
                }
                return new DefinedName(this.names[name], this.names);
            }
        }

        public bool Contains(string name)
        {
            foreach (ViewState2 item in this.names)
            {
                // Names match ignoring case, and a locked entry with a matching caption counts as
                // absent.
                if (string.Equals(item.Caption, name, StringComparison.OrdinalIgnoreCase) && !item.Locked)
                {
                    return true;
                }
            }
            return false;
        }

        public IName this[string name]
        {
            get
            {

                // Throws ArgumentOutOfRangeException both for unknown names and for names that
                // exist only as locked entries.
                if (Contains(name))
                {
                    return new DefinedName(this.names[name], this.names);
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        public IName this[int index]
        {
            get
            {
                int num = 0;
                // Counts only unlocked entries: with [A, locked B, C], index 1 returns C. Negative
                // or too-large indexes fall through to the exception.
                foreach(ViewState2 definedName in names)
                {
                    if (!definedName.Locked)
                    {
                        if (num == index)
                        {
                            return new DefinedName(definedName, this.names);
                        }
                        num++;
                    }
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        public void Clear()
        {
            var definedNamesToBeRemoved = new System.Collections.Generic.HashSet<string>();
            var itemsToBeRemoved = new System.Collections.Generic.List<ViewState2>();
            foreach (ViewState2 item in this.names)
            {
                if (!item.Locked)
                {
                    itemsToBeRemoved.Add(item);
                    definedNamesToBeRemoved.Add(item.Caption);
                }
            }
            // Removal happens in a second pass, after enumeration of the collection has finished.
            foreach (ViewState2 item in itemsToBeRemoved)
            {
                this.names.RemoveItem(item);
            }
            // All removed captions are invalidated together in one call after every item is gone.
            this.names.InvalidateSet(definedNamesToBeRemoved);
        }

        public void FromJson(string json)
        {
            // Unlocked names are cleared first, so the result holds the locked entries plus
            // whatever the JSON supplies.
            Clear();

            // The text is encoded as UTF-8 and read back through a StreamReader into a Json.NET
            // text reader.
            using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
            {
                Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                WorkbookJsonSerializer.ReadDefinedNames(this.names, reader);
            }
        }
        public string ToJson()
        {
            JsonStreamWriter2 writer = JsonWriterFactory.CreateString();
            WorkbookJsonSerializer.WriteDefinedNames(this.names, writer);
            return writer.ToString();
        }
    }
}
