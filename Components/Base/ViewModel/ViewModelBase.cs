using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Components.Base.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise the Property Changed event in order to update that field in the view
        /// </summary>
        /// <param name="property">The name of the property to be updated</param>
        protected virtual void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Raise the Property Changed event for the property the expression names
        /// </summary>
        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
