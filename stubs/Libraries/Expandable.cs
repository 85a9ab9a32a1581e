// Stand-in for the ExpandableView package (namespace Expandable): a header (PrimaryView) above a body
// (SecondaryView, or one made from SecondaryViewTemplate) that shows while IsExpanded; tapping the header toggles it.
using System.Windows.Input;
using Xamarin.Forms;

namespace Expandable
{
    public class ExpandableView : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ExpandableView)bindable).Update());

        private readonly TapGestureRecognizer _tap = new TapGestureRecognizer();
        private View _primaryView;
        private View _secondaryView;

        public ExpandableView()
        {
            Spacing = 0;
            _tap.Tapped += (sender, e) =>
            {
                if (IsTouchToExpandEnabled)
                {
                    Command?.Execute(null);
                    IsExpanded = !IsExpanded;
                }
            };
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public bool IsTouchToExpandEnabled { get; set; } = true;

        /// <summary>
        /// Runs on a header tap, before the state flips.
        /// </summary>
        public ICommand Command { get; set; }

        public double SecondaryViewHeightRequest { get; set; } = -1;

        public DataTemplate SecondaryViewTemplate { get; set; }

        public View PrimaryView
        {
            get => _primaryView;
            set
            {
                if (_primaryView != null)
                {
                    _primaryView.GestureRecognizers.Remove(_tap);
                    Children.Remove(_primaryView);
                }

                _primaryView = value;
                if (value != null)
                {
                    value.GestureRecognizers.Add(_tap);
                    Children.Insert(0, value);
                }
            }
        }

        public View SecondaryView
        {
            get => _secondaryView;
            set
            {
                if (_secondaryView != null)
                {
                    Children.Remove(_secondaryView);
                }

                _secondaryView = value;
                Update();
            }
        }

        /// <summary>
        /// The body is made from the template on first expanding, then shown or hidden.
        /// </summary>
        private void Update()
        {
            if (_secondaryView == null && IsExpanded && SecondaryViewTemplate?.CreateContent() is View view)
            {
                _secondaryView = view;
            }

            if (_secondaryView == null)
            {
                return;
            }

            if (SecondaryViewHeightRequest >= 0)
            {
                _secondaryView.HeightRequest = SecondaryViewHeightRequest;
            }

            // The body shows or hides at once, while the ExpandableView package animates it.
            _secondaryView.IsVisible = IsExpanded;
            if (!Children.Contains(_secondaryView))
            {
                Children.Add(_secondaryView);
            }
        }
    }
}
