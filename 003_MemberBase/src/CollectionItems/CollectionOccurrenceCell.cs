/*
 * Renders one class occurrence as a swipeable list row. SetupUI builds a three-column grid once,
 * with a background image spanning every column behind the time, description and spaces labels. It
 * wraps that grid in a swipe view whose action panel comes from the two delegate properties. Each
 * time the row is rebound, OnModelUpdated fills the labels from the occurrence model and picks the
 * background style class. It also styles BackgroundImage, which only SetupUI creates, so it needs
 * SetupUI to have run first.
 */
using System;
using System.Collections.Generic;
using App.Platform.Extensions;
using App.Platform.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.Base.CollectionItems
{
    [App.Platform.Ioc.Provides(typeof(CollectionOccurrenceCell))]
    public class CollectionOccurrenceCell : App.Platform.CollectionViewCell
    {
        protected Label TimeLabel = new Label { StyleClass = new[] { "OccurrenceCellStackLayoutContentsLabelTime" } };
        protected Label ServiceTitleLabel = new Label { StyleClass = new[] { "OccurrenceCellStackLayoutContentsStackLayoutDescriptionLabel" } };
        protected Label LocationLabel = new Label { StyleClass = new[] { "OccurrenceCellStackLayoutContentsStackLayoutDescriptionLabel" } };
        protected Label SpacesLabel = new Label { StyleClass = new[] { "OccurrenceCellStackLayoutContentsLabelSpaces" } };
        protected App.Platform.Controls.TintImage BackgroundImage;
        private Grid _contents;
        /// <summary>
        /// Builds the view revealed by swiping and receives the current Model; when unset, the
        /// null-conditional call hands the swipe view null.
        /// </summary>
        public Func<object, View> ActionViewForModel { get; set; }
        /// <summary>
        /// Called with the current Model when the revealed action view is tapped, forwarded from
        /// the swipe view's own callback.
        /// </summary>
        public Action<object> ActionViewTapped { get; set; }

        protected override void SetupUI()
        {
            AutomationId = "occurrence_cell_id";

            BackgroundImage = new App.Platform.Controls.TintImage();

            _contents = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            }.SetClass("OccurrenceCellStackLayoutContents");
            // Added with no row or column, so it lands in cell 0,0 beneath the children added
            // after it; the column span set below stretches it across the whole row.
            _contents.Children.Add(BackgroundImage);
            _contents.Children.Add(TimeLabel);
            _contents.Children.Add(new StackLayout
            {
                Children =
                {
                    ServiceTitleLabel,
                    LocationLabel
                }
            }.SetClass("OccurrenceCellStackLayoutContentsStackLayoutDescription"), 1, 0);
            _contents.Children.Add(SpacesLabel, 2, 0);
            Grid.SetColumnSpan(BackgroundImage, 3);


            // Both delegates are read inside the lambdas at call time, so assigning
            // ActionViewForModel or ActionViewTapped after SetupUI still takes effect.
            Content = new App.Platform.Views.SwipeToView(_contents)
            {
                GetActionsView = () => ActionViewForModel?.Invoke(Model),
                ActionViewTapped = () =>
                {
                    ActionViewTapped?.Invoke(Model);
                }
            };

            Content.BackgroundColor = Color.White;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);
            var localization = App.Platform.Ioc.Resolver.Resolve<Member.Base.Localization>();

            var occurrence = App.Platform.ViewModels.Base.ViewModelHelper.GetModelFromObject<Api.Models.Serialize.Occurrence.Index>(model);


            // The sub-location is appended only when it differs; location Main Hall with
            // sub-location Studio 2 gives "Main Hall (Studio 2)", while equal names give just
            // "Main Hall".
            var locationName = occurrence.LocationName == occurrence.SubLocationName
                ? occurrence.LocationName
                : occurrence.LocationName + " (" + occurrence.SubLocationName + ")";

            TimeLabel.Text = occurrence.OccursAt.ToClubTimeString(localization.TimeFormats.OccurrenceCellTimePattern);
            ServiceTitleLabel.Text = occurrence.ServiceTitle;
            // The first line reads service, the localized "at" word and the location, e.g. "Yoga
            // at Main Hall (Studio 2)"; the second label shows the trainer name instead of a
            // location.
            ServiceTitleLabel.Text += " " + localization.At + " " + locationName;
            LocationLabel.Text =  occurrence.TrainerName;
            ServiceTitleLabel.Text = ServiceTitleLabel.Text;

            // Group size 12 with 9 attending gives 3 and uses the plural pattern, while exactly 1
            // uses the singular pattern.
            var freeSpaces = occurrence.ServiceGroupSize - occurrence.AttendedClientsCount;

            // With zero spaces, a joined member sees the Full text and anyone else sees the
            // wait-list text; with spaces left, a joined member sees Booked instead of a count.
            if (freeSpaces == 0)
            {
                SpacesLabel.Text = occurrence.IsJoined ? localization.Full : localization.WaitList;
            }
            else if (occurrence.IsJoined)
            {
                SpacesLabel.Text = localization.Booked;
            }
            else
            {
                SpacesLabel.Text = freeSpaces == 1
                    ? string.Format(localization.OccurrenceEmptySpacePattern, 1)
                    : string.Format(localization.OccurrenceEmptySpacesPattern, freeSpaces);
            }

            // Later checks overwrite earlier ones, so precedence rises through full, read-only,
            // joined, requested, waiting and past; a past occurrence gets the past style whatever
            // else is set.
            var className = "OccurrenceCellBackground";
            if (occurrence.ServiceGroupSize <= occurrence.AttendedClientsCount) className = "OccurrenceCellBackgroundFull";
            if (occurrence.IsReadonly) className = "OccurrenceCellBackgroundReadonly";
            if (occurrence.IsJoined) className = "OccurrenceCellBackgroundJoined";
            if (occurrence.IsRequested) className = "OccurrenceCellBackgroundRequested";
            // Waiting replaces whatever spaces text was set above; positions up to 10 are shown as
            // the number, and 11 or more become ">10 on Wait List".
            if (occurrence.IsWaiting)
            {
                className = "OccurrenceCellBackgroundWaiting";
                SpacesLabel.Text = string.Format(localization.OccurrenceOnWaitListPattern, occurrence.PositionOnWaitingList);
                SpacesLabel.Text = occurrence.PositionOnWaitingList <= 10
                    ? $"{occurrence.PositionOnWaitingList} on Wait List"
                    : ">10 on Wait List";
            }
            if (occurrence.IsPast) className = "OccurrenceCellBackgroundPast";

            // The spaces label and the trainer label are shown or hidden together by the model's
            // ShowFreeSpaces flag.
            SpacesLabel.IsVisible = occurrence.ShowFreeSpaces;
            LocationLabel.IsVisible = occurrence.ShowFreeSpaces;
            BackgroundImage.SetClass(className);
        }
    }

}
