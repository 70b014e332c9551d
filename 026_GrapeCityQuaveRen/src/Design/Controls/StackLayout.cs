/*
 * Declares a handler delegate that receives the sender and a new Single value.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal delegate void ValueChangedHandler(object sender, Single value);
}
