using System;
using System.Collections.ObjectModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The parts a grid scroll bar shows, in order, by name ("BackwardLineButton", "ThumbTrack", "ForwardLineButton" ...),
    /// made from the names separated by commas.
    /// </summary>
    public class FpScrollBarButtonCollection : Collection<string>
    {
        public FpScrollBarButtonCollection(string buttons)
        {
            foreach (string name in buttons.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                Add(name.Trim());
        }
    }
}
