/*
 * Defines an exception type that adds nothing to the base Exception: it has no message, properties
 * or extra data.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations {
	internal class ActionNotConfirmedException : Exception
	{
		public ActionNotConfirmedException () : base()
		{
		}
	}
}
