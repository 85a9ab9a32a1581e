/*
 * A detail page for one service, loaded by ModelId and shown as a 16:9 image above its title,
 * location, duration, group size and description. It also offers a star toggle and a Book button.
 * The intended order is that the caller sets ModelId, LoadPageAsync fetches the service into
 * Model, and OnPageLoaded copies Model into the controls. Toggling the star calls OnPageLoaded
 * again to repaint. Booking sends group services to the club schedule and other services to a
 * timeslot picker.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using App.Platform.Commands;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using Member.Base.Api.Controllers.Services;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.Service;
using Member.Base.Pages.Schedule;
using Xamarin.Forms;

namespace Member.Base.Pages.Services
{
    [Provides(typeof(ServicePage))]
    public class ServicePage : AsyncContentPageWithIntent<EmptyIntent>
    {
        public Label TitleLabel { get; set; }
        public Label DescriptionLabel { get; set; }
        /// <summary>
        /// These get-only controls can only be assigned in the constructor, so they exist before
        /// any setup method runs.
        /// </summary>
        public Label DurationSizeLabel { get; }
        public Label LocationLabel { get; }
        public Button BookButton { get; set; }
        public Image Image { get; }
        
        /// <summary>
        /// This must be set before LoadPageAsync runs, because it is the id passed to ShowAsync.
        /// </summary>
        public long ModelId { get; set; }
        /// <summary>
        /// This stays null until a successful load, and every handler below returns early while it
        /// is null.
        /// </summary>
        public Show Model { get; set; }
        protected LoadingStackLayout ToolbarStarButtonLoadingStackLayout { get; set; }

        public ServicePage()
        {
            DurationSizeLabel = new Label
            {
                StyleClass = new[] {"ScrollerStackLayoutLabel", "ProgressiveBold"}
            };   
            LocationLabel = new Label
            {
                StyleClass = new[] { "StackLayoutStackLayoutLabelLocationLabel" }
            };

            Image = new Image
            {
                Aspect = Aspect.AspectFill
            };
        }
        
        /// <summary>
        /// SetupLayout places TitleLabel, DescriptionLabel and BookButton in the grid, so these
        /// controls must be created before the layout is built.
        /// </summary>
        protected override void SetupControls()
        {
            Title = Localization.ServicePage.Title;

            TitleLabel = new Label
            {
                StyleClass = new[] { "StackLayoutStackLayoutLabelTitleLabel", "ProgressiveBold" },
            };

            DescriptionLabel = new Label
            {
                StyleClass = new[] { "ScrollerStackLayoutLabel" }
            };
            
            BookButton = new Button
            {
                StyleClass = new[] { "BottomLayoutButton" },
                Text = Localization.ServicePage.BookButtonText,
                Command = new AsyncCommand(async () =>
                {
                    if (Model == null)
                        return;
                    
                    // For example, a GroupSize of 8 opens ClubSchedulePage filtered to this
                    // service's id, while a GroupSize of 1 or less opens TimeslotsPage with the
                    // loaded service.
                    if(Model.GroupSize > 1)
                    {
                        // The "service_ids[]" key is passed as an app-link parameter, which the
                        // schedule page is expected to use to filter by this service.
                        var scheduleParams = new Dictionary<string, string>
                                             {
                                                 {"service_ids[]", Model.Id.ToString()}
                                             };
                        await NavigationService.NavigateToAsync<ClubSchedulePage>(page =>
                        {
                            page.AppLinksParameters = scheduleParams;
                        }, true);
                    }
                    else
                    {
                        await NavigationService.NavigateToAsync<TimeslotsPage>(page =>
                        {
                            page.Service = Model;
                        }, true);
                    }
                })
            };
        }
            
        protected override void SetupToolbar()
        {
            base.SetupToolbar();
            
            // The button is wrapped in a LoadingStackLayout so that a loading state can be shown
            // while the star request runs. It is inserted at index 0 so it sits ahead of the
            // toolbar items added by base.SetupToolbar.
            ToolbarStarButton = new Button
            {
                StyleClass = new[] { "ToolbarStarButton" },
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command(ToggleStarred)
            };
            
            ToolbarStarButtonLoadingStackLayout = new LoadingStackLayout
            {
                Children = {ToolbarStarButton}
            };
            
            ToolbarElements.Insert(0, ToolbarStarButtonLoadingStackLayout);
        }
        
        private async void ToggleStarred()
        {
            // The method needs both the loaded service and the wrapper layout created in
            // SetupToolbar. If either is missing, it does nothing.
            if (Model == null || ToolbarStarButtonLoadingStackLayout is null)
                return;
            
            ToolbarStarButtonLoadingStackLayout.IsLoading = true;

            // The local flag is flipped before the request, and StarService's result is not
            // inspected, so the UI reflects the new value either way.
            Model.Starred = !Model.Starred;
            await new StarsController().StarService(Model.Id, Model.Starred);
        
            ToolbarStarButtonLoadingStackLayout.IsLoading = false;
            
            // Re-running OnPageLoaded swaps the button between the filled and empty star style
            // classes.
            OnPageLoaded();
        }
        
        protected override void SetupLayout()
        {
            Content = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                   new()
                   {
                       // The first row's height is set to a 16:9 ratio of the main page width. For
                       // example, a width of 360 gives 360 / 16 * 9 = 202.5.
                       Height = Application.Current.MainPage.Width / 16 * 9
                   },
                   new()
                   {
                       Height = GridLength.Star
                   } 
                },
                Children =
                {
                    Image,
                    {
                        new StackLayout
                        {
                            // This block goes in row 1 of the grid, below the image, which sits in
                            // the default row 0.
                            StyleClass = new []{"StackLayoutLabelsLayout"},
                            Children =
                            {
                                new StackLayout
                                {
                                    Children =
                                    {
                                        TitleLabel,
                                        LocationLabel
                                    }
                                },
                                new ContentView
                                {
                                    StyleClass = new []{"Separator"}
                                },
                                new ScrollView
                                {
                                    Content = new StackLayout
                                    {
                                        StyleClass = new[] { "ScrollerStackLayout" },
                                        Children =
                                        {
                                            DurationSizeLabel,
                                            DescriptionLabel
                                        }
                                    }
                                },
                                BookButton
                            }
                        }, 0, 1
                    }
                }
            };
        }
        
        protected override async Task LoadPageAsync()
        {
            var response = await new ServicesController().ShowAsync(ModelId);
            // On a failed response Model is left unchanged, so the page keeps its previous
            // content, or stays empty on the first load.
            if (response.IsSuccessStatusCode)
                Model = response.Data.Service;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            
            if (Model == null)
                return;

            TitleLabel.Text = Model.ServiceTitle;
            DescriptionLabel.Text = Model.Declaration;
            
            if (ToolbarStarButton != null)
                ToolbarStarButton.StyleClass = new[] {Model.Starred? "ToolbarStarFilledButton" : "ToolbarStarButton"};

            Image.SourceFromCache(Model.ServiceImageUrl, BasePreferences.CurrentClubSettings.TrainerDefaultCoverWallUrl);

            var durationSizeFormatted = string.Empty;
            // Hours appear only when they are positive. For example, 1 hour, 30 minutes and a
            // GroupSize of 8 give "1 Hours 30 Mins | 8 Attendees" using the localized words. With
            // 0 hours, the text starts at the minutes.
            if (Model.DurationInHours > 0)
                durationSizeFormatted += $"{Model.DurationInHours} {Localization.ServicePage.Hours} "; 
            durationSizeFormatted += $"{Model.DurationInMinutes} {Localization.ServicePage.Mins} | {Model.GroupSize} {Localization.ServicePage.Attendees}";
            DurationSizeLabel.Text = durationSizeFormatted;
            
            var location = RuntimeSettings.Location;
            // When a parent name exists, the location reads "At Parent (Name)". Otherwise it reads
            // "At Name".
            if(location is not null)
                LocationLabel.Text = $"{Localization.OccurrencePage.At} " + (string.IsNullOrWhiteSpace(location.ParentName)? location.Name : string.Format(location.ParentName + " (" + location.Name +")"));

            // This runs last so the upper-casing applies to the title text that has just been
            // assigned.
            TitleLabel.Text = BaseConfig.ToUpperIfConfigured(TitleLabel.Text);
        }
    }
}
