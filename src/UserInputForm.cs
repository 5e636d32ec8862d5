/*
 * Shows a modal setup dialog that collects a model keyword and which installed program to link
 * against, then leaves the answers in static fields for the caller to read after the form has
 * closed. The constructor builds and lays out every control in code, with each control's position
 * derived from the size or position of a control placed before it. Each of the three radio buttons
 * is enabled only when its directory is not the literal "null", and clicking one sets the shared
 * directory. Accepting, by the button or by Enter in the text box, fills the keyword and class
 * name and clears the cancel flag before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VSIXProject
{
    public class UserInputForm : Form
    {
        /// <summary>
        /// Static so the results stay readable through the static properties after the form is
        /// disposed; every instance shares them, so a newer form overwrites what an older one set.
        /// </summary>
        private static string modelKeyword;
        private static string className;
        private static bool cancelBool;
        private static string userDir;

        /// <summary>
        /// Per-instance install directories, where the literal string "null" marks a program that
        /// is not available.
        /// </summary>
        private string flac3dDir;
        private string threedecDir;
        private string pfcDir;

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.RadioButton radioButtonFlac3D;
        private System.Windows.Forms.RadioButton radioButton3dec;
        private System.Windows.Forms.RadioButton radioButtonPfc;

        public UserInputForm(string flac3dDirIn, string threedecDirIn, string pfcDirIn)
        {
            flac3dDir = flac3dDirIn;
            threedecDir = threedecDirIn;
            pfcDir = pfcDirIn;
            // Only accepting clears this flag, so closing the window any other way cancels.
            cancelBool = true;

            // Provisional size only; the last line of the constructor replaces it once the real
            // control sizes are known.
            this.Size = new System.Drawing.Size(450,450);
            this.Text = "Renvadex Constutitive Model Setup Wizard";

            label2 = new System.Windows.Forms.Label();
            label2.Text = "The model keyword must be unique to all loaded constitutive models.\n" +
                          "It is generally in all lower case.\n" +
                          "This string is used to select the model on the command line.\n" +
                          "The version with the first character capitalized is used to create the class name.\n" +
                          "For example, entering the string 'fred' would mean\n" +
                          "   The model would be activated by the command ZONE CMODEL ASSIGN FRED\n" +
                          "   and the C++ class name would be ModelFred.";
            label2.Location = new System.Drawing.Point(10, 25);
            // Sizing to the preferred size lets the multi-line text fit, and its height sets the
            // vertical position of the row below.
            label2.Size = new System.Drawing.Size(label2.PreferredWidth, label2.PreferredHeight);
            this.Controls.Add(label2);

            label1 = new System.Windows.Forms.Label();
            label1.Text = "Model Keyword: ";
            // Places the keyword row 50 pixels below the bottom edge of the explanatory label,
            // which starts at Y 25.
            label1.Location = new System.Drawing.Point(10, label2.Size.Height + 50);
            label1.Size = new System.Drawing.Size(label1.PreferredWidth, label1.PreferredHeight);
            this.Controls.Add(label1);

            textBox1 = new System.Windows.Forms.TextBox();
            textBox1.Location = new System.Drawing.Point(label1.Size.Width + 10, label1.Location.Y);
            textBox1.Size = new System.Drawing.Size(140, textBox1.PreferredHeight);
            textBox1.KeyDown += new KeyEventHandler(textbox1_KeyDown);
            this.Controls.Add(textBox1);

            // FLAC3D is checked last so it wins, then PFC, then 3DEC; if all three are "null",
            // userDir keeps whatever the static field already held.
            if (threedecDir != "null")
            { userDir = threedecDir;}
            if (pfcDir != "null")
            { userDir = pfcDir;}
            if (flac3dDir != "null")
            { userDir = flac3dDir;}

            groupBox = new System.Windows.Forms.GroupBox();
            groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            groupBox.Text = "Code to link against";
            groupBox.Location = new System.Drawing.Point(textBox1.Location.X + textBox1.Size.Width + 20, textBox1.Location.Y);

            radioButtonFlac3D = new System.Windows.Forms.RadioButton();
            radioButtonFlac3D.Text = "FLAC3D";
            // A button starts checked when its directory is the one chosen above, and it is
            // disabled when its directory is "null".
            radioButtonFlac3D.Checked = userDir == flac3dDir;
            radioButtonFlac3D.Location = new System.Drawing.Point(10, 20);
            radioButtonFlac3D.Size = new System.Drawing.Size(radioButtonFlac3D.PreferredSize.Width, radioButtonFlac3D.PreferredSize.Height);
            radioButtonFlac3D.Click += new EventHandler(flac3d_Click);
            radioButtonFlac3D.Enabled = flac3dDir != "null";
            groupBox.Controls.Add(radioButtonFlac3D);

            radioButtonPfc = new System.Windows.Forms.RadioButton();
            radioButtonPfc.Text = "PFC";
            radioButtonPfc.Checked = userDir == pfcDir;
            radioButtonPfc.Location = new System.Drawing.Point(10, radioButtonFlac3D.Location.Y + radioButtonFlac3D.Size.Height);
            radioButtonPfc.Click += new EventHandler(pfc_Click);
            radioButtonPfc.Enabled = pfcDir != "null";
            groupBox.Controls.Add(radioButtonPfc);

            radioButton3dec = new System.Windows.Forms.RadioButton();
            radioButton3dec.Text = "3DEC";
            radioButton3dec.Checked = userDir == threedecDir;
            radioButton3dec.Location = new System.Drawing.Point(10, radioButtonPfc.Location.Y + radioButtonPfc.Size.Height);
            radioButton3dec.Click += new EventHandler(threedec_Click);
            radioButton3dec.Enabled = threedecDir != "null";
            groupBox.Controls.Add(radioButton3dec);

            // Sized only after all three radio buttons are added, so the preferred size takes them
            // into account.
            groupBox.Size = new System.Drawing.Size(groupBox.PreferredSize.Width, groupBox.PreferredSize.Height);
            this.Controls.Add(groupBox);

            button1 = new System.Windows.Forms.Button();
            button1.Text = "Accept and Close";
            // Centres the button under the span from the form's left edge to the group box's right
            // edge; for example, a box at X 250 with width 100 and a button 100 wide gives (350)/2
            // - 50 = 125.
            int button1X = (groupBox.Location.X + groupBox.Size.Width)/2 - (button1.PreferredSize.Width/2);
            button1.Location = new System.Drawing.Point(button1X, groupBox.Location.Y + groupBox.Size.Height + 20);
            button1.Size = new System.Drawing.Size(button1.PreferredSize.Width, button1.PreferredSize.Height);
            button1.Click += new EventHandler(button1_Click);
            this.Controls.Add(button1);

            button2 = new System.Windows.Forms.Button();
            button2.Text = "Cancel";
            button2.Location = new System.Drawing.Point(button1.Location.X + button1.Size.Width + 10, button1.Location.Y);
            button2.Size = new System.Drawing.Size(button2.PreferredSize.Width, button2.PreferredSize.Height);
            button2.Click += new EventHandler(button2_Click);
            this.Controls.Add(button2);

            // Final size adds a quarter margin; for example, a label 400 wide and a button bottom
            // at 240 give a form of 500 by 300.
            this.Size = new System.Drawing.Size(label2.Size.Width * 5 / 4, (button1.Location.Y + button1.Size.Height) * 5 / 4);
        }

        public static string ModelKeyword
        {
            get { return UserInputForm.modelKeyword; }
            set { UserInputForm.modelKeyword = value; }
        }

        public static string ClassName
        {
            get { return UserInputForm.className; }
            set { UserInputForm.className = value; }
        }

        public static string InstallDirectory
        {
            get { return UserInputForm.userDir; }
            set { UserInputForm.userDir = value; }
        }

        /// <summary>
        /// Stays true unless one of the accept paths runs, so the caller can tell acceptance from
        /// any other kind of close.
        /// </summary>
        public static bool CancelVal
        {
            get { return UserInputForm.cancelBool; }
            set { UserInputForm.cancelBool = value; 
            }
        }

        void button1_Click(object sender, EventArgs e)
        {
            modelKeyword = textBox1.Text;
            // Unlike the Enter key path, an empty entry is accepted here and replaced by the
            // default keyword.
            if (string.IsNullOrEmpty(modelKeyword))
            {modelKeyword = "test";}

            // Capitalises only the first character, so "fred" gives "Fred" and the default "test"
            // gives "Test".
            className = char.ToUpper(modelKeyword[0]) + modelKeyword.Substring(1);
            cancelBool = false;
            Close();
        }

        void button2_Click(object sender, EventArgs e)
        {
            cancelBool = true;
            Close();
        }

        void flac3d_Click(object sender, EventArgs e)
        {
            // The radio handlers update the shared directory at once, so InstallDirectory reflects
            // the last click even if the dialog is later cancelled.
            userDir = flac3dDir;
        }

        void threedec_Click(object sender, EventArgs e)
        {
            userDir = threedecDir;
        }

        void pfc_Click(object sender, EventArgs e)
        {
            userDir = pfcDir;
        }

        void textbox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                modelKeyword = textBox1.Text;
                // An empty box keeps the dialog open instead of falling back to the default
                // keyword that the button uses.
                if (modelKeyword.Length == 0)
                { return; }
                className = char.ToUpper(modelKeyword[0]) + modelKeyword.Substring(1);
                cancelBool = false;
                Close();
            }
        }
    }
}
