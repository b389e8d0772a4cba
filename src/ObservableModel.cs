/*
 * Implements INotifyPropertyChanged with only the PropertyChanged event, which binding code can
 * subscribe to.
 */
using System.ComponentModel;

public sealed class ObservableModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
}
