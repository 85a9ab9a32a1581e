/*
 * Base for platform-specific background images. Subclasses supply the bindable property that holds
 * an element's native renderer, and how an image is put on or cleared from it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Platform.PRIBEVIO
{
	public abstract class BackgroundImageProperty
	{
		protected abstract BindableProperty RendererProperty { get; }

		public abstract void SetImageToNativeElement(VisualElement element, object nativeImage);

		protected abstract void ClearImageFromNativeElement(VisualElement element);

		public void Reset(VisualElement element)
		{
			ClearImageFromNativeElement(element);
		}

		public object GetRenderer(VisualElement element)
		{
			return element.GetValue(RendererProperty);
		}

		/// <summary>
		/// Waits at most six 10 ms delays, and at least one, for a renderer. It returns either way,
		/// so callers must check GetRenderer themselves.
		/// </summary>
		public async Task WaitRenderer(VisualElement element)
		{
			var count = 0;
			do
			{
				await Task.Delay(10);
				count++;
			}
			while (count <= 5 && GetRenderer(element) == null);
		}
	}
}
