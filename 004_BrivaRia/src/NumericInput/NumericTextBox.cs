using System;
using System.Globalization;
using System.Windows.Forms;

namespace NumericInput
{
	internal class NumericTextBox : TextBox
	{
		private bool allowDecimal;

		protected override void OnKeyPress(KeyPressEventArgs a)
		{
			// Digits and control keys such as Backspace always pass; a '.' passes only when
			// decimals are allowed and the check on the current text succeeds.
			bool flag = (a.KeyChar >= '0' && a.KeyChar <= '9') || (a.KeyChar == '.' && allowDecimal && !Text.Contains(StringTable.ConstantsReader.dDVs8AaecH(~1230589564 ^ -1230589737))) || char.IsControl(a.KeyChar);
			// Setting Handled drops the rejected key.
			a.Handled = !flag;
			base.OnKeyPress(a);
		}

		protected override void OnLostFocus(EventArgs a)
		{
			base.OnLostFocus(a);
			Text = Text.Trim();
		}

		public double DoubleValue()
		{
			// Empty text yields zero instead of a parse failure.
			if (Text != string.Empty)
			{
				// Outer dots and spaces are stripped first, so "12." parses as 12.
				return double.Parse(Text.Trim(new char[2] { '.', ' ' }), CultureInfo.InvariantCulture);
			}
			return 0.0;
		}

		public long LongValue()
		{
			if (Text != string.Empty)
			{
				return long.Parse(Text.Trim(new char[2] { '.', ' ' }), CultureInfo.InvariantCulture);
			}
			return 0L;
		}

		public bool AllowDecimal()
		{
			return allowDecimal;
		}

		public void SetAllowDecimal(bool a)
		{
			allowDecimal = a;
		}
	}
}
