/*
 * This is the main window of a text-to-speech reader. Text comes from the clipboard, from a file
 * or from a paste. ResetAndLoadText cleans it up and splits it into lines, which are held as
 * DataItems in the list box. Selecting an item speaks it through one shared SpeechSynthesizer;
 * SpeakProgress underlines the word being read, and SpeakCompleted moves the selection to the next
 * item. The fields speakText, speakProgress and doReload let DoReload restart the rest of the
 * current item after a voice or rate change. Around this the window hides to the tray when
 * minimized, keeps a floating popup aligned with itself, keeps itself on screen and persists its
 * state in application settings.
 */
using Microsoft.Win32;
using screen_reader.Licensing;
using screen_reader.Languages;
using screen_reader.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Screen = System.Windows.Forms.Screen;
using Rectangle = System.Drawing.Rectangle;

namespace screen_reader
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Used by App_Startup to find an already running instance by its window title.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

        /// <summary>
        /// Used by UpdateFloatingWindow to change the popup window's z-order without moving or
        /// resizing it.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        private static extern int SetWindowPos(IntPtr hWnd, Int32 hwndInsertAfter, Int32 x, Int32 y, Int32 cx, Int32 cy, Int32 wFlags);

        /// <summary>
        /// Holds the client only while the version check is in flight; the completion handler
        /// disposes it and sets it back to null.
        /// </summary>
        private WebClient webClient;

        private System.Windows.Forms.NotifyIcon notifyIcon;

        private DispatcherTimer statusTimer;

        private ObservableCollection<DataItem> dataItems;

        public ObservableCollection<DataItem> DataItems { get => dataItems; }

        /// <summary>
        /// Used both as the window Title (set in InitTrayIcon) and as the title App_Startup
        /// searches for, so single-instance detection depends on the two matching.
        /// </summary>
        private static string AppTitle = "Screen Reader";

        /// <summary>
        /// Set by App_Startup from the /auto argument before the window is built; InitPopup reads
        /// it to start the window minimized.
        /// </summary>
        public static bool IsAuto = false;

        /// <summary>
        /// Skipped in Vlk license mode. Otherwise it wires the banner buttons and starts an
        /// asynchronous download of the remote version string, which
        /// WebClient_DownloadStringCompleted handles later.
        /// </summary>
        public void InitUpdateNotification()
        {
            try
            {
                var mode = Validate.ValidateCode(Properties.Settings.Default.ProductKey);

                if (mode != LicenseMode.Vlk)
                {
                    upgradeHyperlink.Click += UpgradeHyperlink_Click;

                    skipButton.Click += SkipButton_Click;

                    webClient = new WebClient();

                    webClient.DownloadStringCompleted += WebClient_DownloadStringCompleted;

                    webClient.DownloadStringAsync(new Uri("http://updates.example/screen-reader/current"));
                }
            }
            catch (Exception) { }
        }

        private void UpgradeHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://updates.example/screen-reader");
            }
            catch (Exception) { }
        }

        private void SkipButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Tag holds the remote version string stored by the completion handler; saving
                // it hides the banner for that exact version on later runs.
                Settings.Default.SkipVersion = (string)skipButton.Tag;
                Settings.Default.Save();

                upgradeGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// If the download failed, reading e.Result throws, and the catch leaves the banner hidden.
        /// The check is plain string inequality, not an ordering: local "1.2.3" against remote
        /// "1.2.4" shows the banner, and so does any other differing value unless it equals
        /// SkipVersion.
        /// </summary>
        private void WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                var currentVersion = GetAssemblyVersion();

                var remoteVersion = e.Result;

                if (!string.IsNullOrWhiteSpace(remoteVersion) && currentVersion != remoteVersion && Properties.Settings.Default.SkipVersion != remoteVersion)
                {
                    skipButton.Tag = remoteVersion;

                    upgradeHyperlink.Inlines.Add($"Click to upgrade from v{currentVersion} to v{remoteVersion}");

                    upgradeGrid.Visibility = Visibility.Visible;
                }

                webClient.Dispose(); webClient = null;
            }
            catch (Exception) { }
        }

        private string GetAssemblyVersion()
        {
            try
            {
                var fullVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                var index = fullVersion.LastIndexOf('.');

                return fullVersion.Substring(0, index);
            }
            catch (Exception) { }

            return "";
        }

        /// <summary>
        /// Creates the tray icon from the embedded application icon, with a menu where Show/Hide is
        /// the default (bold) item and Exit closes the window. Because MainWindow_StateChanged
        /// hides the window when minimized, the tray icon is the main way back to it.
        /// </summary>
        private void InitTrayIcon()
        {
            try
            {
                Title = AppTitle;

                Closed += MainWindow_ClosedTrayIcon;

                notifyIcon = new System.Windows.Forms.NotifyIcon();

                var iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/Images/App.ico")).Stream;

                notifyIcon.Icon = new System.Drawing.Icon(iconStream);

                notifyIcon.DoubleClick += NotifyIcon_DoubleClick;

                var contextMenu = new System.Windows.Forms.ContextMenu();

                var showMenuItem = new System.Windows.Forms.MenuItem("Show/Hide");

                showMenuItem.Click += ShowMenuItem_Click;

                var exitMenuItem = new System.Windows.Forms.MenuItem("Exit");

                exitMenuItem.Click += TrayExitMenuItem_Click;

                contextMenu.MenuItems.Add(showMenuItem);

                contextMenu.MenuItems.Add(exitMenuItem);

                showMenuItem.DefaultItem = true;

                notifyIcon.ContextMenu = contextMenu;

                notifyIcon.Visible = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Disposing the NotifyIcon removes it from the notification area; without this it would
        /// stay there until the shell refreshes.
        /// </summary>
        private void MainWindow_ClosedTrayIcon(object sender, EventArgs e)
        {
            try
            {
                notifyIcon.Dispose(); notifyIcon = null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Restoring changes WindowState, so MainWindow_StateChanged then shows the window and
        /// reopens the floating popup.
        /// </summary>
        private void NotifyIcon_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                SystemCommands.RestoreWindow(this);
            }
            catch (Exception) { }
        }

        private void ShowMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SystemCommands.RestoreWindow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Closing through SystemCommands raises Closed, which saves the text and disposes the tray
        /// icon.
        /// </summary>
        private void TrayExitMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SystemCommands.CloseWindow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The SystemCommands routed commands do nothing until a window binds them, so custom
        /// chrome buttons that raise these commands rely on these four bindings to act.
        /// </summary>
        private void InitWindowChrome()
        {
            try
            {
                var minimizeWindow = new CommandBinding(SystemCommands.MinimizeWindowCommand);

                minimizeWindow.Executed += MinimizeWindowCommandBinding_Executed;

                CommandBindings.Add(minimizeWindow);

                var restoreWindow = new CommandBinding(SystemCommands.RestoreWindowCommand);

                restoreWindow.Executed += RestoreWindowCommandBinding_Executed;

                CommandBindings.Add(restoreWindow);

                var maximizeWindow = new CommandBinding(SystemCommands.MaximizeWindowCommand);

                maximizeWindow.Executed += MaximizeWindowCommandBinding_Executed;

                CommandBindings.Add(maximizeWindow);

                var closeWindow = new CommandBinding(SystemCommands.CloseWindowCommand);

                closeWindow.Executed += CloseWindowCommandBinding_Executed;

                CommandBindings.Add(closeWindow);
            }
            catch (Exception) { }
        }

        private void MinimizeWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SystemCommands.MinimizeWindow(this);
            }
            catch (Exception) { }
        }

        private void RestoreWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SystemCommands.RestoreWindow(this);
            }
            catch (Exception) { }
        }

        private void MaximizeWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SystemCommands.MaximizeWindow(this);
            }
            catch (Exception) { }
        }

        private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SystemCommands.CloseWindow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The four-second timer is created stopped; StatusText starts it. It is not stopped on
        /// Tick, so it keeps clearing the (already empty) text every four seconds until the next
        /// StatusText call restarts the count.
        /// </summary>
        private void InitStatusText()
        {
            try
            {
                statusTimer = new DispatcherTimer();

                statusTimer.Interval = new TimeSpan(0, 0, 0, 4);

                statusTimer.Tick += StatusTimer_Tick;
            }
            catch (Exception) { }
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                statusTextBlock.Text = "";
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stopping and then starting the timer restarts the four-second interval, so each new
        /// message stays visible for the full period even if an earlier one was about to be
        /// cleared.
        /// </summary>
        public void StatusText(string text)
        {
            try
            {
                statusTimer.Stop();

                statusTextBlock.Text = text;

                statusTimer.Start();
            }
            catch (Exception) { }
        }

        private void InitMenu()
        {
            try
            {
                menuButton.Click += MenuButton_Click;

                menuButtonContextMenu.Opened += MenuButtonContextMenu_Opened;

                menuButtonContextMenu.Closed += MenuButtonContextMenu_Closed;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the button's context menu below the button on a left click, instead of the usual
        /// right-click placement at the mouse.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                menuButton.ContextMenu.Placement = PlacementMode.Bottom;

                menuButton.ContextMenu.PlacementTarget = menuButton;

                menuButton.ContextMenu.IsOpen = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The speed submenu is rebuilt on every open so that its check mark follows the
        /// synthesizer's current Rate, which the speed commands may have changed since the last
        /// open.
        /// </summary>
        private void MenuButtonContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                menuButton.IsChecked = true;

                speedMenuItem.Items.Clear();

                foreach (var item in BuildRateMenu())
                {
                    speedMenuItem.Items.Add(item);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Raises the SelectedLanguage change here rather than in SetLanguage, so bindings to it
        /// refresh only after the menu closes.
        /// </summary>
        private void MenuButtonContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                menuButton.IsChecked = false;

                NotifyPropertyChanged("SelectedLanguage");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates the collection the list box shows and hooks the events that drive selection,
        /// restoring saved text, saving on close and the Space/Escape keys.
        /// </summary>
        private void InitItemList()
        {
            try
            {
                dataItems = new ObservableCollection<DataItem>();

                mainListBox.SelectionChanged += MainListBox_SelectionChanged;

                Loaded += MainWindow_LoadedItemList;

                Closed += MainWindow_Closed;

                PreviewKeyDown += MainWindow_PreviewKeyDown;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the underline on each deselected item (start 0, length 0 leaves no underlined
        /// text), then passes the new selection, which may be null, to SetSelection to start or
        /// cancel speech.
        /// </summary>
        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                foreach (var item in e.RemovedItems)
                {
                    HighlightText(item as DataItem, 0, 0);
                }

                SetSelection((DataItem)mainListBox.SelectedItem);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Queued at SystemIdle priority so that it runs after pending layout and rendering, when
        /// the list box can create item containers for the restored text.
        /// </summary>
        private void MainWindow_LoadedItemList(object sender, RoutedEventArgs e)
        {
            try
            {
                Dispatcher.InvokeAsync(LoadSavedText, DispatcherPriority.SystemIdle);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Saves one line per item plus the selected index. LoadSavedText sends this text back
        /// through ResetAndLoadText, which splits on line breaks, so each saved item normally comes
        /// back as one item. SelectedIndex is -1 when nothing is selected.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                var stringBuilder = new StringBuilder();

                foreach (var item in DataItems)
                {
                    stringBuilder.AppendLine(item.Text);
                }

                Settings.Default.CurrentText = stringBuilder.ToString();

                Settings.Default.CurrentIndex = mainListBox.SelectedIndex;

                Settings.Default.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handled in the preview phase so that Space toggles pause and resume before the focused
        /// list box can treat it as a selection key. Escape empties the list, which also cancels
        /// speech through the selection change.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Space)
                {
                    if (synthesizer.State == SynthesizerState.Speaking)
                    {
                        synthesizer.Pause();
                    }
                    else
                    {
                        synthesizer.Resume();
                    }

                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    ResetAndLoadText("");

                    e.Handled = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// On first run it loads an instruction sentence; otherwise it restores the saved text and
        /// index, falling back to item 0 when the saved index is out of range. Selecting an item
        /// starts speech through SetSelection, so the immediate Pause keeps restored text from
        /// being read aloud at startup; Space or the play/pause command resumes it.
        /// </summary>
        private void LoadSavedText()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Settings.Default.CurrentText))
                {
                    ResetAndLoadText("Select text and press Ctrl-dot to have it spoken. You can also click the Speak button while the text has input focus.");

                    mainListBox.SelectedIndex = 0;
                }
                else
                {
                    ResetAndLoadText(Settings.Default.CurrentText);

                    var index = Settings.Default.CurrentIndex;

                    if (index >= 0 && index < DataItems.Count)
                    {
                        mainListBox.SelectedIndex = index;
                    }
                    else if (DataItems.Count > 0)
                    {
                        mainListBox.SelectedIndex = 0;
                    }
                }

                synthesizer.Pause();

                RefreshUI();

                mainListBox.Focusable = true;

                mainListBox.Focus();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Because ResetAndLoadText first sets the selection to null, setting index 0 here is
        /// always a change, so SelectionChanged fires and speaks the first item.
        /// </summary>
        public void SpeakText(string text)
        {
            ResetAndLoadText(text);

            if (DataItems.Count > 0)
            {
                mainListBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// When item is not yet the list's selection, it only selects it and returns; the
        /// SelectionChanged this raises calls SetSelection again with a matching item, and that
        /// second call does the speaking. In that call speakText is the whole item and progress
        /// restarts at 0.
        /// </summary>
        private void SetSelection(DataItem item)
        {
            if (mainListBox.SelectedItem != item)
            {
                mainListBox.SelectedItem = item;

                return;
            }

            if (mainListBox.SelectedItem != null)
            {
                speakText = item.Text;

                speakProgress = 0;

                speakCharacterCount = 0;

                // Cancel clears any queued or running prompt, whose completion then arrives marked
                // Cancelled and does not advance the list. Resume is needed because a paused
                // synthesizer would otherwise hold the new prompt paused.
                synthesizer.SpeakAsyncCancelAll();

                synthesizer.Resume();

                synthesizer.SpeakAsync(item.Text);
            }
            else
            {
                synthesizer.SpeakAsyncCancelAll();
            }

            // The new prompt already starts with the current voice and rate, so a reload requested
            // by SetSpeed or SetVoice is no longer needed.
            doReload = false;

            RefreshUI();

            mainListBox.ScrollIntoView(mainListBox.SelectedItem);
        }

        /// <summary>
        /// A depth-first search that checks each child before going into its subtree and returns
        /// the first descendant of type T. It returns null when none is found or when walking the
        /// tree throws.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            try
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);

                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    var childOfChild = FindVisualChild<T>(child);

                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Rebuilds the item's TextBlock as three inlines: the text before start, an underlined run
        /// of length characters, and the rest. For "Hello world" with start 6 and length 5 this
        /// gives "Hello ", then an underlined "world", then an empty string. With (0, 0) nothing is
        /// underlined, which is how callers clear the mark.
        /// </summary>
        private void HighlightText(DataItem item, int start, int length)
        {
            try
            {
                // ContainerFromItem returns null for an item whose container has not been
                // generated (for example, one scrolled out of a virtualized list), and the
                // exception that follows is caught, so such an item is left unchanged.
                var presenter = FindVisualChild<ContentPresenter>((ListBoxItem)mainListBox.ItemContainerGenerator.ContainerFromItem(item));

                var textBlock = (TextBlock)presenter.ContentTemplate.FindName("itemTextBlock", presenter);

                if (textBlock != null)
                {
                    var text = item.Text;

                    var end = start + length;

                    var span = new Span();

                    span.Inlines.Add(text.Substring(0, start));

                    var run = new Run(text.Substring(start, length));

                    run.SetValue(Inline.TextDecorationsProperty, TextDecorations.Underline);

                    span.Inlines.Add(run);

                    span.Inlines.Add(text.Substring(end, text.Length - end));

                    textBlock.Inlines.Clear();

                    textBlock.Inlines.Add(span);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Deselecting first raises SelectionChanged with null, which cancels current speech; then
        /// the list is emptied. Non-empty text is normalized and split into items, and only lines
        /// with at least one letter or digit are kept. The list ends with nothing selected, so
        /// loading alone does not start speaking.
        /// </summary>
        private void ResetAndLoadText(string text)
        {
            mainListBox.SelectedItem = null;

            DataItems.Clear();

            if (!string.IsNullOrEmpty(text))
            {
                // Joins a run of whitespace, line breaks included, into one space when it follows
                // a character other than whitespace or a period and precedes a word character. So
                // "hello\nworld" becomes "hello world", while "end.\nNext" keeps its break and
                // later splits into two items.
                text = Regex.Replace(text, @"([^\s\.])\s+(\w)", match => { return match.Groups[1].Value + " " + match.Groups[2].Value; }, RegexOptions.Compiled);

                // Puts a space between a period or comma and punctuation that directly follows it;
                // for example, ".)" becomes ". )" and ",\"" becomes ", \"".
                text = Regex.Replace(text, @"([\.,])([^\w\s])", match => { return match.Groups[1].Value + " " + match.Groups[2].Value; }, RegexOptions.Compiled);

                // Separates an opening bracket or parenthesis from punctuation just before it; for
                // example, "[1][2]" becomes "[1] [2]".
                text = Regex.Replace(text, @"([^\w\s])([\[\(])", match => { return match.Groups[1].Value + " " + match.Groups[2].Value; }, RegexOptions.Compiled);

                // Replaces the digits in a bracketed number with a dagger, so "[12]" becomes
                // "[†]". The next step turns "[edit]" into "[·]" the same way.
                text = Regex.Replace(text, @"(\[)\d+(\])", match => { return match.Groups[1].Value + "†" + match.Groups[2].Value; }, RegexOptions.Compiled);

                text = Regex.Replace(text, @"(\[)edit(\])", match => { return match.Groups[1].Value + "·" + match.Groups[2].Value; }, RegexOptions.Compiled);


                // Collapses runs of spaces left by the earlier steps, so "a  b" becomes "a b".
                text = Regex.Replace(text, " +", match => { return " "; }, RegexOptions.None);

                // Splitting on "\r" and "\n" separately, with empty entries removed, means a
                // "\r\n" pair yields no blank item.
                var lines = text.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

                // Cancels speech and clears any pause before the new items exist, so the next
                // selection starts from a running synthesizer.
                synthesizer.SpeakAsyncCancelAll();

                synthesizer.Resume();

                foreach (var line in lines)
                {
                    if (line != null)
                    {
                        // A line made only of punctuation or symbols, such as "---" or "[†]", is
                        // dropped rather than becoming an item.
                        var containsLetterOrDigit = line.Any(c => char.IsLetterOrDigit(c));

                        if (containsLetterOrDigit)
                        {
                            var item = new DataItem();

                            item.Text = line.Trim();

                            DataItems.Add(item);
                        }
                    }
                }
            }

            RefreshUI();
        }

        /// <summary>
        /// Removing the item that is being spoken moves speech on to the item that slides into its
        /// index, or cancels speech if it was the last one. For example, with A, B and C while
        /// speaking B, removing B leaves A and C, and C is selected and spoken. Any other item is
        /// simply removed.
        /// </summary>
        private void ResumingRemoveItem(DataItem item)
        {
            if (item == mainListBox.SelectedItem && synthesizer.State == SynthesizerState.Speaking)
            {
                var index = DataItems.IndexOf(item);

                DataItems.Remove(item);

                if (index < DataItems.Count)
                {
                    SetSelection(DataItems[index]);
                }
                else
                {
                    synthesizer.SpeakAsyncCancelAll();
                }

                return;
            }

            DataItems.Remove(item);
        }

        private void itemCloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the DataItem for the row it sits in.
            var dataItem = (DataItem)((Button)sender).Tag;

            ResumingRemoveItem(dataItem);
        }

        /// <summary>
        /// A left click on the already selected item toggles pause and resume; a click on another
        /// item falls through to normal selection, which starts that item. Right-button presses are
        /// marked handled so the list does not react to them.
        /// </summary>
        private void itemTextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var dataItem = (DataItem)((TextBlock)sender).Tag;

                if (dataItem == mainListBox.SelectedItem)
                {
                    if (synthesizer.State == SynthesizerState.Speaking)
                    {
                        synthesizer.Pause();
                    }
                    else
                    {
                        synthesizer.Resume();
                    }
                }
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }

        private void InitSpeed()
        {
            try
            {
                rateButton.Click += RateButton_Click;

                rateButtonContextMenu.Opened += RateButtonContextMenu_Opened;

                rateButtonContextMenu.Closed += RateButtonContextMenu_Closed;
            }
            catch (Exception) { }
        }

        private void RateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                rateButtonContextMenu.Placement = PlacementMode.Bottom;

                rateButtonContextMenu.PlacementTarget = rateButton;

                rateButtonContextMenu.IsOpen = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilt on each open, like the speed submenu, so the check mark matches the current
        /// Rate. The two menus use separate MenuItem arrays because a WPF element can have only one
        /// parent.
        /// </summary>
        private void RateButtonContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                rateButton.IsChecked = true;

                rateButtonContextMenu.Items.Clear();

                foreach (var item in BuildRateMenu())
                {
                    rateButtonContextMenu.Items.Add(item);
                }
            }
            catch (Exception) { }
        }

        private void RateButtonContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            try
            {
                rateButton.IsChecked = false;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds 21 items from +10 down to -10, labelled "+10" to "+1", "Default" for 0, then "-1"
        /// to "-10". Each click handler reads the rate back from the item's Tag and passes it to
        /// SetSpeed.
        /// </summary>
        private MenuItem[] BuildRateMenu()
        {
            try
            {
                var menuItems = new List<MenuItem>();

                for (int rate = 10; rate >= -10; rate--)
                {
                    var menuItem = new MenuItem();

                    var rateString = Math.Abs(rate).ToString();

                    var sign = string.Empty;

                    if (rate != 0)
                    {
                        sign = rate > 0 ? "+" : "-";

                        menuItem.Header = $"{sign}{rateString}";
                    }
                    else
                    {
                        menuItem.Header = "Default";
                    }

                    menuItem.Tag = rate;

                    menuItem.Click += (sender, e) =>
                    {
                        SetSpeed((int)menuItem.Tag);
                    };

                    menuItem.IsChecked = (synthesizer.Rate == rate);

                    menuItems.Add(menuItem);
                }

                return menuItems.ToArray();
            }
            catch (Exception) { }

            return null;
        }

        /// <summary>
        /// Only values from -10 to 10 are accepted, which is the range SpeechSynthesizer.Rate
        /// takes. The popup shows "D" for 0 and a signed value otherwise, for example "+3" or "-3".
        /// Setting doReload makes the next progress event restart the rest of the current item
        /// through DoReload.
        /// </summary>
        private void SetSpeed(int speed)
        {
            try
            {
                if (speed >= -10 && speed <= 10)
                {
                    synthesizer.Rate = speed;

                    Properties.Settings.Default.Rate = speed;

                    Properties.Settings.Default.Save();

                    var value = "";

                    var speedName = "";

                    if (speed == 0)
                    {
                        value = "D";

                        speedName = "Normal";
                    }
                    else if (speed > 0)
                    {
                        value = "+" + speed.ToString();

                        speedName = value;
                    }
                    else
                    {
                        value = speed.ToString();

                        speedName = value;
                    }

                    popupSpeakRateTextBlock.Text = value;

                    StatusText($"Speed: {speedName}");

                    // At startup InitSynthesizer calls this too and sets the flag, but
                    // SetSelection clears it before the first prompt starts.
                    doReload = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Hooks the window's move, resize and state events so the floating popup follows the
        /// window. The placement callback pins the popup at offset (0, 0) from its target. With
        /// /auto the window starts minimized, which the state handler then turns into hidden.
        /// </summary>
        private void InitPopup()
        {
            try
            {
                Loaded += MainWindow_LoadedPopup;

                LocationChanged += MainWindow_LocationChanged;

                SizeChanged += MainWindow_SizeChanged;

                StateChanged += MainWindow_StateChanged;

                floatingPopup.CustomPopupPlacementCallback = (popupSize, targetSize, offset) =>
                {
                    try
                    {
                        var result = new CustomPopupPlacement();

                        result.Point = new System.Windows.Point(0, 0);

                        return new CustomPopupPlacement[] { result };
                    }
                    catch (Exception) { }

                    return null;
                };

                if (IsAuto)
                {
                    WindowState = WindowState.Minimized;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs the state handler once after load, so the popup opens, or the window hides when it
        /// was started minimized.
        /// </summary>
        private void MainWindow_LoadedPopup(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow_StateChanged(this, null);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs before any MainWindow exists, so FindWindow can only find another running instance.
        /// When one is found, that instance is brought forward and restored, and this process exits
        /// at once. The /auto argument is matched without regard to case, so "/AUTO" also counts.
        /// </summary>
        public static void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                var hWnd = FindWindow(null, AppTitle);

                if (hWnd != IntPtr.Zero)
                {
                    var SW_RESTORE = 9;

                    SetForegroundWindow(hWnd);

                    ShowWindow(hWnd, SW_RESTORE);

                    Environment.Exit(0);
                }

                foreach (var arg in e.Args)
                {
                    if (arg.ToLower() == "/auto")
                    {
                        IsAuto = true;
                    }
                }
            }
            catch (Exception) { }
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateFloatingWindow();
            }
            catch (Exception) { }
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                UpdateFloatingWindow();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Minimizing hides the window from the taskbar and closes the popup, leaving the tray icon
        /// as the way back. Any other state shows and activates the window, reopens the popup and
        /// realigns it.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Minimized)
                {
                    Hide();

                    floatingPopup.IsOpen = false;
                }
                else
                {
                    Activate();

                    Show();

                    floatingPopup.IsOpen = true;

                    UpdateFloatingWindow();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This button minimizes instead of closing, which through the state handler hides the
        /// window to the tray. Exiting goes through the Exit menu items.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemCommands.MinimizeWindow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sizes the popup to the marker element. Bumping HorizontalOffset up and back makes the
        /// popup recompute its position, which it does not do by itself when the owner window
        /// moves. Popup windows are topmost by default, so SetWindowPos with HWND_NOTOPMOST and the
        /// no-move, no-size flags moves the popup out of the topmost band without changing its
        /// bounds.
        /// </summary>
        private void UpdateFloatingWindow()
        {
            try
            {
                floatingPopup.Width = floatingWindowMarker.ActualWidth;

                floatingPopup.Height = floatingWindowMarker.ActualHeight;

                floatingPopup.HorizontalOffset++;

                floatingPopup.HorizontalOffset--;

                if (floatingPopup.Child != null)
                {
                    var hwndSource = (HwndSource)PresentationSource.FromVisual(floatingPopup.Child);

                    if (hwndSource != null)
                    {
                        const Int32 SWP_NOSIZE = 0x0001;
                        const Int32 SWP_NOMOVE = 0x0002;
                        const Int32 HWND_NOTOPMOST = -2;

                        SetWindowPos(hwndSource.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE);
                    }
                }
            }
            catch (Exception) { }
        }

        private HotKeyListener hotKeyListener;

        /// <summary>
        /// Polls the clipboard every 500 ms after a copy keystroke is sent, because the target
        /// application fills the clipboard some time later.
        /// </summary>
        private DispatcherTimer clipboardLoader;

        private void InitHotKey()
        {
            try
            {
                hotKeyListener = new HotKeyListener();

                clipboardLoader = new DispatcherTimer();

                clipboardLoader.Interval = new TimeSpan(0, 0, 0, 0, 500);

                clipboardLoader.Tick += ClipboardLoader_Tick;

                hotKeyListener.HotKeyPressed += HotKeyListener_HotKeyPressed;

                speakButton.Click += SpeakButton_Click;

                Activated += MainWindow_Activated;

                Deactivated += MainWindow_Deactivated;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Keeps polling until the clipboard has text, showing "Waiting for text" on each empty
        /// tick. When text arrives it loads it, selects the first item so speech starts, and stops
        /// the timer. If no text ever arrives, polling continues.
        /// </summary>
        private void ClipboardLoader_Tick(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(Clipboard.GetText()))
                {
                    StatusText("Waiting for text");
                }
                else
                {
                    ResetAndLoadText(Clipboard.GetText());

                    if (DataItems.Count > 0)
                    {
                        mainListBox.SelectedIndex = 0;
                    }

                    clipboardLoader.Stop();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only Ctrl+period acts. It passes false because the user is still holding Ctrl, so
        /// sending a bare "c" produces Ctrl+C in the foreground application.
        /// </summary>
        private void HotKeyListener_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            try
            {
                if (e.KeyModifiers == ModifierKeys.Control && e.KeyPressed == Key.OemPeriod)
                {
                    ActivateHotKey(false);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends a full Ctrl+C ("^c"), since no modifier is held down when the button is clicked.
        /// </summary>
        private void SpeakButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ActivateHotKey(true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The Speak button is enabled only while this window is not the active one; SendKeys goes
        /// to the active application, and the copy is meant for the application holding the
        /// selection.
        /// </summary>
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            try
            {
                speakButton.IsEnabled = false;
            }
            catch (Exception) { }
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            try
            {
                speakButton.IsEnabled = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Works as a toggle. While speaking, it stops and empties the list. Otherwise it clears
        /// the clipboard so stale contents are not taken as the new selection, sends the copy
        /// keystroke, and starts the polling timer that loads the result.
        /// </summary>
        private void ActivateHotKey(bool sendCtrlKey)
        {
            try
            {
                if (synthesizer.State == SynthesizerState.Speaking)
                {
                    synthesizer.SpeakAsyncCancelAll();

                    ResetAndLoadText("");
                }
                else
                {
                    synthesizer.SpeakAsyncCancelAll();

                    Clipboard.Clear();

                    System.Windows.Forms.SendKeys.SendWait(sendCtrlKey ? "^c" : "c");

                    clipboardLoader.Start();
                }
            }
            catch (Exception) { }
        }

        private SpeechSynthesizer synthesizer;

        /// <summary>
        /// Absolute character offset, within the selected item's Text, of the word currently being
        /// spoken. DoReload restarts from here, and PreviousTrack checks whether it is past 0.
        /// </summary>
        private int speakProgress;

        private int speakCharacterCount;

        /// <summary>
        /// Set when the rate or voice changes during speech. The next SpeakProgress event then
        /// calls DoReload instead of updating the highlight.
        /// </summary>
        private bool doReload;

        /// <summary>
        /// Enabled installed voices, in the order the synthesizer reports them. They feed the voice
        /// menu and supply the VoiceInfo each menu item carries.
        /// </summary>
        private List<VoiceInfo> voices;

        /// <summary>
        /// Stores the default voice name if no voice was saved, collects the enabled voices and
        /// selects the saved one when it is installed, fills the voice menu, and applies the saved
        /// rate when it is in range. SetSpeed calls StatusText, so InitStatusText must run first.
        /// </summary>
        private void InitSynthesizer()
        {
            try
            {
                synthesizer = new SpeechSynthesizer();

                synthesizer.StateChanged += Synthesizer_StateChanged;

                synthesizer.SpeakProgress += Synthesizer_SpeakProgress;

                synthesizer.SpeakCompleted += Synthesizer_SpeakCompleted;

                if (string.IsNullOrEmpty(Settings.Default.VoiceName))
                {
                    Settings.Default.VoiceName = synthesizer.Voice.Name;
                }

                voices = new List<VoiceInfo>();

                foreach (var voice in synthesizer.GetInstalledVoices())
                {
                    if (voice.Enabled)
                    {
                        voices.Add(voice.VoiceInfo);

                        if (voice.VoiceInfo.Name == Settings.Default.VoiceName)
                        {
                            synthesizer.SelectVoice(voice.VoiceInfo.Name);
                        }
                    }
                }

                foreach (var item in BuildVoiceMenu())
                {
                    voicesMenuItem.Items.Add(item);
                }

                if (Properties.Settings.Default.Rate >= -10 && Properties.Settings.Default.Rate <= 10)
                {
                    SetSpeed(Properties.Settings.Default.Rate);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Any state change refreshes the play and pause buttons and the commands' CanExecute; only
        /// the Paused state shows a message.
        /// </summary>
        private void Synthesizer_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                switch (e.State)
                {
                    case SynthesizerState.Paused:
                        StatusText("Paused");
                        break;
                }

                RefreshUI();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// CharacterPosition is relative to speakText, which may be only the tail of the item after
        /// a reload, so the tail's start is added. For example, for "Hello brave world" (17
        /// characters) reloaded as "brave world" (11), the start is 6, and position 6 ("world")
        /// gives speakProgress 12.
        /// </summary>
        private void Synthesizer_SpeakProgress(object sender, SpeakProgressEventArgs e)
        {
            try
            {
                var item = (DataItem)mainListBox.SelectedItem;

                if (item != null)
                {
                    if (doReload)
                    {
                        DoReload();
                    }
                    else
                    {
                        var speakTextStart = item.Text.Length - speakText.Length;

                        speakProgress = speakTextStart + e.CharacterPosition;

                        speakCharacterCount = e.CharacterCount;

                        HighlightText(item, speakProgress, e.CharacterCount);
                    }
                }

                RefreshUI();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the underline, then selects the next item if speech finished normally; that
        /// selection change speaks it. After the last item the selection is set to null.
        /// Completions caused by SpeakAsyncCancelAll arrive marked Cancelled and do not advance, so
        /// switching items by hand does not skip an extra item.
        /// </summary>
        private void Synthesizer_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            try
            {
                var item = (DataItem)mainListBox.SelectedItem;

                if (item != null)
                {
                    HighlightText(item, 0, 0);
                }

                if (!e.Cancelled && mainListBox.SelectedIndex + 1 < DataItems.Count)
                {
                    mainListBox.SelectedIndex++;
                }
                else if (!e.Cancelled && mainListBox.SelectedIndex + 1 == DataItems.Count)
                {
                    mainListBox.SelectedItem = null;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Exactly one of the two buttons is visible: playButton while speaking, pauseButton
        /// otherwise. Both are disabled when the list is empty. InvalidateRequerySuggested makes
        /// WPF re-run the CanExecute handlers, which synthesizer events would not trigger by
        /// themselves.
        /// </summary>
        private void RefreshUI()
        {
            try
            {
                playButton.Visibility = synthesizer.State == SynthesizerState.Speaking ? Visibility.Visible : Visibility.Hidden;

                pauseButton.Visibility = synthesizer.State != SynthesizerState.Speaking ? Visibility.Visible : Visibility.Hidden;

                playButton.IsEnabled = DataItems.Count > 0;

                pauseButton.IsEnabled = DataItems.Count > 0;

                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// When the synthesizer is not Ready, it restarts the current item from the start of the
        /// word last reported, using the saved voice. For example, progress 12 in "Hello brave
        /// world" restarts with "world". If it was paused, the new prompt is paused too, so a
        /// reload does not unpause playback.
        /// </summary>
        private void DoReload()
        {
            try
            {
                var state = synthesizer.State;

                if (state != SynthesizerState.Ready)
                {
                    var text = ((DataItem)mainListBox.SelectedItem).Text;

                    // speakText must stay a suffix of the item's text, because
                    // Synthesizer_SpeakProgress works out the offset from the difference in their
                    // lengths.
                    speakText = text.Substring(speakProgress);

                    synthesizer.SpeakAsyncCancelAll();

                    synthesizer.SelectVoice(Properties.Settings.Default.VoiceName);

                    synthesizer.SpeakAsync(speakText);
                }

                if (state == SynthesizerState.Paused)
                {
                    synthesizer.Pause();
                }

                doReload = false;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Labels each enabled voice with its name, adding a language tag when the name is in the
        /// table. The VoiceInfo is stored in Tag for VoiceMenuItem_Click, and the item matching the
        /// synthesizer's current voice is checked.
        /// </summary>
        private MenuItem[] BuildVoiceMenu()
        {
            try
            {
                var voiceLanguages = new Dictionary<string, string>
            {
                { "Microsoft David Desktop", "English en-US" },
                { "Microsoft Zira Desktop", "English en-US" },
                { "Microsoft Hazel Desktop", "English en-UK" },
                { "Microsoft Heera Desktop", "English en-IN" },
                { "Microsoft Tracy Desktop", "Chinese zh-HK" },
                { "Microsoft Huihui Desktop", "Chinese zh-CN" },
                { "Microsoft Hanhan Desktop", "Chinese zh-TW" },
                { "Microsoft Hortense Desktop", "French fr-FR" },
                { "Microsoft Hedda Desktop", "German de-DE" },
                { "Microsoft Elsa Desktop", "Italian it-IT" },
                { "Microsoft Haruka Desktop", "Japanese ja-JP" },
                { "Microsoft Heami Desktop", "Korean ko-KR" },
                { "Microsoft Paulina Desktop", "Polish pl-PL" },
                { "Microsoft Maria Desktop", "Portuguese pt-BR" },
                { "Microsoft Irina Desktop", "Russian ru-RU" },
                { "Microsoft Helena Desktop", "Spanish es-ES" },
                { "Microsoft Sabina Desktop", "Spanish es-MX" },
            };

                var menuItems = new List<MenuItem>();

                foreach (var voice in voices)
                {
                    var item = new MenuItem();

                    item.Header = voiceLanguages.Keys.Contains(voice.Name) ?
                        $"{voice.Name} ({voiceLanguages[voice.Name]})" : voice.Name;

                    item.Tag = voice;

                    item.Click += VoiceMenuItem_Click;

                    item.IsChecked = (voice == synthesizer.Voice);

                    menuItems.Add(item);
                }

                return menuItems.ToArray();
            }
            catch (Exception) { }

            return null;
        }

        private void VoiceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetVoice((sender as MenuItem).Tag as VoiceInfo);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// How the change is applied depends on the synthesizer state. When Ready, the voice is
        /// selected at once. When Paused, DoReload restarts the remaining text with the saved name
        /// and pauses it again. When Speaking, the switch waits for the next progress event through
        /// doReload. In every case the name is saved and the check marks are recomputed against
        /// synthesizer.Voice.
        /// </summary>
        private void SetVoice(VoiceInfo info)
        {
            try
            {
                if (info != null)
                {
                    if (synthesizer.State == SynthesizerState.Ready)
                    {
                        Settings.Default.VoiceName = info.Name;

                        synthesizer.SelectVoice(info.Name);
                    }
                    else if (synthesizer.State == SynthesizerState.Paused)
                    {
                        Settings.Default.VoiceName = info.Name;

                        DoReload();
                    }
                    else if (synthesizer.State == SynthesizerState.Speaking)
                    {
                        Settings.Default.VoiceName = info.Name;

                        doReload = true;
                    }

                    Settings.Default.Save();

                    foreach (MenuItem item in voicesMenuItem.Items)
                    {
                        item.IsChecked = (item.Tag == synthesizer.Voice);
                    }

                    StatusText($"Voice changed to {info.Name}");
                }
            }
            catch (Exception) { }
        }

        public static RoutedUICommand Stop = new RoutedUICommand();

        /// <summary>
        /// Clear empties the list; IncreaseSpeed and DecreaseSpeed step the rate by one. All three
        /// are bound in InitCommandBindings.
        /// </summary>
        public static RoutedUICommand Clear = new RoutedUICommand();

        public static RoutedUICommand DecreaseSpeed = new RoutedUICommand();

        public static RoutedUICommand IncreaseSpeed = new RoutedUICommand();

        /// <summary>
        /// Pairs each command with its handlers. The CanExecute results are re-checked after each
        /// RefreshUI, which calls InvalidateRequerySuggested.
        /// </summary>
        private void InitCommandBindings()
        {
            var open = new CommandBinding(ApplicationCommands.Open);

            open.Executed += OpenCommandBinding_Executed;

            CommandBindings.Add(open);

            var paste = new CommandBinding(ApplicationCommands.Paste);

            paste.Executed += PasteCommandBinding_Executed;

            CommandBindings.Add(paste);

            var saveAs = new CommandBinding(ApplicationCommands.SaveAs);

            saveAs.Executed += SaveAsCommandBinding_Executed;

            saveAs.CanExecute += SaveAsCommandBinding_CanExecute;

            CommandBindings.Add(saveAs);

            var clear = new CommandBinding(Clear);

            clear.Executed += ClearCommandBinding_Executed;

            clear.CanExecute += ClearCommandBinding_CanExecute;

            CommandBindings.Add(clear);

            var togglePlayPause = new CommandBinding(MediaCommands.TogglePlayPause);

            togglePlayPause.Executed += TogglePlayPauseCommandBinding_Executed;

            togglePlayPause.CanExecute += TogglePlayPauseCommandBinding_CanExecute;

            CommandBindings.Add(togglePlayPause);

            var previousTrack = new CommandBinding(MediaCommands.PreviousTrack);

            previousTrack.Executed += PreviousTrackCommandBinding_Executed;

            previousTrack.CanExecute += PreviousTrackCommandBinding_CanExecute;

            CommandBindings.Add(previousTrack);

            var nextTrack = new CommandBinding(MediaCommands.NextTrack);

            nextTrack.Executed += NextTrackCommandBinding_Executed;

            nextTrack.CanExecute += NextTrackCommandBinding_CanExecute;

            CommandBindings.Add(nextTrack);

            var increaseSpeed = new CommandBinding(IncreaseSpeed);

            increaseSpeed.Executed += IncreaseSpeedCommandBinding_Executed;

            increaseSpeed.CanExecute += IncreaseSpeedCommandBinding_CanExecute;

            CommandBindings.Add(increaseSpeed);

            var decreaseSpeed = new CommandBinding(DecreaseSpeed);

            decreaseSpeed.Executed += DecreaseSpeedCommandBinding_Executed;

            decreaseSpeed.CanExecute += DecreaseSpeedCommandBinding_CanExecute;

            CommandBindings.Add(decreaseSpeed);
        }

        /// <summary>
        /// Reads the whole file and loads it as items without selecting any, so nothing is spoken
        /// until playback is started. A read failure only shows a status message.
        /// </summary>
        private void OpenCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog();

                openFileDialog.Filter = "Text files|*.txt|All files|*.*";

                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog().Value)
                {
                    var fileName = openFileDialog.FileName;

                    try
                    {
                        var text = System.IO.File.ReadAllText(fileName);

                        ResetAndLoadText(text);

                        StatusText($"Loaded {fileName}");
                    }
                    catch (Exception)
                    {
                        StatusText($"Could not load file {fileName}");
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Loads the clipboard text the same way as opening a file: the list is replaced, and
        /// nothing is spoken until an item is selected.
        /// </summary>
        private void PasteCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var text = Clipboard.GetText();

                ResetAndLoadText(text);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The command parameter "txt" or "wav" chooses the dialog filter and the output. Text
        /// output writes one line per item.
        /// </summary>
        private void SaveAsCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var saveFileDialog = new SaveFileDialog();

                var fileType = (string)e.Parameter;

                if (fileType == "txt")
                {
                    saveFileDialog.Filter = "Text|*.txt|All files|*.*";
                }
                else if (fileType == "wav")
                {
                    saveFileDialog.Filter = "Wave|*.wav|All files|*.*";
                }

                if (saveFileDialog.ShowDialog().Value)
                {
                    var fileName = saveFileDialog.FileName;

                    try
                    {
                        if (fileType == "txt")
                        {
                            var stringBuilder = new StringBuilder();

                            foreach (var item in DataItems)
                            {
                                stringBuilder.AppendLine(item.Text);
                            }

                            System.IO.File.WriteAllText(fileName, stringBuilder.ToString());

                            StatusText($"Save to {fileName}");
                        }
                        else
                        {
                            // A separate synthesizer with the same voice and rate renders every
                            // item into a memory stream, so live playback is not disturbed. Speak
                            // blocks until each item is rendered, so the window waits during the
                            // render. The stream is rewound before it is copied to the file.
                            using (var memoryStream = new MemoryStream())
                            {
                                using (var saveSynthesizer = new SpeechSynthesizer())
                                {
                                    saveSynthesizer.SelectVoice(synthesizer.Voice.Name);

                                    saveSynthesizer.Rate = synthesizer.Rate;

                                    saveSynthesizer.SetOutputToWaveStream(memoryStream);

                                    foreach (var item in DataItems)
                                    {
                                        saveSynthesizer.Speak(item.Text);
                                    }

                                    memoryStream.Seek(0, SeekOrigin.Begin);

                                    if (fileType == "wav")
                                    {
                                        using (var fileStream = new FileStream(fileName, FileMode.Create))
                                        {
                                            memoryStream.CopyTo(fileStream);
                                        }
                                    }
                                }
                            }

                            StatusText($"Record to {fileName}");
                        }
                    }
                    catch (Exception)
                    {
                        StatusText($"Could not save file {fileName}");
                    }
                }
            }
            catch (Exception) { }
        }

        private void SaveAsCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = DataItems.Count > 0;
            }
            catch (Exception) { }
        }

        private void ClearCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ResetAndLoadText("");
            }
            catch (Exception) { }
        }

        private void ClearCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = DataItems.Count > 0;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Pauses while speaking and resumes while paused. In any other state it selects the first
        /// item, which starts speech through SelectionChanged.
        /// </summary>
        private void TogglePlayPauseCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (synthesizer.State == SynthesizerState.Speaking)
                {
                    synthesizer.Pause();
                }
                else if (synthesizer.State == SynthesizerState.Paused)
                {
                    synthesizer.Resume();
                }
                else
                {
                    if (DataItems.Count > 0)
                    {
                        mainListBox.SelectedItem = DataItems[0];
                    }
                }
            }
            catch (Exception) { }
        }

        private void TogglePlayPauseCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = DataItems.Count > 0;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Once the current item has progressed past its first word, this restarts it: clearing the
        /// selection and setting it back raises two selection changes, and the second speaks the
        /// item from the beginning. At the start of an item, it moves to the previous one instead.
        /// </summary>
        private void PreviousTrackCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (speakProgress > 0)
                {
                    var selectedItem = mainListBox.SelectedItem;

                    mainListBox.SelectedItem = null;

                    mainListBox.SelectedItem = selectedItem;
                }
                else if (mainListBox.SelectedIndex > 0)
                {
                    mainListBox.SelectedIndex--;
                }
            }
            catch (Exception) { }
        }

        private void PreviousTrackCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = mainListBox.SelectedIndex > 0 || speakProgress > 0;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Moving the selection forward starts the next item through SelectionChanged; on the last
        /// item it does nothing, as the CanExecute handler also reports.
        /// </summary>
        private void NextTrackCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (mainListBox.SelectedIndex + 1 < DataItems.Count)
                {
                    mainListBox.SelectedIndex++;
                }
            }
            catch (Exception) { }
        }

        private void NextTrackCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = mainListBox.SelectedIndex + 1 < DataItems.Count;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Steps the rate by one within -10 to 10. SetSpeed persists the value and schedules a
        /// reload if speech is in progress.
        /// </summary>
        private void IncreaseSpeedCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (synthesizer.Rate < 10)
                {
                    SetSpeed(synthesizer.Rate + 1);
                }
            }
            catch (Exception) { }
        }

        private void IncreaseSpeedCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = synthesizer.Rate < 10;
            }
            catch (Exception) { }
        }

        private void DecreaseSpeedCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (synthesizer.Rate > -10)
                {
                    SetSpeed(synthesizer.Rate - 1);
                }
            }
            catch (Exception) { }
        }

        private void DecreaseSpeedCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = synthesizer.Rate > -10;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Set by SetLanguage; its change notification is raised only when the main menu closes.
        /// </summary>
        public LanguageBase SelectedLanguage { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private string speakText = "";

        /// <summary>
        /// A single line of loaded text. Setting Text raises PropertyChanged so bound item
        /// templates update.
        /// </summary>
        public class DataItem : INotifyPropertyChanged
        {
            private string text;

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(string name)
            {
                try
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs(name));
                    }
                }
                catch (Exception) { }
            }

            public string Text
            {
                get
                {
                    return text;
                }

                set
                {
                    text = value;

                    NotifyPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Fills the language menu. When no language is saved it defaults to "English", and when
        /// the saved name matches none of the languages it falls back to the first in the array. If
        /// names repeated, the last match would win.
        /// </summary>
        private void InitLanguage()
        {
            try
            {
                var languages = new LanguageBase[]
                    {
                        new EnglishLanguage(),
                        new ChineseLanguage(),
                        new FrenchLanguage(),
                        new GermanLanguage(),
                        new ItalianLanguage(),
                        new JapaneseLanguage(),
                        new KoreanLanguage(),
                        new PolishLanguage(),
                        new PortugueseLanguage(),
                        new RussianLanguage(),
                        new SpanishLanguage(),
                    };

                languagesMenuItem.Items.Clear();

                foreach (var language in languages)
                {
                    var item = new MenuItem();

                    item.Header = language.LanguageName;

                    item.Tag = language;

                    item.Click += LanguageMenuItem_Click;

                    languagesMenuItem.Items.Add(item);
                }

                if (string.IsNullOrEmpty(Settings.Default.LanguageName))
                {
                    Settings.Default.LanguageName = "English";
                }

                var savedLanguage = languages[0];

                foreach (var item in languages)
                {
                    if (item.LanguageName == Settings.Default.LanguageName)
                    {
                        savedLanguage = item;
                    }
                }

                SetLanguage(savedLanguage);
            }
            catch (Exception) { }
        }

        private void LanguageMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetLanguage((LanguageBase)(sender as MenuItem).Tag);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Checks the menu item whose Tag is this language instance and saves the language name, so
        /// InitLanguage can find it again on the next start.
        /// </summary>
        private void SetLanguage(LanguageBase language)
        {
            try
            {
                SelectedLanguage = language;

                foreach (MenuItem item in languagesMenuItem.Items)
                {
                    item.IsChecked = (item.Tag == language);
                }

                Settings.Default.LanguageName = SelectedLanguage.LanguageName;

                Settings.Default.Save();
            }
            catch (Exception) { }
        }

        private void NotifyPropertyChanged(string name)
        {
            try
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The order matters. InitializeComponent must come first so the named elements exist.
        /// Settings are upgraded before any Init method reads them, and InitStatusText must precede
        /// InitSynthesizer, whose SetSpeed call shows a status message. The license check starts
        /// two seconds after Loaded through licenseDialogTimer.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();

                AttemptSettingsUpgrade();

                DataContext = this;

                InitCommandBindings();

                InitHotKey();

                InitItemList();

                InitLanguage();

                InitMenu();

                InitPopup();

                InitSpeed();

                InitStatusText();

                InitSynthesizer();

                InitTrayIcon();

                InitUpdateNotification();

                InitWindowChrome();

                InitWindowScreenBounds();

                licenseDialogTimer = new DispatcherTimer();

                licenseDialogTimer.Interval = TimeSpan.FromSeconds(2);

                licenseDialogTimer.Tick += LicenseDialogTimer_Tick;

                Loaded += MainWindow_Loaded;

                aboutMenuItem.Click += AboutMenuItem_Click;

                exitMenuItem.Click += ExitMenuItem_Click;

                startAutomaticallyMenuItem.IsChecked = AutoStarter.IsAutoStart();

                startAutomaticallyMenuItem.Click += StartAutomaticallyMenuItem_Click;

                topmostWindowMenuItem.IsChecked = Properties.Settings.Default.Topmost;

                topmostWindowMenuItem.Click += TopmostWindowMenuItem_Click;
            }
            catch (Exception) { }
        }

        private DispatcherTimer licenseDialogTimer;

        /// <summary>
        /// A one-shot check: the timer is stopped and dropped on the first tick. In Trial mode a
        /// modal license window is shown, and the main window closes if that window reports expiry.
        /// The saved Topmost setting is applied only after this check.
        /// </summary>
        private void LicenseDialogTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                licenseDialogTimer.Stop(); licenseDialogTimer = null;

                var mode = Validate.ValidateCode(Properties.Settings.Default.ProductKey);

                if (mode == LicenseMode.Trial)
                {
                    var licenseWindow = new LicenseWindow();

                    licenseWindow.Owner = this;

                    licenseWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    licenseWindow.ShowDialog();

                    if (licenseWindow.IsExpired)
                    {
                        Close();
                    }
                }

                Topmost = Properties.Settings.Default.Topmost;

                topmostWindowMenuItem.IsChecked = Properties.Settings.Default.Topmost;
            }
            catch (Exception) { }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                licenseDialogTimer.Start();
            }
            catch (Exception) { }
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var licenseWindow = new LicenseWindow();

                licenseWindow.Owner = this;

                licenseWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                licenseWindow.ShowDialog();
            }
            catch (Exception) { }
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemCommands.CloseWindow(this);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The menu item's checked state is toggled by the click before this runs, so its new value
        /// is passed to AutoStarter.
        /// </summary>
        private void StartAutomaticallyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AutoStarter.SetAutoStart(startAutomaticallyMenuItem.IsChecked);
            }
            catch (Exception) { }
        }

        private void TopmostWindowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Topmost = topmostWindowMenuItem.IsChecked;

                Properties.Settings.Default.Topmost = topmostWindowMenuItem.IsChecked;

                Properties.Settings.Default.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// When the flag is set, Upgrade copies user settings from the previous installed version,
        /// the first-run time is recorded, and the flag is cleared and saved so this happens once
        /// per flag value.
        /// </summary>
        private void AttemptSettingsUpgrade()
        {
            try
            {
                if (Settings.Default.AttemptSettingsUpgrade)
                {
                    Settings.Default.Upgrade();

                    Settings.Default.FirstRunAfterInstall = DateTime.Now;

                    Settings.Default.AttemptSettingsUpgrade = false;

                    Settings.Default.Save();
                }
            }
            catch (Exception) { }
        }

        private void InitWindowScreenBounds()
        {
            try
            {
                SourceInitialized += MainWindow_SourceInitialized;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// SourceInitialized is the first point at which the window's HwndSource exists, so the
        /// message hook can only be added here.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                ((HwndSource)PresentationSource.FromVisual((Window)sender)).AddHook(ConstrainWindowToScreenBounds);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles WM_WINDOWPOSCHANGING and clamps each proposed position to the bounds of the
        /// screen that Screen.GetBounds picks for the proposed rectangle. For example, with a
        /// screen from 0 to 1920 wide and a window at x 1800 with width 400, the right edge 2200 is
        /// past 1920, so x becomes 1520. The edited structure is written back into lParam before
        /// the window moves.
        /// </summary>
        private IntPtr ConstrainWindowToScreenBounds(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == 0x46) // 0x46 = WM_WINDOWPOSCHANGING
                {
                    var windowPos = (WINDOWPOS)Marshal.PtrToStructure(lParam, typeof(WINDOWPOS));

                    // When the move flag is set, the position in the structure is ignored, so
                    // there is nothing to clamp.
                    if ((windowPos.flags & 0x0002) != 0) // 0x0002 = SWP_NOMOVE
                    {
                        return IntPtr.Zero;
                    }

                    var visual = HwndSource.FromHwnd(hwnd).RootVisual;

                    if (visual == null)
                    {
                        return IntPtr.Zero;
                    }

                    var proposedRect = new Rectangle(windowPos.x, windowPos.y, windowPos.cx, windowPos.cy);

                    var screenRect = Screen.GetBounds(proposedRect);

                    // The left edge is checked before the right, so a window wider than the screen
                    // is pinned to the screen's left edge; the top edge likewise takes priority
                    // over the bottom.
                    if (proposedRect.Left < screenRect.Left)
                    {
                        windowPos.x = screenRect.Left;
                    }
                    else if (proposedRect.Right > screenRect.Right)
                    {
                        windowPos.x = screenRect.Right - proposedRect.Width;
                    }

                    if (proposedRect.Top < screenRect.Top)
                    {
                        windowPos.y = screenRect.Top;
                    }
                    else if (proposedRect.Bottom > screenRect.Bottom)
                    {
                        windowPos.y = screenRect.Bottom - proposedRect.Height;
                    }

                    Marshal.StructureToPtr(windowPos, lParam, true);

                    handled = true;
                }
            }
            catch (Exception) { }

            return IntPtr.Zero;
        }
    }
}
