/*
 * Tests text against a character format. The validator creates one composite filter and one
 * CharFormater. Setting Format passes the string to the formater, which rebuilds its character
 * cache and may hand the format to that same filter. CharStore later reads that filter when
 * CheckFormat enumerates the text elements.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Text.Filters;

    internal class CharFormatValidator
    {
        private TextCompositeFilter2012 _filter;
        private CharFormater _formater;
        private CharFormat _owner;

        public CharFormatValidator(CharFormat owner)
        {
            this._owner = owner;
            this._filter = new TextCompositeFilter2012();
            this._formater = new CharFormater(this);
        }

        public bool CheckFormat(string text)
        {
            // Null or empty text passes without building a store.
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            CharStore store = new CharStore(this, text);
            foreach (string str in store)
            {
                if (this._formater.Check(str))
                {
                    store.Count++;
                }
            }
            // The Count getter returns the store's valid counter, which rises once for each
            // element the filter accepted as it was read, so this is true only when every text
            // element passed.
            return (store.Count == store.TextElementList.Count);
        }

        public TextCompositeFilter2012 Filter
        {
            get
            {
                return this._filter;
            }
        }

        public CharFormater Formater
        {
            get
            {
                return this._formater;
            }
        }

        public string Format
        {
            get
            {
                return this._formater.Format;
            }
            set
            {
                this._formater.Format = value;
            }
        }
    }
}
