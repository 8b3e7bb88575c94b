/*
 * Shows and hides a looping loading animation held in m_image. The constructor loads
 * ani_loading.gif from the folder of the executing assembly and leaves it stopped. Start runs and
 * shows it; Stop halts it and hides it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace GuiUtils
{
    public partial class BigLoader : UserControl
    {


		public void Start()
		{
            m_image.StartAnimate();
            m_image.Visibility = Visibility.Visible;
		}
		public void Stop()
		{
		    m_image.StopAnimate();
            m_image.Visibility = Visibility.Hidden;
		}

		public BigLoader()
		{
			this.InitializeComponent();
			// CodeBase is a URI rather than a file path, so the assembled string is turned back
			// into a local path at 37 before the bitmap is opened.
			var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
			if (path[path.Length - 1] != '\\')
				path += "\\";
			path += "ani_loading.gif";
			path = new Uri(path).LocalPath;
			m_image.LoadSmile(new System.Drawing.Bitmap(path));
			m_image.StopAnimate();
		}
    }
}
