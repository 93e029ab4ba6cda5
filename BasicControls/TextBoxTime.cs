/*
 * Edits hours and minutes in a masked text box with four hour digits and two minute digits. Pasted
 * text is cut down to its first "digits:digits" run. Static helpers add two "H:MM" values, test
 * for zero, and convert between "H:MM" strings and decimal hours, where minutes become sixtieths
 * of an hour. The instance properties read and write the box's Text as decimal hours in the same
 * way. OnKeyDown and OnTextChanged share one flag, so only the text change that follows Ctrl+V is
 * rewritten.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BasicControls
{
	[Description("TextBoxTime")]
	public class TextBoxTime : MaskedTextBox
	{
		/// <summary>
		/// Set in OnKeyDown by Ctrl+V and cleared by the next OnTextChanged.
		/// </summary>
		private bool bOnPaste;

		private System.ComponentModel.IContainer components;

		public TextBoxTime()
		{
			InitializeComponent();

			SetControlFormat();
		}

		public TextBoxTime(System.ComponentModel.IContainer container)
		{
			InitializeComponent();

			container.Add(this);

			SetControlFormat();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Modifiers must be exactly Control, so Ctrl+Shift+V and Shift+Insert do not set the
			// flag.
			if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
				bOnPaste = true;

			base.OnKeyDown(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (bOnPaste)
			{
				// Cleared before Text is assigned. The assignment raises OnTextChanged again, and
				// with the flag down that nested call just passes the event on.
				bOnPaste = false;

				Text = PrepareText(Text);
			}

			base.OnTextChanged(e);
		}

		public static string PrepareText(string sText)
		{
			if (String.IsNullOrEmpty(sText))
				return String.Empty;

			string sPattern = @"[0-9]+[:][0-9]+";

			// Whitespace is removed first, then the first match is kept. For example, "12 : 30 h"
			// becomes "12:30h", which yields "12:30". No match yields an empty string.
			System.Text.RegularExpressions.MatchCollection oMatchCollection =
					System.Text.RegularExpressions.Regex.Matches(
					System.Text.RegularExpressions.Regex.Replace(sText, @"\s+", ""), sPattern);

			if (oMatchCollection == null)
				return String.Empty;

			if (oMatchCollection.Count < 1)
				return String.Empty;

			return oMatchCollection[0].Value;
		}

		public static string Add(string sG1, string sG2)
		{
			// Both inputs must contain ':', because index 1 is read. Otherwise an
			// IndexOutOfRangeException is thrown.
			string[] sArray1 = sG1.Split(':');
			string[] sArray2 = sG2.Split(':');

			decimal dH1 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray1[0]);
			decimal dH2 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray2[0]);

			decimal dM1 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray1[1]);
			decimal dM2 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray2[1]);

			// Minute overflow carries into hours. For "1:45" plus "2:30", minutes sum to 75 and
			// 75/60 = 1.25, so hours = (int)(1 + 2 + 1.25) = 4. Minutes are 75 % 60 = 15, giving
			// "4:15".
			string sH = Convert.ToString((int)(dH1 + dH2 + ((dM1 + dM2) / 60)));
			string sM = Convert.ToString((int)((dM1 + dM2) % 60));

			// Only minutes are padded to two digits. Hours keep their natural length.
			if (sM.Length < 2)
				sM = "0" + sM;

			return sH + ":" + sM;
		}

		public static bool IsZero(string sG)
		{
			string[] sArray = sG.Split(':');

			decimal dH1 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray[0]);
			decimal dM1 = BasicConversions.MoneyConversions.ConvertToDecimal(sArray[1]);

			// "0000:00" gives true, as does any value whose parts both convert to zero.
			if (dH1 == 0 && dM1 == 0)
				return true;

			return false;
		}

		public static decimal ConvertToDecimal(string sG)
		{
			string[] sArray = sG.Split(':');

			decimal dH = BasicConversions.MoneyConversions.ConvertToDecimal(sArray[0]);
			decimal dM = BasicConversions.MoneyConversions.ConvertToDecimal(sArray[1]);

			// Equals dM / 60, so "2:45" gives 2.75 and "0:20" gives 0.3333….
			return dH + ((dM * 100) / 60 / 100);
		}

		/// <summary>
		/// Inverse of ConvertToDecimal, padded to fit the mask. The culture's decimal separator is
		/// read as a comma.
		/// </summary>
		public static string ConvertToString(decimal dG)
		{
			string sFullValue = dG.ToString().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",");
			string[] sArray = null;

			if (sFullValue.IndexOf(',') != -1)
				sArray = sFullValue.Split(',');
			else
				sArray = new string[2] { sFullValue,"0" };

			// At most three fraction digits are kept and scaled by their count: "2,75" is 75
			// hundredths of an hour, 45 minutes, so the result is "0002:45". The minutes are rounded
			// to a tenth first, so the cut digits of 20 minutes ("333", 19,98) still give 20.
			if (sArray[1].Length > 3)
				sArray[1] = sArray[1].Substring(0, 3);

			string sH = sArray[0];
			string sHM = Convert.ToString((int)Math.Round((Convert.ToDecimal(sArray[1]) * 60) / (decimal)Math.Pow(10, sArray[1].Length), 1));

			// Hours are left-padded to four digits, so "12" becomes "0012". Four or more digits
			// are left unchanged.
			if (sH.Length == 1)
				sH = "000" + sH;
			else if (sH.Length == 2)
				sH = "00" + sH;
			else if (sH.Length == 3)
				sH = "0" + sH;

			// A single minute digit gets its zero on the left, so "2,1" gives 6 and then
			// "0002:06".
			if (sHM.Length == 0)
				sHM = "00";
			else if (sHM.Length == 1)
				sHM = "0" + sHM;


			return (sH + ":" + sHM);
		}

		public string ValueDecimalToString
		{
			get
			{
				// Text must contain ':'. Blank parts default to zero, and each part is rounded
				// through MoneyConversions.DRound.
				string sH = Text.Split(':')[0];
				string sHM = Text.Split(':')[1];

				if (string.IsNullOrWhiteSpace(sH))
					sH = "0000";

				if (string.IsNullOrWhiteSpace(sHM))
					sHM = "00";

				decimal dH = BasicConversions.MoneyConversions.DRound(sH);
				decimal dM = BasicConversions.MoneyConversions.DRound(sHM);

				// For "0001:30", the result is 1 + 3000/60/100 = 1.5. It is formatted with the
				// current culture, so it may read "1,5".
				return Convert.ToString(dH + ((dM * 100) / 60 / 100));
			}
			set
			{
				// A value without ':' is read as decimal hours split on a comma, the same way as
				// ConvertToString: "1,5" becomes "0001:30". Null or empty gives "0000:00".
				if (string.IsNullOrEmpty(value) || value.IndexOf(':') == -1)
				{
					if (!string.IsNullOrEmpty(value))
					{
						string[] sArray = null;

						if (value.IndexOf(',') != -1)
							sArray = value.Split(',');
						else
							sArray = new string[2] { value,"0" };

						if (sArray[1].Length > 3)
							sArray[1] = sArray[1].Substring(0, 3);

						string sH = sArray[0];
						string sHM = Convert.ToString((int)Math.Round((Convert.ToDecimal(sArray[1]) * 60) / (decimal)Math.Pow(10, sArray[1].Length), 1));

						if (sH.Length == 1)
							sH = "000" + sH;
						else if (sH.Length == 2)
							sH = "00" + sH;
						else if (sH.Length == 3)
							sH = "0" + sH;

						if (sHM.Length == 0)
							sHM = "00";
						else if (sHM.Length == 1)
							sHM = "0" + sHM;

						Text = sH + ":" + sHM;
					}
					else
						Text = "0000:00";
				}
				else
				{
					if (!string.IsNullOrEmpty(value))
					{
						string sH = value.Split(':')[0];
						string sHM = value.Split(':')[1];

						if (string.IsNullOrWhiteSpace(sH))
							sH = "0000";

						if (string.IsNullOrWhiteSpace(sHM))
							sHM = "00";

						if (sH.Length == 1)
							sH = "000" + sH;
						else if (sH.Length == 2)
							sH = "00" + sH;
						else if (sH.Length == 3)
							sH = "0" + sH;

						// Here a single minute digit is padded on the right, so "2:3" becomes
						// "0002:30". ConvertToString pads it on the left instead.
						if (sHM.Length == 0)
							sHM = "00";
						else if (sHM.Length == 1)
							sHM = sHM + "0";

						Text = sH + ":" + sHM;
					}
					else
						Text = "0000:00";
				}
			}
		}

		public decimal ValueDecimal
		{
			get
			{
				// Blank parts count as 0, and decimal.Parse uses the current culture. For example,
				// "0012:30" gives 12 + 0.5 = 12.5.
				string sH = Text.Split(':')[0];
				string sHM = Text.Split(':')[1];

				if (string.IsNullOrWhiteSpace(sH))
					sH = "0";

				if (string.IsNullOrWhiteSpace(sHM))
					sHM = "0";

				decimal dH = decimal.Parse(sH);
				decimal dM = decimal.Parse(sHM);

				return dH + ((dM * 100) / 60 / 100);
			}
		}

		private void SetControlFormat()
		{
			// In a MaskedTextBox mask, '0' is a required digit, so the box takes exactly four hour
			// digits and two minute digits.
			Mask = "0000:00";
		}

		/// <summary>
		/// With disposing false, only the base disposal runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		/// <summary>
		/// Empty designer layout block.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.ResumeLayout(false);
		}
	}
}
