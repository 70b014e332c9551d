/*
 * Mutable value type holding two strings. The constructor assigns default first because a struct
 * constructor must assign every field before it can call property setters.
 */
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel
{
    internal struct StringPair
    {
        public StringPair(string first, string second)
        {
            this = default(GrapeCity.Documents.Excel.StringPair);
            this.First = first;
            this.Second = second;
        }

        public string First
        {
            get
            {
                return first;
            }
            set
            {
                this.first = value;
            }
        }

        public string Second
        {
            get
            {
                return second;
            }
            set
            {
                this.second = value;
            }
        }

        private string first;

        private string second;
    }
}
