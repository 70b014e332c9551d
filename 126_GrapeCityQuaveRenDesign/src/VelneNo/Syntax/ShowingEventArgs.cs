/*
 * Carries a completion provider to event handlers, with NeedShow starting as true.
 */
using System;
using VelneNo.Syntax.CodeCompletion;

namespace VelneNo.Syntax
{
	internal class ShowingEventArgs : EventArgs
	{
		public ICodeCompletionProvider Provider;
		public bool NeedShow;
		
		public ShowingEventArgs(ICodeCompletionProvider provider)
		{
			this.Provider = provider;
			this.NeedShow = true;
		}
	}
}
