/*
 * Base for observable models: derived setters call SetProperty, which raises PropertyChanged with
 * the calling property's name only when the value changes.
 */
using System.ComponentModel;

public class NotifyingModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        // Equal values return false and raise nothing.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}
