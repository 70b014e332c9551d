/*
 * Load-completion handler shape: a sender plus plain EventArgs.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document {
    public delegate void LoadCompletedEventHandler(object sender, EventArgs e);
}
