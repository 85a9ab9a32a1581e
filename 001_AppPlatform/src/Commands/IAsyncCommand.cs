/*
 * Marker interfaces over ICommand, one generic and one not. Neither adds any members.
 */
using System.Windows.Input;

namespace App.Platform.Commands
{
    public interface IAsyncCommand : ICommand
    {
    }

    public interface IAsyncCommand<T> : ICommand
    {
    }
}
