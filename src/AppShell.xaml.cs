using System.ComponentModel;

/// <summary>
/// Base for models whose changes bindings watch; PropertyChanged stays null until a handler
/// subscribes.
/// </summary>
public class NotifyingModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;
}
