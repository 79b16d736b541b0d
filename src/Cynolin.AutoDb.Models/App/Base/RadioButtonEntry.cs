using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cynolin.AutoDb.Models.App.Base;

/// <summary>
/// One choice of a radio list. Selected is changed in place by the popups, so it raises
/// PropertyChanged for the bound radio button.
/// </summary>
public class RadioButtonEntry : INotifyPropertyChanged
{
    private bool _selected;

    public string Value { get; set; }
    public string Description { get; set; }

    public bool Selected
    {
        get => _selected;
        set
        {
            _selected = value;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
