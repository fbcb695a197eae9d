using System;
using System.Globalization;
using System.Windows.Forms;

namespace NumericInput
{
	internal class NumericTextBox : TextBox
	{
		private bool allowDecimal;

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Digits and control keys such as Backspace always pass; a '.' passes only when
			// decimals are allowed and the check on the current text succeeds.
			bool flag = (e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar == '.' && allowDecimal && !Text.Contains(StringTable.ConstantsReader.GetString(~1230589564 ^ -1230589737))) || char.IsControl(e.KeyChar);
			// Setting Handled drops the rejected key.
			e.Handled = !flag;
			base.OnKeyPress(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Text = Text.Trim();
		}

		public double DoubleValue()
		{
			// Outer spaces and a trailing dot are stripped first, so "12." parses as 12 and ".5"
			// as 0.5.
			string text = Text.Trim(' ').TrimEnd('.');
			// Empty text, or a lone dot, yields zero instead of a parse failure.
			if (text != string.Empty)
			{
				return double.Parse(text, CultureInfo.InvariantCulture);
			}
			return 0.0;
		}

		public long LongValue()
		{
			string text = Text.Trim(new char[2] { '.', ' ' });
			if (text != string.Empty)
			{
				return long.Parse(text, CultureInfo.InvariantCulture);
			}
			return 0L;
		}

		public bool AllowDecimal()
		{
			return allowDecimal;
		}

		public void SetAllowDecimal(bool value)
		{
			allowDecimal = value;
		}
	}
}
