// Stand-in for the maker's core and WPF core libraries: only the members that the program uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace ISFS.Core
{
    /// <summary>
    /// Collection extensions.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds every item to the collection.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}

namespace ISFS.WPF.Core
{
    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        /// <summary>
        /// Construct a command that runs the action.
        /// </summary>
        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            _execute();
        }
    }
}

namespace ISFS.WPF.Core.ViewModels
{
    /// <summary>
    /// The base of the view models: raises property changes.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property that the expression names.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
