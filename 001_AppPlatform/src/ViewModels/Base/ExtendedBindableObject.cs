/*
 * Gives bindable view models a setter helper that stores a new value and raises a property-change
 * notification only when the value actually differs.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace App.Platform.ViewModels.Base
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses the type's default equality, so setting an equal value returns false and no
            // notification fires.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            
            return true;
        }
    }
}
