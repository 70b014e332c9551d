using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The grid's skin: the skins that come with the grid, and the grid's own when it is none of them; OK gives the
    /// chosen one to the grid.
    /// </summary>
    public class SpreadSkinsForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly ListBox skins = new ListBox { Width = 200, Height = 120 };

        public SpreadSkinsForm(RalraNo spread) : base("SpreadSkins")
        {
            this.spread = spread;
            for (int i = 0; i < DefaultSpreadSkins.Count; i++)
                skins.Items.Add(new Item(DefaultSpreadSkins.GetAt(i)));
            if (spread.Skin != null && !DefaultSpreadSkins.Contains(spread.Skin))
                skins.Items.Add(new Item(spread.Skin));
            skins.SelectedItem = skins.Items.Cast<Item>().FirstOrDefault(item => item.Skin == spread.ActiveSkin);
            AddField("Skins", skins);
        }

        protected override bool Apply()
        {
            if (!(skins.SelectedItem is Item item))
                return false;
            spread.Skin = item.Skin;
            return true;
        }

        private sealed class Item
        {
            public Item(SpreadSkin skin) { Skin = skin; }
            public SpreadSkin Skin { get; }
            // a skin without a name shows the resource name of the default skin
            public override string ToString() => Skin.Name ?? "DefaultSpreadSkin";
        }
    }
}
