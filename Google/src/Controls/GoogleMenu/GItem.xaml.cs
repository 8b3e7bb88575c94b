/*
 * Menu item control that swaps its background on hover and its text brush on press and selection.
 * It raises Clicked only for a left press and release that both happen inside it. Brush properties
 * are read when a state changes, so replacing one takes effect at the next change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Google_.Controls.GoogleMenu
{
    /// <summary>
    /// Interaktionslogik für GItem.xaml
    /// </summary>
    public partial class GItem : UserControl
    {
        public Brush SelectedTextBrush { get; set; }
        public Brush NormalTextBrush { get; set; }
        public Brush NormalBackgroundBrush { get; set; }
        public Brush MouseOverBackgroundBrush { get; set; }
        public event EventHandler Clicked;
        bool m_isSelected;
        /// <summary>
        /// Set on left button down and cleared on button up or mouse leave.
        /// </summary>
        bool m_pressed;

        public bool IsSelected
        {
            get { return m_isSelected; }
            // Sets the foreground right away; a later change of the brush properties shows only on
            // the next assignment.
            set 
            { 
                m_isSelected = value;
                if (value)
                    Foreground = SelectedTextBrush;
                else
                    Foreground = NormalTextBrush;
            }
        }

        public string Text
        {
            get { return m_text.Text; }
            set { m_text.Text = value; }
        }

        public GItem()
        {
            NormalTextBrush = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            SelectedTextBrush = Brushes.White;

            NormalBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 45, 45, 45));
            MouseOverBackgroundBrush = new SolidColorBrush(Color.FromArgb(255, 76, 76, 76));
            InitializeComponent();

            // Assigned after InitializeComponent, so these override any Foreground or Background
            // set in the XAML.
            Foreground = NormalTextBrush;
            Background = NormalBackgroundBrush;
        }    

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = MouseOverBackgroundBrush;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Background = NormalBackgroundBrush;
            // Leaving clears the press and its feedback, so a press that ends outside the control
            // raises no Clicked.
            m_pressed = false;
            if (!IsSelected)
                Foreground = NormalTextBrush;
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_pressed = true;
            Foreground = SelectedTextBrush;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_pressed)
                if (Clicked != null)
                    Clicked(this, null);
            m_pressed = false;

            // Keeps the highlight text brush on a selected item; other items return to the normal
            // brush.
            if (!IsSelected)
                Foreground = NormalTextBrush;
        }
    }
}
