namespace BvmsDesktop.Properties
{
    using System.Configuration;
    using System.ComponentModel;
    using System.CodeDom.Compiler;


    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(SettingsBase.Synchronized(new Settings())));

        #region Constructors

        public Settings()
        {
        }
        
        /// <summary>
        /// SettingChanging Event Handler.
        /// Add an event handler to the settings class to handle the SettingChaning event.
        /// </summary>
        /// <param name="sender">Listed for interface match.</param>
        /// <param name="e">Listed for interface match.</param>
        private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
        {
        }

        /// <summary>
        /// SettingsSaving Event Handler.
        /// Add an event handler to the settings class to handle the SettingsSaving event.
        /// </summary>
        /// <param name="sender">Listed for interface match.</param>
        /// <param name="e">Listed for interface match.</param>
        private void SettingsSavingEventHandler(object sender, CancelEventArgs e)
        {
        }
        #endregion

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
