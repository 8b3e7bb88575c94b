/*
 * Keeps an offscreen web view of a fixed size loaded with a URL and copies its rendering into a
 * bitmap, checking one pixel row of that bitmap for notifications. Load starts the page and a 300
 * ms timer that renders the view into the bitmap whenever it is dirty. Each Reload first scans the
 * bitmap to set HasNotifications and then reloads. If ClearNotifications loaded another page,
 * Reload instead returns to the original URL. Page contents whose second line starts with "+" are
 * raised through Name.
 */
using AwesomiumSharp;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Google_
{
    class WebWatcher : IDisposable
    {
        private WebView m_webView;
        private WriteableBitmap m_bitmap;
        private string m_url;
        private int m_width;
        private int m_height;
        private bool m_redirect;

        public delegate void GetNameEventHandler(object sender, string name);
        public event GetNameEventHandler Name;
        public bool HasNotifications { get; set; }

        /// <summary>
        /// Elapsed runs on a thread pool thread, so every bitmap access goes through the UI
        /// dispatcher.
        /// </summary>
        System.Timers.Timer m_timer = new System.Timers.Timer(300);

        public WebWatcher(string url, int width, int height)
        {
            HasNotifications = false;

            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(m_timer_Elapsed);

            m_height = height;
            m_width = width;
            m_url = url;

            // Bgra32 uses four bytes per pixel, which the width * 4 stride in Reload depends on.
            m_bitmap = new WriteableBitmap(m_width, m_height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, System.Windows.Media.Imaging.BitmapPalettes.WebPaletteTransparent);
            
            m_webView = WebCore.CreateWebview(m_width, m_height);
            m_webView.OnGetPageContents += new WebView.GetPageContentsEventArgsHandler(m_webView_OnGetPageContents);
        }

        public void Load()
        {
            try
            {
                m_webView.LoadURL(m_url);
                m_timer.Enabled = true;
            }
            catch (Exception)
            {
            }
        }

        public void ClearNotifications()
        {
            try
            {
                m_webView.LoadURL("https://m.google.com/app/plus/#~loop:view=notifications");
                // Makes the next Reload return to the watched URL instead of sampling pixels.
                m_redirect = true;
            }
            catch (Exception)
            {
            }
        }

        public void Reload()
        {
            try
            {
                if (!m_redirect)
                {
                    Application.Current.Dispatcher.Invoke((System.Threading.ThreadStart)delegate
                    {
                        byte[] data = new byte[m_width * 4];
                        // Copies row 7 only; for example, width 200 gives 800 bytes. A height
                        // under 8 makes CopyPixels throw, the catch swallows it, and no reload
                        // happens.
                        m_bitmap.CopyPixels(new Int32Rect(0, 7, m_width, 1), data, m_width * 4, 0);

                        HasNotifications = false;
                        for (int i = 0; i < data.Length; i += 4)
                        {
                            // Bgra32: blue, green, red, alpha.
                            byte r = data[i + 2];

                            // Any pixel in that row with a red value of 204 sets the flag.
                            if (r == 204)
                                HasNotifications = true;
                        }
                    });

                    m_webView.Reload();
                }
                else
                {
                    HasNotifications = false;
                    m_redirect = false;
                    Application.Current.Dispatcher.Invoke((System.Threading.ThreadStart)delegate
                    {
                        m_webView.LoadURL(m_url);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        void m_webView_OnGetPageContents(object sender, WebView.GetPageContentsEventArgs e)
        {
            // Takes the second line of the page text; a page with a single line has none.
            string[] lines = e.contents.Split('\n');
            string s = lines.Length > 1 ? lines[1] : "";
            if (s.StartsWith("+"))
                if (Name != null)
                    Name(this, s);
        }

        void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (m_webView.IsDirty())
                {
                    RenderBuffer buffer = m_webView.Render();
                    // A null buffer skips the copy until the next tick.
                    if (buffer == null)
                        return;

                    Application.Current.Dispatcher.Invoke((System.Threading.ThreadStart)delegate
                    {
                        buffer.CopyToBitmap(m_bitmap);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            // The timer is stopped and disposed before the web view, which is the view the tick
            // handler renders.
            m_timer.Stop();
            m_timer.Dispose();
            m_webView.Dispose();
        }
    }
}
