/*
 * Wraps a DataTemplate so that every view it creates gets a "Common" visual state group: an empty
 * "Normal" state and a "Selected" state that sets the given background colour. Xamarin.Forms
 * switches between the two states on selection.
 */
using Xamarin.Forms;

namespace App.Platform.Extensions
{
	public static class DataTemplateExtensions
	{
		public static Xamarin.Forms.DataTemplate WithSelectedBackgroundColor(this Xamarin.Forms.DataTemplate template, Xamarin.Forms.Color backgroundColor)
		{
			return new Xamarin.Forms.DataTemplate(() =>
			{
				// If the template content is not a VisualElement, the cast gives null.
				var view = template.CreateContent() as VisualElement;

				var selectedBackgroundSetter = new Setter
				{
					Value = backgroundColor,
					Property = VisualElement.BackgroundColorProperty
				};

				var commonGroup = new VisualStateGroup
				{
					Name = "Common",
					TargetType = typeof(Grid)
				};

				// Normal has no setters, so leaving Selected puts the view's own background back.
				var normalState = new VisualState
				{
					Name = "Normal",
					TargetType = typeof(Grid),
				};

				var selectedState = new VisualState
				{
					Name = "Selected",
					TargetType = typeof(Grid),
					Setters = { selectedBackgroundSetter }
				};

				commonGroup.States.Add(normalState);
				commonGroup.States.Add(selectedState);

				VisualStateManager.SetVisualStateGroups(view, new VisualStateGroupList { commonGroup });
				return view;
			});
		}
	}
}
