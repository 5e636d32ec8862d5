/*
 * Drives the template wizard end to end under xUnit. Each test writes registry values under one
 * machine key, runs RunStarted while a WinForms timer plays the user on the dialog, and then
 * checks the placeholders in the replacements dictionary or the WizardBackoutException thrown. The
 * constructor and Dispose both delete that key tree, so a test sees only the values it sets
 * itself. Find reaches dialog controls by type and caption, and Accept and PressReturn act on
 * them. One test builds UserInputForm directly to read its static InstallDirectory without the
 * wizard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.Win32;
using VSIXProject;
using Xunit;

// The dialog keeps its results in static fields, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// Full path for Registry.SetValue; tests append a product subkey such as pfc700 and write
        /// its appdata value.
        /// </summary>
        private const string Key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Renvadex\\";

        public WizardTests()
        {
            // Clears any key left by an earlier run, so a test that expects a product to be
            // missing really finds no value.
            this.Dispose();
        }

        public void Dispose()
        {
            // Passing false makes the delete do nothing when the tree is absent, so a test that
            // wrote nothing does not throw here.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Renvadex", false);
        }

        // Runs the wizard as Visual Studio does, while a timer plays the user on the open dialog.
        // Any form still open after that, such as an error's message box, is closed, and a fault
        // in the user's part is reported, so a fault fails the test instead of hanging it.
        private static Dictionary<string, string> RunWizard(Action<UserInputForm> user,
            Dictionary<string, string> replacements = null)
        {
            replacements = replacements ?? new Dictionary<string, string>();
            bool acted = false;
            Exception failure = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The acted flag lets the dialog get the user's actions once; any form found after
                // that is closed, so a form left open cannot hang the run.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault();
                if (form is UserInputForm && !acted)
                {
                    acted = true;
                    try
                    {
                        user((UserInputForm)form);
                    }
                    catch (Exception error)
                    {
                        // The fault is kept rather than thrown from the Tick handler, and is
                        // reported by the assertion after RunStarted returns.
                        failure = error;
                    }
                }
                else if (form != null)
                {
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                // A WinForms timer ticks through this thread's message queue, so the user's
                // actions run on the same thread while RunStarted waits on the dialog.
                new WizardImplementation().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
            }
            finally
            {
                timer.Dispose();
                // If RunStarted threw and the user's part also failed, this assertion replaces the
                // wizard's exception.
                Assert.Null(failure);
            }
            return replacements;
        }

        private static T Find<T>(Control parent, string text) where T : Control
        {
            // Depth-first: a control that does not match is searched inside before its next
            // sibling, and a null text matches any caption.
            foreach (Control control in parent.Controls)
            {
                if (control is T && (text == null || control.Text == text))
                {
                    return (T)control;
                }
                var inner = Find<T>(control, text);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        private static void Accept(Form form)
        {
            Find<Button>(form, "Accept and Close").PerformClick();
        }

        private static void PressReturn(TextBox box)
        {
            // OnKeyDown is protected, so reflection raises KeyDown with the Return key without a
            // real keyboard message.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        }

        [Fact]
        public void RunStartedFillsPlaceholdersFromTheDialog()
        {
            // Both FLAC3D and PFC are present, so clicking PFC must move the directory away from
            // the FLAC3D default.
            Registry.SetValue(Key + "Flac3d700", "appdata", "/opt/flac3d");
            Registry.SetValue(Key + "pfc700", "appdata", "/opt/pfc");

            var replacements = RunWizard(form =>
            {
                Find<TextBox>(form, null).Text = "fred";
                Find<RadioButton>(form, "PFC").PerformClick();
                Accept(form);
            });

            Assert.Equal("fred", replacements["$modelkeyword$"]);
            // The class name is the keyword with its first letter upper-cased: fred gives Fred.
            Assert.Equal("Fred", replacements["$classname$"]);
            Assert.Equal("/opt/pfc", replacements["$userinstalldir$"]);
        }

        [Fact]
        public void CancelTheCloseBoxAndAnErrorBackOutWithoutPlaceholders()
        {
            var replacements = new Dictionary<string, string>();
            var error = Assert.Throws<WizardBackoutException>(() => RunWizard(form =>
                Find<Button>(form, "Cancel").PerformClick(), replacements));

            Assert.Equal("Installation Canceled", error.Message);
            Assert.Empty(replacements);

            // The title-bar close box backs out too, also after an accepted run.
            RunWizard(Accept);
            Assert.Throws<WizardBackoutException>(() => RunWizard(form => form.Close(), replacements));
            Assert.Empty(replacements);

            // A template that already sets $modelkeyword$ makes the run fail: it backs out after
            // the error is shown.
            replacements.Add("$modelkeyword$", "granite");
            Assert.Throws<WizardBackoutException>(() => RunWizard(Accept, replacements));
            // The template's entry stays the only one: nothing is added on the failed run.
            Assert.Single(replacements);
        }

        [Fact]
        public void EmptyKeywordFallsBackToTest()
        {
            Registry.SetValue(Key + "pfc700", "appdata", "/opt/pfc");

            var replacements = RunWizard(Accept);

            // With nothing typed, the keyword becomes test and the class name Test.
            Assert.Equal("test", replacements["$modelkeyword$"]);
            Assert.Equal("Test", replacements["$classname$"]);
        }

        [Fact]
        public void ReturnAcceptsATypedKeywordAndIgnoresAnEmptyOne()
        {
            bool openAfterEmptyReturn = false;
            var replacements = RunWizard(form =>
            {
                var box = Find<TextBox>(form, null);
                PressReturn(box);
                // Read right after the first Return: a still-visible form shows that the empty box
                // did not close the dialog.
                openAfterEmptyReturn = form.Visible;
                box.Text = "granite";
                PressReturn(box);
            });

            Assert.True(openAfterEmptyReturn);
            Assert.Equal("granite", replacements["$modelkeyword$"]);
            Assert.Equal("Granite", replacements["$classname$"]);
        }

        [Fact]
        public void DefaultProductFollowsPriorityAndMissingOnesCannotBeChosen()
        {
            // With all three directories given, the first argument, FLAC3D's, becomes the default.
            using (var form = new UserInputForm("/opt/flac3d", "/opt/3dec", "/opt/pfc"))
            {
                Assert.Equal("/opt/flac3d", UserInputForm.InstallDirectory);
            }
            // The string null marks FLAC3D as missing, which disables its button; the default
            // lands on PFC although 3DEC is present, so PFC ranks above 3DEC.
            using (var form = new UserInputForm("null", "/opt/3dec", "/opt/pfc"))
            {
                Assert.Equal("/opt/pfc", UserInputForm.InstallDirectory);
                Assert.True(Find<RadioButton>(form, "PFC").Checked);
                Assert.False(Find<RadioButton>(form, "FLAC3D").Enabled);
            }
        }

        [Fact]
        public void MissingKeysLeaveTheirProductsAtNull()
        {
            // Only the 3DEC key exists, so FLAC3D's button must be disabled and 3DEC's directory
            // becomes the placeholder.
            Registry.SetValue(Key + "3dec700", "appdata", "/opt/3dec");

            bool flac3dEnabled = true;
            var replacements = RunWizard(form =>
            {
                flac3dEnabled = Find<RadioButton>(form, "FLAC3D").Enabled;
                Accept(form);
            });

            Assert.False(flac3dEnabled);
            Assert.Equal("/opt/3dec", replacements["$userinstalldir$"]);
        }
    }
}
