using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace GuiUtils
{
    /// <summary>
    /// Image that shows a System.Drawing bitmap and steps through the frames of an animated GIF.
    /// ImageAnimator keeps the frame timing.
    /// </summary>
    public class AnimatedImage : System.Windows.Controls.Image
    {
        private Bitmap m_bitmap;

        /// <summary>
        /// Shows the first frame; the animation waits for StartAnimate.
        /// </summary>
        public void LoadSmile(Bitmap bitmap)
        {
            StopAnimate();
            m_bitmap = bitmap;
            ShowFrame();
        }

        public void StartAnimate()
        {
            ImageAnimator.Animate(m_bitmap, OnFrameChanged);
        }

        /// <summary>
        /// Safe to call when no animation runs.
        /// </summary>
        public void StopAnimate()
        {
            ImageAnimator.StopAnimate(m_bitmap, OnFrameChanged);
        }

        /// <summary>
        /// ImageAnimator calls this from its own thread, so the frame is shown through the
        /// dispatcher.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ImageAnimator.UpdateFrames(m_bitmap);
                ShowFrame();
            }));
        }

        private void ShowFrame()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                m_bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                Source = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
