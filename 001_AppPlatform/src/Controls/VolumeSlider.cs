/*
 * Plain Xamarin.Forms view that adds nothing beyond an empty parameterless constructor.
 */
using Xamarin.Forms;

namespace App.Platform.Controls
{
    public class VolumeSlider : View
    {
        public VolumeSlider()
        {
		}
	}
}
