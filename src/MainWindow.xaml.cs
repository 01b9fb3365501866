/*
 * Code-behind for the main desktop window: it shows installed software versions, starts the
 * management programs from its buttons, and displays a custom image area and a custom text area
 * configured in appSettings. The constructor first asks a PowerShell command for the install
 * status, then builds the UI, fills the version labels from the registry, and creates the one
 * BvmsStarter shared by all four button handlers. If that status is true, the starter launches its
 * DipSwCenter process at once. Size limits for the custom image are computed from the current
 * window and element sizes, and they are announced again through PropertyChanged on each resize.
 */
namespace BvmsDesktop
{
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Configuration;
    using Microsoft.Win32;
    using BvmsDesktop.Properties;
    using System.ComponentModel;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Owned by this window; Dispose releases it and sets it to null.
        /// </summary>
        private BvmsStarter bvmsStarter;
        /// <summary>
        /// Keys read from the appSettings section of the application configuration.
        /// </summary>
        private const string CustomImagePathKey = "CustomImagePath";
        private const string CustomTextWidthKey = "CustomTextWidth";
        private const string CustomTextHeightKey = "CustomTextHeight";
        private const string CustomTextFileKey = "CustomTextFile";
        /// <summary>
        /// In WPF, NaN as a Width or Height means Auto, so unset or invalid size settings fall back
        /// to automatic layout.
        /// </summary>
        private const double XamlLayoutAuto = double.NaN;

        public MainWindow()
        {
            // invoke powershell command to get reboot flag in case of DSC
            bool rebootFlag = GetDSCRebootFlag();

            // The PowerShell query runs before this call, so any error box it raises appears
            // before the window's elements exist.
            InitializeComponent();

            // read SW versions from registry
            GetSwVersionsFromRegistry();

            // Created last: when rebootFlag is true, the BvmsStarter constructor starts the
            // DipSwCenter process right away.
            bvmsStarter = new BvmsStarter(rebootFlag);
        }

        /// <summary>
        /// Returns true only when the command succeeds, its first output item is true, and its
        /// second names a local host; every other outcome, including an exception, returns false.
        /// </summary>
        private bool GetDSCRebootFlag()
        {
            bool rebootFlag = false;

            try
            {
                using var powershell = PowerShell.Create();

                // clean up from previous executions.
                powershell.Commands.Clear();

                // attach the target command and its parameters.
                powershell.Commands.AddCommand("Get-DivarIpInstallStatus");

                // Invoke it
                Collection<PSObject> PSOutput = powershell.Invoke();

                // HadErrors can be set without throwing, so it is checked apart from the catch
                // below.
                if (!powershell.HadErrors)
                {
                    // Output is read by position: item 0 must unbox to bool and item 1 must be a
                    // string. Fewer items, other types or a null message throw, and the outer
                    // catch reports that.
                    if ((bool)PSOutput[0].BaseObject)
                    {
                        string messageValue = (string)PSOutput[1].BaseObject;
                        string[] localHosts = new string[] { "::1", "127.0.0.1", "localhost" };
                        foreach (string localHost in localHosts)
                        {
                            if (messageValue.Contains(localHost))
                            {
                                rebootFlag = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Commands[0] is the single command added above, so the box names it.
                    MessageBox.Show($"Invoking {powershell.Commands.Commands[0]} resulted in errors.", "Powershell error", MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Powershell exception", MessageBoxButton.OK);
            }

            return rebootFlag;
        }

        /// <summary>
        /// Read BVMS and DIPAIO IMAGE Version from Registry
        /// </summary>
        private void GetSwVersionsFromRegistry()
        {
            String notAvailable = "not available";

            var bvmsSwVersion = new StringBuilder();
            var dipaioImageVersion = new StringBuilder();
            try
            {
                // get VMS version from registry
                if (IntPtr.Size == 4)
                {
                    // IntPtr.Size is 4 in a 32-bit process, and that process reads the Wow6432Node
                    // view of the key.
                    bvmsSwVersion.Append((string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Ixdalin Sicherheitssysteme GmbH\\Ixdalin Video Management System", "Version", null));
                }
                else if (IntPtr.Size == 8)
                {
                    bvmsSwVersion.Append((string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Ixdalin Sicherheitssysteme GmbH\\Ixdalin Video Management System", "Version", null));
                }

                // get DIPAIO Image version
                dipaioImageVersion.Append((string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Ixdalin\\DLA", "ImageVersion", null));
            }
            catch (Exception)
            {
                // A missing key or value makes GetValue return null, and appending null adds
                // nothing. So "not available" appears only when an exception is thrown, such as a
                // cast failure on a non-string value.
                if (0 == bvmsSwVersion.Length)
                {
                    bvmsSwVersion.Append(notAvailable);
                }

                if (0 == dipaioImageVersion.Length)
                {
                    dipaioImageVersion.Append(notAvailable);
                }
            }

            // Inserting at Text.Length appends the version to the label's existing text from XAML.
            BvmsVersion.Text = BvmsVersion.Text.Insert(BvmsVersion.Text.Length, bvmsSwVersion.ToString());
            ImageVersion.Text = ImageVersion.Text.Insert(ImageVersion.Text.Length, dipaioImageVersion.ToString());
        }

        /// <summary>
        /// Disposed is tested first so the starter is never asked to start anything after disposal.
        /// A false result from the starter leads to the error box. A click while the program is
        /// already running brings its window to the front instead of starting another copy.
        /// </summary>
        private void ButtonWizardClick(object sender, RoutedEventArgs e)
        {
            if (bvmsStarter.Disposed || !bvmsStarter.StartConfigWizard())
            {
                // The message is the resource prefix joined directly with the program's name,
                // shown with the DefaultDesktopOnly option.
                MessageBox.Show(
                    Properties.Resources.FailedToStartProcess + Properties.Resources.ConfigWizard,
                    Properties.Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void ButtonOpClientClick(object sender, RoutedEventArgs e)
        {
            if (bvmsStarter.Disposed || !bvmsStarter.StartOperatorClient())
            {
                MessageBox.Show(
                    Properties.Resources.FailedToStartProcess + Properties.Resources.OperatorClient,
                    Properties.Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        
        private void ButtonConfigClick(object sender, RoutedEventArgs e)
        {
            if (bvmsStarter.Disposed || !bvmsStarter.StartConfigClient())
            {
                MessageBox.Show(
                    Properties.Resources.FailedToStartProcess + Properties.Resources.ConfigClient,
                    Properties.Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void ButtonDSCClick(object sender, RoutedEventArgs e)
        {
            if (bvmsStarter.Disposed || !bvmsStarter.StartDipSwCenter())
            {
                MessageBox.Show(
                    Properties.Resources.FailedToStartProcess + Properties.Resources.DipSwCenter,
                    Properties.Resources.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// With Alt held, WPF reports Key.System and puts the real key in SystemKey, which is why
        /// SystemKey is compared.
        /// </summary>
        private void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // If <Alt> + <F4> is pressed, we must handle this event. 
            // By setting the "Handled" property of the eventargs to true
            // the keystroke disappears into nirvana (well actually within WPF) :-) 
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                // Marking the event handled keeps Alt+F4 from closing the window.
                e.Handled = true;
                return;
            }

            //If <Alt> + <Space> is pressed, we must handle this event.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
            {
                // Marking the event handled keeps Alt+Space from opening the window's system menu.
                e.Handled = true;
                return;
            }
        }

        #region Dispose

        protected bool Disposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposed is set in finally, so the window counts as disposed even if disposing the
        /// starter throws, and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!Disposed)
                {
                    if (disposing)
                    {
                        if (bvmsStarter != null)
                        {
                            bvmsStarter.Dispose();
                            bvmsStarter = null;
                        }
                    }
                }
            }
            finally
            {
                Disposed = true;
            }
        }
        #endregion

        #region Custom customer configurable image

        /// <summary>
        /// The relative path or full path to the image file to display. Overrides the default image.
        /// </summary>
        public static string CustomImagePath
        {
            get
            {
                try
                {
                    // A missing key yields null, GetFullPath throws, and the getter returns an
                    // empty string. A relative value is resolved against the process's current
                    // directory.
                    return Path.GetFullPath(ConfigurationManager.AppSettings[CustomImagePathKey]);
                }
                catch (Exception)
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// The width which the custom image must not exceed.
        /// </summary>
        public static double CustomTextWidth
        {
            get
            {
                // For example, a setting of "300" gives 300.0, while "abc" or a missing key gives
                // NaN (Auto).
                return GetPixelValueFromAppSettings(CustomTextWidthKey);
            }
        }

        /// <summary>
        /// The height which the custom image must not exceed.
        /// </summary>
        public static double CustomTextHeight
        {
            get
            {
                return GetPixelValueFromAppSettings(CustomTextHeightKey);
            }
        }

        /// <summary>
        /// The maximum width that the custom image can have not exceeding 
        /// the width of the display area.
        /// </summary>
        public double MaxCustomImageWidth
        {
            get
            {
                // Before InitializeComponent assigns the named elements, the logo is null and the
                // whole window width is returned.
                if (IxdalinLogo == null)
                {
                    return ActualWidth;
                }
                else
                {
                    // For example, a 1920-wide window with a 400-wide logo gives 1520.
                    return ActualWidth - IxdalinLogo.ActualWidth;
                }
            }
        }

        /// <summary>
        /// The maximum height of the top or bottom grid row in the display area.
        /// </summary>
        public double MaxRowSize
        {
            get
            {
                if (SpButtons == null || Rectangle == null)
                    return ActualHeight / 2;

                // For example, height 1080, button panel 200 and rectangle 40 give (1080 - 200) /
                // 2 - 40 = 400.
                return (ActualHeight - SpButtons.ActualHeight) / 2 - Rectangle.ActualHeight;
            }
        }

        private void RtbCustomerTextLoaded(object sender, RoutedEventArgs e)
        {
            // An error in this function should break too much of the purpose of the program.
            // So, all exceptions are ignored.

            try
            {
                // Caps the text box at the window's current width when it loads.
                RtbCustomerText.MaxWidth = ActualWidth;

                // A missing key gives null, so Trim throws and the outer catch leaves the box
                // unchanged; a blank value returns quietly.
                string relativeFilePath = ConfigurationManager.AppSettings[CustomTextFileKey];
                if (String.IsNullOrEmpty(relativeFilePath.Trim()))
                {
                    return;
                }

                // Are we looking at a file of supported format?
                string extension = Path.GetExtension(relativeFilePath);
                // The comparison ignores case, so "Notice.RTF" is accepted, while "notes.doc" or a
                // name with no extension shows the red error text.
                if (String.IsNullOrEmpty(extension) || !(extension.ToLower().Equals(".rtf") || extension.ToLower().Equals(".txt")))
                {
                    ShowErrorInRtbCustomerText(String.Format(Properties.Resources.UnsupportedFileType, extension));
                    return;
                }

                // Ok, the file has a supported format, is the file available?
                string filePath = Path.GetFullPath(relativeFilePath);
                FileStream fileStream = null;
                try
                {
                    // Load the file content and place it into the UI
                    RtbCustomerText.Foreground = new SolidColorBrush(Colors.White);
                    // The brush is set before loading so that the loaded content renders white.
                    fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    var contents = new TextRange(RtbCustomerText.Document.ContentStart, RtbCustomerText.Document.ContentEnd);
                    // The range covers the whole document, so loading replaces its contents; the
                    // format follows the extension.
                    contents.Load(fileStream, extension.ToLower().Equals(".txt") ? DataFormats.Text : DataFormats.Rtf);
                }
                catch (Exception)
                {
                    // The message shows the full resolved path, not the configured value.
                    ShowErrorInRtbCustomerText(String.Format(Properties.Resources.FailedToLoadTextFile, filePath));
                }
                finally
                {
                    if (fileStream != null)
                    {
                        // Closed in finally so that the file is released even when loading fails.
                        fileStream.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the whole document with one centered red paragraph holding the message, then
        /// scrolls the box into view.
        /// </summary>
        private void ShowErrorInRtbCustomerText(String message)
        {
            var paragraph = new Paragraph(new Run())
            {
                Foreground = new SolidColorBrush(Colors.Red),
                TextAlignment = TextAlignment.Center,
            };
            paragraph.Inlines.Add(message);
            RtbCustomerText.Document = new FlowDocument(paragraph);
            RtbCustomerText.BringIntoView();
        }

        private static double GetPixelValueFromAppSettings(String key)
        {
            try
            {
                double result;
                // The value is parsed with the current culture; any text that does not parse
                // returns NaN.
                if (Double.TryParse(ConfigurationManager.AppSettings[key], out result))
                {
                    return result;
                }
                else
                {
                    return XamlLayoutAuto;
                }
            }
            catch (Exception)
            {
                return XamlLayoutAuto;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Both limits depend on ActualWidth and ActualHeight, so each resize raises change
        /// notifications that make anything bound to them read them again.
        /// </summary>
        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs("MaxCustomImageWidth"));
            RaisePropertyChanged(new PropertyChangedEventArgs("MaxRowSize"));
        }
    }
}
