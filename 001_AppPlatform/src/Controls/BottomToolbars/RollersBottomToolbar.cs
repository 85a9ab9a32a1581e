/*
 * A bottom toolbar of buttons, each opening a list of choices, assembled from entries registered
 * through the fluent With methods. Entries are stored as factories and only created inside Build,
 * so selections and item lists are read fresh on every rebuild, including each Update. Build
 * orders the entries, assigns horizontal layout and pairs each pickable button with an invisible
 * Picker. When that picker loses focus, PickerOnUnfocused pushes the chosen item through the
 * entry's ForceUpdate, which calls the caller's callback and then refreshes the button text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Utils;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize;
using Xamarin.Forms;
using Tag = Brasalia.Core.Api.Models.Serialize.Tag;
using Xamarin.Forms.Internals;

namespace App.Platform.Controls.BottomToolbars
{
    public class RollersBottomToolbar : BaseBottomToolbar
    {
        protected readonly List<Func<RollerEntryItem>> EntryCreators = new List<Func<RollerEntryItem>>();

        /// <summary>
        /// True once any entry has been registered, whether or not Build has run.
        /// </summary>
        public bool HasEntries => EntryCreators.Any();

        public RollersBottomToolbar WithValues<T>(Func<List<T>> valuesGetter, Func<T> selectedGetter,
            string nullValueAlias, Action<T> onUpdate = null) where T : class
        {
            // selectedGetter and valuesGetter run each time the factory is invoked, and null
            // getters give no selection and an empty list. A null value falls back to the
            // localized all-options text for names and to nullValueAlias for labels; labels are
            // otherwise upper-cased.
            EntryCreators.Add(() => new RollerEntryItem<T>
            {
                SortPosition = 0,
                SelectedValue = selectedGetter?.Invoke(),
                SetItemsSource = valuesGetter?.Invoke() ?? new List<T>(),
                SetNameSelector = v => v?.ToString() ?? Resolver.Resolve<Localization.ILocalization>().AllOptions,
                NameSelectorBinding = ".",
                SetLabelSelector = v => v?.ToString()?.ToUpper() ?? nullValueAlias,
                SetUpadateAction = v => { onUpdate?.Invoke(v.FirstOrDefault()); }
            });
            return this;
        }

        public RollersBottomToolbar WithTags(Action onUpdate = null)
        {
            // Reads the current and available tags from the resolved Tags service, writes the
            // picked tag back to its Current, and then calls onUpdate.
            EntryCreators.Add(() => new RollerEntryItem<Tag.Index>()
            {
                LayoutOptions = LayoutOptions.CenterAndExpand,
                SortPosition = 5,
                SelectedValue = Resolver.Resolve<Tags>().Current,
                SetItemsSource = Resolver.Resolve<Tags>().All,
                SetNameSelector = v => v?.Name,
                NameSelectorBinding = nameof(Tag.Index.Name),
                SetLabelSelector = v => v?.Name,
                SetUpadateAction = v =>
                {
                    Resolver.Resolve<Tags>().Current = v.FirstOrDefault();
                    onUpdate?.Invoke();
                }
            });
            return this;
        }

        public virtual RollersBottomToolbar Build()
        {
            Children.Clear();

            // OrderBy is stable, so entries with equal SortPosition keep registration order; value
            // entries use 0 and tag entries use 5.
            var elements = EntryCreators.Select(i => i())
                .OrderBy(i => i.SortPosition).ToArray();

            if (elements.Any())
            {
                // Only unset options are filled. With three entries, the last gets EndAndExpand,
                // the first StartAndExpand, and Skip(1).Take(1) gives the middle one
                // CenterAndExpand. With two entries, Take(0) touches none.
                elements.Last().LayoutOptions ??= LayoutOptions.EndAndExpand;
                elements.First().LayoutOptions ??= LayoutOptions.StartAndExpand;
                elements.Skip(1).Take(elements.Length - 2).ForEach(x => x.LayoutOptions ??= LayoutOptions.CenterAndExpand);
            }

            // A single entry is both first and last, and its option is then overwritten by the
            // styled SingleButtonLayoutOptions resource.
            if (elements.Length == 1)
                elements.First().LayoutOptions = Resolver.Resolve<Services.ResourceService.IStyleManager>()
                    .GetGlobalResource<LayoutOptions>("SingleButtonLayoutOptions");

            foreach (var item in elements)
            {
                // The picker stays in the layout but is invisible and one unit wide, so it can be
                // focused to open the platform selection list.
                var picker = new Picker {WidthRequest = 1, Margin = -1, Opacity = 0};
                var button = new Button
                {
                    StyleClass = new[] {"RollersBottomToolbarButton"},
                    VerticalOptions = LayoutOptions.Center,
                    Text = item.LabelSelector?.Invoke(item.SelectedValue),
                    HorizontalOptions = item.LayoutOptions.GetValueOrDefault(),
                    WidthRequest = item.Width,
                    Command = item.Command
                };
                Children.Add(button);

                // This handler is added after the entry's own update action, so the caller's
                // callback runs before the button text is refreshed.
                item.UpdateAction += list => button.Text = item.LabelSelector?.Invoke(item.SelectedValue);

                // A custom command takes precedence and receives the entry as its parameter.
                // Entries with at most one choice get the locked style and no command. Otherwise
                // the button opens the picker.
                if (item.Command != null)
                {
                    button.CommandParameter = item;
                    button.Command = item.Command;
                }
                else if (item.ItemsSource == null || item.ItemsSource.Count <= 1)
                    button.SetStyleClass("RollesBottomToolbarButtonLocked");
                else
                {
                    button.Command = new Command(() =>
                    {
                        // Focus is queued on the main thread rather than called directly from the
                        // command.
                        Device.BeginInvokeOnMainThread(() => { picker.Focus(); });
                    });
                                    
                    picker.BindingContext = item;
                    picker.ItemsSource = item.ItemsSource;
                    // The binding path comes from the entry: "." binds each item itself, while
                    // tags display their Name.
                    picker.ItemDisplayBinding = new Binding(item.NameSelectorBinding);
                    picker.SelectedItem = item.SelectedValue;
                    picker.Unfocused += PickerOnUnfocused;
                    Children.Add(picker);
                }
            }

            return this;
        }

        /// <summary>
        /// Rebuilds every button and picker from the registered factories.
        /// </summary>
        public override void Update()
        {
            Build();
        }

        void OnUpdateAction(Button button, RollerEntryItem item)
        {
            button.Text = item.LabelSelector?.Invoke(item.SelectedValue);
        }

        /// <summary>
        /// Detaches each button's command and parameter and each picker's unfocus handler, then
        /// removes all children.
        /// </summary>
        void Destroy()
        {
            foreach (var child in Children)
                switch (child)
                {
                    case Button button:
                    {
                        if (button.CommandParameter is RollerEntryItem item)
                            item.UpdateAction -= list => OnUpdateAction(button, item);
                        button.CommandParameter = null;
                        button.Command = null;
                    }
                        break;
                    case Picker picker:
                        picker.Unfocused -= PickerOnUnfocused;
                        break;
                }

            Children.Clear();
        }

        void PickerOnUnfocused(object sender, FocusEventArgs e)
        {
            var picker = (Picker) sender;
            var item = (RollerEntryItem) picker.BindingContext;
            // Skips the case of no selection (index -1) and any index beyond the list.
            if (picker.SelectedIndex >= 0 && picker.SelectedIndex < item.ItemsSource.Count)
            {
                var selectedItem = item.ItemsSource[picker.SelectedIndex];
                // The comparison is by reference, so picking the same object again triggers no
                // update.
                if (item.SelectedValue != selectedItem) item.ForceUpdate(selectedItem);
            }
        }
    }
}
