// Stand-in for the host program's labelled text box control used on settings tabs.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Solex
{
    public static class DifficultyLevels
    {
        public enum Difficulty
        {
            User
        }
    }

    public class CustomTextBox : UserControl
    {
        private readonly Label podpis = new Label { AutoSize = true, Location = new Point(0, 3) };
        private readonly System.Windows.Forms.TextBox pole = new System.Windows.Forms.TextBox { Location = new Point(77, 0) };

        public CustomTextBox()
        {
            Controls.Add(podpis);
            Controls.Add(pole);
        }

        /// <summary>The typed text.</summary>
        public string TextBox { get { return pole.Text; } set { pole.Text = value; } }
        /// <summary>The caption.</summary>
        public string Label { get { return podpis.Text; } set { podpis.Text = value; } }
        /// <summary>The longest text.</summary>
        public int TextLength { get { return pole.MaxLength; } set { pole.MaxLength = value; } }
        public char PasswordChar { get { return pole.PasswordChar; } set { pole.PasswordChar = value; } }
        public int CustomWidth { get { return pole.Width; } set { pole.Width = value; } }
        public string DefaultValue { get; set; }
        public DifficultyLevels.Difficulty DifficultyLevel { get; set; }
        public bool IsDecimal { get; set; }
        public bool IsPath { get; set; }
        public bool IsRequired { get; set; }
        public string ToolTip { get; set; }
        public bool ZalezneOdInnejKontrolki { get; set; }

        public void Error()
        {
            pole.BackColor = Color.MistyRose;
        }

        public void OK()
        {
            pole.BackColor = SystemColors.Window;
        }

        /// <summary>Throws when a required field is empty.</summary>
        public void Valitate()
        {
            if (IsRequired && string.IsNullOrEmpty(TextBox))
                throw new Exception("Pole \"" + Label + "\" jest wymagane");
        }
    }
}
