/*
 * Which of the wizard form's buttons a page wants enabled; pages combine them with |.
 */
using System;

namespace Jalvinor.Windows.Forms.Wizard
{
	[Flags]
	public enum WizardButtons
	{
		None = 0,
		Back = 1,
		Next = 2,
		Finish = 4,
		Cancel = 8
	}
}
