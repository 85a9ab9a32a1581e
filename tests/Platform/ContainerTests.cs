/*
 * Checks that when two registrators register the same interface on one SimpleContainer in turn,
 * the later registration is the one resolved, and it stays single.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Ioc.SimpleDI;
using Xunit;

namespace Member.Tests.Platform
{
    public class ContainerTests
    {
        public interface IGreeting { }
        public class AppGreeting : IGreeting { }
        public class PlatformGreeting : IGreeting { }

        /// <summary>
        /// Turns a lambda into an IDependencyRegistrator so a test can write its registrations
        /// inline; RegisterTypes passes the container to that lambda.
        /// </summary>
        class Registrator : IDependencyRegistrator
        {
            readonly Action<IDependencyContainer> _register;
            public Registrator(Action<IDependencyContainer> register) => _register = register;
            public void RegisterTypes(IDependencyContainer container) => _register(container);
        }

        [Fact]
        public void ThePlatformsRegistrationReplacesTheAppsAndStaysSingle()
        {
            var container = new SimpleContainer();
            container.InitializeRegistrations(new Registrator(c => c.RegisterSingle<IGreeting, AppGreeting>()));
            // The order matters, since this second registration is the one expected to win.
            container.InitializeRegistrations(new Registrator(c => c.RegisterSingle<IGreeting, PlatformGreeting>()));

            Assert.IsType<PlatformGreeting>(container.Resolve<IGreeting>());
            // Getting the same reference twice shows that the registration that replaced the first
            // is still single.
            Assert.Same(container.Resolve<IGreeting>(), container.Resolve<IGreeting>());
        }
    }
}
