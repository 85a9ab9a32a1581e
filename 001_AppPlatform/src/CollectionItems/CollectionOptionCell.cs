/*
 * Provides a selectable option cell with a title label and a description label, plus a plain
 * holder type for options. SetupUI builds the labels. SetBindings ties them to properties of the
 * bound item's Option object and binds IsSelected to its Selected flag. Each change of IsSelected
 * adds or removes the selected style classes.
 */
using System;
using Xamarin.Forms;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace App.Platform.CollectionItems
{
    [Provides(typeof(CollectionOptionCell))]
    public class CollectionOptionCell : CollectionViewCell
    {
        /// <summary>
        /// One-way, so the cell follows the model's Selected flag but never writes it back.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(CollectionOptionCell), default(bool), BindingMode.OneWay, propertyChanged: OnSelectedChanged);

        private static void OnSelectedChanged(BindableObject bindable, object oldvalue, object newvalue) {
            ((CollectionOptionCell)bindable).OnSelectUpdate();
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        protected Label TitleLabel { get; set; }
        protected Label DescriptionLabel { get; set; }

        protected override void SetupUI() {
            TitleLabel = new Label();
            DescriptionLabel = new Label();
            Content = new StackLayout
            {
                Children = {
                    TitleLabel,
                    DescriptionLabel
                }
            };

            TitleLabel.SetStyleClass("OptionCellStackLayoutLabel");
            DescriptionLabel.SetStyleClass("OptionCellStackLayoutLabel");

            Content.SetStyleClass("OptionCellStackLayout");

        }

        /// <summary>
        /// Name index 0 is the title property and index 1 the description property, each read as a
        /// path under Option. For example, names ("Title", "Description") bind to Option.Title and
        /// Option.Description.
        /// </summary>
        public override void SetBindings(params String[] propNameBindings) {
            base.SetBindings(propNameBindings);
            var titleBind = GetBindingName(0);
            var descBind = GetBindingName(1);
            if (titleBind != null)
            {
                TitleLabel.SetBinding(Label.TextProperty, new Binding("Option." + titleBind));
            }
            if (!String.IsNullOrEmpty(descBind))
            {
                DescriptionLabel.SetBinding(Label.TextProperty, new Binding("Option." + descBind));
            }
            else {
                // With no description name, the second label is hidden, so the row shows only the
                // title.
                DescriptionLabel.IsVisible = false;
            }
            this.SetBinding(CollectionOptionCell.IsSelectedProperty, new Binding("Selected"));
        }

        /// <summary>
        /// Adds and removes the same class names, so toggling selection off returns the labels and
        /// layout to their plain styling.
        /// </summary>
        protected virtual void OnSelectUpdate() {
            if (IsSelected)
            {
                TitleLabel.AddStyleClass("OptionCellSelectedStackLayoutLabel");
                DescriptionLabel.AddStyleClass("OptionCellSelectedStackLayoutLabel");

                Content.AddStyleClass("OptionCellSelectedStackLayout");
            }else
            {
                TitleLabel.DeleteStyleClass("OptionCellSelectedStackLayoutLabel");
                DescriptionLabel.DeleteStyleClass("OptionCellSelectedStackLayoutLabel");

                Content.DeleteStyleClass("OptionCellSelectedStackLayout");
            }
        }
    }
    /// <summary>
    /// Holds an option's title, description and typed value.
    /// </summary>
    public class GenericOption<Type1>
    {
        public String Title
        {
            get; set;
        }

        public Type1 Value
        {
            get; set;
        }

        public String Description
        {
            get; set;
        }
    }
}
