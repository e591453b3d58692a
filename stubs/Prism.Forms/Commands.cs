// Stand-in for Prism's DelegateCommand and DelegateCommand<T> (Prism.Commands): ICommands that run a delegate.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        // Nothing here ever changes whether a command can run.
        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        protected abstract void Execute(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute()
        {
            _executeMethod();
        }

        protected override void Execute(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;

        /// <summary>
        /// Any T is accepted here, while Prism throws for a non-nullable value type T; a null
        /// parameter then runs the delegate with default(T).
        /// </summary>
        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        protected override void Execute(object parameter)
        {
            Execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
