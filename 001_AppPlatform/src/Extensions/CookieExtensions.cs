/*
 * Copies each cookie of a list into a new CookieContainer, in list order.
 */
using System.Collections.Generic;
using System.Net;

namespace App.Platform.Extensions
{
	public static class CookieExtensions
	{
		public static CookieContainer ToCookieContainer(this List<Cookie> cookies)
		{
			var container = new CookieContainer();
			foreach (Cookie cookie in cookies)
			{
				container.Add(cookie);
			}
			return container;
		}
	}
}
