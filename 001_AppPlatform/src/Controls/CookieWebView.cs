/*
 * WebView that carries a bindable list of cookies, null by default; this class only stores the
 * list for whatever reads CustomCookies.
 */
using System.Net;
using System.Collections.Generic;
using Xamarin.Forms;

namespace App.Platform.Controls {
	public class CookieWebView : WebView {

		public static readonly BindableProperty CustomCookiesProperty = BindableProperty.Create 
			(nameof (CustomCookies), typeof (IList<Cookie>), typeof (CookieWebView), default (IList<Cookie>));
		
		public IList<Cookie> CustomCookies {
			get => (IList<Cookie>) GetValue (CustomCookiesProperty);
			set => SetValue (CustomCookiesProperty, value);
		}

	}
}
