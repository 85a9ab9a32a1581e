/*
 * Expanded workout cell. It reuses the base tile, opens the expand indicator and adds rows for the
 * description, an equipment list and a VIEW WORKOUT label with an arrow. The equipment list is a
 * bindable stack layout whose items come from the base cell's EquipmentsTags.
 */
using App.Platform.Controls;
using App.Platform.Ioc;
using App.Platform.Utils;
using Member.Base.CollectionItems.Frame1;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Xamarin.Forms;
using Member.Base.Api.Models.Serialize.Workout;
using Member.Base.Views;

namespace Member.Base.CollectionItems.TS1 {
    [Provides(typeof(CollectionWorkoutExpandedCell))]
    public class CollectionWorkoutExpandedCell : CollectionWorkoutCell {
        private StackLayout _equipmentsView;

        protected override void SetupUI() {
            base.SetupUI();

            this.ExpandIndicator.Update(true);

            this.ItemLayout.SetStyleClass("CollectionWorkoutExpandedCellLayout");

            var descriptionTitle = new Label {Text = "Description"};
            descriptionTitle.SetStyleClass("TitleStyle");

            var description = new Label();
            description.SetStyleClass("TextStyle");
            description.AddStyleClass("DescriptionText");
            description.SetBinding(Label.TextProperty, "Model.Description");

            var equipmentTitle = new Label {Text = "Equipment required"};
            equipmentTitle.SetStyleClass("TitleStyle");

            this._equipmentsView = new StackLayout();
            this._equipmentsView.SetStyleClass("EquipmentsView");
            // Each equipment tag gets its own view from GetEquipmentView, bound to that tag's
            // TagImageUrl and Name.
            BindableLayout.SetItemTemplate(this._equipmentsView, new DataTemplate(this.GetEquipmentView));

            var rightArrow = new TintImage();
            rightArrow.SetStyleClass("RightArrow");

            var openWorkoutText = new Label { Text = "VIEW WORKOUT" };
            openWorkoutText.SetStyleClass("OpenWorkoutButton");

            // Rows 2 to 6 follow the base cell's rows 0 and 1, and the arrow and the label share
            // row 6.
            this.ItemLayout.Children.Add(descriptionTitle, 0, 2);
            this.ItemLayout.Children.Add(description, 0, 3);
            this.ItemLayout.Children.Add(equipmentTitle, 0, 4);
            this.ItemLayout.Children.Add(this._equipmentsView, 0, 5);
            this.ItemLayout.Children.Add(rightArrow, 0, 6);
            this.ItemLayout.Children.Add(openWorkoutText, 0, 6);

            this.Content = this.ItemLayout;
        }

        private View GetEquipmentView() {
            var layout = new Grid();
            layout.SetStyleClass("EquipmentView");

            var image = new Image();
            image.SetStyleClass("EquipmentViewIcon");
            image.SetBinding(Image.SourceProperty, "TagImageUrl");

            var text = new Label();
            text.SetStyleClass("TextStyle");
            text.AddStyleClass("EquipmentViewText");
            text.SetBinding(Label.TextProperty, "Name");

            layout.Children.Add(image);
            // Icon in column 0 and name in column 1 of the same row.
            layout.Children.Add(text, 1, 0);

            return layout;
        }

        protected override void OnModelUpdated(object model) {
            // The base update must run first because it refills EquipmentsTags from the new
            // workout; setting the items source before it would show the previous workout's
            // equipment.
            base.OnModelUpdated(model);

            // If the model is not a workout index, EquipmentsTags keeps its earlier value and that
            // list is shown again.
            BindableLayout.SetItemsSource(this._equipmentsView, this.EquipmentsTags);
        }
    }
}
