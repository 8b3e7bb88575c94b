/*
 * Tests the helper library: Base64 of UTF-8 text, InternetTools against a local HTTP server, the
 * online check, e-mail validation, opening an address through the registered http command,
 * LanguageSelection and its converters, and serialization to a file and from a stream. Some tests
 * depend on the machine they run on. The online test expects no network, and the browser test
 * writes a command into the registry and expects /usr/bin/touch to exist. Tests that change the
 * registry value or the thread's UI culture restore it in a finally block.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AlbeLix.Encryption;
using AlbeLix.Internet;
using AlbeLix.Language;
using AlbeLix.Serialization;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// This public type has public fields and a parameterless constructor; the serialization test
    /// writes one out and reads it back.
    /// </summary>
    public class SerializedThing
    {
        public string Name;
        public int Count;
    }

    public class AlbeLixTests
    {
        [Fact]
        public void Base64OfUtf8TextAndBack()
        {
            // The encoded form is Base64 of the text's UTF-8 bytes, and decoding gives back
            // non-ASCII text intact; text that is not Base64 throws FormatException rather than
            // returning null.
            Assert.Equal("w6k=", BasicEncryption.EncryptStringBase64("é"));
            Assert.Equal("Grüße", BasicEncryption.DecryptStringBase64(BasicEncryption.EncryptStringBase64("Grüße")));
            Assert.Throws<FormatException>(() => BasicEncryption.DecryptStringBase64("not base64!"));
        }

        /// <summary>
        /// A server on 127.0.0.1 answers /page with text, /empty with nothing and anything else
        /// with 404.
        /// </summary>
        [Fact]
        public void ReachabilityAndDownloadAgainstALocalServer()
        {
            // Port 0 lets the system pick a free port; the probe is stopped at once so the
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = "http://127.0.0.1:" + port + "/";

            HttpListener server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            // The thread answers one request at a time until Stop, after which GetContext throws,
            // the catch swallows it and the thread ends; as a background thread it cannot keep the
            // process alive.
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (server.IsListening)
                    {
                        HttpListenerContext context = server.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        byte[] body = Encoding.UTF8.GetBytes(path == "/page" ? "hello\nworld" : "");
                        context.Response.StatusCode = path == "/page" || path == "/empty" ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            thread.IsBackground = true;
            thread.Start();
            try
            {
                // Only the 200 with a non-empty body counts as reachable; an empty 200, a 404 and
                // a malformed address all give false without throwing.
                Assert.True(InternetTools.IsReachable(root + "page"));
                Assert.False(InternetTools.IsReachable(root + "empty"));
                Assert.False(InternetTools.IsReachable(root + "missing"));
                Assert.False(InternetTools.IsReachable("not an address"));

                // DownloadURL keeps the body as it is, newline included. It returns an empty
                // string for an empty 200 and null for a 404, so an empty page and a failed
                // download can be told apart.
                Assert.Equal("hello\nworld", InternetTools.DownloadURL(root + "page"));
                Assert.Equal("", InternetTools.DownloadURL(root + "empty"));
                Assert.Null(InternetTools.DownloadURL(root + "missing"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void IsOnlineIsFalseWithoutANetwork()
        {
            // The assertion is false, so this test passes only on a machine with no network.
            Assert.False(InternetTools.IsOnline());
        }

        [Fact]
        public void EmailIsValidWhenItParses()
        {
            Assert.True(InternetTools.IsEmailValid("anna@example.org"));
            Assert.False(InternetTools.IsEmailValid("anna.example.org"));
            // Empty and null input give false rather than throwing.
            Assert.False(InternetTools.IsEmailValid(""));
            Assert.False(InternetTools.IsEmailValid(null));
        }

        /// <summary>
        /// touch stands in for the browser: the address it is given is a file that it creates.
        /// Both a quoted and an unquoted command line name the program.
        /// </summary>
        [Fact]
        public void OpenUrlStartsTheRegisteredBrowser()
        {
            // CreateSubKey opens the key or creates it; its default value is kept so it can be
            // restored afterwards.
            RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"http\shell\open\command");
            object before = key.GetValue(null);
            try
            {
                foreach (string command in new[] { "\"/usr/bin/touch\" \"%1\"", "/usr/bin/touch %1" })
                {
                    key.SetValue(null, command);
                    string page = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                    InternetTools.OpenURL(page);
                    // The program runs on its own, so the file is polled up to 50 times at 100 ms,
                    // 5 seconds in all.
                    for (int i = 0; i < 50 && !File.Exists(page); i++)
                        Thread.Sleep(100);
                    // The command is the failure message, so a failure shows which form broke.
                    Assert.True(File.Exists(page), command);
                    File.Delete(page);
                }
            }
            finally
            {
                // If there was no default value before, it is deleted; false keeps DeleteValue
                // from throwing if the value is already gone.
                if (before == null)
                    key.DeleteValue("", false);
                else
                    key.SetValue(null, before);
                key.Close();
            }
        }

        [Fact]
        public void LanguageSelectionFromEntryCultureAndUiCulture()
        {
            // Culture and subculture come from the bracketed code; a code with no region gives an
            // empty subculture.
            LanguageSelection fromEntry = new LanguageSelection("French - Canada [fr-CA]");
            Assert.Equal("fr", fromEntry.Culture);
            Assert.Equal("CA", fromEntry.Subculture);
            LanguageSelection neutral = new LanguageSelection("Afrikaans [af]");
            Assert.Equal("af", neutral.Culture);
            Assert.Equal("", neutral.Subculture);

            Assert.Equal("English - United Kingdom [en-GB]", new LanguageSelection("en", "GB").ToString());
            Assert.Equal("English [en]", new LanguageSelection("en", "").ToString());
            // A lowercase subculture finds no region, so the name falls back to the neutral
            // language; an unknown culture gives a null Language.
            Assert.Equal("English [en]", new LanguageSelection("en", "gb").ToString());
            Assert.Null(new LanguageSelection("xx", "").Language);

            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-AT");
                // The parameterless constructor reads the thread's UI culture, set to de-AT just
                // above.
                LanguageSelection fromUi = new LanguageSelection();
                Assert.Equal("German - Austria [de-AT]", fromUi.Language);
                Assert.Equal("de", fromUi.Culture);
                Assert.Equal("AT", fromUi.Subculture);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void ConvertersOfferTheLanguagesAndTurnTextIntoASelection()
        {
            string[] possible = new LanguageSelection("en", "US").PossibleLanguages;
            LanguageSelectionConverter list = new LanguageSelectionConverter();
            Assert.True(list.GetStandardValuesSupported(null));
            Assert.True(list.GetStandardValuesExclusive(null));
            Assert.Equal(possible, list.GetStandardValues(null).Cast<string>());

            LanguageSelectionConverter2 converter = new LanguageSelectionConverter2();
            Assert.Equal(possible, converter.GetStandardValues(null).Cast<string>());
            // Text in the list's form converts to a selection and back; a string passed to
            // ConvertTo comes back unchanged, and null stays null.
            LanguageSelection selection = (LanguageSelection)converter.ConvertFrom(null, null, "German - Switzerland [de-CH]");
            Assert.Equal("de", selection.Culture);
            Assert.Equal("CH", selection.Subculture);
            Assert.Equal("German - Switzerland [de-CH]", converter.ConvertTo(null, null, selection, typeof(string)));
            Assert.Equal("Thai [th]", converter.ConvertTo(null, null, "Thai [th]", typeof(string)));
            Assert.Null(converter.ConvertTo(null, null, null, typeof(string)));
        }

        [Fact]
        public void SerializesToAFileAndBackAndFromAStream()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                Assert.True(SerializationHelper.Serialize(new SerializedThing { Name = "box", Count = 3 }, file));
                SerializedThing back = (SerializedThing)SerializationHelper.Deserialize(typeof(SerializedThing), file);
                Assert.Equal("box", back.Name);
                Assert.Equal(3, back.Count);

                MemoryStream stream = new MemoryStream(File.ReadAllBytes(file));
                // Reading from the stream closes it, so CanRead is false afterwards and the stream
                // cannot be reused.
                SerializedThing fromStream = (SerializedThing)StreamBasedSerializationHelper.Deserialize(typeof(SerializedThing), stream);
                Assert.Equal("box", fromStream.Name);
                Assert.False(stream.CanRead);
            }
            finally
            {
                File.Delete(file);
            }
            // Once the file is deleted, Deserialize returns null rather than throwing.
            Assert.Null(SerializationHelper.Deserialize(typeof(SerializedThing), file));
        }
    }
}
