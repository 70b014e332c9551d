/*
 * Makes a date editor's alternate text follow changes to its display fields as well as segment
 * actions. Each change to the DisplayFields collection re-picks the alternate text to show, and
 * outside editing shows or hides the holder.
 */
namespace GrapeCity.Win.Views
{
    using System.ComponentModel;
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class DateDisplayAlternateTextManager : DisplayAlternateTextManager
    {
        public DateDisplayAlternateTextManager(DateEditor owner, DisplayPanel alternateTextHolder)
            : base(owner, alternateTextHolder)
        {
            owner.DisplayFields.CollectionChanged += new CollectionChangeEventHandler(DisplayFields_CollectionChanged);
        }

        private void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            this.CheckConditionToShowAlternateText();

            // While editing, the holder's visibility is left as it is; only the choice of
            // alternate text changes.
            if (this.Owner.IsEditing == false)
            {
                if (this.AlternateTextHolder.IsEmpty == false)
                {
                    this.AlternateTextHolder.Show();
                }
                else
                {
                    this.AlternateTextHolder.Hide();
                }
            }
        }
    }
}
