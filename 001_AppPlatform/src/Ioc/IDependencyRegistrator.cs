/*
 * Lets a module add its own types to the given dependency container.
 */
namespace App.Platform.Ioc
{
    public interface IDependencyRegistrator
    {
        void RegisterTypes(IDependencyContainer container);
    }
}
