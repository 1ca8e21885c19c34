/*
 * Runs a GPU sound-pressure simulation on a grid of cells, driven from one form, and separately
 * browses an absorption text file. A material model comes either from an XML file (Button2Click,
 * then OpenFileDialogFileOk) or from a cubic open-space extent (ButtonCreateExtentClick), and the
 * largest physical dimension is set through buttonSetLargestDim_Click. ButtonPrepareClick needs
 * both of these: it takes CUDA device 0, builds one source, one microphone, the simulation space,
 * the calculator and two draw machines. Iterate calls _calc.Execute and then FDTDRedraw, and the
 * slice and weight controls write into _displaySettings, whose Changed event also calls
 * FDTDRedraw. The absorption file is loaded into a DataTable shown in the grid, and the search box
 * filters it through a DataView RowFilter.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using Cudafy.Host;
using Cudafy;
using EldaVan.GPU;
using EldaVan.Material;
using EldaVan.Properties;
using Application = System.Windows.Forms.Application;

namespace EldaVan
{
    /// <summary>
    /// Form1.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Recreated on every XML button click; OpenFileDialogFileOk reads the chosen name back
        /// from this field rather than from its sender.
        /// </summary>
        private static OpenFileDialog _openMaterialXMLFileDialog;

        private MaterialModel _materialModel;
        private ICalc _calc;
        private FDTDDrawMachine _drawMachine;
        private FDTDDrawMachine _drawMachineX;
        private Source[] _sources;
        private DisplaySettings _displaySettings;
        private CSimulationSpace _simulationSpace;
        private GPGPU _gpu;
        private static OpenFileDialog _openAbsorptionTextFileDialog;
        private AbsorptionDatabase _absorptionDatabase;
        private Microphone[] _microphones;
        private DataView _myView;
        private DataTable _table;
        private string _previousSearch;
        /// <summary>
        /// NaN means "not set yet". ButtonPrepareClick refuses to run while it is NaN, and a failed
        /// parse puts it back to NaN.
        /// </summary>
        private float _simulationSpaceLargestDimension = float.NaN;
        //---------------------------------------------------
        internal Extent Extent
        {
            // Needs a material model. The callers in this class reach it only after a model has
            // been loaded, created or checked for null.
            get { return _materialModel.Extent; }
        }

        public Form1()
        {
            InitializeComponent();
            // Subscribed once here, so each Free click leads to exactly one handler call per tick.
            _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer.Tick += _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer_Tick;
            _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer.Interval = 1000;
        }

        private void Button2Click(object sender, EventArgs e)
        {
            // A fresh dialog on each click, preset with the last file chosen so the user can
            // reopen it quickly.
            _openMaterialXMLFileDialog = new OpenFileDialog
                                                {
                                                    InitialDirectory = Application.StartupPath,
                                                    CheckFileExists = true,
                                                    ReadOnlyChecked = false,
                                                    DefaultExt = "xml",
                                                    Title = Resources.Form1_Button2Click_Open_XML_file_describing_FDTD_simulation_material_walls,
                                                    FileName = _lastFileName
                                                };
            _openMaterialXMLFileDialog.FileOk += OpenFileDialogFileOk;
            _openMaterialXMLFileDialog.ShowDialog();
        }

        private void OpenFileDialogFileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_openMaterialXMLFileDialog == null)
            {
                return;
            }
            textBox1.Text += _openMaterialXMLFileDialog.FileName + Environment.NewLine;
            // Stored in a static field so the next dialog starts on this file.
            _lastFileName = _openMaterialXMLFileDialog.FileName;
            _materialModel = new MaterialModel();
            // Replaces any earlier model. A prepared simulation keeps using the old one until
            // Prepare is pressed again.
            _materialModel.LoadAndProcess(_lastFileName);

            // can be configurable, but default is .Z:
            trackBarSlice.Maximum = Extent.Z - 1;
        }

        private void ButtonQuitClick(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void ButtonIterateClick(object sender, EventArgs e)
        {
            // Nothing to run before Prepare has created the calculator.
            if (_calc == null)
            {
                return;
            }
            _calc.Execute();
            textBox1.Text += string.Format("Time elapsed: {0} ms", _calc.ElapsedTimeInMilliseconds) + Environment.NewLine;

            // Focus and Refresh first so the appended timing text is painted before the slower
            // redraw starts.
            Focus();
            Refresh();
            FDTDRedraw();
        }

        /// <summary>
        /// Each draw machine is null until Prepare, so before that this only refreshes the
        /// iteration box. Each machine renders its own slice, and the result replaces the picture
        /// box image.
        /// </summary>
        private void FDTDRedraw()
        {
            textBoxIteration.Refresh();
            if (_drawMachine != null)
            {
                _drawMachine.Launch();
                // The old image is disposed before it is replaced, so repeated redraws do not pile
                // up undisposed GDI bitmaps.
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                // The Bitmap(image, size) constructor scales the rendered slice to the box, for
                // example 256 by 256 for pictureBox1.
                pictureBox1.Image = new Bitmap(_drawMachine.Bitmap, pictureBox1.Size);
                pictureBox1.Refresh();
            }
            if (_drawMachineX != null)
            {
                _drawMachineX.Launch();
                if (pictureBox2.Image != null) pictureBox2.Image.Dispose();
                pictureBox2.Image = new Bitmap(_drawMachineX.Bitmap, pictureBox2.Size);
                pictureBox2.Refresh();
            }
        }

        private void ButtonPrepareClick(object sender, EventArgs e)
        {
            // 0 stands for "no model". Otherwise this is the cell count of the largest side, as
            // reported by Extent.GetMax.
            var largestDimCellCount = _materialModel == null ? 0 : _materialModel.Extent.GetMax();
            if (largestDimCellCount == 0)
            {
                textBox1.Text += "Largest dimension cell count should be positive, not 0. Probably you should " +
                    "remember to press the make extent button. Not continuing." + Environment.NewLine;
                return;
            }

            if (float.IsNaN(_simulationSpaceLargestDimension))
            {
                textBox1.Text += "You must set the largest space dimension first. Not preparing." + Environment.NewLine;
                return;
            }

            // Size of one cell in meters. For example, 10 m over 16 cells gives 0.625 m per cell,
            // which GridSettings.Setup takes as input.
            var cellDims  = _simulationSpaceLargestDimension / largestDimCellCount;
            var gridSetup = new GridSettings();
            gridSetup.Setup(cellDims);

            try
            {
                // An out-of-memory error is reported in the log and ends preparation. Any other
                // CUDA error is rethrown.
                _gpu = CudafyHost.GetDevice(CudafyModes.Target, 0);
            }
            catch (GASS.CUDA.CUDAException ex)
            {
                if (ex.CUDAError == GASS.CUDA.CUResult.ErrorOutOfMemory)
                {
                    textBox1.Text += "CUDA is out of memory... sorry!" + Environment.NewLine;
                    return;
                }
                throw;
            }

            // Integer division places the source in the centre cell: a 16-cell side gives index 8,
            // and a 15-cell side gives 7.
            _sources = new[] {new Source(Extent.X/2, Extent.Y/2, Extent.Z/2, 100, 0.02f, 0)};
            // The only microphone sits in cell (0, 0, 0). ButtonReadMicsClick reads the pressure
            // at this cell.
            _microphones = new[] {new Microphone(0, 0, 0)};

            _simulationSpace = new CSimulationSpace(Extent.KindE, _gpu, _sources, _microphones, gridSetup);
            // Material is applied only after the space exists on the chosen GPU.
            _simulationSpace.SetMaterialFrom(_materialModel);

            var simulationConfiguration = new SimConfig {DoMur = false};
            _calc = new SimpleCalc(_simulationSpace, _gpu);
            // Keeps labelGeneration showing the calculator's generation count.
            _calc.GenerationChanged += CalcGenerationChanged;

            // based on space
            _displaySettings = new DisplaySettings(Extent);
            // Must come after _displaySettings is assigned, because SliceDimensionChanged returns
            // early while it is null. This applies the current radio choice and the slice slider
            // range.
            SliceDimensionChanged(this, null);

            // TrackBar.Value throws ArgumentOutOfRangeException outside the slider's
            // Minimum..Maximum range, so the default weight has to fall inside it.
            trackBarWeight.Value = (int) _displaySettings.WeightPressureInDecibels;
            _drawMachine = new FDTDDrawMachine(_simulationSpace, _displaySettings, _gpu);
            // After the draw machine's own handler, so a redraw uses the new image size.
            _displaySettings.Changed += FDTDRedraw;

            // A second fixed view on the middle X slice, for example slice 8 of 16. No control
            // changes it, and it is redrawn only when FDTDRedraw runs.
            DisplaySettings xDisplaySettings = new DisplaySettings(Extent);
            xDisplaySettings.DisplaySlice    = Extent.X / 2;
            xDisplaySettings.SliceDimension  = SliceDimension.X;

            _drawMachineX                    = new FDTDDrawMachine(_simulationSpace, xDisplaySettings, _gpu);

            UpdateFreeMemoryLabel();
        }

        private void UpdateFreeMemoryLabel()
        {
            if (_gpu == null)
            {
                return;
            }
            var freeMem = _gpu.FreeMemory;
            // Bytes to whole megabytes by integer division, for example 3,221,225,472 bytes shows
            // as 3072 MB.
            labelFreeMem.Text = (freeMem / 1024 / 1024) + " MB";
        }

        private void CalcGenerationChanged(object sender, int generation)
        {
            labelGeneration.Text = generation.ToString();
        }

        private void CheckBoxMurCheckedChanged(object sender, EventArgs e)
        {
            // The check state is not read here; a change only triggers a redraw.
            FDTDRedraw();
        }

        private void TrackBarWeightScroll(object sender, EventArgs e)
        {
            if (_displaySettings == null)
            {
                return;
            }
            // Setting the weight goes through DisplaySettings, whose Changed event is wired to
            // FDTDRedraw.
            _displaySettings.WeightBothInDecibels = trackBarWeight.Value;
        }

        private void TrackBarSliceScroll(object sender, EventArgs e)
        {
            if (_displaySettings == null)
            {
                return;
            }
            _displaySettings.DisplaySlice = trackBarSlice.Value;
        }

        private void ButtonResetClick(object sender, EventArgs e)
        {
            if (_calc != null && _simulationSpace != null)
            {
                // Rewinds the generation counter and zeroes the field, so the next Iterate starts
                // from silence.
                _calc.Generation = 0;
                _simulationSpace.TheSoundField.Clear();
                FDTDRedraw();
            }

            // take the time opportunity to clear text
            textBox1.Text = string.Empty;
        }

        private void RadioButtonXCheckedChanged(object sender, EventArgs e)
        {
            SliceDimensionChanged(sender, e);
        }

        private void RadioButtonYCheckedChanged(object sender, EventArgs e)
        {
            SliceDimensionChanged(sender, e);
        }

        private void RadioButtonZCheckedChanged(object sender, EventArgs e)
        {
            SliceDimensionChanged(sender, e);
        }

        /// <summary>
        /// Shared by the three radio buttons and by ButtonPrepareClick. A radio switch raises
        /// CheckedChanged on both the old and the new button, so this runs twice, but it reads only
        /// the current states each time.
        /// </summary>
        private void SliceDimensionChanged(object sender, EventArgs e)
        {
            if (_displaySettings == null)
            {
                return;
            }

            if (radioButtonX.Checked)
            {
                _displaySettings.SliceDimension = SliceDimension.X;
            }
            else if (radioButtonY.Checked)
            {
                _displaySettings.SliceDimension = SliceDimension.Y;
            }
            else if (radioButtonZ.Checked)
            {
                _displaySettings.SliceDimension = SliceDimension.Z;
            }

            // For example, 16 slices along the chosen axis allow slider values 0 to 15.
            trackBarSlice.Maximum = _displaySettings.NumberOfSlices - 1;
        }

        private void TrackBar1Scroll(object sender, EventArgs e)
        {
            if (_simulationSpace == null)
            {
                return;
            }
            // Takes source 0, which is the only source ButtonPrepareClick creates.
            var source = _simulationSpace.GetSource(0);
            float sourceDB = trackBarSource_dB.Value;
            // The slider's dB value is converted to pressure by Toolbox.dBrefSPL0ToPressure and
            // passed to Mutate together with the other arguments.
            source.Mutate(-1, -1, -1, float.NaN, Toolbox.dBrefSPL0ToPressure(sourceDB));
            // Written back as a new one-element array, so the space receives the updated source in
            // place of its old source list.
            _simulationSpace.TheSources = new[] {source};
        }

        private void ButtonLoadAbsorptionTextFileClick(object sender, EventArgs e)
        {
            // grab absorption database:
            _openAbsorptionTextFileDialog = new OpenFileDialog
            {
                DefaultExt = ".LI8", 
                CheckFileExists = true,
                Multiselect = false,
                Title = Resources.Form1_ButtonLoadAbsorptionTextFileClick_Choose_an_absorption_database_text_file
            };
            _openAbsorptionTextFileDialog.FileOk += OpenAbsorptionTextFileDialogFileOk;
            _openAbsorptionTextFileDialog.ShowDialog();
        }

        private void OpenAbsorptionTextFileDialogFileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_openAbsorptionTextFileDialog == null)
            {
                return;
            }
            var fileName = _openAbsorptionTextFileDialog.FileName;
            _absorptionDatabase = new AbsorptionDatabase(fileName);
            // A missing or empty database stops here, and the grid keeps whatever it showed
            // before.
            if (_absorptionDatabase.Database == null || _absorptionDatabase.Database.Count <= 0)
            {
                return;
            }
            // make table. make a query:
            _table = new DataTable();
            // One column per name/type pair. The row arrays below must match this column order.
            foreach (var objects in AbsorptionDatabase.DatabaseMaterialEntry.NamesTypesArray())
            {
                _table.Columns.Add((string) objects[0], (Type) objects[1]);
            }
            var ds = new DataSet();
            ds.Tables.Add(_table);
            foreach (var entry in _absorptionDatabase.Database)
            {
                // The assignment's value is entry.ToArray(), so Rows.Add receives that value array
                // and builds the row from it.
                _table.Rows.Add(_table.NewRow().ItemArray = entry.ToArray());
            }

            // The grid is bound to the DefaultView so that TextBoxSearchKeyUp can filter rows
            // through its RowFilter.
            _myView = _table.DefaultView;
            dataGridView1.DataSource = _myView;

            // resizes
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            }
            // Widths are fitted once at load. Row heights change only through the Fix rows button.
            dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        private void ButtonReadMicsClick(object sender, EventArgs e)
        {
            if (_simulationSpace == null)
            {
                return;
            }
            var kindE = _simulationSpace.KindE;
            // Copies the whole pressure field from the GPU on each click, sized from KindE. Each
            // microphone index must lie inside these bounds.
            var pressures = new float[kindE.X, kindE.Y, kindE.Z];
            _gpu.CopyFromDevice(_simulationSpace.TheSoundField.DevP, pressures);
            foreach (var microphone in _microphones)
            {
                var mic = microphone.InnerMicrophoneStruct;
                textBox1.Text += string.Format("Mic ({0}, {1}, {2}): {3} Pa", mic.X, mic.Y, mic.Z,
                    pressures[mic.X, mic.Y, mic.Z]) + Environment.NewLine;
            }
        }

        private void ButtonCreateExtentClick(object sender, EventArgs e)
        {
            _materialModel = new MaterialModel();
            int sideSize    = 5;
            // The decimal value is truncated to int. Values outside 1..128 would fall back to 5,
            // and the control's own limits are the same 1..128.
            int sideSizeOut = (int) numericUpDownExtentSides.Value;
            if (1 <= sideSizeOut && sideSizeOut <= 128)
            {
                sideSize = sideSizeOut;
            }
            var extent = new Extent(sideSize, sideSize, sideSize);
            // Always a cube: all three sides take the same cell count.
            _materialModel.FromExtentOpenSpace(extent);
        }

        private void buttonSetLargestDim_Click(object sender, EventArgs e)
        {
            float outValue;
            // float.TryParse uses the current culture's number format. Any value it accepts is
            // stored unchanged.
            bool parsed = float.TryParse(textBoxLargestDim.Text, out outValue);
            if (parsed)
            {
                labelSetOK.Text = "OK";
                _simulationSpaceLargestDimension = outValue;
            }
            else
            {
                labelSetOK.Text = "Could not interpret. Try again";
                _simulationSpaceLargestDimension = float.NaN;
            }
        }

        // http://stackoverflow.com/questions/5172172/filtering-datagridview-using-multiple-search-conditions-from-textbox
        // http://stackoverflow.com/questions/5894066/dataview-rowfilter-contains-multiple-columns-but-doesnt-work
        // (Type = 'door' OR Type = 'window') AND Case = 'upstairs'

        private void TextBoxSearchKeyUp(object sender, KeyEventArgs e)
        {
            if (_myView == null)
            {
                return;
            }
            //
            // filter dataview:
            //
            string rowFilter = string.Empty;
            // Splitting on single spaces means two spaces in a row give an empty term, which
            // becomes LIKE '%%' and does not narrow the rows. For example, "oak 12" builds
            // (Description LIKE '%oak%') AND (Description LIKE '%12%' OR Number = '12').
            var searches = textBoxSearch.Text.Split(' ');
            foreach (var search in searches)
            {
                // Terms containing quote characters are dropped, because a quote would end the
                // string literal inside the filter expression.
                if (search.IndexOfAny(new[] {'\'', '"'}) > -1)
                {
                    continue;
                }
                if (rowFilter.Length > 0)
                {
                    rowFilter += " AND ";
                }
                rowFilter += "(";
                rowFilter += string.Format("Description LIKE '%{0}%'", EscapeLikeValue(search));
                int asInt;
                // Only terms that parse as integers also match the Number column.
                if (int.TryParse(search, out asInt))
                {
                    rowFilter += string.Format(" OR Number = '{0}'", asInt);
                }
                rowFilter += ")";
            }
            // An empty filter string shows all rows again.
            _myView.RowFilter = rowFilter;
        }

        /// <summary>
        /// Wraps the LIKE wildcard and bracket characters in brackets so DataView matches them
        /// literally, for example "50%" becomes "50[%]".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var escaped = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    escaped.Append('[').Append(c).Append(']');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }

        private void ButtonFreeMemoryClick(object sender, EventArgs e)
        {
            // run GC
            System.GC.Collect();
            // start delay
            _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer.Start();
        }

        private void _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer_Tick(object sender, EventArgs e)
        {
            UpdateFreeMemoryLabel();
            // Stopping inside Tick makes the timer fire once per click.
            _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer.Stop();
        }

        private void textBoxSearch_TextChanged(object sender, EventArgs e)
        {

        }

        private void dataGridView1_Resize(object sender, EventArgs e)
        {
        }

        private void dataGridView1_ColumnDividerWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
        }

        private void buttonFixRows_Click(object sender, EventArgs e)
        {
            // Row heights are refitted only on this click, after the wrapped text has been laid
            // out.
            dataGridView1.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        }

        /// <summary>
        /// Static, so it is shared by all form instances. It starts empty, so the first dialog has
        /// no preset name.
        /// </summary>
        private static string _lastFileName = string.Empty;

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so its handler can update labels
        /// directly.
        /// </summary>
        private Timer _freeMemoryDelayBeforeUpdateFreeMemoryLabelTimer = new Timer();
    }
}
