/*
 * Editor contracts for word auto-correction, per-character draw information, text source state
 * notifications, and caret creation, display and drag feedback.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using VelneNo.Common;
using VelneNo.Syntax;
using System.Windows.Forms;

namespace VelneNo.Editor
{
	internal interface IAutoCorrect
	{
		event AutoCorrectEvent AutoCorrect;
		bool AutoCorrection { get; set;}
		char[] AutoCorrectDelimiters { get; set; }
		/// <summary>
		/// Returns true when word has a replacement, handing that replacement back through
		/// correctWord.
		/// </summary>
		bool HasAutoCorrection(string word, out string correctWord);
	}

	#region IDrawInfo
	internal interface IDrawInfo
	{
		void Reset();
		string Text { get; set;}
		bool Selection { get; set;}
		short Style { get; set;}
		TextStyle TextStyle { get; set;}
		int Char { get; set;}
		int Line { get; set;}
		int GutterImage { get; set;}
		int Page {get; set;}
	}
	#endregion

	internal interface IEditNotifier : INotifier
	{
		/// <summary>
		/// Adds a state callback carrying a TextSource.NotifyState on top of the plain INotifier
		/// notification.
		/// </summary>
		void OnStateChanged(object sender, TextSource.NotifyState state);
	}

	internal interface ICaret
	{
		 void CreateCaret();
		 void DestroyCaret();
		 void ShowCaret(int x, int y);
		 Size GetCaretSize(Point position);
		 void DisplayDragCaret();
		 void HideDragCaret();
		 /// <summary>
		 /// Both flags are settable and have matching Reset methods further down.
		 /// </summary>
		 bool KeepCaretOnLostFocus { get; set;}
		 bool HideCaret { get; set;}
		 void UpdateCaret();
		 void KillFocus();
		 void ResetKeepCaretOnLostFocus();
		 void ResetHideCaret();
	}
}
