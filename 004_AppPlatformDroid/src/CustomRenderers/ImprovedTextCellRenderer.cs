using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace App.Platform.Droid.CustomRenderers
{
    public class ImprovedTextCellRenderer : TextCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent,
            Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context) as ViewGroup;
            // Rows with empty text are collapsed instead of removed, because the list still
            // expects a view for every cell.
            if (string.IsNullOrEmpty((item as Xamarin.Forms.TextCell).Text))
            {
                view.Visibility = ViewStates.Gone;
                // Children are removed so that nothing keeps space or receives input. If a
                // collapsed row is recycled through convertView, it comes back empty.
                while (view.ChildCount > 0)
                {
                    view.RemoveViewAt(0);
                }

                view.SetMinimumHeight(0);
                view.SetPadding(0, 0, 0, 0);
            }

            return view;
        }
    }
}
