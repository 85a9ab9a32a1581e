/*
 * Wraps a SimpleInjector container behind the registration and resolution interfaces. Registrators
 * fill it through InitializeRegistrations, or AutoregisterImplementations scans assemblies for
 * ProvidesAttribute. Resolver then reads from it. Overriding is allowed, so a later registration
 * for the same service replaces the earlier one. Each Register method returns this, so calls can
 * be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SimpleInjector;

namespace App.Platform.Ioc.SimpleDI
{
	public class SimpleContainer : IDependencyContainer, IResolver
	{
		private readonly Container _container;

		public SimpleContainer()
		{
			_container = new Container();
			// Lets the platform registrator replace the application's registrations instead of
			// throwing.
			_container.Options.AllowOverridingRegistrations = true;
			// Turns off SimpleInjector's automatic verification on first resolve, so registrations
			// are not checked up front.
			_container.Options.EnableAutoVerification = false;
		}

		public void InitializeRegistrations(IDependencyRegistrator dependenciesesRegistrator)
		{
			dependenciesesRegistrator?.RegisterTypes(this);
		}

		public IResolver GetResolver()
		{
			return this;
		}

		public IDependencyContainer Register(Type type)
		{
			_container.Register(type);
			return this;
		}

		/// <summary>
		/// The lifestyle is transient, but the delegate returns the captured object, so each
		/// resolve yields that same instance.
		/// </summary>
		public IDependencyContainer Register<T>(T instance) where T : class
		{
			_container.Register(() => instance);
			return this;
		}

		public IDependencyContainer Register<T, TImpl>()
										  where T : class
										  where TImpl : class, T
		{
			_container.Register<T, TImpl>();
			return this;
		}

		public IDependencyContainer Register(Type type, Type impl)
		{
			_container.Register(type, impl);
			return this;
		}

		public IDependencyContainer RegisterSingle(Type type)
		{
			_container.RegisterSingleton(type, type);
			return this;
		}

		public IDependencyContainer RegisterSingle<T>(T instance) where T : class
		{
			_container.RegisterSingleton<T>(() => instance);
			return this;
		}

		public IDependencyContainer RegisterSingle<T>(Func<T> instanceCreator) where T : class
		{
			_container.RegisterSingleton(instanceCreator);
			return this;
		}

		public IDependencyContainer RegisterSingle<T, TImpl>()
												where T : class
												where TImpl : class, T
		{
			_container.RegisterSingleton<T, TImpl>();
			return this;
		}

		public IDependencyContainer RegisterSingle(Type type, Type impl)
		{
			_container.RegisterSingleton(type, impl);
			return this;
		}

		public IDependencyContainer RegisterCollection<T, TImpl>()
											   where T : class
											   where TImpl : class, T
		{
			// Each call appends one more singleton implementation, and ResolveAll returns them all
			// for T.
			_container.Collection.Append<T, TImpl>(Lifestyle.Singleton);
			return this;
		}

		public T Resolve<T>() where T : class
		{
			return _container.GetInstance<T>();
		}

		public object Resolve(Type type)
		{
			return _container.GetInstance(type);
		}

		public IEnumerable<T> ResolveAll<T>() where T : class
		{
			return _container.GetAllInstances<T>();
		}

		public IEnumerable<object> ResolveAll(Type type)
		{
			return _container.GetAllInstances(type);
		}

		public bool IsRegistered(Type type)
		{
			// The registration is looked up in the container, and null means not registered.
			return _container.GetRegistration(type) != null;
		}

		public bool IsRegistered<T>() where T : class
		{
			return _container.GetRegistration(typeof(T)) != null;
		}

		/// <summary>
		/// Takes every exported type in AppAssemblies and registers it once for each
		/// ProvidesAttribute it carries; the attribute allows several per class.
		/// </summary>
		public void AutoregisterImplementations(AppDomain appDomain)
		{
			foreach (var item in appDomain.AppAssemblies)
			{
				foreach (var type in item.ExportedTypes)
				{
					foreach (var attribute in type.GetTypeInfo().GetCustomAttributes(typeof(ProvidesAttribute), false))
					{
						if (attribute is ProvidesAttribute providesAttribute)
						{
							// With overriding allowed, when two classes claim the same service
							// type, the one enumerated last wins.
							_container.Register(providesAttribute.Type, type, providesAttribute.Singleton ? Lifestyle.Singleton : Lifestyle.Transient);
						}
					}
				}
			}
		}
	}
}
