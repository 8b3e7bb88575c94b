/*
 * Polls one page through a WebWatcher and shows whether it has notifications in the menu, in the
 * main page's text and, when the state changes from none to some, in a tray balloon. Window_Loaded
 * loads the page and starts a ten-second timer. Each tick reloads the page and compares the old
 * state with the new one. Menu clicks pass addresses to Utils.CreateProcess or swap the main and
 * settings pages, and a language change rewrites every text through SetTexts. Closing removes the
 * static language handler, stops the timer and disposes the watcher and the tray icon.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AbFlexTrans;
using Google_.Controls;

namespace Google_
{
    /// <summary>
    /// Watches the page for notifications and shows them in the top bar, on the main page and in
    /// a balloon tip. The settings page keeps its choices in Settings.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string URL = "https://m.google.com/app/plus";
        // The page that WebWatcher.ClearNotifications opens.
        private const string NOTIFICATIONS_URL = URL + "/#~loop:view=notifications";

        /// <summary>
        /// Used by the load, tick, click and close handlers; Window_Closed disposes it only after
        /// the timer has stopped.
        /// </summary>
        private readonly WebWatcher m_watcher = new WebWatcher(URL, 400, 300);
        /// <summary>
        /// Started only after the first Load in Window_Loaded, so every tick reloads a page that
        /// has been loaded once.
        /// </summary>
        private readonly DispatcherTimer m_timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
        private readonly System.Windows.Forms.NotifyIcon m_notifyIcon = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// Null until the watcher raises Name; while it is null, SetTexts shows the translated
        /// placeholder, and once it is set a language change keeps the real name.
        /// </summary>
        private string m_name;
        /// <summary>
        /// Starts false because the constructor shows the main page.
        /// </summary>
        private bool m_showsSettings;

        public MainWindow()
        {
            InitializeComponent();

            // The pages wait in a hidden grid only until the FormSwitcher takes them.
            m_pages.Children.Clear();
            m_switcher.ShowForm(m_mainPage);

            m_settingsPage.DataContext = new Settings();
            m_languages.ItemsSource = Settings.GetLanguages();
            m_languages.SelectedItem = Settings.Language;
            // Hooked only after SelectedItem is set, so filling in the current language does not
            // write it back to Settings.Language.
            m_languages.SelectionChanged += Languages_SelectionChanged;

            m_notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            m_notifyIcon.Text = "GClient";
            m_notifyIcon.Visible = true;

            m_watcher.Name += Watcher_Name;
            m_timer.Tick += Timer_Tick;
            // This is a static event, so Window_Closed removes the handler; otherwise the event
            // would keep the closed window referenced.
            Settings.LanguageChanged += Settings_LanguageChanged;
            SetTexts();
        }

        private void SetTexts()
        {
            LanguageInfo language = Settings.Language;
            m_nameItem.Text = m_name ?? language.GetEntry("menu.name");
            m_notificationsItem.Text = language.GetEntry("menu.notifications");
            m_settingsItem.Text = language.GetEntry("menu.settings");
            m_startOnBoot.Content = language.GetEntry("settings.startonboot");
            m_showBalloonTip.Content = language.GetEntry("settings.showballoontip");
            m_languageLabel.Text = language.GetEntry("settings.language");
            // Runs last so that the main page text is also rebuilt in the newly chosen language.
            ShowNotifications();
        }

        private void ShowNotifications()
        {
            m_notificationsItem.IsSelected = m_watcher.HasNotifications;
            m_mainPage.Text = Settings.Language.GetEntry(m_watcher.HasNotifications ? "main.notifications.new" : "main.notifications.none");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_watcher.Load();
            m_timer.Start();
        }

        /// <summary>
        /// Once the window is shown, updates are checked for once, off the UI thread.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            ContentRendered -= Window_ContentRendered;
            ThreadPool.QueueUserWorkItem(delegate { App.CheckForUpdates(); });
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The state is read before the reload so the balloon fires only on a change: ticks
            // that see false, true, true give one balloon.
            bool hadNotifications = m_watcher.HasNotifications;
            m_watcher.Reload();
            ShowNotifications();

            if (m_watcher.HasNotifications && !hadNotifications && Settings.SHOW_BALLOON_TIP)
            {
                m_notifyIcon.ShowBalloonTip(5000, "GClient", Settings.Language.GetEntry("main.notifications.new"),
                    System.Windows.Forms.ToolTipIcon.Info);
            }
        }

        private void Watcher_Name(object sender, string name)
        {
            m_name = name;
            m_nameItem.Text = name;
        }

        private void NameItem_Clicked(object sender, EventArgs e)
        {
            Utils.CreateProcess(URL, "");
        }

        private void NotificationsItem_Clicked(object sender, EventArgs e)
        {
            Utils.CreateProcess(NOTIFICATIONS_URL, "");
            // The item's selection is not updated here; ShowNotifications sets it from the watcher
            // on the next tick.
            m_watcher.ClearNotifications();
        }

        private void SettingsItem_Clicked(object sender, EventArgs e)
        {
            // Each click flips the page: from the main page to settings with Next, and back with
            // Back.
            m_showsSettings = !m_showsSettings;
            m_settingsItem.IsSelected = m_showsSettings;
            if (m_showsSettings)
                m_switcher.ShowForm(m_settingsPage, FormSwitcher.MoveingTypes.Next);
            else
                m_switcher.ShowForm(m_mainPage, FormSwitcher.MoveingTypes.Back);
        }

        private void Languages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Settings.Language = (LanguageInfo)m_languages.SelectedItem;
        }

        private void Settings_LanguageChanged(object sender, EventArgs e)
        {
            SetTexts();
        }

        private void CloseButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Settings.LanguageChanged -= Settings_LanguageChanged;
            // The timer stops before the watcher is disposed, so no later tick calls Reload on it;
            // disposing the NotifyIcon takes it out of the notification area.
            m_timer.Stop();
            m_watcher.Dispose();
            m_notifyIcon.Dispose();
        }
    }
}
