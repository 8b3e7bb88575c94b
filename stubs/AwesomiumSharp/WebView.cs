// Stand-in for AwesomiumSharp, the wrapper of the Awesomium web renderer, which is not rebuilt
// here. A view downloads the page's text but renders a blank white page.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using AlbeLix.Internet;

namespace AwesomiumSharp
{
    public static class WebCore
    {
        public static WebView CreateWebview(int width, int height)
        {
            return new WebView(width, height);
        }
    }

    public class WebView : IDisposable
    {
        public class GetPageContentsEventArgs : EventArgs
        {
            public string contents;
        }

        public delegate void GetPageContentsEventArgsHandler(object sender, GetPageContentsEventArgs e);

        /// <summary>
        /// Raised by LoadURL with the page's text, when it can be downloaded.
        /// </summary>
        public event GetPageContentsEventArgsHandler OnGetPageContents;

        private readonly int m_width;
        private readonly int m_height;
        private bool m_dirty;

        internal WebView(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public void LoadURL(string url)
        {
            m_dirty = true;
            string contents = InternetTools.DownloadURL(url);
            if (contents != null && OnGetPageContents != null)
                OnGetPageContents(this, new GetPageContentsEventArgs { contents = contents });
        }

        public void Reload()
        {
            m_dirty = true;
        }

        public bool IsDirty()
        {
            return m_dirty;
        }

        public RenderBuffer Render()
        {
            m_dirty = false;
            return new RenderBuffer(m_width, m_height);
        }

        /// <summary>
        /// The stand-in holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class RenderBuffer
    {
        private readonly int m_width;
        private readonly int m_height;
        // Bgra32: blue, green, red and alpha all 255 give opaque white.
        private readonly byte[] m_pixels;

        internal RenderBuffer(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = Enumerable.Repeat((byte)255, width * height * 4).ToArray();
        }

        public void CopyToBitmap(WriteableBitmap bitmap)
        {
            bitmap.WritePixels(new Int32Rect(0, 0, m_width, m_height), m_pixels, m_width * 4, 0);
        }
    }
}
