/*
 * Collects an IPv4-style address across four text boxes, one per dotted block, and checks it on
 * the server with two custom validators. The Text getter joins the four blocks with dots and
 * zero-pads each one to three digits. The setter clears the boxes when given an empty value.
 * ValidationGroup passes one group name to both validators so they fire together. One validator
 * rejects a partly filled address and the other rejects any block above 255. Empty blocks pass the
 * range check and are left to the first validator.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

namespace GalleTia.Portal.UI.Controls
{		
	public partial class IPAddressTextBox : System.Web.UI.UserControl
	{
		private string _validationGroup;
		private string _text;

		/// <summary>
		/// Write-only: the value goes straight into both validators and is not read back later.
		/// </summary>
		public string ValidationGroup
		{
			set
			{
				_validationGroup = value;
				EmptyTextBoxesValidator.ValidationGroup = _validationGroup;
				IPAddressSizeValidator.ValidationGroup = _validationGroup;
			}
		}


		public TextBox TextBoxIP1
		{
			get
			{
				return txtIP1;
			}
		}
		public TextBox TextBoxIP2
		{
			get
			{
				return txtIP2;
			}
		}
		public TextBox TextBoxIP3
		{
			get
			{
				return txtIP3;
			}
		}
		public TextBox TextBoxIP4
		{
			get
			{
				return txtIP4;
			}
		}

		/// <summary>
		/// Reading always rebuilds the value from the boxes, so _text holds whatever was last read
		/// or written, not necessarily the current box contents.
		/// </summary>
		public string Text
		{
			get
			{
				_text = GetIPAddress();
				return _text;
			}
			set
			{
				_text = value;
				SplitTextAndAssignItToTextBoxes(_text);
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
		}


		/// <summary>
		/// Valid when all four boxes are empty or all four are filled; any mix, such as 10, empty,
		/// 1, 1, is rejected.
		/// </summary>
		protected void ServerCheckEmptyTextBoxes(object sender, ServerValidateEventArgs args)
		{
			if (txtIP1.Text != string.Empty ||
				txtIP2.Text != string.Empty ||
				txtIP3.Text != string.Empty ||
				txtIP4.Text != string.Empty)
			{
				if (txtIP1.Text == string.Empty ||
					txtIP2.Text == string.Empty||
					txtIP3.Text == string.Empty||
					txtIP4.Text == string.Empty )
				{
					args.IsValid = false;
					return;
				}
			}
			args.IsValid = true;
		}

		/// <summary>
		/// Each non-empty block is parsed and fails only if above 255; an empty block keeps its
		/// default of true, so 192, empty, 1, 300 fails only because of the 300.
		/// </summary>
		protected void ServerCheckIPAddressSize(object sender, ServerValidateEventArgs args)
		{
			bool is1Valid = true, is2Valid = true, is3Valid = true, is4Valid = true;
			if (!string.IsNullOrEmpty(txtIP1.Text))
			{
				if (int.Parse(txtIP1.Text) > 255)
				{
					is1Valid = false;
				}
				else
				{
					is1Valid = true;
				}
			}

			if (!string.IsNullOrEmpty(txtIP2.Text))
			{
				if (int.Parse(txtIP2.Text) > 255)
				{
					is2Valid = false;
				}
				else
				{
					is2Valid = true;
				}
			}
			if (!string.IsNullOrEmpty(txtIP3.Text))
			{
				if (int.Parse(txtIP3.Text) > 255)
				{
					is3Valid = false;
				}
				else
				{
					is3Valid = true;
				}
			}
			if (!string.IsNullOrEmpty(txtIP4.Text))
			{
				if (int.Parse(txtIP4.Text) > 255)
				{
					is4Valid = false;
				}
				else
				{
					is4Valid = true;
				}
			}

			if (is1Valid && is2Valid && is3Valid && is4Valid)
			{
				args.IsValid = true;
			}
			else
			{
				args.IsValid = false;
			}
		}

		private void SplitTextAndAssignItToTextBoxes(string textToSplit)
		{
			// A null or empty value clears all four boxes, so the getter then returns an empty
			// string.
			if (string.IsNullOrEmpty(textToSplit))
			{
				txtIP1.Text = string.Empty;
				txtIP2.Text = string.Empty;
				txtIP3.Text = string.Empty;
				txtIP4.Text = string.Empty;
				return;
			}

			MatchCollection matches = Regex.Matches(textToSplit,@"[\S]+", RegexOptions.Compiled);
		}

		private string GetIPAddress()
		{
			string dot = ".";
			string result = string.Empty;
			string firstBlock = txtIP1.Text;
			string secondBlock = txtIP2.Text;
			string thirdBlock = txtIP3.Text;
			string fourthBlock = txtIP4.Text;
			// All four filled: each block is padded and joined, e.g. 192, 168, 1, 5 gives
			// 192.168.001.005.
			if (!string.IsNullOrEmpty(firstBlock) && 
				!string.IsNullOrEmpty(secondBlock) &&
				!string.IsNullOrEmpty(thirdBlock) && 
				!string.IsNullOrEmpty(fourthBlock))
			{				
				if (firstBlock.Length != 3)
				{
					firstBlock = AddZeroBefore(firstBlock);
				}

				result = firstBlock + dot;

				if (secondBlock.Length != 3)
				{
					secondBlock = AddZeroBefore(secondBlock);
				}

				result += secondBlock + dot;

				if (thirdBlock.Length != 3)
				{
					thirdBlock = AddZeroBefore(thirdBlock);
				}
				
				result += thirdBlock + dot;

				if (fourthBlock.Length != 3)
				{
					fourthBlock = AddZeroBefore(fourthBlock);
				}
				
				result += fourthBlock;
			}
			else if (string.IsNullOrEmpty(firstBlock) && 
				string.IsNullOrEmpty(secondBlock) &&
			    string.IsNullOrEmpty(thirdBlock) && 
				string.IsNullOrEmpty(fourthBlock))
			{
				// All four empty means no address was entered.
				result = string.Empty;
			}
			else
			{
				result = "0.0.0.0";
			}

			return result;
		}

		/// <summary>
		/// Left-pads a one- or two-digit block to three digits, e.g. 7 becomes 007 and 42 becomes
		/// 042; it is called only for blocks whose length is not three.
		/// </summary>
		private string AddZeroBefore(string value)
		{
			string result = string.Empty;
			if (value.Length == 1)
			{
				result = "00" + value;
			}
			if (value.Length == 2)
			{
				result = "0" + value;
			}

			return result;
		}
	}
}
