/*
 * Provides a collection editor for CharBoxInfo items by specializing BaseCollectionEditor. It adds
 * only a fixed form caption and a parameterless constructor.
 */
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GrapeCity.Win.Spread.InputMan.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    public class CharBoxInfoCollectionCollectionEditor : BaseCollectionEditor<CharBoxInfo>
    {
        public override string GetFormText()
        {
            // The same fixed caption string is returned on every call.
            return "CharBoxInfo Collection Editor";
        }

        public CharBoxInfoCollectionCollectionEditor()
        {
        }
    }
}
