namespace EldaVan
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonXML = new System.Windows.Forms.Button();
            this.buttonQuit = new System.Windows.Forms.Button();
            this.buttonIterate = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxIteration = new System.Windows.Forms.TextBox();
            this.buttonPrepare = new System.Windows.Forms.Button();
            this.checkBoxMur = new System.Windows.Forms.CheckBox();
            this.trackBarWeight = new System.Windows.Forms.TrackBar();
            this.trackBarSlice = new System.Windows.Forms.TrackBar();
            this.buttonReset = new System.Windows.Forms.Button();
            this.labelGeneration = new System.Windows.Forms.Label();
            this.radioButtonX = new System.Windows.Forms.RadioButton();
            this.radioButtonY = new System.Windows.Forms.RadioButton();
            this.radioButtonZ = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.trackBarSource_dB = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLoadAbsorptionDatabase = new System.Windows.Forms.Button();
            this.buttonReadMics = new System.Windows.Forms.Button();
            this.labelFreeMem = new System.Windows.Forms.Label();
            this.buttonCreateExtent = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxLargestDim = new System.Windows.Forms.TextBox();
            this.buttonSetLargestDim = new System.Windows.Forms.Button();
            this.labelSetOK = new System.Windows.Forms.Label();
            this.numericUpDownExtentSides = new System.Windows.Forms.NumericUpDown();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.buttonFreeMemory = new System.Windows.Forms.Button();
            this.buttonFixRows = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.textBoxSearch = new EldaVan.BetterTextBox();
            this.form1BindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlice)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSource_dB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtentSides)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.form1BindingSource)).BeginInit();
            this.SuspendLayout();
            //
            // textBox1
            //
            this.textBox1.Location = new System.Drawing.Point(12,  12);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(161, 223);
            this.textBox1.TabIndex = 0;
            //
            // buttonXML
            //
            this.buttonXML.Location = new System.Drawing.Point(12,  293);
            this.buttonXML.Name = "buttonXML";
            this.buttonXML.Size = new System.Drawing.Size(75, 23);
            this.buttonXML.TabIndex = 2;
            this.buttonXML.Text = "&XML";
            this.buttonXML.UseVisualStyleBackColor = true;
            this.buttonXML.Click += new System.EventHandler(this.Button2Click);
            //
            // buttonQuit
            //
            this.buttonQuit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonQuit.Location = new System.Drawing.Point(846,  482);
            this.buttonQuit.Name = "buttonQuit";
            this.buttonQuit.Size = new System.Drawing.Size(75, 23);
            this.buttonQuit.TabIndex = 3;
            this.buttonQuit.Text = "&Quit";
            this.buttonQuit.UseVisualStyleBackColor = true;
            this.buttonQuit.Click += new System.EventHandler(this.ButtonQuitClick);
            //
            // buttonIterate
            //
            this.buttonIterate.Location = new System.Drawing.Point(12,  351);
            this.buttonIterate.Name = "buttonIterate";
            this.buttonIterate.Size = new System.Drawing.Size(75, 23);
            this.buttonIterate.TabIndex = 4;
            this.buttonIterate.Text = "&Iterate";
            this.buttonIterate.UseVisualStyleBackColor = true;
            this.buttonIterate.Click += new System.EventHandler(this.ButtonIterateClick);
            //
            // pictureBox1
            //
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox1.Location = new System.Drawing.Point(566,  249);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(256, 256);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            //
            // textBoxIteration
            //
            this.textBoxIteration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxIteration.Location = new System.Drawing.Point(517,  485);
            this.textBoxIteration.Name = "textBoxIteration";
            this.textBoxIteration.ReadOnly = true;
            this.textBoxIteration.Size = new System.Drawing.Size(43, 20);
            this.textBoxIteration.TabIndex = 6;
            this.textBoxIteration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            //
            // buttonPrepare
            //
            this.buttonPrepare.Location = new System.Drawing.Point(12,  322);
            this.buttonPrepare.Name = "buttonPrepare";
            this.buttonPrepare.Size = new System.Drawing.Size(75, 23);
            this.buttonPrepare.TabIndex = 7;
            this.buttonPrepare.Text = "&Prepare";
            this.buttonPrepare.UseVisualStyleBackColor = true;
            this.buttonPrepare.Click += new System.EventHandler(this.ButtonPrepareClick);
            //
            // checkBoxMur
            //
            this.checkBoxMur.AutoSize = true;
            this.checkBoxMur.Location = new System.Drawing.Point(487,  293);
            this.checkBoxMur.Name = "checkBoxMur";
            this.checkBoxMur.Size = new System.Drawing.Size(44, 17);
            this.checkBoxMur.TabIndex = 8;
            this.checkBoxMur.Text = "&Mur";
            this.checkBoxMur.UseVisualStyleBackColor = true;
            this.checkBoxMur.CheckedChanged += new System.EventHandler(this.CheckBoxMurCheckedChanged);
            //
            // trackBarWeight
            //
            this.trackBarWeight.Location = new System.Drawing.Point(93,  351);
            this.trackBarWeight.Maximum = 50;
            this.trackBarWeight.Minimum = -50;
            this.trackBarWeight.Name = "trackBarWeight";
            this.trackBarWeight.Size = new System.Drawing.Size(214, 42);
            this.trackBarWeight.TabIndex = 9;
            this.trackBarWeight.TickFrequency = 5;
            this.trackBarWeight.Scroll += new System.EventHandler(this.TrackBarWeightScroll);
            //
            // trackBarSlice
            //
            this.trackBarSlice.Location = new System.Drawing.Point(93,  391);
            this.trackBarSlice.Name = "trackBarSlice";
            this.trackBarSlice.Size = new System.Drawing.Size(214, 42);
            this.trackBarSlice.TabIndex = 10;
            this.trackBarSlice.Scroll += new System.EventHandler(this.TrackBarSliceScroll);
            //
            // buttonReset
            //
            this.buttonReset.Location = new System.Drawing.Point(212,  323);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 11;
            this.buttonReset.Text = "&Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.ButtonResetClick);
            //
            // labelGeneration
            //
            this.labelGeneration.AutoSize = true;
            this.labelGeneration.Location = new System.Drawing.Point(294,  328);
            this.labelGeneration.Name = "labelGeneration";
            this.labelGeneration.Size = new System.Drawing.Size(13, 13);
            this.labelGeneration.TabIndex = 12;
            this.labelGeneration.Text = "0";
            //
            // radioButtonX
            //
            this.radioButtonX.AutoSize = true;
            this.radioButtonX.Location = new System.Drawing.Point(22,  21);
            this.radioButtonX.Name = "radioButtonX";
            this.radioButtonX.Size = new System.Drawing.Size(30, 17);
            this.radioButtonX.TabIndex = 13;
            this.radioButtonX.Text = "x";
            this.radioButtonX.UseVisualStyleBackColor = true;
            this.radioButtonX.CheckedChanged += new System.EventHandler(this.RadioButtonXCheckedChanged);
            //
            // radioButtonY
            //
            this.radioButtonY.AutoSize = true;
            this.radioButtonY.Location = new System.Drawing.Point(22,  45);
            this.radioButtonY.Name = "radioButtonY";
            this.radioButtonY.Size = new System.Drawing.Size(30, 17);
            this.radioButtonY.TabIndex = 14;
            this.radioButtonY.Text = "y";
            this.radioButtonY.UseVisualStyleBackColor = true;
            this.radioButtonY.CheckedChanged += new System.EventHandler(this.RadioButtonYCheckedChanged);
            //
            // radioButtonZ
            //
            this.radioButtonZ.AutoSize = true;
            this.radioButtonZ.Checked = true;
            this.radioButtonZ.Location = new System.Drawing.Point(22,  69);
            this.radioButtonZ.Name = "radioButtonZ";
            this.radioButtonZ.Size = new System.Drawing.Size(30, 17);
            this.radioButtonZ.TabIndex = 15;
            this.radioButtonZ.TabStop = true;
            this.radioButtonZ.Text = "z";
            this.radioButtonZ.UseVisualStyleBackColor = true;
            this.radioButtonZ.CheckedChanged += new System.EventHandler(this.RadioButtonZCheckedChanged);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.radioButtonZ);
            this.groupBox1.Controls.Add(this.radioButtonX);
            this.groupBox1.Controls.Add(this.radioButtonY);
            this.groupBox1.Location = new System.Drawing.Point(478,  328);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(82, 100);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            //
            // trackBarSource_dB
            //
            this.trackBarSource_dB.Location = new System.Drawing.Point(93,  440);
            this.trackBarSource_dB.Maximum = 120;
            this.trackBarSource_dB.Name = "trackBarSource_dB";
            this.trackBarSource_dB.Size = new System.Drawing.Size(214, 42);
            this.trackBarSource_dB.TabIndex = 17;
            this.trackBarSource_dB.TickFrequency = 5;
            this.trackBarSource_dB.Scroll += new System.EventHandler(this.TrackBar1Scroll);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(313,  445);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "source dB";
            //
            // buttonLoadAbsorptionDatabase
            //
            this.buttonLoadAbsorptionDatabase.Location = new System.Drawing.Point(450,  9);
            this.buttonLoadAbsorptionDatabase.Name = "buttonLoadAbsorptionDatabase";
            this.buttonLoadAbsorptionDatabase.Size = new System.Drawing.Size(160, 23);
            this.buttonLoadAbsorptionDatabase.TabIndex = 19;
            this.buttonLoadAbsorptionDatabase.Text = "&Load Absorption Text File";
            this.buttonLoadAbsorptionDatabase.UseVisualStyleBackColor = true;
            this.buttonLoadAbsorptionDatabase.Click += new System.EventHandler(this.ButtonLoadAbsorptionTextFileClick);
            //
            // buttonReadMics
            //
            this.buttonReadMics.Location = new System.Drawing.Point(478,  440);
            this.buttonReadMics.Name = "buttonReadMics";
            this.buttonReadMics.Size = new System.Drawing.Size(75, 23);
            this.buttonReadMics.TabIndex = 20;
            this.buttonReadMics.Text = "Read &Mics";
            this.buttonReadMics.UseVisualStyleBackColor = true;
            this.buttonReadMics.Click += new System.EventHandler(this.ButtonReadMicsClick);
            //
            // labelFreeMem
            //
            this.labelFreeMem.AutoSize = true;
            this.labelFreeMem.Location = new System.Drawing.Point(93,  322);
            this.labelFreeMem.Name = "labelFreeMem";
            this.labelFreeMem.Size = new System.Drawing.Size(50, 13);
            this.labelFreeMem.TabIndex = 21;
            this.labelFreeMem.Text = "free mem";
            //
            // buttonCreateExtent
            //
            this.buttonCreateExtent.Location = new System.Drawing.Point(195,  294);
            this.buttonCreateExtent.Name = "buttonCreateExtent";
            this.buttonCreateExtent.Size = new System.Drawing.Size(92, 23);
            this.buttonCreateExtent.TabIndex = 22;
            this.buttonCreateExtent.Text = "&Create Extent";
            this.buttonCreateExtent.UseVisualStyleBackColor = true;
            this.buttonCreateExtent.Click += new System.EventHandler(this.ButtonCreateExtentClick);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(93,  298);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(16, 13);
            this.label2.TabIndex = 23;
            this.label2.Text = "or";
            //
            // textBoxLargestDim
            //
            this.textBoxLargestDim.Location = new System.Drawing.Point(13,  267);
            this.textBoxLargestDim.Name = "textBoxLargestDim";
            this.textBoxLargestDim.Size = new System.Drawing.Size(74, 20);
            this.textBoxLargestDim.TabIndex = 24;
            //
            // buttonSetLargestDim
            //
            this.buttonSetLargestDim.Location = new System.Drawing.Point(96,  265);
            this.buttonSetLargestDim.Name = "buttonSetLargestDim";
            this.buttonSetLargestDim.Size = new System.Drawing.Size(243, 23);
            this.buttonSetLargestDim.TabIndex = 25;
            this.buttonSetLargestDim.Text = "&Set Sim Space Largest Dimension (meters)";
            this.buttonSetLargestDim.UseVisualStyleBackColor = true;
            this.buttonSetLargestDim.Click += new System.EventHandler(this.buttonSetLargestDim_Click);
            //
            // labelSetOK
            //
            this.labelSetOK.AutoSize = true;
            this.labelSetOK.Location = new System.Drawing.Point(346,  273);
            this.labelSetOK.Name = "labelSetOK";
            this.labelSetOK.Size = new System.Drawing.Size(138, 13);
            this.labelSetOK.TabIndex = 26;
            this.labelSetOK.Text = "could not interpret. try again";
            //
            // numericUpDownExtentSides
            //
            this.numericUpDownExtentSides.Increment = new decimal(new int[] {
            2, 0, 0, 0});
            this.numericUpDownExtentSides.Location = new System.Drawing.Point(115,  296);
            this.numericUpDownExtentSides.Maximum = new decimal(new int[] {
            128, 0, 0, 0});
            this.numericUpDownExtentSides.Minimum = new decimal(new int[] {
            1, 0, 0, 0});
            this.numericUpDownExtentSides.Name = "numericUpDownExtentSides";
            this.numericUpDownExtentSides.Size = new System.Drawing.Size(74, 20);
            this.numericUpDownExtentSides.TabIndex = 27;
            this.numericUpDownExtentSides.Value = new decimal(new int[] {
            16, 0, 0, 0});
            //
            // dataGridView1
            //
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(179,  39);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(742, 196);
            this.dataGridView1.TabIndex = 28;
            this.dataGridView1.ColumnDividerWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnDividerWidthChanged);
            this.dataGridView1.Resize += new System.EventHandler(this.dataGridView1_Resize);
            //
            // buttonFreeMemory
            //
            this.buttonFreeMemory.Location = new System.Drawing.Point(149,  322);
            this.buttonFreeMemory.Name = "buttonFreeMemory";
            this.buttonFreeMemory.Size = new System.Drawing.Size(39, 23);
            this.buttonFreeMemory.TabIndex = 30;
            this.buttonFreeMemory.Text = "&Free";
            this.buttonFreeMemory.UseVisualStyleBackColor = true;
            this.buttonFreeMemory.Click += new System.EventHandler(this.ButtonFreeMemoryClick);
            //
            // buttonFixRows
            //
            this.buttonFixRows.Location = new System.Drawing.Point(306,  10);
            this.buttonFixRows.Name = "buttonFixRows";
            this.buttonFixRows.Size = new System.Drawing.Size(75, 23);
            this.buttonFixRows.TabIndex = 31;
            this.buttonFixRows.Text = "Fix rows";
            this.buttonFixRows.UseVisualStyleBackColor = true;
            this.buttonFixRows.Click += new System.EventHandler(this.buttonFixRows_Click);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(313,  399);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(28, 13);
            this.label3.TabIndex = 32;
            this.label3.Text = "slice";
            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(313,  356);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 33;
            this.label4.Text = "display weight dB";
            //
            // pictureBox2
            //
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox2.Location = new System.Drawing.Point(829,  249);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(92, 92);
            this.pictureBox2.TabIndex = 34;
            this.pictureBox2.TabStop = false;
            //
            // textBoxSearch
            //
            this.textBoxSearch.Location = new System.Drawing.Point(616,  12);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new System.Drawing.Size(305, 20);
            this.textBoxSearch.TabIndex = 29;
            this.textBoxSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBoxSearchKeyUp);
            //
            // form1BindingSource
            //
            this.form1BindingSource.DataSource = typeof(EldaVan.Form1);
            //
            // Form1
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(933,  517);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonFixRows);
            this.Controls.Add(this.buttonFreeMemory);
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.numericUpDownExtentSides);
            this.Controls.Add(this.labelSetOK);
            this.Controls.Add(this.buttonSetLargestDim);
            this.Controls.Add(this.textBoxLargestDim);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonCreateExtent);
            this.Controls.Add(this.labelFreeMem);
            this.Controls.Add(this.buttonReadMics);
            this.Controls.Add(this.buttonLoadAbsorptionDatabase);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackBarSource_dB);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelGeneration);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.trackBarSlice);
            this.Controls.Add(this.trackBarWeight);
            this.Controls.Add(this.checkBoxMur);
            this.Controls.Add(this.buttonPrepare);
            this.Controls.Add(this.textBoxIteration);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonIterate);
            this.Controls.Add(this.buttonQuit);
            this.Controls.Add(this.buttonXML);
            this.Controls.Add(this.textBox1);
            this.Name = "Form1";
            this.Text = "cssaka";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlice)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSource_dB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtentSides)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.form1BindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonXML;
        private System.Windows.Forms.Button buttonQuit;
        private System.Windows.Forms.Button buttonIterate;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxIteration;
        private System.Windows.Forms.Button buttonPrepare;
        private System.Windows.Forms.CheckBox checkBoxMur;
        private System.Windows.Forms.TrackBar trackBarWeight;
        private System.Windows.Forms.TrackBar trackBarSlice;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Label labelGeneration;
        private System.Windows.Forms.RadioButton radioButtonX;
        private System.Windows.Forms.RadioButton radioButtonY;
        private System.Windows.Forms.RadioButton radioButtonZ;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TrackBar trackBarSource_dB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonLoadAbsorptionDatabase;
        private System.Windows.Forms.Button buttonReadMics;
        private System.Windows.Forms.Label labelFreeMem;
        private System.Windows.Forms.Button buttonCreateExtent;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxLargestDim;
        private System.Windows.Forms.Button buttonSetLargestDim;
        private System.Windows.Forms.Label labelSetOK;
        private System.Windows.Forms.NumericUpDown numericUpDownExtentSides;
        private System.Windows.Forms.DataGridView dataGridView1;
        private EldaVan.BetterTextBox textBoxSearch;
        private System.Windows.Forms.BindingSource form1BindingSource;
        private System.Windows.Forms.Button buttonFreeMemory;
        private System.Windows.Forms.Button buttonFixRows;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBox2;
    }
}
