/*
 * Runs as a Visual Studio project template wizard. It looks up three program directories in the
 * registry, asks the user for a model keyword and a target program through the modal form, and
 * turns the answers into template replacement tokens. A cancel, or any failure, backs out of
 * creating the project.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TemplateWizard;
using EnvDTE;
using System.Windows.Forms;
using Microsoft.Win32;

namespace VSIXProject
{
    public class WizardImplementation : IWizard
    {
        /// <summary>
        /// "null" is the sentinel the form checks for; it stays when a program's registry entry is
        /// absent.
        /// </summary>
        private string flac3dInstallDirectory = "null";
        private string threedecInstallDirectory = "null";
        private string pfcInstallDirectory = "null";

        private UserInputForm inputForm;
        private string modelKeyword;
        private string className;

        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        public void ProjectFinishedGenerating(Project project)
        {
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        public void RunFinished()
        {
        }

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary,
       WizardRunKind runKind, object[] customParams)
        {
            try
            {
                // GetValue returns null when the key is missing and the "null" default when the
                // value is missing, so in both cases the field ends up as "null".
                var flac3dValue = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Renvadex\\Flac3d700", "appdata", "null");
                if (flac3dValue != null)
                { flac3dInstallDirectory = flac3dValue.ToString(); }

                var threedecValue = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Renvadex\\3dec700", "appdata", "null");
                if (threedecValue != null)
                { threedecInstallDirectory = threedecValue.ToString(); }

                var pfcValue = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Renvadex\\pfc700", "appdata", "null");
                if (pfcValue != null)
                { pfcInstallDirectory = pfcValue.ToString(); }

                inputForm = new UserInputForm(flac3dInstallDirectory, threedecInstallDirectory, pfcInstallDirectory);
                // Shown modally, so the static results are complete by the time execution
                // continues.
                inputForm.ShowDialog();
                // Nothing below here will execute until the input form has closed.
                inputForm.Dispose();

                // The cancel flag is static and is reset to true by the form's constructor, so
                // only an accept during this showing lets generation go on.
                if (UserInputForm.CancelVal)
                { throw new WizardBackoutException("Installation Canceled"); }

                modelKeyword = UserInputForm.ModelKeyword;
                className = UserInputForm.ClassName;
                string dir = UserInputForm.InstallDirectory;

                // Add the custom parameters.
                replacementsDictionary.Add("$modelkeyword$", modelKeyword);
                replacementsDictionary.Add("$classname$", className);
                replacementsDictionary.Add("$userinstalldir$", dir);

            }
            catch (WizardBackoutException)
            {
                // A cancel leaves the method, so Visual Studio backs out of making the project.
                throw;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                // Any other error is shown in full to the user, then rethrown as a backout so that
                // no half-made project is left.
                throw new WizardBackoutException(e.Message);
            }
        }

        public bool ShouldAddProjectItem(string filePath)
        {
            // Every item in the template is added unchanged.
            return true;
        }

    }

}
