/*
 * Holds one wizard step: its button, the type of its page control, a title and whether it is a
 * leaf node.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal class StepDataBase
	{
		public StepDataBase( WizardStepButton stepButton, Type stepType, bool leafNode, string title ) {
			StepButton = stepButton;
			StepType = stepType;
			_vis = false;
			StepControl = null;
			Title = title;
			IsLeafNode = leafNode;
		}

		private WizardStepButton	_stepBtn;
		private Type				_stepType;
		private bool				_vis;
		private Control				_ctrl;
		private string				_title;
		private bool				_leafNode;

		public bool IsVisible { get { return _vis; } }
		public WizardStepButton StepButton { get { return _stepBtn; } private set { this._stepBtn = value; } }
		public Type StepType { get { return _stepType; } private set { this._stepType = value; } }
		/// <summary>
		/// Setting a control marks the step visible and setting null marks it hidden. The
		/// constructor starts with no control, so IsVisible begins false.
		/// </summary>
		public Control StepControl {
			get { return _ctrl; }
			set {
				this._ctrl = value;
				_vis = ( value != null );
			}
		}
		public string Title { get { return _title; } private set { this._title = value; } }
		public bool IsLeafNode { get { return _leafNode; } private set { this._leafNode = value; } }

	}
}
