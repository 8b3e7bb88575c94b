using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GuiUtils.SideMenu
{
    /// <summary>
    /// Item to be used in the menu
    /// ToggleMode can be set to false to simulate an action
    /// </summary>
    public partial class Item : UserControl
    {
        #region public event
        /// <summary>
        /// Event that is triggered when the item gain selection
        /// </summary>
        public event EventHandler Click;
        #endregion

        #region private fields
        private bool m_isSelected;
        #endregion

        #region public propertier
        /// <summary>
        /// Image to be displayed in the menu item
        /// </summary>
        public ImageSource Image
        {
            get { return m_icon.Source; }
            set { m_icon.Source = value; }
        }

        /// <summary>
        /// Brush for the selected background
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        public Brush SelectedBackground
        {
            get { return m_selectedRect.Fill; }
            set { m_selectedRect.Fill = value; }
        }

        /// <summary>
        /// Brush for the selected border
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        public Brush SelectedBorderBrush
        {
            get { return m_selectedRect.Stroke; }
            set { m_selectedRect.Stroke = value; }
        }

        /// <summary>
        /// Thickness for the selected border
        /// </summary>
        [TypeConverterAttribute(typeof(LengthConverter))]
        public double SelectedBordereThickness
        {
            get { return m_selectedRect.StrokeThickness; }
            set { m_selectedRect.StrokeThickness = value; }
        }

        /// <summary>
        /// Brush for the mouse over background
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        public Brush MouseOverBackground
        {
            get { return m_mouseOverRect.Fill; }
            set { m_mouseOverRect.Fill = value; }
        }

        /// <summary>
        /// Brush for the mouse over border
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        public Brush MouseOverBorderBrush
        {
            get { return m_mouseOverRect.Stroke; }
            set { m_mouseOverRect.Stroke = value; }
        }

        /// <summary>
        /// Thickness for the mouse over border
        /// </summary>
        [TypeConverterAttribute(typeof(LengthConverter))]
        public double MouseOverBordereThickness
        {
            get { return m_mouseOverRect.StrokeThickness; }
            set { m_mouseOverRect.StrokeThickness = value; }
        }

        /// <summary>
        /// Text for the item
        /// </summary>
        public string Text
        {
            get { return m_text.Text; }
            set { m_text.Text = value; }
        }

        /// <summary>
        /// Brush for the text
        /// </summary>
        public Brush TextForeground
        {
            get { return m_text.Foreground; }
            set { m_text.Foreground = value; }
        }

        /// <summary>
        /// information about the mode of the item
        /// If ToggleMode == true then the IsSelected state should be accessible
        /// If ToggleMode == false then the item seems to be a button
        /// </summary>
        public bool ToggleMode { get; set; }

        /// <summary>
        /// If ToggleMode == true then this value will give the state of the item
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set 
            {
                // Setting true raises Click every time, even when the item was already selected,
                // so callers should check before setting it.
                if (value)
                {
                    SelectStoryboard();
                    if (Click != null)
                        Click(this, null);
                }
                else
                    UnselectStoryboard();

                // The field is written after the animation and Click, so a Click handler still
                // reads the previous IsSelected value.
                m_isSelected = value;
            }
        }
        #endregion

        #region constructor
        public Item()
        {
            // Set before InitializeComponent so that markup can still override it to false.
            ToggleMode = true;
            InitializeComponent();
        }
        #endregion

        #region public methods
        /// <summary>
        /// simulate the action for selection
        /// </summary>
        public void SelectStoryboard()
        {
            (this.FindResource("Select") as Storyboard).Begin(this);
        }
        /// <summary>
        /// Simulate the action for unselection
        /// </summary>
        public void UnselectStoryboard()
        {
            (this.FindResource("Unselect") as Storyboard).Begin(this);
        }
        #endregion

        #region private methods

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // An already selected item ignores further presses, so Click is not raised twice.
            if (!IsSelected)
            {
                // In button mode the selection look is shown only while the button is held;
                // IsSelected stays false and Click is raised directly.
                if (ToggleMode)
                {
                    IsSelected = true;
                }
                else
                {
                    SelectStoryboard();
                    if (Click != null)
                        Click(this, null);
                }
            }
        }

        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the button-mode press look; in toggle mode the selection look stays until
            // IsSelected is set to false.
            if (!IsSelected && !ToggleMode)
                UnselectStoryboard();

        }
        #endregion
    }
}
