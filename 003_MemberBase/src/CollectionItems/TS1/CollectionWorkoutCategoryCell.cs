/*
 * Shows one workout category as a titled row. The row has the category name, an ALL label and an
 * arrow, with a horizontal carousel of workout cells below them, bound to the view model's
 * WorkoutsItems. An empty-state view shares the carousel's row and appears only for an empty Saved
 * Workouts category. On each model change, the carousel scrolls back to the start, the empty view
 * is hidden again and the SEE ALL footer follows the view model's SeeAll flag.
 */
using System;
using App.Platform.Controls;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels.Base;
using Member.Base.Views;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.CollectionItems.Frame1;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Member.Base.Api.Models.Workouts.Index;
using Member.Base.Utils;
using Member.Base.ViewModels.Cells;

namespace Member.Base.CollectionItems.TS1 {
    public class CollectionWorkoutCategoryCell : Member.Base.CollectionItems.CollectionWorkoutCategoryCell {

        private Grid _cellLayout;
        private Label _categoryNameText;
        private View _emptyView;
        private CollectionView _carouselView;

        protected override void SetupUI() {
            // Create Layout and Controls
            this._cellLayout = new Grid();
            this._cellLayout.SetStyleClass("CollectionWorkoutCategoryCellLayout");

            this._categoryNameText = new Label();
            this._categoryNameText.SetStyleClass("CollectionWorkoutCategoryCellName");
            this._categoryNameText.SetBinding(Label.TextProperty, "Model.Name");

            var categoryAllText = new Label {Text = "ALL"};
            categoryAllText.SetStyleClass("CollectionWorkoutCategoryCellAllText");


            var arrowImage = new TintImage();
            arrowImage.SetStyleClass("CollectionWorkoutCategoryCellArrow");

            this._emptyView = this.GetEmptyView();
            this._emptyView.IsVisible = false;

            this._carouselView = new CollectionView() {ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)};
            this._carouselView.SetStyleClass("CollectionWorkoutCategoryCellCarouselView");
            // Bound against the cell's binding context, so the view model must expose a
            // WorkoutsItems collection.
            this._carouselView.SetBinding(ItemsView.ItemsSourceProperty, "WorkoutsItems");
            this._carouselView.ItemTemplate = this.GetWorkoutTemplate();
            // FooterTemplate renders only when Footer is non-null, so a blank string is set here
            // and the template assigned in OnModelUpdated turns it into the SEE ALL view.
            this._carouselView.Footer = " ";

            // Put universal UI
            this._cellLayout.Children.Add(this._categoryNameText);
            this._cellLayout.Children.Add(arrowImage);
            this._cellLayout.Children.Add(categoryAllText);
            // Carousel and empty view both sit in column 0, row 1, and only the visibility flag
            // decides which one is seen.
            this._cellLayout.Children.Add(this._carouselView, 0, 1);
            this._cellLayout.Children.Add(this._emptyView, 0, 1);

            this.Content = this._cellLayout;

        }

        protected override void OnModelUpdated(object model) {
            // Scrolls to item 0 without animation, with group index -1 because the list is not
            // grouped, so a new model never opens mid-scroll.
            this._carouselView.ScrollTo(0, -1, ScrollToPosition.Start, false);
            // Hidden first so an earlier Saved Workouts empty state does not carry over to a
            // category that has items.
            this._emptyView.IsVisible = false;

            if (model is WorkoutCategoryViewModel workoutCategoryViewModel) {
                this._carouselView.FooterTemplate =
                    workoutCategoryViewModel.SeeAll ? new DataTemplate(this.GetLastView) : null;
                
                // The empty view needs all three conditions: a category model, no workout items
                // and the exact name Saved Workouts. For example, an empty Cardio category keeps
                // it hidden.
                var category = model.GetModelFromObject<Member.Base.Api.Models.Serialize.WorkoutCategory.Index>();
                if (category != null 
                    && workoutCategoryViewModel.WorkoutsItems.Count == 0 
                    && category.Name == "Saved Workouts") {
                    
                    this._emptyView.IsVisible = true;
                }
 

            }
            
        }

        private DataTemplate GetWorkoutTemplate() {
            return new DataTemplate(() => {
                var view = Resolver.Resolve<Member.Base.CollectionItems.CollectionWorkoutCell>();
                var gesture = new TapGestureRecognizer();
                // Inside the item template the binding context is each workout item, so
                // SeeWorkoutCommand is looked up on the item and the item itself is passed as the
                // parameter.
                gesture.SetBinding(TapGestureRecognizer.CommandProperty, "SeeWorkoutCommand");
                gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                view.GestureRecognizers.Add(gesture);
                return view;
            });
        }
        
        private View GetEmptyView() {
            var layout = new Grid();
            layout.SetStyleClass("EmptyLayout");
            var image = new Image();
            image.SetStyleClass("EmptyLayoutImageStar");

            var title = new Label { Text ="To save your favourite workouts click on the star icon.\nYour favourites will appear here." };
            title.SetStyleClass("EmptyLayoutTitle");

            layout.Children.Add(image);
            layout.Children.Add(title,0,1);

            return layout;
        }
        
        private View GetLastView() {
            var gesture = new TapGestureRecognizer();
            // The footer's own binding context is the Footer object, so this binding uses the
            // cell's current BindingContext as the explicit source for OpenCategoryCommand.
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenCategoryCommand", source: this.BindingContext));

            var view = new Grid();
            view.SetStyleClass("EmptyLayout");
            view.GestureRecognizers.Add(gesture);

            var title = new Label {Text = "SEE ALL" };
            title.SetStyleClass("EmptyLayoutTitle");

            view.Children.Add(title,0,1);
            return view;
        }

    }
}
