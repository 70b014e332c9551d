/*
 * Wraps one named style from the server for the collection form: Item is the proxy edited in the
 * property grid and Text is what the list box shows through ToString. The constructor rejects a
 * null text with ArgumentNullException, so FromData throws on data without text.
 */
using System;
using Microsoft.DotNet.DesignTools.Client;
using Microsoft.DotNet.DesignTools.Client.Proxies;
using GrapeCity.Win.Spread.Protocol.Endpoints;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    public class NamedStyleItem
    {
        public ObjectProxy Item { get; set; }
        public string Text { get; }

        private NamedStyleItem(ObjectProxy item, string text)
        {
            Item = item;
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public override string ToString()
        {
            return Text;
        }

        internal static NamedStyleItem FromData(NamedStyleItemData itemData)
        {
            return new NamedStyleItem((ObjectProxy)itemData.NamedStyle, itemData.Text);
        }
    }
}
