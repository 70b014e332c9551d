/*
 * Standard sender-plus-EventArgs handler shape, internal to this assembly.
 */
using System;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ActionEventHandler(object sender, EventArgs e);
}
