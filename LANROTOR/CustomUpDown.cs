using System.Globalization;

namespace LANROTOR
{
	/// <summary>
	/// Up-down for a measurement: with ShowInches set, the number is shown followed by Units (such
	/// as "\"", "in", "pt" or "%"), and a typed value may carry the units or leave them out.
	/// </summary>
	public sealed class CustomUpDown : CustomNumericUpDown
	{
		private bool showInches;
		private string units = "";

		public bool ShowInches
		{
			get { return showInches; }
			set
			{
				showInches = value;
				UpdateEditText();
			}
		}

		public string Units
		{
			get { return units; }
			set
			{
				units = (value == null) ? "" : value;
				UpdateEditText();
			}
		}

		protected override void UpdateEditText()
		{
			if (!showInches)
			{
				base.UpdateEditText();
				return;
			}
			string text = Value.ToString((ThousandsSeparator ? "N" : "F") + DecimalPlaces, CultureInfo.CurrentCulture) + units;
			// ChangingText is cleared by the change it announces, so it is set only for a change;
			// left set, it would take the user's next edit for the program's.
			if (Text != text)
			{
				ChangingText = true;
				Text = text;
			}
		}

		protected override void ValidateEditText()
		{
			// The units are taken off before the base parses the number.
			string text = Text.Trim();
			if (showInches && units.Length > 0 && text.EndsWith(units))
			{
				ChangingText = true;
				Text = text.Substring(0, text.Length - units.Length).Trim();
			}
			base.ValidateEditText();
		}
	}
}
