/*
 * An integer paired with a base value that converts implicitly to and from int. GetDisplayString
 * wraps the number in a rich-text colour tag when it differs from its base, for example value 5
 * over base 3.
 */
namespace BeastBreaker
{
	using Vo;
	
	public struct Variable
	{
		public int value;
		public int baseValue;

		public Variable(int value)
		{
			this.value = value;
			this.baseValue = value;
		}

		public Variable(int value, int baseValue)
		{
			this.value = value;
			this.baseValue = baseValue;
		}

		public static implicit operator int(Variable var) { return var.value; }
		/// <summary>
		/// Converting from an int sets both fields to the same number, so the result displays as
		/// unchanged.
		/// </summary>
		public static implicit operator Variable(int intValue) { return new Variable(intValue); }

		public string GetDisplayString()
		{
			if (value > baseValue)
				return "<color=#" + VoHelp.ColorToHex(VisualSettings.I.varPositiveColor) + ">" + value.ToString() + "</color>";

			else if (value < baseValue)
				return "<color=#" + VoHelp.ColorToHex(VisualSettings.I.varNegativeColor) + ">" + value.ToString() + "</color>";

			else
				return value.ToString();
		}
	}
}
