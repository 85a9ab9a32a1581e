/*
 * Shows a labelled row with the current choice. Tapping it opens a page of options and stores the
 * one the user picks. The Label and Value bindable properties write straight into the two labels.
 * A tap passes the option list, the current selection and the title, description and value
 * property names to SelectOptionPage, then waits for the page's result. On Done it assigns
 * SelectedOption, whose setter looks up the matching option to show its title and run Changed.
 */
using System;
using System.Windows.Input;
using Brasalia.Core;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Services.Navigation;
using App.Platform.Utils;
using Xamarin.Forms;

namespace App.Platform.CollectionItems
{
	public class CollectionSelectOptionItem : CollectionViewCell
	{
		/// <summary>
		/// Holds the options shown on the selection page and searched when SelectedOption is set;
		/// it starts as null.
		/// </summary>
		public static readonly BindableProperty OptionListProperty = BindableProperty.Create("OptionList", typeof(System.Collections.Generic.IEnumerable<object>), typeof(CollectionSelectOptionItem), default(string), BindingMode.OneWay);

		public System.Collections.Generic.IEnumerable<object> OptionList
		{
			get { return (System.Collections.Generic.IEnumerable<object>)GetValue(OptionListProperty); }
			set { SetValue(OptionListProperty, value); }
		}

		public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(CollectionSelectOptionItem), default(string), BindingMode.OneWay, propertyChanged: OnLabelChanged);

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public static void OnLabelChanged(BindableObject binding, object oldValue, object newValue)
		{
			((CollectionSelectOptionItem)binding).TitleLabel.Text = (string)newValue;
		}

        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(CollectionSelectOptionItem), default(string), BindingMode.OneWay, propertyChanged: OnValueChanged);

		public string Value
		{
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public static void OnValueChanged(BindableObject binding, object oldValue, object newValue)
		{
			((CollectionSelectOptionItem)binding).ValueLabel.Text = (string)newValue;
		}

		public static readonly BindableProperty PageTitleProperty = BindableProperty.Create("PageTitle", typeof(string), typeof(CollectionSelectOptionItem), default(string), BindingMode.OneWay);

		public string PageTitle
		{
			get => (string)GetValue(PageTitleProperty);
			set => SetValue(PageTitleProperty, value);
		}

		protected Label TitleLabel { get; set; }

		protected Label ValueLabel { get; set; }

		protected Image OptionalImage { get; set; }

		public ICommand Changed { get; set; }
		/// <summary>
		/// Both arguments are captured by the tap handler, and sortExpression is passed unchanged
		/// to the selection page.
		/// </summary>
		public CollectionSelectOptionItem(string pageTitle = null, Func<object, string> sortExpression = null)
		{
			TitleLabel = new Label { StyleClass = new[] { "SelectOptionCellStackLayoutLabelTitle" }, HorizontalOptions = LayoutOptions.Start };
			ValueLabel = new Label { StyleClass = new[] { "SelectOptionCellStackLayoutLabelValue" }, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
			OptionalImage = new Image { StyleClass = new[] { "SelectOptionCellStackLayoutImage" }, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };

			var boxView = new BoxView();

			boxView.SetStyleClass("Separator");

			// The title column sizes to its text, the value takes the remaining width, and the
			// image gets a fixed 40-wide column.
			var grid = new Grid { StyleClass = new[] { "SelectOptionCellStackLayout" }, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = 40 } } };

			grid.Children.Add(TitleLabel);
			grid.Children.Add(ValueLabel, 1, 0);
			grid.Children.Add(OptionalImage, 2, 0);
			grid.Children.Add(boxView);

			Grid.SetColumnSpan(boxView, 3);

			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += async (sender, e) =>
			{
				// The fallback is written into the captured parameter, so once a non-empty
				// PageTitle has been read, later taps keep that title.
				if (string.IsNullOrEmpty(pageTitle))
					pageTitle = PageTitle;
				
				var page = await Resolver.Resolve<INavigationService>().NavigateToAsync<SelectOptionPage>(p => {
					p.PageTitle = pageTitle;
					p.SortExpression = sortExpression;
					p.OptionList = OptionList;
					p.SelectedOption = SelectedOption;
					p.TitlePropertyName = TitlePropertyName;
					p.DescriptionPropertyName = DescriptionPropertyName;
					p.ValuePropertyName = ValuePropertyName;
				}, animated: true);
				// Only a Done status changes the selection; any other result leaves it as it was.
				var result = await page.WaitForResult<object>();
				if(result.Status == PageStatusResult.Done) {
					SelectedOption = result.Value;
				}
            };
			grid.GestureRecognizers.Add(tapGesture);
			Content = grid;
		}

		/// <summary>
		/// Names of the option properties for title, description and value, handed to the selection
		/// page; the title and value names are also used when matching SelectedOption.
		/// </summary>
		public string TitlePropertyName
		{
			get; set;
		}

		public string DescriptionPropertyName
		{
			get; set;
		}

		public string ValuePropertyName
		{
			get; set;
		}


        /// <summary>
        /// Defaults to -1 and binds two-way; the changed callback routes new values through the
        /// property setter so bound updates reach the lookup below.
        /// </summary>
        public static readonly BindableProperty SelectedOptionProperty = BindableProperty.Create("SelectedOption", typeof(object), typeof(CollectionSelectOptionItem), -1, BindingMode.TwoWay, null, null, (bindable, oldValue, newValue) => {
            ((CollectionSelectOptionItem)bindable).SelectedOption = newValue;
        }, null);

        public object SelectedOption {
            get { return this.GetValue(SelectedOptionProperty); }
            set {
                this.SetValue(SelectedOptionProperty, value);
                if (this.SelectedOption == value)
                {
                    return;
                }
                // Without an option list, the value label is left as it was.
                if (OptionList != null)
                {
                    foreach (var option in OptionList)
                    {
                        // Options are matched with Object.Equals on the value found under
                        // ValuePropertyName. Each match sets the label to that option's title and
                        // runs Changed, so with duplicate values the last match's title is shown
                        // and Changed runs once per match.
                        if (Object.Equals(Kvc.GetPropertyValue(option, this.ValuePropertyName), value))
                        {
							ValueLabel.Text = (string)Kvc.GetPropertyValue(option, this.TitlePropertyName);
                            this.Changed?.Execute(value);
                        }
                    }
                }
            }
        }
	}
}
