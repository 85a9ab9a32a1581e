/*
 * Lets a member pick one free spot on a class's room map and confirm it. OnPageLoaded fills the
 * header from ServiceTitle, OccursAt and the model's trainer, then calls DrawSpots. DrawSpots
 * rebuilds every spot button from Model each time it runs, so a tap only needs to store
 * SelectedSpotId and redraw. Confirm hands the chosen id to SpotSelectedAction and sets the page
 * result to true, while both back paths set it to false. A SelectedSpotId set before loading is
 * drawn as the current choice.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Utils;
using ColoursHash = Member.Base.Api.Models.Serialize.RoomMap.Index.ColoursHash;
using Xamarin.Forms;

namespace Member.Base.Pages.Schedule
{
    /// <summary>
    /// Room map of a class: the member taps a free spot and confirms it. The page result is true
    /// once a spot is confirmed and false when the page is left without one.
    /// </summary>
    [Provides(typeof(RoomMapPage))]
    public class RoomMapPage : AsyncContentPageWithIntent<EmptyIntent>
    {
        private Label _headerLabel;
        private StackLayout _spotsLayout;
        private Button _confirmButton;

        public Api.Models.Serialize.Occurrence.RoomMap Model { get; set; }
        public DateTime OccursAt { get; set; }
        public string ServiceTitle { get; set; }
        public long? SelectedSpotId { get; set; }
        public Action<long?> SpotSelectedAction { get; set; }

        protected override void SetupControls()
        {
            base.SetupControls();
            Title = Localization.RoomMapPage.Title;
            _headerLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            _spotsLayout = new StackLayout();
            _confirmButton = new Button { Text = Localization.RoomMapPage.Confirm, Command = new Command(Confirm) };
        }

        protected override void SetupLayout()
        {
            base.SetupLayout();
            Content = new StackLayout
            {
                Children = { _headerLabel, new ScrollView { Content = _spotsLayout, VerticalOptions = LayoutOptions.FillAndExpand }, _confirmButton }
            };
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            _headerLabel.Text = $"{ServiceTitle} {Localization.RoomMapPage.At} {OccursAt.ToClubTimeString(Localization.TimeFormats.OccurrenceDatePattern)}";
            if (Model?.Trainer != null)
            {
                _headerLabel.Text += $" {Localization.RoomMapPage.With} {Model.Trainer.Title}";
            }
            DrawSpots();
        }

        private void DrawSpots()
        {
            _spotsLayout.Children.Clear();
            // With no map the page falls back to an empty colour set and an empty spot list, so it
            // draws no buttons instead of throwing.
            var colours = Model?.NewRoomMap?.Colours ?? new ColoursHash();
            var spots = Model?.NewRoomMap?.Spots ?? new System.Collections.Generic.List<Api.Models.Serialize.RoomMapSpot.Index>();
            // Each distinct Row value becomes one three-column grid, and the grids are stacked in
            // ascending Row order.
            foreach (var row in spots.GroupBy(s => s.Row).OrderBy(g => g.Key))
            {
                var rowGrid = new Grid { ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition(), new ColumnDefinition() } };
                // Spots sit in the left, center or right section of their row.
                foreach (var side in row.GroupBy(s => "left".Equals(s.Side, StringComparison.OrdinalIgnoreCase) ? 0 : "right".Equals(s.Side, StringComparison.OrdinalIgnoreCase) ? 2 : 1))
                {
                    // The group key is 0 for a Side of "left" and 2 for "right", in any letter
                    // case, and 1 for anything else, including null. The key sets both the
                    // alignment here and the grid column below. For example, a spot with Side
                    // "RIGHT" lands right-aligned in column 2.
                    var sideLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = side.Key == 0 ? LayoutOptions.Start : side.Key == 2 ? LayoutOptions.End : LayoutOptions.Center
                    };
                    // Within a section the buttons run left to right by ascending Number.
                    foreach (var spot in side.OrderBy(s => s.Number))
                    {
                        sideLayout.Children.Add(SpotButton(spot, colours));
                    }
                    rowGrid.Children.Add(sideLayout, side.Key, 0);
                }
                _spotsLayout.Children.Add(rowGrid);
            }
        }

        private Button SpotButton(Api.Models.Serialize.RoomMapSpot.Index spot, ColoursHash colours)
        {
            // A null SelectedSpotId never equals a spot id, so when nothing is chosen no spot is
            // drawn as selected.
            var selected = spot.Id == SelectedSpotId;
            // A spot is free when it is not disabled and no client spot on the same id is reserved
            // or disabled. The comparison with true makes a null client-spot list count as no
            // bookings.
            var free = !spot.Disabled && Model.OccurrenceClientSpots?.Any(c => c.RoomMapSpot?.Id == spot.Id && (c.Reserved || c.Disabled)) != true;
            // The selected spot stays enabled even when it is not free. Each colour is picked in
            // the order selected, then free, then unavailable.
            return new Button
            {
                Text = spot.Number.ToString(),
                WidthRequest = 44,
                HeightRequest = 44,
                CornerRadius = 22,
                BorderWidth = 2,
                IsEnabled = free || selected,
                BackgroundColor = FromHex(selected ? colours.SelectFill : free ? colours.AvailableFill : colours.UnavailableFill),
                BorderColor = FromHex(selected ? colours.SelectedBorder : free ? colours.AvailableBorder : colours.UnavailableBorder),
                TextColor = FromHex(selected ? colours.SelectText : free ? colours.AvailableText : colours.UnavailableText),
                Command = new Command(() =>
                {
                    // Redrawing the whole map moves the highlight from the earlier choice to the
                    // new one.
                    SelectedSpotId = spot.Id;
                    DrawSpots();
                })
            };
        }

        /// <summary>
        /// A colour the map leaves null or empty falls back to Color.Default.
        /// </summary>
        private static Color FromHex(string hex) => string.IsNullOrEmpty(hex) ? Color.Default : Color.FromHex(hex);

        private void Confirm()
        {
            // Without a chosen spot, pressing confirm does nothing.
            if (SelectedSpotId == null)
            {
                return;
            }
            // The callback runs before the result is set.
            SpotSelectedAction?.Invoke(SelectedSpotId);
            SetForResult(true);
        }

        protected override Task OnBack(bool animation = true)
        {
            SetForResult(false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so Xamarin.Forms does not pop
        /// the page itself. Both back paths report false.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            SetForResult(false);
            return true;
        }
    }
}
