/*
 * Builds one SimpleContainer on first use and forwards every resolve and registration query to it.
 * The container is filled first from the current application, then from PlatformRegistrator, so
 * that the later registrations can replace the application's.
 */
using System;
using System.Collections.Generic;
using App.Platform.Ioc.SimpleDI;

namespace App.Platform.Ioc
{
	public static class Resolver
	{
		static readonly object SyncObject = new object();

		static IResolver _container;
		/// <summary>
		/// The double-checked lock ensures that concurrent first callers share one container.
		/// </summary>
		private static IResolver Container
		{
			get
			{
				if (_container == null)
				{
					lock (SyncObject)
					{
						if (_container == null)
						{
							_container = InitializeContainer();
						}
					}
				}
				return _container;
			}
		}

		/// <summary>
		/// This is read only while the container is being built, so assign it before the first
		/// resolve.
		/// </summary>
		public static IDependencyRegistrator PlatformRegistrator;

		/// <summary>
		/// The next call rebuilds the container and picks up a newly assigned PlatformRegistrator;
		/// the new container creates its own singletons.
		/// </summary>
		public static void Invalidate()
		{
			_container = null;
		}

		private static IResolver InitializeContainer()
		{
			var container = new SimpleContainer();
			// An application that is not of the Application type is passed as null, and that step
			// is then skipped.
			container.InitializeRegistrations(Xamarin.Forms.Application.Current as Application);
			container.InitializeRegistrations(PlatformRegistrator);
			return container;
		}

		public static T Resolve<T>() where T : class
		{
			return Container.Resolve<T>();
		}

		public static object Resolve(Type type)
		{
			return Container.Resolve(type);
		}

		public static IEnumerable<T> ResolveAll<T>() where T : class
		{
			return Container.ResolveAll<T>();
		}

		public static IEnumerable<object> ResolveAll(Type type)
		{
			return Container.ResolveAll(type);
		}

		public static bool IsRegistered(Type type)
		{
			return Container.IsRegistered(type);
		}

		public static bool IsRegistered<T>() where T : class
		{
			return Container.IsRegistered<T>();
		}
	}
}
