/*
 * Registration side of the container. Each Register method returns the container, so calls can be
 * chained. It covers instances, type mappings, single instances, factories and collections, and
 * can scan an AppDomain for implementations.
 */
using System;

namespace App.Platform.Ioc
{
    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(T instance) where T : class;

        IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T;

        IDependencyContainer RegisterSingle(Type type);

        IDependencyContainer RegisterSingle<T>(T instance) where T : class;

        IDependencyContainer RegisterSingle<T>(Func<T> instanceCreator) where T : class;

        IDependencyContainer RegisterSingle<T, TImpl>() where T : class where TImpl : class, T;

        IDependencyContainer RegisterCollection<T, TImpl>() where T : class where TImpl : class, T;

        void AutoregisterImplementations(AppDomain appDomain);
    }
}
