/*
 * Builds a credit card entry form drawn over a background image: four number boxes of four digits,
 * two-digit month and year boxes, and a three-digit CVC box, all numeric. Each one is placed by
 * RelativeLayout constraints computed from the parent width capped at 400. The constructor only
 * creates and places the controls. InitBillingEntriesSubscriptions wires the auto-advance focus
 * chain, and ShowSavedCreditCard switches the fields to a masked view of a stored card.
 */
using System;
using System.Linq;
using App.Platform.Ioc;
using Xamarin.Forms;
namespace Member.Base.Views {
	public class CreditCardView : RelativeLayout {
		public Image BackgroundImage { get; set; }
		public Entry CardNumberEntry1 { get; set; }
		public Entry CardNumberEntry2 { get; set; }
		public Entry CardNumberEntry3 { get; set; }
		public Entry CardNumberEntry4 { get; set; }
		public Entry CardExpirationDateMonth { get; set; }
		public Entry CardExpirationDateYear { get; set; }
		public Entry CardCVC { get; set; }
		public Label CreditCardNumberLabel { get; set; }
		public Label ValidThruLabel { get; set; }
		public Action CardInfoFilled { get; set; }
		/// <summary>
		/// Every horizontal measure goes through this cap, so on a parent wider than 400 the card
		/// stays 400 wide at the left edge; vertical positions use the raw parent height instead.
		/// </summary>
		protected double GetCappedWidth(RelativeLayout parent) {
			return Math.Min(parent.Width, 400);
		}
		public CreditCardView() {
			BackgroundImage = new Image() {
				StyleClass = new [] { "CreditCardViewImage" }
			};
			// The image fills the capped width at a 4:3 ratio: a 360-wide parent gives 360 by 270,
			// and a 500-wide parent gives 400 by 300.
			Children.Add(BackgroundImage, 
				Constraint.RelativeToParent((parent) => {
					return 0;
				}),
				Constraint.RelativeToParent((parent) => {
					return 0;
				}),
				Constraint.RelativeToParent(GetCappedWidth),
				Constraint.RelativeToParent((parent) => {
					return 0.75 * GetCappedWidth(parent);
				})
			);
			CardNumberEntry1 = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 4,
			};
			CardNumberEntry2 = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 4,
			};
			CardNumberEntry3 = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 4,
			};
			CardNumberEntry4 = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 4,
			};
			CardExpirationDateMonth = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 2,
			};
			CardExpirationDateYear = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 2,
			};
			CardCVC = new Entry() {
				Keyboard = Keyboard.Numeric,
				MaxLength = 3,
			};
			var localization = App.Platform.Ioc.Resolver.Resolve<Localization>();
			CreditCardNumberLabel = new Label() {
				Text = localization.CreditCardPage.CardNumber,
			};
			ValidThruLabel = new Label() {
				Text = localization.CreditCardPage.ValidThru,
			};
			// The number label sits at y 20 and its entries 30 below it, at y 50; labels get no
			// width constraint, so they take their measured size.
			Children.Add(
				CreditCardNumberLabel,
				CardNumberEntryXConstraint(0),
				CardNumberSectionYConstraint(0)
			);
			Children.Add(
				CardNumberEntry1,
				CardNumberEntryXConstraint(0),
				CardNumberSectionYConstraint(30),
				CardNumberEntryWidthConstraint(0)
			);
			Children.Add(
				CardNumberEntry2,
				CardNumberEntryXConstraint(1),
				CardNumberSectionYConstraint(30),
				CardNumberEntryWidthConstraint(1)
			);
			Children.Add(
				CardNumberEntry3,
				CardNumberEntryXConstraint(2),
				CardNumberSectionYConstraint(30),
				CardNumberEntryWidthConstraint(2)
			);
			Children.Add(
				CardNumberEntry4,
				CardNumberEntryXConstraint(3),
				CardNumberSectionYConstraint(30),
				CardNumberEntryWidthConstraint(3)
			);
			Children.Add(
				ValidThruLabel,
				CardExpirationXConstraint(0),
				CardExpirationSectionYConstraint(0)
			);
			Children.Add(
				CardExpirationDateMonth,
				CardExpirationXConstraint(0),
				CardExpirationSectionYConstraint(30),
				CardExpirationWidthConstraint(0)
			);
			Children.Add(
				CardExpirationDateYear,
				CardExpirationXConstraint(1),
				CardExpirationSectionYConstraint(30),
				CardExpirationWidthConstraint(1)
			);
			// The CVC box is placed by fractions rather than the padding helpers: x at 0.65 of the
			// capped width, y at 0.8 of the parent height, fixed width 70.
			Children.Add(
				CardCVC,
				Constraint.RelativeToParent((parent) => {
					return GetCappedWidth(parent) * 0.65;
				}),
				Constraint.RelativeToParent((parent) => {
					return parent.Height * 0.8;
				}),
				Constraint.RelativeToParent((parent) => {
					return 70;
				})
			);
		}
		/// <summary>
		/// The constructor does not call this, so the chain exists only once a caller invokes it,
		/// and each call adds another set of handlers. When an entry reaches its MaxLength, the
		/// next field is cleared and focused, in the order number boxes, month, year, CVC; the CVC
		/// box unfocuses itself at three digits.
		/// </summary>
		public void InitBillingEntriesSubscriptions() {
			CardNumberEntry1.TextChanged += (sender, e) => {
				if (CardNumberEntry1.Text.Length == 4) {
					CardNumberEntry2.Text = string.Empty;
					CardNumberEntry2.Focus();
				}
				return;
			};
			CardNumberEntry2.TextChanged += (sender, e) => {
				if (CardNumberEntry2.Text.Length == 4) {
					CardNumberEntry3.Text = string.Empty;
					CardNumberEntry3.Focus();
				}
				return;
			};
			CardNumberEntry3.TextChanged += (sender, e) => {
				if (CardNumberEntry3.Text.Length == 4) {
					CardNumberEntry4.Text = string.Empty;
					CardNumberEntry4.Focus();
				}
				return;
			};
			CardNumberEntry4.TextChanged += (sender, e) => {
				if (CardNumberEntry4.Text.Length == 4) {
					CardExpirationDateMonth.Text = string.Empty;
					CardExpirationDateMonth.Focus();
				}
				return;
			};
			CardExpirationDateMonth.TextChanged += (sender, e) => {
				if (CardExpirationDateMonth.Text.Length == 2) {
					CardExpirationDateYear.Text = string.Empty;
					CardExpirationDateYear.Focus();
				}
				return;
			};
			CardExpirationDateYear.TextChanged += (sender, e) => {
				if (CardExpirationDateYear.Text.Length == 2) {
					CardCVC.Text = string.Empty;
					CardCVC.Focus();
				}
				return;
			};
			CardCVC.TextChanged += (sender, e) => {
				if (CardCVC.Text.Length == 3) {
					CardCVC.Unfocus();
				}
				return;
			};
		}
		/// <summary>
		/// Fills the first three groups, the expiry and the CVC with placeholders shown as
		/// passwords, while the fourth group shows lastFourNumbers as plain text. With the
		/// auto-advance handlers attached, each full field clears the next one, so the fields are
		/// set in chain order and each cleared field is written again right after.
		/// </summary>
		public void ShowSavedCreditCard(string lastFourNumbers, bool locked = false) {
			CardNumberEntry1.Text = "XXXX";
			CardNumberEntry1.IsPassword = true;
			CardNumberEntry2.Text = "XXXX";
			CardNumberEntry2.IsPassword = true;
			CardNumberEntry3.Text = "XXXX";
			CardNumberEntry3.IsPassword = true;
			CardNumberEntry4.Text = lastFourNumbers;
			CardExpirationDateMonth.Text = "XX";
			CardExpirationDateMonth.IsPassword = true;
			CardExpirationDateYear.Text = "XX";
			CardExpirationDateYear.IsPassword = true;
			CardCVC.Text = "XXX";
			CardCVC.IsPassword = true;
			// Passing false re-enables all seven entries but leaves the masked text and password
			// mode in place.
			CardNumberEntry1.IsEnabled = CardNumberEntry2.IsEnabled = CardNumberEntry3.IsEnabled = CardNumberEntry4.IsEnabled = CardExpirationDateMonth.IsEnabled = CardExpirationDateYear.IsEnabled = CardCVC.IsEnabled = !locked;
		}
		/// <summary>
		/// A thirtieth of the width, about 13.33 at the 400 cap.
		/// </summary>
		protected double CardViewPadding(double parentWidth) {
			return parentWidth / 30;
		}
		/// <summary>
		/// Four boxes and five paddings fill the width exactly: at 400, (400 - 66.67) / 4 = 83.33
		/// per box.
		/// </summary>
		protected double CardNumberEntryWidth(double parentWidth) {
			return (parentWidth - 5*(CardViewPadding(parentWidth)))/4;
		}
		/// <summary>
		/// Box i starts after one leading padding plus i box-and-padding steps; at 400 that gives
		/// 13.33, 110, 206.67 and 303.33, and the last box ends at 386.67, one padding short of the
		/// edge.
		/// </summary>
		protected Constraint CardNumberEntryXConstraint(int i) {
			return Constraint.RelativeToParent((parent) => {
				return(CardViewPadding(GetCappedWidth(parent)) + (i * (CardNumberEntryWidth(GetCappedWidth(parent)) + CardViewPadding(GetCappedWidth(parent)))));
			});
		}
		protected Constraint CardNumberSectionYConstraint(int offset) {
			return Constraint.RelativeToParent((parent) => {
				return 20 + offset;
			});
		}
		protected Constraint CardNumberEntryWidthConstraint(int i) {
			return Constraint.RelativeToParent((parent) => {
				return CardNumberEntryWidth(GetCappedWidth(parent));
			});
		}
		/// <summary>
		/// The two expiry boxes and three paddings span 0.425 of the width: at 400, (170 - 40) / 2
		/// = 65 per box, placed at x 13.33 and 91.67.
		/// </summary>
		protected double CardExpirationEntryWidth(double parentWidth) {
			return (0.425*(parentWidth) - 3*CardViewPadding(parentWidth))/2;
		}
		protected Constraint CardExpirationXConstraint(int i) {
			return Constraint.RelativeToParent((parent) => {
				return (CardViewPadding(GetCappedWidth(parent)) + (i * (CardExpirationEntryWidth(GetCappedWidth(parent)) + CardViewPadding(GetCappedWidth(parent)))));
			});
		}
		/// <summary>
		/// Unlike the fixed y of the number section, this section follows the parent height,
		/// starting at 45% of it.
		/// </summary>
		protected Constraint CardExpirationSectionYConstraint(int offset) {
			return Constraint.RelativeToParent((parent) => {
				return parent.Height * 0.45 + offset;
			});
		}
		protected Constraint CardExpirationWidthConstraint(int i) {
			return Constraint.RelativeToParent((parent) => {
				return CardExpirationEntryWidth(GetCappedWidth(parent));
			});
		}
	}
}
