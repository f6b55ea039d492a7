// Stand-in for Prism.Core's DelegateCommand: an ICommand that runs its delegate; always executable.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod) { this.executeMethod = executeMethod; }

        /// <summary>
        /// Handlers are dropped here; Prism keeps them and calls them from RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) { return true; }

        public void Execute(object parameter) { executeMethod(); }
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod) { this.executeMethod = executeMethod; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) { return true; }

        public void Execute(object parameter) { executeMethod((T)parameter); }
    }
}
