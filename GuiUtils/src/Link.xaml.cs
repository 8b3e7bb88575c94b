using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace GuiUtils
{
    public partial class Link : UserControl
    {
        /// <summary>
        /// Link onclick event
        /// </summary>
        public event MouseButtonEventHandler Click;
        /// <summary>
        /// Link text
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty,value);}
        }
        /// <summary>
        /// Text dependency property (Use method SetValue)
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Link), new PropertyMetadata(TextCallback));
        /// <summary>
        /// Text changes CallBack
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void TextCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Link)d).m_text.Text = (string)e.NewValue;
        }
        /// <summary>
        /// MouseOverText color (Default: #1B77CC)
        /// </summary>
        public Brush MouseOverBrush { get; set; }
        /// <summary>
        /// Creates the instance of Link textblock with simple mouse events.
        /// </summary>
        public Link()
        {
            // Default hover colour; set before InitializeComponent. Later changes take effect on
            // the next MouseEnter.
            MouseOverBrush = new SolidColorBrush(Color.FromRgb(27, 119, 204));
            InitializeComponent();
            // Copies the control's Foreground once here; later changes to Foreground show only
            // after the next MouseLeave.
            m_text.Foreground = Foreground;
        }
        private void m_text_MouseEnter(object sender, MouseEventArgs e)
        {
            m_text.Foreground = MouseOverBrush;
        }
        private void m_text_MouseLeave(object sender, MouseEventArgs e)
        {
            m_text.Foreground = Foreground;
        }
        private void m_text_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Raised on MouseUp of any mouse button, only when a handler is attached and the
            // control is not Hidden.
            if (Click != null && Visibility != Visibility.Hidden)
                Click(this, e);
        }
    }
}
