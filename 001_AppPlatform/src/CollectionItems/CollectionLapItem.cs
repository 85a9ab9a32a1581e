/*
 * Shows one stopwatch lap as a row, with a localized lap caption on the left and the lap's
 * formatted time on the right, refreshed each time the cell receives a model.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
	public class CollectionLapItem : CollectionViewCell
	{
		public Label LapLabel { get; set; }
		public Label TimeLabel { get; set; }

		public CollectionLapItem()
		{
			LapLabel = new Label { StyleClass = new[] { "LapCellLapLabel" }, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
			TimeLabel = new Label { StyleClass = new[] { "LapCellTimeLabel" }, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

			var stackLayout = new StackLayout() { StyleClass = new[] { "LapCellStackLayout" } };

			stackLayout.Children.Add(new StackLayout
			{
				StyleClass = new[] { "LapCellStackLayoutStackLayout" },
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					LapLabel,
					TimeLabel,
				}
			});

			Content = stackLayout;
		}

		protected override void OnModelUpdated(object model)
		{
			// A model that is not a lap leaves both labels unchanged.
			var lap = model as StopwatchSession.Lap;

			if (lap != null)
			{
				var time = lap.Time;
				// Shows minutes, seconds and hundredths; for 1 min 5 s 437 ms the text is
				// 01:05:43, since 437 / 10 = 43.
				var TimeText = $"{time.Minutes:D2}:{time.Seconds:D2}:{time.Milliseconds / 10:D2}";

				TimeLabel.Text = TimeText;
				// The caption is the localized lap word followed by a space and the lap number.
				LapLabel.Text = Resolver.Resolve<ILocalization>().StopwatchPage.Lap + " " + lap.Number;
			}
		}
	}
}
