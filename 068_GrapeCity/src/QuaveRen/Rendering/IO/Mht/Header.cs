/*
 * Holds one header as a mutable name and value pair and writes it as "Name: Value" ended by a CRLF
 * line break.
 */
namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
    class Header
    {
        string name;
        string value;

        public Header(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name { get { return name; } set { name = value; } }
        public string Value { get { return value; } set { this.value = value; } }

        public override string ToString()
        {
            return Name + ": " + Value + "\r\n";
        }
    }
}
