/*
 * Groups several commands so they act as one: it can execute only when every member can, and
 * executing runs each member in list order with the same parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace App.Platform.Commands
{
    public class CompositeCommand : ICommand
    {
        public List<ICommand> Commands = new List<ICommand>();
        public event EventHandler CanExecuteChanged = (a, b) => { };

        public CompositeCommand()
        {
            CanExecuteChanged(this, new EventArgs());
        }

        public CompositeCommand(params ICommand[] commands)
        {
            Commands.AddRange(commands);
            CanExecuteChanged(this, new EventArgs());
        }

        /// <summary>
        /// TrueForAll returns true for an empty list, so a composite with no commands is always
        /// executable.
        /// </summary>
        public bool CanExecute(object parameter) => Commands.TrueForAll(command => command.CanExecute(parameter));
        public void Execute(object parameter)
        {
            foreach (var command in Commands)
                command.Execute(parameter);
        }
    }
}
