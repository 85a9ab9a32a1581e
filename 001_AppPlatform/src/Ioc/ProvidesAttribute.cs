/*
 * Marks a class as providing the given service type. AutoregisterImplementations registers it,
 * reading only Type and Singleton.
 */
using System;
using App.Platform.Ioc.SimpleDI;

namespace App.Platform.Ioc
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ProvidesAttribute : Attribute
	{
		public Type Type { get; protected set; }
		public bool Lazy { get; set; } = true;
		public bool Singleton { get; set; } = false;
		public bool SpecificWins { get; set; } = true;

		public ProvidesAttribute(Type type)
		{
			Type = type;
		}
	}

}
