// Stand-in for CloudNimble.BlazorEssentials (not served here): the change notification its AppStateBase and ViewModelBase share.
using System.ComponentModel;
using System.Linq.Expressions;

namespace CloudNimble.BlazorEssentials
{

    /// <summary>
    /// Raises <see cref="PropertyChanged"/> for the properties it sets.
    /// </summary>
    public abstract class ObservableBase : INotifyPropertyChanged
    {

        #region Events

        /// <inheritdoc />
        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Sets <paramref name="field"/> and raises <see cref="PropertyChanged"/> when the value really changes.
        /// </summary>
        /// <returns>Whether the value changed.</returns>
        protected bool Set<T>(Expression<Func<T>> property, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(property);
            return true;
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property that <paramref name="property"/> names.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));

        #endregion

    }

}
