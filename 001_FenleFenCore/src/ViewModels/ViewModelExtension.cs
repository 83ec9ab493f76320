/*
 * Creates an MvxPropertyChangedListener for the view model that calls handler when the given
 * property changes, and returns that listener to the caller.
 */
using System;
using System.Linq.Expressions;
using MvvmCross.ViewModels;

namespace FenleFen.Core.ViewModels
{
    public static class ViewModelExtension
    {
        public static MvxPropertyChangedListener BindPropertyChanged<T>(this MvxViewModel vm, Expression<Func<T>> property, Action handler)
        {
            var listener = new MvxPropertyChangedListener(vm);
            return listener.Listen(property, handler);
        }
    }
}
