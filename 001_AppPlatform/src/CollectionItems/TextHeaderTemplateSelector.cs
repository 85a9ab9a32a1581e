/*
 * Chooses a template for each item. StringElementViewModel items get a header template that
 * resolves a CollectionTextHeader, and every other item gets a template built from the caller's
 * factory, with binding names applied when the result is a CollectionViewCell.
 */
using System;
using App.Platform.Extensions;
using App.Platform.ViewModels;
using Xamarin.Forms;
using App.Platform.Ioc;

namespace App.Platform.CollectionItems
{
    public class TextHeaderTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _itemTemplate;
        private readonly DataTemplate _headerTemplate;

        public TextHeaderTemplateSelector(Func<object> itemInstance, Func<string[]> listItemBindings = null)
        {
            _headerTemplate = new DataTemplate(() =>
            {
                var header = Resolver.Resolve<CollectionTextHeader>();
                return header;
            });

            _itemTemplate = new DataTemplate(() =>
            {
                // Both the factory and the bindings function run each time the template creates
                // content; a null factory yields null content.
                var obj = itemInstance?.Invoke();
                if (obj is CollectionViewCell cell)
                {
                    // Objects that are not a CollectionViewCell are returned without bindings.
                    cell.SetBindings(listItemBindings?.Invoke());
                }

                return obj;
            });
            this.WithSelectedBackgroundColor(Color.FromHex("#C0C0C0"));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is StringElementViewModel)
            {
                return _headerTemplate;
            }

            // Every other item, null included, uses the item template.
            return _itemTemplate;
        }
    }
}
