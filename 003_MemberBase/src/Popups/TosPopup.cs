/*
 * A bottom-sheet popup that shows a purchase's terms one entry at a time. The constructor builds a
 * two-row grid with the sheet in the lower row. OnIntentSet stores the PurchaseProduct and shows
 * the first entry, and each Agree press shows the next one. Once the list is exhausted, the popup
 * closes with PopupResult.Continue. Decline calls Close with no argument. _tosIndex is the shared
 * cursor and is not reset anywhere shown, so the popup walks the list once.
 */
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Popups;
using App.Platform.Utils;
using Member.Base.Pages.Payment;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Popups {
    [Provides(typeof(TosPopup))]
    public class TosPopup : BasePopup {
        private Label _titleLabel;
        private HtmlLabel _tosLabel;
        private Button _declineButton;
        private Button _agreeButton;
        /// <summary>
        /// Index of the next TosList entry to show. OnNextTos advances it.
        /// </summary>
        private int _tosIndex = 0;
        protected PurchaseProduct Intent { get; set; }

        public TosPopup() : base(false) {

            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            // The sheet height is 1.3 times the screen width in device-independent units. For
            // example, 1080 px at density 3 gives 360 × 1.3 = 468.
            var sheetHeight = mainDisplayInfo.Width / mainDisplayInfo.Density * 1.3;


            ColumnDefinitions.Clear();
            // The star row takes the space left over, and the sheet sits in the fixed-height
            // second row.
            RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = (GridLength) sheetHeight }
            };

            // layout wrapper Grid
            var mainLayoutWrapper = new Grid();
            mainLayoutWrapper.SetStyleClass("TosLayout");

            // simple line at the top of the sheet
            var topLine = new BoxView {  };
            topLine.SetStyleClass("TopLine");

            // simple box for the bottom bar
            var bottomSeparatorBox = new BoxView { };
            bottomSeparatorBox.SetStyleClass("BottomBarSeparator");

            // label with the title
            var localization = Resolver.Resolve<Localization>().TosPopup;
            _titleLabel = new Label { Text = localization.Title };
            _titleLabel.SetStyleClass("TitleLabel");


            _tosLabel = new HtmlLabel();
            _tosLabel.SetStyleClass("TosLabel");

           
            



            // agree to accept button 
            _agreeButton = new Button {
                Text = localization.Agree,
                Command = new Command(OnNextTos)
            };
            _agreeButton.SetStyleClass("AgreeButton");

            // decline button 
            _declineButton = new Button {
                Text = localization.Decline,
                Command = new Command(Close),
            };
            _declineButton.SetStyleClass("DeclineButton");



            var scrollView = new ScrollView {
                Content = _tosLabel
            };

            // create bottom bar layout
            var bottomBarLayout = new Grid();
            bottomBarLayout.SetStyleClass("GridBottomLayout");
            bottomBarLayout.Children.Add(_declineButton);
           

            // The separator goes in column 1 and Agree in column 2. Decline was added without a
            // position, so it takes column 0.
            bottomBarLayout.Children.Add(bottomSeparatorBox, 1, 0);
            bottomBarLayout.Children.Add(_agreeButton, 2, 0);

          
           

            // add everything to the wrapper
            mainLayoutWrapper.Children.Add(topLine);
          
            mainLayoutWrapper.Children.Add(_titleLabel);
            // The title takes the default row 0, the scrolling terms go in row 1, and the bottom
            // bar in row 2.
            mainLayoutWrapper.Children.Add(scrollView, 0, 1);
         
            mainLayoutWrapper.Children.Add(bottomBarLayout, 0,2);

            // replace ModalContent
            Children.Remove(Content);

            // add wrapper to the container 
            Children.Add(mainLayoutWrapper, 0, 1);
        }

        protected override void OnIntentSet(object parameter) {
            // Parameters of any other type are ignored, and Intent is left unchanged.
            if(parameter is PurchaseProduct purchase) {
                Intent = purchase;
                // The first entry is shown at once. With an empty TosList, this call closes the
                // popup straight away.
                OnNextTos();
            } 
        }

        private void OnNextTos() {
            // TosList is read directly, so Intent must already be set.
            if(_tosIndex < Intent.TosList.Length) {
                _tosLabel.Text = Intent.TosList[_tosIndex];
                _tosIndex++;
            } else {
                // Reached on the Agree press after the last entry. With two entries: setting the
                // intent shows entry 0, the first Agree shows entry 1, and the second Agree closes
                // the popup.
                Close(PopupResult.Continue);
            }
        }
    }
}
