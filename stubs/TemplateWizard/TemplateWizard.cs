// Stand-in for Visual Studio's template-wizard interface (Microsoft.VisualStudio.TemplateWizardInterface),
// which no registry here serves: only the members that the wizard and the example use.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>
    /// What the host calls on a template wizard while it makes a project from a template.
    /// </summary>
    public interface IWizard
    {
        void BeforeOpeningFile(ProjectItem projectItem);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        void RunFinished();
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary,
            WizardRunKind runKind, object[] customParams);
        bool ShouldAddProjectItem(string filePath);
    }

    public enum WizardRunKind
    {
        AsNewProject
    }

    /// <summary>
    /// Thrown by a wizard to make the host back out of making the project.
    /// </summary>
    public class WizardBackoutException : Exception
    {
        public WizardBackoutException(string message) : base(message)
        {
        }
    }
}
