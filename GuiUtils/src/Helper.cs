/*
 * Groups small static utilities: starting a process without throwing, joining array items into a
 * readable list, decoding a bitmap at a fixed pixel size, and mapping Environment.OSVersion to the
 * WindowsVersion enum. It also declares a generic event delegate type. The methods share no state.
 */
using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace GuiUtils
{
	public static class Helper
	{
        /// <summary>
        /// Creates new process
        /// </summary>
        /// <param name="process">process filename</param>
        /// <returns>Proces if not exeption else null</returns>
		public static Process CreateProcess(string process)
		{
            // Passes an empty argument string.
            return CreateProcess(process, "");
		}
		
        /// <summary>
        /// Creates new process with args
        /// </summary>
        /// <param name="process">process filename</param>
        /// <param name="args">arguments for process</param>
        /// <returns>Proces if not exeption else null</returns>
        static public Process CreateProcess(string process, string args)
		{
            Process p = null;
            // Any exception from Process.Start, such as a missing file, is caught and null is
            // returned. Process.Start can also return null when it starts no new process, so
            // callers must check for null.
            try
            {
                p = Process.Start(process,args);
            }
            catch (Exception e)
            {
                
            }
            return p;
		}
		public delegate void Event<type>(object sender, type e);

        /// <summary>
        /// Worked example: for a, b, c, the loop builds "a, " at i=0, "a, b &amp; " at i=1, and "a,
        /// b &amp; c" at i=2. A single item yields just that item, and an empty array yields an
        /// empty string. Each item is appended through string concatenation.
        /// </summary>
        public static string ListToText<MyType>(MyType[] list)
        {
            string res = string.Empty;
            for (int i = 0; i < list.Length; i++)
            {

                res += list[i];
                // True only for the second-to-last item, which is followed by " & " instead of a
                // comma.
                if (i + 2 == list.Length)
                {
                    res += " & ";
                    continue;
                }
                // The last item gets no separator.
                if (i + 1 == list.Length) continue;
                res += ", ";
            }
            return res;
        }
        public enum WindowsVersion
        {
            Windows95,
            Windows98,
            Windows98SE,
            WindowsMe,
            WindowsNT3_51,
            WindowsNT4,
            Windows2000,
            WindowsXP,
            WindowsVista,
            Windows7,
            None
        }
		/// <summary>
        /// Creates new BitmapImake 
		/// </summary>
		/// <param name="uri">Image path</param>
		/// <param name="width">width</param>
		/// <param name="height">height</param>
		/// <returns></returns>
		public static BitmapImage CreateBitmap(Uri uri,int width,int height)
		{
			// Setting both decode sizes forces the exact width by height, so the aspect ratio is
			// not kept when they disagree with the source.
			var img = new BitmapImage();
			img.BeginInit();
			img.DecodePixelHeight = height;
			img.DecodePixelWidth = width;
			img.UriSource = uri;
			img.EndInit();
			return img;
		}
        public static WindowsVersion GetOSVersion()
        {

            System.OperatingSystem osInfo = System.Environment.OSVersion;
            Version ver = osInfo.Version;

            // Stays None for any other platform, or for numbers no case matches, such as major
            // version 10.
            WindowsVersion osVersion = WindowsVersion.None;


            if (osInfo.Platform == PlatformID.Win32Windows)
            {

                // Win9x systems are told apart by the minor number: 0, 10 or 90; 98 SE by build 2222.
                switch (ver.Minor)
                {
                    case 0:
                        osVersion = WindowsVersion.Windows95;
                        break;
                    case 10:
                        if (ver.Build == 2222)
                            osVersion = WindowsVersion.Windows98SE;
                        else
                            osVersion = WindowsVersion.Windows98;
                        break;
                    case 90:
                        osVersion = WindowsVersion.WindowsMe;
                        break;
                }
            }
            else if (osInfo.Platform == PlatformID.Win32NT)
            {

                // Only the major number is checked for 3 and 4. For 5 and 6, minor 0 selects the
                // earlier release and any other minor the later one; for example, 6.2 maps to
                // Windows7.
                switch (ver.Major)
                {
                    case 3:
                        osVersion = WindowsVersion.WindowsNT3_51;
                        break;
                    case 4:
                        osVersion = WindowsVersion.WindowsNT4;
                        break;
                    case 5:
                        if (ver.Minor == 0)
                            osVersion = WindowsVersion.Windows2000;
                        else
                            osVersion = WindowsVersion.WindowsXP;
                        break;
                    case 6:
                        if (ver.Minor == 0)
                            osVersion = WindowsVersion.WindowsVista;
                        else
                            osVersion = WindowsVersion.Windows7;
                        break;
                }
            }

            return osVersion;
        }
	}
}
