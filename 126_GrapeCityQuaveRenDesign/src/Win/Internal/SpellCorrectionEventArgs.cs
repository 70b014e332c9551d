/*
 * Event arguments carrying a word, a suggested replacement and a flag telling whether a correction
 * exists, all exposed as public fields.
 */
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.CodeCompletion;
using VelneNo.Editor.TextSource;
using System;
using System.Windows.Forms;
using System.Resources;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	#region Events
	class SpellCorrectionEventArgs : EventArgs
	{
		public SpellCorrectionEventArgs()
		{
		}

		public string Word, CorrectWord;
		public bool HasCorrection;
	}
	#endregion Events
}
