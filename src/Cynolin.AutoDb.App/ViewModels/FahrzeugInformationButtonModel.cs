/*
 * Declares an empty view model class that names Text as its XAML content property.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Cynolin.AutoDb.App.ViewModels;

[ContentProperty("Text")]
public class FahrzeugInformationButtonModel
{

}
