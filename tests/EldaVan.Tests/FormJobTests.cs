/*
 * Drives the main window end to end through FormDriver. Each test opens a fresh shown form,
 * presses buttons, slides bars and chooses files, then checks labels, the log text box, pixels of
 * the drawn slice, grid rows, and private fields read by reflection. Most tests first prepare a
 * 16-cell cube or the 12 x 8 x 6 example room, iterate, and compare pixel colours. They therefore
 * depend on the kernels, the drawing and the stub device working together.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EldaVan.GPU;
using EldaVan.Properties;
using Xunit;

namespace EldaVan.Tests
{
    public class FormJobTests
    {
        /// <summary>
        /// This is the sum of the three channels, 0 for black up to 765 for white; the tests
        /// compare it with 30 for dark and 200 for light.
        /// </summary>
        private static float Brightness(Color color)
        {
            return color.R + color.G + color.B;
        }

        [Fact]
        public void StartOpensTheMainWindowWithItsControls()
        {
            // Disposing the form at the end of each using closes the window before the next test
            // opens one.
            using (var form = FormDriver.Open())
            {
                Assert.Equal("cssaka", form.Text);
                Assert.True(form.Get<Button>("buttonPrepare").Visible);
                // No step has run yet in a fresh window.
                Assert.Equal("0", form.Get<Label>("labelGeneration").Text);
            }
        }

        [Fact]
        public void XmlModelLoadsItsExtentAndLogsTheFile()
        {
            Assert.False(string.IsNullOrEmpty(Resources.Form1_Button2Click_Open_XML_file_describing_FDTD_simulation_material_walls));
            using (var form = FormDriver.Open())
            {
                var path = FormDriver.Example("room.xml");
                form.ChooseFile("OpenFileDialogFileOk", path);

                Assert.Contains(path, form.Log());
                var extent = form.Field<Material.MaterialModel>("_materialModel").Extent;
                Assert.Equal(new[] {12, 8, 6}, new[] {extent.X, extent.Y, extent.Z});
                // The last slice along Z is 5, not the count 6.
                Assert.Equal(5, form.Get<TrackBar>("trackBarSlice").Maximum);

                // Positions below a wrapper, all at one z, with materials indexed anew after the
                // room's.
                var planar = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(planar, "<model><walls>" +
                    "<position><x>0</x><y>0</y><z>1</z></position>" +
                    "<position><x>2</x><y>0</y><z>1</z><material>brick</material></position>" +
                    "<position><x>2</x><y>1</y><z>1</z><material>wood</material></position>" +
                    "</walls></model>");
                form.ChooseFile("OpenFileDialogFileOk", planar);
                var model = form.Field<Material.MaterialModel>("_materialModel");
                Assert.Equal(new[] {"brick", "wood"}, model.MaterialNames);
                // Each z of 1 comes out as 0 while x and y are kept. The position without a
                // material element gets byte 3, after brick 1 and wood 2.
                Assert.Equal(new[] {"0 0 0 3", "1 0 0 1", "1 1 0 2"}, model.Cells.Select(c =>
                    string.Join(" ", c.Position.X, c.Position.Y, c.Position.Z, c.MaterialByte)));
            }
        }

        [Fact]
        public void PrepareRefusesWithoutModelOrDimensionAndPreparesOtherwise()
        {
            using (var form = FormDriver.Open())
            {
                // With no extent made, Prepare only logs a reminder.
                form.Press("buttonPrepare");
                Assert.Contains("remember to press the make extent button", form.Log());

                form.Press("buttonCreateExtent");
                form.Press("buttonPrepare");
                // An extent alone is not enough, since the largest dimension is still unset.
                Assert.Contains("You must set the largest space dimension first", form.Log());

                form.Get<TextBox>("textBoxLargestDim").Text = "eight";
                form.Press("buttonSetLargestDim");
                // A value that does not parse is rejected on the label.
                Assert.Equal("Could not interpret. Try again", form.Get<Label>("labelSetOK").Text);
                form.Press("buttonPrepare");
                // Refused text leaves the dimension unset, so the same refusal is logged a second
                // time and no calculation object is built.
                Assert.Equal(2, form.Log().Split('\n').Count(line => line.Contains("You must set the largest space dimension first")));
                Assert.Null(form.Field<ICalc>("_calc"));

                form.PrepareCube(16);
                Assert.Equal("OK", form.Get<Label>("labelSetOK").Text);
                Assert.NotNull(form.Field<ICalc>("_calc"));
                // A successful preparation reports the free device memory in megabytes.
                Assert.EndsWith(" MB", form.Get<Label>("labelFreeMem").Text);
                // Sixteen slices give a bar from 0 to 15.
                Assert.Equal(15, form.Get<TrackBar>("trackBarSlice").Maximum);
            }
        }

        [Fact]
        public void IterateStepsTheGenerationAndDrawsAWaveFromTheCentre()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareCube(16);
                // Raise the weight and show the middle slice, 8 of 0 to 15.
                form.Slide("trackBarWeight", 50);
                form.Slide("trackBarSlice", 8);
                form.Press("buttonIterate", 10);

                Assert.Equal("10", form.Get<Label>("labelGeneration").Text);
                // Each press logs exactly one timing line.
                Assert.Equal(10, form.Log().Split('\n').Count(line => line.StartsWith("Time elapsed: ") && line.Contains(" ms")));
                // Cell (8, 8) is sampled at x = (8 + 0.5) * width / 16, which is 170 for a
                // 320-pixel picture. That pixel must differ from cell (1, 1) near the corner.
                Assert.NotEqual(form.Pixel("pictureBox1", 8, 8, 16, 16), form.Pixel("pictureBox1", 1, 1, 16, 16));
                Assert.NotNull(form.Get<PictureBox>("pictureBox2").Image);
            }
        }

        [Fact]
        public void ResetClearsGenerationFieldAndLog()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareCube(16);
                form.Slide("trackBarWeight", 50);
                form.Slide("trackBarSlice", 8);
                form.Press("buttonIterate", 10);
                form.Press("buttonReset");

                // After Reset, the generation is 0, the log is empty, and the centre again matches
                // the background, so the field itself was zeroed.
                Assert.Equal("0", form.Get<Label>("labelGeneration").Text);
                Assert.Equal(string.Empty, form.Log());
                Assert.Equal(form.Pixel("pictureBox1", 8, 8, 16, 16), form.Pixel("pictureBox1", 1, 1, 16, 16));
            }
        }

        [Fact]
        public void SliceAxisAndLastSliceDrawOnAModelThatIsNotACube()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareRoom();
                form.Press("buttonIterate");

                // Each bar maximum is the room's count along that axis less one: 12, 8 and 6 cells
                // give 11, 7 and 5.
                var expected = new object[] {"radioButtonX", 11, "radioButtonY", 7, "radioButtonZ", 5};
                for (var i = 0; i < expected.Length; i += 2)
                {
                    form.Get<RadioButton>((string) expected[i]).PerformClick();
                    var bar = form.Get<TrackBar>("trackBarSlice");
                    Assert.Equal(expected[i + 1], bar.Maximum);
                    form.Slide("trackBarSlice", bar.Maximum);
                }
                // Back to X from the last Z slice, then to Z from the last X slice: the slice
                // follows the axis's count.
                form.Get<RadioButton>("radioButtonX").PerformClick();
                form.Slide("trackBarSlice", 11);
                form.Get<RadioButton>("radioButtonZ").PerformClick();
                // From slice 11 of X, the six slices of Z clamp it to Min(11, 5) = 5.
                Assert.Equal(5, form.Field<DisplaySettings>("_displaySettings").DisplaySlice);
                Assert.NotNull(form.Get<PictureBox>("pictureBox1").Image);
            }
        }

        [Fact]
        public void SliceAndWeightChangeThePicture()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareCube(16);
                form.Slide("trackBarWeight", 40);
                form.Press("buttonIterate", 6);
                // This pixel is read before the slice bar is moved, so it comes from the slice the
                // bar starts on.
                var edgeSlice = form.Pixel("pictureBox1", 8, 8, 16, 16);
                form.Slide("trackBarSlice", 8);
                var centreSlice = form.Pixel("pictureBox1", 8, 8, 16, 16);
                Assert.NotEqual(edgeSlice, centreSlice);

                var background = form.Pixel("pictureBox1", 1, 1, 16, 16);
                // Contrast is the brightness gap between the centre and cell (1, 1); lowering the
                // weight to 0 must shrink it.
                var strong = Math.Abs(Brightness(centreSlice) - Brightness(background));
                form.Slide("trackBarWeight", 0);
                var weak = Math.Abs(Brightness(form.Pixel("pictureBox1", 8, 8, 16, 16)) - Brightness(form.Pixel("pictureBox1", 1, 1, 16, 16)));
                Assert.True(strong > weak, strong + " > " + weak);
            }
        }

        [Fact]
        public void WallsAreDrawnDark()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareRoom();
                form.Press("buttonIterate");

                // The wall is cell 8 of 12 along x.
                Assert.True(Brightness(form.Pixel("pictureBox1", 8, 4, 12, 8)) < 30);
                // Cell (2, 4) lies in the air left of the wall and must be bright.
                var air = form.Pixel("pictureBox1", 2, 4, 12, 8);
                Assert.True(Brightness(air) > 200);
                // The hues run from red to orange.
                Assert.True(air.R > air.B, air.ToString());
            }
        }

        [Fact]
        public void SourceLevelSetsThePressureOfItsDecibels()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareCube(16);
                form.Slide("trackBarSource_dB", 60);
                var at60 = form.Field<CSimulationSpace>("_simulationSpace").GetSource(0).PressureAmplitude;
                form.Slide("trackBarSource_dB", 80);
                var at80 = form.Field<CSimulationSpace>("_simulationSpace").GetSource(0).PressureAmplitude;

                // Against the 20 µPa reference, 60 dB is 2e-5 * 10^(60/20) = 0.02 Pa and 80 dB is
                // 0.2 Pa, a ratio of 10.
                Assert.Equal(0.02f, at60, 4);
                Assert.Equal(10f, at80/at60, 3);

                var later = new Source(8, 8, 8, 100, 0.02f, 5);
                // Mutate with only a new amplitude must keep the start generation given to the
                // constructor.
                later.Mutate(pressureAmplitude: at80);
                Assert.Equal(5, later.InvokeAtGeneration);
            }
        }

        [Fact]
        public void MurCheckBoxRedraws()
        {
            using (var form = FormDriver.Open())
            {
                form.PrepareCube(16);
                // Preparing does not draw; the first picture appears when the Mur check box
                // changes.
                Assert.Null(form.Get<PictureBox>("pictureBox1").Image);
                form.Get<CheckBox>("checkBoxMur").Checked = true;
                Assert.NotNull(form.Get<PictureBox>("pictureBox1").Image);
            }
        }

        [Fact]
        public void ReadMicsLogsThePressureAtTheOriginAsItChanges()
        {
            using (var form = FormDriver.Open())
            {
                form.Press("buttonReadMics");
                // Before preparation, reading the mics logs nothing.
                Assert.Equal(string.Empty, form.Log());

                form.PrepareCube(16);
                form.Press("buttonIterate", 30);
                // Reset after 30 steps, so the first reading is taken on a zeroed field and must
                // be 0 Pa.
                form.Press("buttonReset");
                form.Press("buttonReadMics");
                form.Press("buttonIterate", 30);
                form.Press("buttonReadMics");
                form.Press("buttonIterate");
                form.Press("buttonReadMics");

                var readings = form.Log().Split('\n').Where(line => line.StartsWith("Mic (0, 0, 0): ")).ToArray();
                Assert.Equal(3, readings.Length);
                Assert.Equal("Mic (0, 0, 0): 0 Pa", readings[0].Trim());
                // One step after the second reading changes the value again, just as the 30 steps
                // after reset did.
                Assert.NotEqual(readings[1], readings[2]);
                Assert.NotEqual(readings[0], readings[1]);
            }
        }

        [Fact]
        public void AbsorptionDatabaseFillsTheGridAndSearchFiltersIt()
        {
            Assert.False(string.IsNullOrEmpty(Resources.Form1_ButtonLoadAbsorptionTextFileClick_Choose_an_absorption_database_text_file));
            using (var form = FormDriver.Open())
            {
                form.ChooseFile("OpenAbsorptionTextFileDialogFileOk", FormDriver.Example("materials.li8"));
                var grid = form.Get<DataGridView>("dataGridView1");
                var view = (DataView) grid.DataSource;

                Assert.Equal(new[] {"Number", "Description", "Coefficients", "AbsorberType", "Impedance model"},
                    grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                // The malformed eleventh entry is dropped.
                Assert.Equal(10, view.Count);
                Assert.Equal("Membrane", view[3]["AbsorberType"]);
                Assert.StartsWith("R: ", (string) view[0]["Impedance model"]);

                var search = form.Get<BetterTextBox>("textBoxSearch");
                // A single term leaves only the matching entries, here five of the ten.
                Assert.Equal(new[] {1, 4, 5, 6, 10}, SearchFor(search, view, "mm"));
                Assert.Equal(new[] {7}, SearchFor(search, view, "7"));
                // Two spaces between the words still give just entry 8.
                Assert.Equal(new[] {8}, SearchFor(search, view, "wood  resonator"));
                // A wildcard is taken literally, and a term with a quote is left out.
                Assert.Equal(new[] {7}, SearchFor(search, view, "%"));
                Assert.Equal(new[] {3}, SearchFor(search, view, "curtain o'clock"));
                // The grid follows the view to no rows and back.
                Assert.Empty(SearchFor(search, view, "woolx"));
                // With no row left, the grid is empty too. A search for wool then fills it again
                // with exactly the view's entries, in the same order.
                Assert.Equal(0, grid.Rows.Count);
                Assert.Equal(SearchFor(search, view, "wool").Cast<object>(),
                    grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Number"].Value));
                form.Refresh();
            }
        }

        /// <summary>
        /// Types the text, releases a key, and gives the numbers of the entries left in the view.
        /// </summary>
        private static int[] SearchFor(BetterTextBox search, DataView view, string text)
        {
            // Setting Text raises no key event, so OnKeyUp, which is protected on Control, is
            // called by reflection to run the search as a released key would.
            search.Text = text;
            typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(search, new object[] {new KeyEventArgs(Keys.Space)});
            // The view is read after the filter, so only entries that still pass are listed.
            return view.Cast<DataRowView>().Select(r => (int) r["Number"]).ToArray();
        }

        [Fact]
        public void FixRowsSizesRowsToTheirContent()
        {
            using (var form = FormDriver.Open())
            {
                form.ChooseFile("OpenAbsorptionTextFileDialogFileOk", FormDriver.Example("materials.li8"));
                var grid = form.Get<DataGridView>("dataGridView1");
                // Squash the first row so that the button has something to grow back.
                grid.Rows[0].Height = 5;
                form.Press("buttonFixRows");
                Assert.True(grid.Rows[0].Height > 5);
            }
        }

        [Fact]
        public void FreeCollectsAndUpdatesTheFreeMemoryLabelASecondLater()
        {
            using (var form = FormDriver.Open())
            {
                // A 128 cube has 128^3 = 2,097,152 cells, which is 8 MiB for each float array of
                // the field.
                form.PrepareCube(128);
                // A second preparation gives the collection something to reclaim; CSoundField's
                // finalizer frees its arrays from the device.
                form.Press("buttonPrepare");
                var label = form.Get<Label>("labelFreeMem");
                var before = label.Text;
                form.Press("buttonFreeMemory");
                // The button does not update the label at once.
                Assert.Equal(before, label.Text);
                // Pump events until the delayed update arrives, for at most three seconds.
                FormDriver.WaitFor(() => label.Text != before);
                // Compares the leading megabyte numbers of the two labels.
                Assert.True(int.Parse(label.Text.Split(' ')[0]) > int.Parse(before.Split(' ')[0]), before + " -> " + label.Text);
            }
        }

        [Fact]
        public void CtrlBackspaceDeletesThePreviousWord()
        {
            using (var form = FormDriver.Open())
            {
                // SendKeys types into the active window, which the window manager chooses.
                FormDriver.WaitFor(() => Form.ActiveForm == form);
                var search = form.Get<BetterTextBox>("textBoxSearch");
                search.Text = "mineral wool";
                search.Focus();
                search.SelectionStart = search.Text.Length;
                var message = new Message();
                // ProcessCmdKey is protected, so it is invoked directly with an empty message and
                // Ctrl+Backspace; a true result means the box took the key.
                var handled = (bool) typeof(BetterTextBox).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(search, new object[] {message, Keys.Control | Keys.Back});
                Application.DoEvents();
                Assert.True(handled);
                // Only the last word goes: with the caret at the end of "mineral wool", the delete
                // reaches back to the space, which stays.
                Assert.Equal("mineral ", search.Text);
            }
        }

        [Fact]
        public void QuitClosesTheWindow()
        {
            // This form is not in a using, since the button closes the window and only its
            // visibility is checked.
            var form = FormDriver.Open();
            form.Press("buttonQuit");
            // Let the close be processed before Visible is read.
            Application.DoEvents();
            Assert.False(form.Visible);
        }
    }
}
