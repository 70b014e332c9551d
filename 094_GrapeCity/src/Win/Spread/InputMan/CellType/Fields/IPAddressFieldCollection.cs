/*
 * Exposes the fields of a GcIPAddress inner editor as a fixed list of wrappers. The constructor
 * walks owner.InnerEditor.Fields by index, wrapping each number field and the literal after it,
 * and ends with a final number field; the count depends on InputMode. The validate and clear hooks
 * both throw, so the list cannot be changed or emptied through them.
 */
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    internal sealed class IPAddressFieldCollection : CollectionBase<IPAddressField>
    {
        internal IPAddressFieldCollection(GcIPAddress owner)
        {
            // A null owner is refused before any of its fields are read.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // There is no default branch, so an InputMode other than these three leaves the
            // collection empty.
            switch (owner.InputMode)
            {
                case IPMode.IPv4:
                    // i takes 0, 2 and 4, giving pairs at 0/1, 2/3 and 4/5 plus the number at 6:
                    // seven items, four numbers and three literals.
                    for (int i = 0; i <= 5; i = i + 2)
                    {
                        // Items go through InnerList directly; the as casts expect the inner
                        // fields to alternate number and literal from index 0.
                        base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[i] as Win.Views.IPAddressNumberField));
                        base.InnerList.Add(new IPAddressLiteralField(owner.InnerEditor.Fields[i + 1] as Win.Views.IPAddressLiteralField));
                    }
                    base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[6] as Win.Views.IPAddressNumberField));
                    break;
                case IPMode.IPv6:
                    // i runs 0 to 12 in steps of 2, giving seven pairs plus the number at 14:
                    // fifteen items, eight numbers and seven literals.
                    for (int i = 0; i <= 13; i = i + 2)
                    {
                        base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[i] as Win.Views.IPAddressNumberField));
                        base.InnerList.Add(new IPAddressLiteralField(owner.InnerEditor.Fields[i + 1] as Win.Views.IPAddressLiteralField));
                    }
                    base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[14] as Win.Views.IPAddressNumberField));
                    break;
                case IPMode.MixedIPv6:
                    // i runs 0 to 16 in steps of 2, giving nine pairs plus the number at 18:
                    // nineteen items, ten numbers and nine literals.
                    for (int i = 0; i <= 17; i = i + 2)
                    {
                        base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[i] as Win.Views.IPAddressNumberField));
                        base.InnerList.Add(new IPAddressLiteralField(owner.InnerEditor.Fields[i + 1] as Win.Views.IPAddressLiteralField));
                    }
                    base.InnerList.Add(new IPAddressNumberField(owner.InnerEditor.Fields[18] as Win.Views.IPAddressNumberField));
                    break;
            }
        }

        /// <summary>
        /// Throws for every value, so any change that the base validates is refused.
        /// </summary>
        protected override void OnValidate(object value)
        {
            throw new InvalidOperationException(SR.GetString("IPAddressFieldCollection.OnValidate"));
        }

        /// <summary>
        /// Clearing throws too, keeping the layout built by the constructor.
        /// </summary>
        protected override void OnClear()
        {
            throw new InvalidOperationException(SR.GetString("IPAddressFieldCollection.OnClear"));
        }
    }
}
