using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Address and SubAddress combine as "Address#SubAddress" for navigation; Type is fixed at
    /// construction.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Hyperlink : IEquatable<Hyperlink>
    {
        /// <summary>
        /// _insertedOrder is the sort key used by HyperlinkComparer; _visited and Type are not
        /// copied by CopyTo.
        /// </summary>
        internal bool _visited;
        private HyperlinkType _type;
        internal int _insertedOrder;
        private string _address;
        private string _screenTip;
        private string _subAddress;

        public Hyperlink(HyperlinkType type)
        {
            _type = type;
        }

        internal void CopyTo(Hyperlink target)
        {
            target.Address = this.Address;
            target.SubAddress = this.SubAddress;
            target.ScreenTip = this.ScreenTip;
        }

        public HyperlinkType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Null or empty Address gives SubAddress alone, e.g. Address "a.xlsx", SubAddress
        /// "Sheet1!A1" gives "a.xlsx#Sheet1!A1".
        /// </summary>
        public string NavigationAddress
        {
            get
            {
                if (!String.IsNullOrEmpty(Address))
                    return String.IsNullOrEmpty(SubAddress) ? Address : (Address + '#' + SubAddress);
                else
                    return SubAddress;
            }
        }

        internal string BuildTextToDisplay()
        {
            if (!String.IsNullOrEmpty(Address))
                return String.IsNullOrEmpty(SubAddress) ? Address : (Address + '#' + SubAddress);
            else
                return SubAddress;
        }

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        public string EmailSubject
        {
            get
            {
                string address = this.Address;
                if (address == null)
                    return null;
                Uri result;
                // For an absolute mailto URI only the unescaped query is searched; any other
                // address is searched as raw text.
                if (Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out result)
                    && result.IsAbsoluteUri && result.Scheme == Uri.UriSchemeMailto)
                {
                    address = Uri.UnescapeDataString(result.Query);
                }
                // "&subject=" is tried before "?subject=", so a subject that is not the first
                // parameter is still found. Both markers are 9 characters long, so one length
                // works for either.
                int start = address.IndexOf("&subject=", StringComparison.OrdinalIgnoreCase);
                if (start < 0)
                    start = address.IndexOf("?subject=", StringComparison.OrdinalIgnoreCase);
                if (start >= 0)
                    return address.Substring(start + "?subject=".Length);
                else
                    return null;
            }
            set
            {
                // Throws when Address is null or not an absolute URI; non-mailto addresses are
                // left unchanged.
                var uri = new System.Uri(this.Address);
                if (uri.Scheme == Uri.UriSchemeMailto)
                {
                    // Rebuilds the address from user and host, so the new subject replaces any
                    // other query parameters.
                    this.Address = $"{Uri.UriSchemeMailto}{Uri.SchemeDelimiter}{uri.UserInfo}@{uri.Host}?subject={Uri.EscapeDataString(value)}";
                }
            }
        }

        public string ScreenTip
        {
            get
            {
                return _screenTip;
            }
            set
            {
                _screenTip = value;
            }
        }

        public string SubAddress
        {
            get
            {
                return _subAddress;
            }
            set
            {
                _subAddress = value;
            }
        }

        public bool Equals(Hyperlink other)
        {
            // Reference equality only: two links with the same addresses are not equal.
            return this == other;
        }
    }


    internal class HyperlinkComparer : System.Collections.Generic.IComparer<int>
    {
        private Hyperlink[] _hyperlinks;
        internal HyperlinkComparer(Hyperlink[] hyperlinks)
        {
            _hyperlinks = hyperlinks;
        }

        int System.Collections.Generic.IComparer<int>.Compare(int x, int y)
        {
            // Subtraction is safe only while insertion orders stay small enough that the
            // difference cannot overflow int.
            return _hyperlinks[x]._insertedOrder - _hyperlinks[y]._insertedOrder;
        }
    }
}
