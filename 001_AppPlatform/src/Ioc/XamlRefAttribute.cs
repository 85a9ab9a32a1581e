/*
 * Attribute holding a XAML name, set through its constructor.
 */
using System;

namespace App.Platform.Ioc
{
	public class XamlRefAttribute : Attribute
	{
		public string XamlName
		{
			get;
			private set;
		}
		public XamlRefAttribute(string xamlName)
		{
			XamlName = xamlName;
		}
	}
}
