using GrapeCity.Win.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The fields editor of <see cref="GcIPAddress"/>: the address's number fields (0-255 for IPv4, hexadecimal up to
    /// FFFF for IPv6) between '.' or ':' literal fields, which GcIPAddress puts in; the number fields spin by the
    /// editor's spin settings.
    /// </summary>
    internal class IPAddressEditor : FieldsEditor
    {
        private Spin _spin;

        protected override FieldCollection CreateFields()
        {
            return new IPAddressFieldCollection(this);
        }

        protected override SegmentsActionExecutor CreateSegmentsActionExecutor()
        {
            return new SegmentsActionExecutor(new Segments());
        }

        internal override Spin Spin
        {
            get { return _spin ?? (_spin = new Spin()); }
        }
    }
}
