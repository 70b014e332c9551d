/*
 * Stores an ordered list of SideButtonBaseInfo settings and turns them into live buttons.
 * InitializeEditingControl empties the target SideButtonCollection and then adds one newly
 * created, configured button per entry, in list order. Clone copies each entry through its own
 * Clone, so the flat-style appearances are not shared.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Represents information of SideButtonCollection.
    /// </summary>
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.SideButtonCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
    [MergableProperty(false)]
    [Serializable]
    public class SideButtonCollectionInfo : NamedObjectCollection<SideButtonBaseInfo>, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SideButtonCollectionInfo"/> class.
        /// </summary>
        public SideButtonCollectionInfo()
        {
        }

        internal void InitializeEditingControl(GrapeCity.Win.Views.SideButtonCollection sideButtonCollection)
        {
            SideButtonBaseInfo sideButtonInfo;
            SideButtonBase sideButton;

            // The target is emptied first, so repeated calls replace the buttons rather than
            // adding more of them.
            if (sideButtonCollection.Count > 0)
            {
                sideButtonCollection.Clear();
            }

            for (int i = 0; i < this.Count; i++)
            {
                sideButtonInfo = this[i];
                // Each entry builds its own concrete button type, copies its settings onto it, and
                // only then adds it to the collection.
                sideButton = sideButtonInfo.CreateEditingControlObject();
                sideButtonInfo.InitializeEditingControl(sideButton);
                sideButtonCollection.Add(sideButton);
            }
        }

        internal SideButtonCollectionInfo Clone()
        {
            SideButtonCollectionInfo sideButtonCollection = new SideButtonCollectionInfo();

            for (int i = 0; i < this.Count; i++)
            {
                // Each copied entry gets its own FlatButtonAppearance, but its Tag object stays
                // shared with the source.
                sideButtonCollection.Add(this[i].Clone() as SideButtonBaseInfo);
            }

            return sideButtonCollection;
        }

        #region ICloneable メンバ
        /// <summary>
        /// The ICloneable call goes to the internal Clone, so both paths produce the same per-entry
        /// copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
