using System;
using System.Windows.Input;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common
{
  /// <summary>
  /// A command that runs an action; CanExecute asks the given function, or is always true without
  /// one. WPF re-queries it through CommandManager.
  /// </summary>
  public class RelayCommand : ICommand
  {
    private readonly Action execute;
    private readonly Func<bool> canExecute;

    public RelayCommand(Action execute) : this(execute, null)
    {
    }

    public RelayCommand(Action execute, Func<bool> canExecute)
    {
      this.execute = execute;
      this.canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object parameter)
    {
      return canExecute == null || canExecute();
    }

    public void Execute(object parameter)
    {
      execute();
    }
  }
}
