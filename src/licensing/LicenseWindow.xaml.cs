/*
 * Shows the product version and current licence state, and lets the user store a new product key.
 * The stored key is classified by Validate.ValidateCode, and a Trial result is judged against a
 * 30-day window counted from the saved first-run time. Accepting a key saves settings and re-runs
 * RefreshLicense so the status text updates at once.
 */
using screen_reader.Properties;
using System;
using System.Reflection;
using System.Windows;

namespace screen_reader.Licensing
{
    public partial class LicenseWindow : Window
    {
        private const int TrialDays = 30;

        /// <summary>
        /// Any result other than Trial makes this false, so only a trial past its 30 days counts as
        /// expired.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                return Validate.ValidateCode(Settings.Default.ProductKey) == LicenseMode.Trial && TrialTimeLeft() <= TimeSpan.Zero;
            }
        }

        public LicenseWindow()
        {
            try
            {
                InitializeComponent();

                productTextBlock.Text = $"Screen Reader {Assembly.GetExecutingAssembly().GetName().Version.ToString(3)}";

                RefreshLicense();
            }
            catch (Exception) { }
        }

        private TimeSpan TrialTimeLeft()
        {
            // Goes negative once the trial has run out; a first run 31 days ago gives about minus
            // one day.
            return Settings.Default.FirstRunAfterInstall.AddDays(TrialDays) - DateTime.Now;
        }

        private void RefreshLicense()
        {
            try
            {
                var mode = Validate.ValidateCode(Settings.Default.ProductKey);

                if (mode == LicenseMode.Standard)
                {
                    licenseTextBlock.Text = "Licensed";
                }
                else if (mode == LicenseMode.Vlk)
                {
                    licenseTextBlock.Text = "Volume licence";
                }
                else if (TrialTimeLeft() <= TimeSpan.Zero)
                {
                    licenseTextBlock.Text = "The trial has expired. Enter a product key to go on using Screen Reader.";
                }
                else
                {
                    // Ceiling rounds part days up, so 2.1 days left shows as "3 of 30 days left".
                    licenseTextBlock.Text = $"Trial: {Math.Ceiling(TrialTimeLeft().TotalDays)} of {TrialDays} days left";
                }
            }
            catch (Exception) { }
        }

        private void registerButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var productKey = productKeyTextBox.Text;

                // Any result other than Trial is accepted as a valid key; a Trial result leaves
                // the stored key unchanged.
                if (Validate.ValidateCode(productKey) != LicenseMode.Trial)
                {
                    Settings.Default.ProductKey = productKey;

                    // Persists the key across runs of the application.
                    Settings.Default.Save();

                    keyStatusTextBlock.Text = "";

                    RefreshLicense();
                }
                else
                {
                    keyStatusTextBlock.Text = "The product key is not valid.";
                }
            }
            catch (Exception) { }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception) { }
        }
    }
}
