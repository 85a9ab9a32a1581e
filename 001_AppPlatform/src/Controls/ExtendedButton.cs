/*
 * Obsolete Button subclass that adds nothing to Xamarin.Forms.Button.
 */
using System;
using Xamarin.Forms;

namespace App.Platform.Controls
{
	[Obsolete("Use Xamarin.Forms.Button")]
	public class ExtendedButton : Button
	{
		public ExtendedButton()
		{
		}
	}
}
