/*
 * Renders one workout category tile: a logo image, an escaped title, and a star button wrapped in
 * a loading layout. All three sit in one grid. Tapping the star sends a request for the opposite
 * of the current starred state. Only a successful response flips the model's Starred flag and
 * restyles the button, so a failed request leaves the tile as it was. UpdateStyles is shared by
 * model updates and the star handler, and picks the starred or unstarred style class from the
 * flag.
 */
using App.Platform.Api.Controllers.Stats;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform;
using App.Platform.Ioc;
using App.Platform.Utils;
using static Brasalia.Core.Api.Models.Stats.Create.Request;
using Member.Base.Api.Controllers.Tags;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Member.Base.Views;
using Xamarin.Forms;

namespace Member.Base.CollectionItems
{
    [Provides(typeof(CollectionWorkoutCategoryCell))]
    public class CollectionWorkoutCategoryCell : CollectionViewCell
    {
        protected Grid LayoutCell;

        private EscapeTitleLabel _title;
        protected LoadingStackLayout LoadingLayout { get; set; }
        protected Button StarButton { get; set; }
        protected Image WorkoutCategoryImage { get; set; }

        protected override void SetupUI()
        {
            base.SetupUI();

            StarButton = new Button
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Command = new Command(StarButtonClick)
            };
            LoadingLayout = new LoadingStackLayout().WithStyleClass(BaseLayoutSpecs
                .CollectionWorkoutCategoryCellLoadingLayout);
            // The button sits inside the loading layout so that WaitFor can show progress around
            // it while the request runs.
            LoadingLayout.Children.Add(StarButton);

            LayoutCell = new Grid().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCategoryCellContent);
            WorkoutCategoryImage = new Image().WithStyleClass(BaseLayoutSpecs.CollectionWorkoutCategoryCellImage);

            _title = new EscapeTitleLabel();
            LayoutCell.Children.Add(WorkoutCategoryImage);
            LayoutCell.Children.Add(_title);
            // Children added without a row or column all land in cell 0,0 and overlap. Later ones
            // are drawn above earlier ones, so the logo image is at the back.
            LayoutCell.Children.Add(LoadingLayout);

            Content = LayoutCell;
        }

        protected override void OnModelUpdated(object model)
        {
            // Models that are not a WorkoutCategory Index leave the tile unchanged.
            var workoutCategory = model as Index;
            if (workoutCategory != null)
            {
                _title.Text = workoutCategory.Name;

                WorkoutCategoryImage.SourceFromCache(workoutCategory.LogoUrl);

                UpdateStyles(workoutCategory);
            }
        }

        /// <summary>
        /// Declared async void so the Command can call it directly. The Command therefore has
        /// nothing to await and gets no result back.
        /// </summary>
        private async void StarButtonClick()
        {
            var index = Model as Index;
            if (index != null)
            {
                // The request asks for !index.Starred, the opposite of the current state, so one
                // tap toggles the star.
                var response = await LoadingLayout.WaitFor(
                    new StarsController().StarWorkoutCategory(index.Id, !index.Starred));
                if (response.IsSuccessStatusCode)
                {
                    // The flag is flipped only after the server confirms. Example: Starred is
                    // false, the request sends true, and on success Starred becomes true and the
                    // starred style class is applied.
                    index.Starred = !index.Starred;
                    UpdateStyles(index);
                }
            }
        }

        protected void UpdateStyles(Index workoutCategory)
        {
            // StarButton is null until SetupUI has run. In that case the ?. skips the restyle
            // instead of throwing.
            var button = StarButton;
            button?.WithStyleClass(workoutCategory.Starred
                ? BaseLayoutSpecs.CollectionViewButtonStarred
                : BaseLayoutSpecs.CollectionViewButtonUnStarred);
        }
    }
}
