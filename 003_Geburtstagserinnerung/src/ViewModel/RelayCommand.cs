/*
 * Wraps delegates as WPF ICommand objects. CanExecuteChanged forwards handlers to
 * CommandManager.RequerySuggested, so WPF re-checks CanExecute after input or after
 * InvalidateRequerySuggested. Without a canExecute delegate, a command is always enabled.
 */
using System;
using System.Windows.Input;

namespace Geburtstagserinnerung.ViewModel;

public class RelayCommand : ICommand
{
    private readonly Func<bool>? _canExecute;

    private readonly Action _execute;

    public RelayCommand(Action execute, Func<bool>? canExecute = null)
    {
        this._execute = execute ?? throw new ArgumentNullException(nameof(execute));
        this._canExecute = canExecute;
    }

    public event EventHandler? CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
        return this._canExecute?.Invoke() ?? true;
    }

    public void Execute(object? parameter)
    {
        this._execute();
    }
}

public class RelayCommand<T> : ICommand
{
    private readonly Predicate<T>? _canExecute;

    private readonly Action<T> _execute;

    public RelayCommand(Action<T> execute, Predicate<T>? canExecute = null)
    {
        this._execute = execute;
        this._canExecute = canExecute;
    }

    public event EventHandler? CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
        // The parameter is cast to T before the predicate runs, so a parameter of another type
        // throws an InvalidCastException.
        return this._canExecute?.Invoke((T)parameter!) ?? true;
    }

    public void Execute(object? parameter)
    {
        this._execute((T)parameter!);
    }
}
