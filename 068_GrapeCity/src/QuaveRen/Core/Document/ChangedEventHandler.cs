/*
 * Plain change-notification handler with a sender and EventArgs.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document {
    public delegate void ChangedEventHandler(object sender, EventArgs e);
}
