using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GuiUtils
{
    /// <summary>
    /// This is a loader
    /// You can put Any 48X48 PNG
    /// </summary>
    public partial class Loader : UserControl
    {
        #region private fields
        // Storyboard used to hide the icon
        private Storyboard m_out;
        // Storyboard used to show the icon
        private Storyboard m_in;
        // information about the state of the loader (Running or not)
        private bool m_isLoading;
        #endregion

        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public Loader()
        {
            InitializeComponent();
            // The code-created storyboards below target the image by name, so the name must be
            // registered in this control's namescope before they are begun with this control.
            RegisterName("image", image);

            // Initialize storyboard used to show the icon
            m_in = new Storyboard();
            // Fades the icon in over 0.3 seconds; the image starts at opacity 0 in the markup.
            m_in.Children.Add(DrawingHelper.OpacityInAnimation("image", TimeSpan.FromSeconds(0.3)));

            // Initialize storyboard used to hide the icon
            m_out = new Storyboard();
            m_out.Children.Add(DrawingHelper.OpacityOutAnimation("image", TimeSpan.FromSeconds(0.3)));
        }
        #endregion

        #region public properties
        /// <summary>
        /// Image to represent the loader. 
        /// BE CAREFUL SOURCE HAVE TO BE 48*48 
        /// </summary>
        public ImageSource IconSource
        {
            get { return image.Source; }
            set { image.Source = value; }
        }

        /// <summary>
        /// Expose if the loader is running or not
        /// </summary>
        public bool IsLoading
        {
            get { return m_isLoading; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Start method, this method will start the loader if it's not
        /// </summary>
        public void Start()
        {
            // Guards against restarting the rotation and fade when already running.
            if (!IsLoading)
            {
                m_isLoading = true;
                (FindResource("mystoryboard") as Storyboard).Begin(this);
                m_in.Begin(this);
            }
        }
        /// <summary>
        /// Stop methods, this method will stop the loader if it's running
        /// </summary>
        public void Stop()
        {
            if (IsLoading)
            {
                m_isLoading = false;
                (FindResource("mystoryboard") as Storyboard).Remove();
                // The icon fades out over 0.3 seconds rather than disappearing at once.
                m_out.Begin(this);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// The rotation lasts one second; restarting it here while loading makes it loop, one full
        /// turn per second, until Stop clears the flag.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            if (IsLoading)
                (FindResource("mystoryboard") as Storyboard).Begin(this);
        }
        #endregion

        #region inherited methods
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
