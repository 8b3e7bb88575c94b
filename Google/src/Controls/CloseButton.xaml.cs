using System.Windows;
using System.Windows.Controls;

namespace Google_.Controls
{
    /// <summary>
    /// Interaction logic for CloseButton.xaml
    /// </summary>
    public partial class CloseButton : UserControl
    {
        /// <summary>
        /// Has no logic of its own; only loads the XAML rectangle.
        /// </summary>
        public CloseButton()
        {
            InitializeComponent();
        }
    }
}
