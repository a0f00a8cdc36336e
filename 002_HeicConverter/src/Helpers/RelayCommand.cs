using System;
using System.Windows.Input;

namespace HeicConverter.Helpers
{
    /// <summary>
    /// A command that runs a delegate with the command parameter; WPF asks again whether it can
    /// run whenever it re-queries its commands.
    /// </summary>
    public sealed class RelayCommand : ICommand
    {
        #region Props

        private readonly Action<Object> _execute;
        private readonly Predicate<Object> _canExecute;

        #endregion Props

        #region Methods (Constructors)

        public RelayCommand(Action<Object> execute, Predicate<Object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion Methods (Constructors)

        #region Methods (ICommand)

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public Boolean CanExecute(Object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(Object parameter) => _execute(parameter);

        #endregion Methods (ICommand)
    }
}
