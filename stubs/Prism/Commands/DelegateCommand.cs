// Stand-in for Prism's Prism.Commands.DelegateCommand.
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>Runs a delegate when the command is executed; it can always execute.</summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod) => this.executeMethod = executeMethod;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => executeMethod();
    }
}
