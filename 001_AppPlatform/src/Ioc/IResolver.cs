/*
 * Lookup side of the container. It resolves one or all registrations by generic or runtime type,
 * and checks whether a type is registered.
 */
using System;
using System.Collections.Generic;

namespace App.Platform.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;

        object Resolve(Type type);

        IEnumerable<T> ResolveAll<T>() where T : class;

        IEnumerable<object> ResolveAll(Type type);

        bool IsRegistered(Type type);

        bool IsRegistered<T>() where T : class;
    }
}
