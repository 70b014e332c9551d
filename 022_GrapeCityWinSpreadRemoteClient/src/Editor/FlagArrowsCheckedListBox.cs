using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Drop-down list of the single-bit flags of an enum type, checked where the edited value holds them.
    /// </summary>
    internal class FlagArrowsCheckedListBox : CheckedListBox
    {
        private Type _enumType;

        public FlagArrowsCheckedListBox()
        {
            CheckOnClick = true;
        }

        /// <summary>
        /// Setting fills the list from the value's enum type; getting combines the checked flags.
        /// </summary>
        public Enum EnumValue
        {
            get
            {
                int value = 0;
                foreach (FlagArrowsItem item in CheckedItems)
                {
                    value |= item.value;
                }
                return (Enum)Enum.ToObject(_enumType, value);
            }
            set
            {
                _enumType = value.GetType();
                var composite = new FlagArrowsItem(Convert.ToInt32(value), value.ToString());
                Items.Clear();
                foreach (Enum member in Enum.GetValues(_enumType))
                {
                    var item = new FlagArrowsItem(Convert.ToInt32(member), member.ToString());
                    if (item.value != 0 && item.IsFlag)
                    {
                        Items.Add(item, item.IsMemberFlag(composite));
                    }
                }
            }
        }
    }
}
