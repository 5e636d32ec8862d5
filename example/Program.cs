// Stands in for Visual Studio, the host: makes a project from the template as far as the wizard
// sees it, by calling the wizard and printing the placeholders it filled.
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TemplateWizard;
using VSIXProject;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var wizard = new WizardImplementation();
            var replacements = new Dictionary<string, string>();
            try
            {
                wizard.RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
                wizard.RunFinished();
            }
            catch (WizardBackoutException e)
            {
                Console.WriteLine("Backed out of making the project: " + e.Message);
                return;
            }
            foreach (var pair in replacements)
            {
                Console.WriteLine(pair.Key + " = " + pair.Value);
            }
        }
    }
}
