// Stand-in for the maker's update dialog, which can't be had here: a plain window that names the
// newer version and installs nothing.
using System.Windows;
using System.Windows.Controls;
using AbFlexTrans;

namespace AbUpdater.GUI
{
    public class GuiBasedUpdateCheck : Window
    {
        public GuiBasedUpdateCheck(ManualUpdateCheck check, LanguageInfo language)
        {
            Title = check.Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = new TextBlock { Text = check.Name + " " + check.NewestVersion, Margin = new Thickness(24) };
        }
    }
}
