// Stand-in for MaterialDesignThemes.Wpf (not served): the PackIconKind names and DialogHostEx.ShowDialog,
// which shows the content as a modal dialog over the window of the given element.
using System.Threading.Tasks;
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        None,
        Add,
        Check,
        Close,
        Delete,
        Download,
        Pencil,
        Printer,
        Refresh,
        Star
    }

    public static class DialogHostEx
    {
        public static Task<object> ShowDialog(this DependencyObject childDependencyObject, object content)
        {
            var dialog = new Window { Content = content, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            var owner = Window.GetWindow(childDependencyObject) ?? Application.Current?.MainWindow;
            if (owner != null && owner != dialog) dialog.Owner = owner;
            return Task.FromResult<object>(dialog.ShowDialog());
        }
    }
}
