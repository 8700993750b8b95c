// Stand-in for MahApps.Metro's MetroWindow: a plain WPF window carrying the dialog settings its dialogs start from.
using System.Windows;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroDialogSettings MetroDialogOptions { get; } = new MetroDialogSettings();
    }
}
