using System;

namespace BeastBreaker.Shared
{
	/// <summary>
	/// One option of a ChoiceViewController screen: its label, what picking it does, and whether
	/// it is the option offered first.
	/// </summary>
	public class Choice
	{
		public readonly string label;
		public readonly Action onChosen;
		public readonly bool isDefault;

		public Choice(string label, Action onChosen, bool isDefault = false)
		{
			this.label = label;
			this.onChosen = onChosen;
			this.isDefault = isDefault;
		}
	}
}
