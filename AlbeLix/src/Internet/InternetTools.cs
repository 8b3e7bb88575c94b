/*
 * Static helpers for network checks, page downloads, email address validation and opening a web
 * address in a browser. IsOnline starts a background thread that runs IsReachable against a fixed
 * address, then polls the shared static flags online and finished every 100 ms for up to 50
 * rounds, so it waits about five seconds at most. IsReachable, DownloadURL and IsEmailValid catch
 * exceptions and report failure as false or null. OpenURL reads the browser command through
 * GetDefaultBrowserPath and StringToPath, then falls back through several ways of launching.
 */
using System;
using System.Net;
using Microsoft.Win32;

namespace AlbeLix.Internet
{
    public class InternetTools
    {
        /// <summary>
        /// Written by the background check and read by IsOnline's polling loop; being static, they
        /// are shared by every caller.
        /// </summary>
        static bool online;
        static bool finished;

        public static bool IsReachable(string webaddress)
        {
            try
            {
                string test_download;
                using (WebClient client = new WebClient())
                    test_download = client.DownloadString(webaddress);
                
                // An empty response counts as unreachable, as does any exception.
                if (test_download.Length > 0)
                    return true;
            }
            catch (Exception error)
            {
                return false;
            }
            return false;
        }

        public static string DownloadURL(string webaddress)
        {
            try
            {
                using (WebClient client = new WebClient())
                    return client.DownloadString(webaddress);
            }
            catch (Exception error)
            {
                return null;
            }
    
        }

        public static bool IsOnline()
        {
            try
            {
                // Counts 100 ms sleeps; the cap of 50 bounds the wait to about five seconds.
                int timeout = 0;
                // Both flags are reset before the thread starts so a previous call's result is not
                // read.
                online = false;
                finished = false;

                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadBasedOnlineCheck));
                thread.Start();

                // Ends as soon as the thread sets online or finished, or after 50 rounds; e.g. a
                // check that succeeds after 2.3 s ends the loop after about 24 sleeps.
                for (; (timeout < 50) && (online == false) && (finished == false); timeout++)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch
            {
            }

            // False when the wait times out, the address is unreachable, or starting the thread
            // throws.
            return online;
        }

        static void ThreadBasedOnlineCheck()
        {
            online = IsReachable("http://www.vendor.example");
            // Set after online, so once the poller sees finished it also sees the result.
            finished = true;
        }

        public static bool IsEmailValid(string email)
        {
            try
            {
                // The constructor throws on a malformed address, which maps to false; the object
                // itself is not used.
                System.Net.Mail.MailAddress mail = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch (Exception error)
            {
                return false;
            }
        }

        private static string GetDefaultBrowserPath()
        {
            // Default value of the http open command under HKEY_CLASSES_ROOT, usually a quoted exe
            // path followed by arguments.
            string key = @"http\shell\open\command";
            using (RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(key, false))
                return StringToPath(registryKey.GetValue(null, null) as string);
        }


        private static string StringToPath(string str)
        {
            // Cuts at the first space, or at the closing quote when the string starts with a
            // quote, which is dropped; e.g. "\"C:\b\x.exe\" -u %1" yields C:\b\x.exe.
            char splitChar = ' ';
            int start = 0;

            // Remove the quotes.
            if (str[0] == '"')
            {
                splitChar = '"';
                start = 1;
            }

            // Check if string is already a path.
            for (int i = 1; i < str.Length; ++i)
            {
                if (str[i] == splitChar)
                    return str.Substring(start, i - start);
            }

            // No separator after the first character, so the whole string is taken as the path.
            return str;
        }

        /// <summary>
        /// Tries in order the registered browser, the shell opening the address itself,
        /// iexplore.exe in Program Files\Internet Explorer, then iexplore.exe by name. Only the
        /// last failure propagates.
        /// </summary>
        public static void OpenURL(string website)
        {
            try
            {
                try
                {
                    String browserpath = GetDefaultBrowserPath();

                    // A null or empty path falls back to letting the shell open the address.
                    if ((browserpath != null) && (browserpath.Length > 0))
                        System.Diagnostics.Process.Start(browserpath, website);
                    else
                    {
                        System.Diagnostics.Process.Start(website);
                    }
                }
                catch (Exception Error)
                {
                    // Any failure reading the registry or launching the browser retries through
                    // the shell.
                    System.Diagnostics.Process.Start(website);
                }
            }
            catch (Exception Error)
            {
                try
                {
                    String path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Internet Explorer\iexplore.exe";
                    System.Diagnostics.Process.Start(path, website);
                }
                catch (Exception Error2)
                {
                    try
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", website);
                    }
                    catch (Exception Error3)
                    {
                        // Rethrows the exception from this last attempt.
                        throw;
                    }
                }
            }
        }
    }
}
