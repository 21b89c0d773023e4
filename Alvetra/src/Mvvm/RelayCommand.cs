using System;
using System.Windows.Input;

namespace Alvetra.Mvvm
{
  /// <summary>
  /// A command that runs an Action; it can always execute.
  /// </summary>
  public class RelayCommand : ICommand
  {
    private readonly Action _execute;

    public RelayCommand(Action execute)
    {
      _execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { }
      remove { }
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      _execute();
    }
  }
}
