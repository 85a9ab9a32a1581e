/*
 * Shows one directory club, with a cover image carousel, description, address, phone, opening
 * hours and a timetable button, all read from Intent.SelectedClub. SetupControls creates the
 * controls and SetupLayout arranges them. OnIntentSet then fills them in, so it relies on both
 * having run first. Address and phone taps go through HandleLink, which chooses dialer, email or
 * browser from the shape of the text. The toolbar button offers Google Maps, and the timetable
 * button opens either a PDF preview or the club schedule page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using App.Platform.CollectionItems;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Services.LauncherService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize.ServiceCategory;
using Member.Base.Api.Models.Serialize.Directory;
using static Member.Base.Localization;
using Member.Base.Pages.Schedule;
using Xamarin.Essentials;
using Xamarin.Forms;
using LocationIndex = Brasalia.Core.Api.Models.Serialize.Location.Index;
using OpeningHoursIndex = Member.Base.Api.Models.Serialize.DirectoryOpeningHours.Index;
using PreviewPage = App.Platform.Pages.Documents.PreviewPage;
using PreviewPageIntent = App.Platform.Pages.Documents.PreviewPageIntent;

namespace Member.Base.Pages.Club
{
    /// <summary>
    /// The page keeps no state of its own beyond its controls; everything it shows or links to is
    /// read from Intent.SelectedClub when needed.
    /// </summary>
    [Provides(typeof(DirectoryClubDetails))]
    public class DirectoryClubDetails : AsyncContentPageWithIntent<ClubDirectoryIntent>
    {
        /// <summary>
        /// Hidden in OnIntentSet when the club has neither a PDF link nor a schedule link, and
        /// nothing here makes it visible again.
        /// </summary>
        public Button ViewTimeTableButton { get; set; }
        public CarouselView Carousel { get; set; }
        public IndicatorView CarouselIndicatorView { get; set; }
        public Label DescriptionLabel { get; set; }
        public Label AddressLabel { get; set; }
        public Label TelephoneLabel { get; set; }
        /// <summary>
        /// The label and its title are always shown or hidden together, depending on whether the
        /// club lists any opening hours.
        /// </summary>
        public Label OpeningHoursLabel { get; set; }
        public Label OpeningHoursTitle { get; set; }

        protected override void SetupToolbar()
        {
            base.SetupToolbar();

            // The button has no text, so its look comes entirely from its style class; tapping it
            // opens the maps action sheet.
            ToolbarElements.Add(new Button
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                StyleClass = new[] { "DirectoryClubDetailsLocationElement" },
                Command = new Command(OnMapsClicked),
            });
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            
            ViewTimeTableButton = new Button()
            {
                StyleClass = new[] { "BottomLayoutButton" },
                Text = Localization.ClubDirectory.ViewTimeTable,
                Command = new Command(OnViewTimeTableClicked)
            };

            CarouselIndicatorView = new IndicatorView();
            CarouselIndicatorView.SetStyleClass("IndicatorView");
            // The indicator is linked to the carousel so its dots track the current image. The
            // template resolves a fresh ImageViewItem from the container for each item view
            // created.
            Carousel = new CarouselView()
            {
                ItemTemplate = new DataTemplate(() => Resolver.Resolve<ImageViewItem>()),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IndicatorView = CarouselIndicatorView,
            };
            
            DescriptionLabel = new Label();
            AddressLabel = new Label();
            AddressLabel.SetStyleClass("DirectoryClubDetailsLabelCenter");
            // An address tap only does something if HandleLink recognises the text as a phone
            // number, email, www address or absolute URI.
            AddressLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(AddressClicked)
            });

            TelephoneLabel = new Label();
            TelephoneLabel.SetStyleClass("DirectoryClubDetailsLabelCenter");
            // The number is stripped of spaces and parentheses in PhoneClicked before HandleLink
            // tests it against the dialable pattern.
            TelephoneLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(PhoneClicked)
            });
            OpeningHoursLabel = new Label();
            OpeningHoursLabel.SetStyleClass("DirectoryClubDetailsLabelCenter");
            OpeningHoursTitle = new Label
            {
                StyleClass = new []{ "DirectoryClubDetailsLabelTitleLabel" },
                Text = Localization.ClubDirectory.OpeningHoursLabel,
            };
        }
        
        protected override void SetupLayout()
        {
            // Three rows: a 16:9 image band, the scrollable details filling the rest, and a fixed
            // 80-unit row for the timetable button.
            Content = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {                    
                    new RowDefinition()
                    {
                        // The height is computed once from the main page width when the layout is
                        // built. For example, a width of 360 gives 360 / 16 * 9 = 202.5.
                        Height = Application.Current.MainPage.Width / 16 * 9
                    },
                    new RowDefinition() { Height = GridLength.Star },
                    new RowDefinition()
                    {
                        Height = 80
                    }
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    {
                        new Grid
                        {
                            // Both children share the same cell, so the indicator dots are drawn
                            // over the carousel images.
                            Children =
                            {
                                Carousel, CarouselIndicatorView
                            }
                        }, 0, 0
                    },

                    {
                        new ScrollView()
                        {
                            // Only the details scroll; the images and the button row stay fixed.
                            Content = new StackLayout()
                            {
                                StyleClass = new []{ "DirectoryClubDetailsLabelsLayout" },
                                Children =
                                {
                                    DescriptionLabel,
                                    new ContentView()
                                    {
                                        StyleClass = new []{ "Separator" },
                                    },
                                    new Label()
                                    {
                                        StyleClass = new []{ "DirectoryClubDetailsLabelTitleLabel" },
                                        Text = Localization.ClubDirectory.AddressLabel
                                    },
                                    AddressLabel,
                                    new Label()
                                    {
                                        StyleClass = new []{ "DirectoryClubDetailsLabelTitleLabel" },
                                        Text = Localization.ClubDirectory.TelephoneLabel,
                                    },
                                    TelephoneLabel,
                                    OpeningHoursTitle,
                                    OpeningHoursLabel
                                }
                            }
                        }, 0, 1
                    },

                    {
                        ViewTimeTableButton, 0, 2
                    }
                }
            };
        }
        
        /// <summary>
        /// Assumes SelectedClub is set and that its CoverImageUrls and OpeningHours collections are
        /// non-null, since both are read without checks.
        /// </summary>
        protected override void OnIntentSet()
        {
            base.OnIntentSet();

            Title = Intent.SelectedClub.Title;

            // With no cover images the carousel falls back to the single ImageUrl, so it is never
            // given an empty list.
            if (Intent.SelectedClub.CoverImageUrls.Any())
            {
                Carousel.ItemsSource = Intent.SelectedClub.CoverImageUrls;
            }
            else
            {
                Carousel.ItemsSource = new[]{Intent.SelectedClub.ImageUrl};
            }

            // A null LinkToPdfEnabled counts as false.
            if (!Intent.SelectedClub.LinkToPdfEnabled.GetValueOrDefault() && !Intent.SelectedClub.LinkToScheduleEnabled)
            {
                ViewTimeTableButton.IsVisible = false;
            }
            
            DescriptionLabel.Text = Intent.SelectedClub.Description;
            AddressLabel.Text = Intent.SelectedClub.Address;
            TelephoneLabel.Text = Intent.SelectedClub.PhoneNo;
            // Each entry appends one line made of the title, a space, the start time, a colon, the
            // end time and a newline.
            OpeningHoursLabel.Text = string.Empty;
            foreach (OpeningHoursIndex item in Intent.SelectedClub.OpeningHours)
            {
                OpeningHoursLabel.Text += $"{item.Title} {item.StartTime}:{item.EndTime}\n";
            }

            // An empty text means there were no entries. Otherwise the Substring drops the
            // trailing newline added after the last entry.
            if (!string.IsNullOrEmpty(OpeningHoursLabel.Text))
            {
                OpeningHoursLabel.Text = OpeningHoursLabel.Text?.Substring(0, OpeningHoursLabel.Text.Length - 1);
                OpeningHoursLabel.IsVisible = true;
                OpeningHoursTitle.IsVisible = true;
            }
            else
            {
                OpeningHoursLabel.IsVisible = false;
                OpeningHoursTitle.IsVisible = false;
            }

            // Looping is judged on CoverImageUrls alone, so the single ImageUrl fallback (count 0)
            // never loops.
            this.Carousel.Loop = this.Intent.SelectedClub.CoverImageUrls.Count > 1;
        }

        /// <summary>
        /// The action sheet offers one option. The result is compared with the same localized
        /// string, so Cancel or a dismissal does nothing.
        /// </summary>
        private async void OnMapsClicked()
        {
            var actionSheetElement = await DisplayActionSheet(null, Localization.Cancel, null, new string[]
            {
                Localization.ClubDirectory.OpenInGoogleMaps
            });

            if (actionSheetElement == Localization.ClubDirectory.OpenInGoogleMaps)
            {
                string url;
                // Coordinates are preferred, opening the map centred on Lat,Lng at zoom 17.
                // Otherwise a place search is opened with the raw address text.
                if (Intent.SelectedClub.Lng != null && Intent.SelectedClub.Lat != null)
                {
                    url = $"https://www.google.com/maps/@{Intent.SelectedClub.Lat},{Intent.SelectedClub.Lng},17z";
                }
                else
                {
                    url = $"https://www.google.com/maps/place/{Intent.SelectedClub.Address}";
                }

                await Browser.OpenAsync(url);
            }
        }

        /// <summary>
        /// When both links are enabled, the PDF wins: it opens in a preview page and the method
        /// returns before the schedule is considered.
        /// </summary>
        private async void OnViewTimeTableClicked()
        {
            Show selectedClub = this.Intent.SelectedClub;
            if (selectedClub.LinkToPdfEnabled.GetValueOrDefault())
            {
                await this.NavigationService.NavigateToAsync<PreviewPageIntent, PreviewPage>(new PreviewPageIntent()
                {
                    Title = selectedClub.Title,
                    Url = selectedClub.SchedulePdfUrl
                }, true);
                return;
            }

            if (!selectedClub.LinkToScheduleEnabled)
            {
                return;
            }
            // Uses the runtime location whose Id matches the club's LocationId. It falls back to
            // the current RuntimeSettings.Location when the list is null or has no match.
            LocationIndex index = this.RuntimeSettings.Locations?.FirstOrDefault((LocationIndex x) => x.Id == selectedClub.LocationId)
                             ?? this.RuntimeSettings.Location;

            // The keys are array-style query parameters. The service category value is null when
            // the club has no category.
            var scheduleParams = new Dictionary<string, string>()
            {
                {"location_ids[]", index.Id.ToString()},
                {"service_category_ids[]", selectedClub.ServiceCategory?.Id.ToString()},
            };

            // The parameters are handed to the schedule page through its AppLinksParameters before
            // it is shown.
            await this.NavigationService.NavigateToAsync<ClubSchedulePage>(page =>
            {
                page.AppLinksParameters = scheduleParams;
                return;
            }, true);
        }

        private void PhoneClicked()
        {
            string text = Intent.SelectedClub?.PhoneNo?.Replace(" ", "").Replace("(", "").Replace(")", "");

            HandleLink(text);
        }

        private void AddressClicked()
        {
            // The address is passed unchanged, so a plain street address matches none of the link
            // shapes and the tap has no effect.
            var address = Intent.SelectedClub?.Address;

            HandleLink(address);
        }

        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        [SuppressMessage("ReSharper", "AsyncVoidLambda")]
        private void HandleLink(string link)
        {
            // A null or empty value does nothing.
            if (string.IsNullOrEmpty(link))
            {
                return;
            }

            // FeatureNotSupportedException, which Xamarin.Essentials raises when the device lacks
            // a capability, is swallowed so the tap simply does nothing.
            try
            {
                // The checks run in order: a dial pattern (digits, parentheses, slash, plus,
                // space, hyphen), then any '@' for email, then a "www" prefix, then an absolute
                // URI. For example, "+49 30-1234" dials.
                if (System.Text.RegularExpressions.Regex.IsMatch(link, @"^([0-9\(\)\/\+ \-]*)$"))
                {
                    Resolver.Resolve<ILauncherService>().TryOpenAsync($"tel://{link}");
                }
                else if (link.Contains('@'))
                {
                    Email.ComposeAsync(new EmailMessage(null, null, link));
                }
                else if (link.StartsWith(@"www"))
                {
                    // A "www" link has no scheme, so https is prefixed before opening it.
                    Browser.OpenAsync($"https://{link}");
                }
                else
                {
                    // Text matching none of the earlier shapes opens only if it is a well-formed
                    // absolute URI; anything else is ignored.
                    if (Uri.IsWellFormedUriString(link, UriKind.Absolute))
                    {
                        Browser.OpenAsync(link);
                    }
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
        }
    }
}
