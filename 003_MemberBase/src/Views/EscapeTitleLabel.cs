/*
 * Shows a title on two stacked, bottom-aligned labels, each wrapped in its own styled inner stack.
 * Setting Text splits the title into the two lines. Each line setter reapplies the style classes,
 * so both labels switch together to a long-name style when either line is longer than
 * LongNameLength.
 */
using System;
using Xamarin.Forms;
namespace Member.Base.Views {
	public class EscapeTitleLabel : StackLayout {
		/// <summary>
		/// These statics are shared by every instance and are read only when text is set, so
		/// changing them does not restyle text already shown.
		/// </summary>
		public static int LongNameLength = 14;
		public static bool ForceLineBreakOnSpace = true;
		public Label LineOne { get; set; } = new Label();
		protected Label LineTwo { get; set; } = new Label();
		public EscapeTitleLabel() {
			VerticalOptions = LayoutOptions.End;
			LineOne.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLabel" };
			LineTwo.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLabel" };
			Children.Add(
				new StackLayout() {
					StyleClass = new string[] { "EscapeTitleLabelStackLayout" },
					Children = {
						LineOne,
					}
				}
			);
			Children.Add(
				new StackLayout() {
					StyleClass = new string[] { "EscapeTitleLabelStackLayout" },
					Children = {
						LineTwo
					}
				}
			);
		}
		void CheckForLongName() {
			// With the default of 14, a 15-character line on either label switches both labels to
			// the long-name class.
			if ((LineOne.Text != null && LineOne.Text.Length > LongNameLength) || (LineTwo.Text != null && LineTwo.Text.Length > LongNameLength)) {
				LineOne.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLongNameLabel" };
				LineTwo.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLongNameLabel" };
				return;
			}
			LineOne.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLabel" };
			LineTwo.StyleClass = new string[] { "EscapeTitleLabelStackLayoutLabel" };
			return;
		}
		/// <summary>
		/// Splits at the first space only: "Room Escape Game" gives "Room" and "Escape Game".
		/// Without a space, or with ForceLineBreakOnSpace off, everything goes to line two and line
		/// one stays empty.
		/// </summary>
		private Tuple<string, string> SplitText(string text) {
			if (string.IsNullOrEmpty(text)) {
				return new Tuple<string, string>(null, text);
			}
			int i = text.IndexOf(' ');
			if (i >= 0 && ForceLineBreakOnSpace) {
				return new Tuple<string, string>(text.Substring(0, i), text.Substring(i + 1));
			}
			return new Tuple<string, string>(null, text);
		}
		public string Text {
			set {
				var processed = SplitText(value);
				LineOneText = processed.Item1;
				LineTwoText = processed.Item2;
			}
		}
		public string LineOneText {
			set {
				LineOne.Text = !string.IsNullOrEmpty(value) ? value : "";
				// Only on Android is an empty first line also hidden.
				if (Device.RuntimePlatform == Device.Android) {
					LineOne.IsVisible = !string.IsNullOrEmpty(value);
				}
				CheckForLongName();
			}
		}
		public string LineTwoText {
			set {
				LineTwo.Text = !string.IsNullOrEmpty(value) ? value : "";
				CheckForLongName();
			}
		}
	}
}
