using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldaVan.Tests
{
    /// <summary>
    /// Drives a shown Form1 through its named controls, as a user would.
    /// </summary>
    static class FormDriver
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static Form1 Open()
        {
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(this Form1 form, string name) where T : Control
        {
            return (T) form.Controls.Find(name, true).Single();
        }

        public static void Press(this Form1 form, string buttonName, int times = 1)
        {
            for (var i = 0; i < times; i++)
            {
                form.Get<Button>(buttonName).PerformClick();
            }
        }

        public static string Log(this Form1 form)
        {
            return form.Get<TextBox>("textBox1").Text;
        }

        /// <summary>
        /// Moves the bar and raises its Scroll event, as dragging it does.
        /// </summary>
        public static void Slide(this Form1 form, string trackBarName, int value)
        {
            var bar = form.Get<TrackBar>(trackBarName);
            bar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", Private).Invoke(bar, new object[] {EventArgs.Empty});
        }

        /// <summary>
        /// Creates a cubic open space of the given side, sets 8 m and prepares.
        /// </summary>
        public static void PrepareCube(this Form1 form, int side)
        {
            form.Get<NumericUpDown>("numericUpDownExtentSides").Value = side;
            form.Press("buttonCreateExtent");
            form.Prepare("8");
        }

        /// <summary>
        /// Loads the example room, 12 x 8 x 6 cells with a wall at x = 8, sets 6 m and prepares.
        /// </summary>
        public static void PrepareRoom(this Form1 form)
        {
            form.ChooseFile("OpenFileDialogFileOk", Example("room.xml"));
            form.Prepare("6");
        }

        private static void Prepare(this Form1 form, string metres)
        {
            form.Get<TextBox>("textBoxLargestDim").Text = metres;
            form.Press("buttonSetLargestDim");
            form.Press("buttonPrepare");
        }

        /// <summary>
        /// What the user's choice in a file dialog hands on: the dialog with the file, then its FileOk.
        /// </summary>
        public static void ChooseFile(this Form1 form, string fileOkHandler, string path)
        {
            var dialogField = fileOkHandler == "OpenFileDialogFileOk"
                ? "_openMaterialXMLFileDialog" : "_openAbsorptionTextFileDialog";
            typeof(Form1).GetField(dialogField, Private).SetValue(null, new OpenFileDialog {FileName = path});
            typeof(Form1).GetMethod(fileOkHandler, Private)
                .Invoke(form, new object[] {null, new System.ComponentModel.CancelEventArgs()});
        }

        /// <summary>
        /// Handles the window's events until the condition holds, for three seconds at most.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (var waited = 0; waited < 3000 && !condition(); waited += 50)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }
        }

        public static T Field<T>(this Form1 form, string name)
        {
            return (T) typeof(Form1).GetField(name, Private).GetValue(form);
        }

        /// <summary>
        /// The colour at the middle of cell (x, y) of a picture that shows cells across and down.
        /// </summary>
        public static Color Pixel(this Form1 form, string pictureBoxName, int x, int y, int cells, int cellsDown)
        {
            var image = (Bitmap) form.Get<PictureBox>(pictureBoxName).Image;
            return image.GetPixel((int) ((x + 0.5)*image.Width/cells), (int) ((y + 0.5)*image.Height/cellsDown));
        }

        public static string Example(string name)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", name);
        }
    }
}
