/*
 * Builds a cell model of materials from an XML file. The grid size per axis is the count of
 * distinct coordinate values. Each axis's float range runs from its smallest to its largest value.
 * Material names are collected, and the shared Cell index table is reset to their positions. Each
 * "position" element then becomes a Cell whose float coordinates are rounded to grid indices using
 * the axis minimum and step size, so the extent and ranges must be set before the cells are built.
 * FromExtentOpenSpace instead sets only an extent and leaves no cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EldaVan.Material
{
    class MaterialModel
    {
        private static readonly string[] XYZ = new[] {"x", "y", "z"};
        private Extent _extent;
        private int _cellCount;
        private Cell[] _cells;

        public string[] MaterialNames
        {
            get { return _materialNames; }
        }

        private string[] _materialNames;

        public Extent Extent
        {
            get { return _extent; }
        }

        internal Cell[] Cells
        {
            get { return _cells; }
            set { _cells = value; }
        }

        /// <summary>
        /// Counts distinct values per axis: x values 0, 0.5, 1.0 and 1.0 give an X size of 3.
        /// </summary>
        private static Extent GuessExtent(XContainer docRoot)
        {
            var retVal = new int[XYZ.Length];

            int index = 0;
            foreach (string s in XYZ)
            {
                IEnumerable<XElement> elements = docRoot.Descendants(s);
                var selected = elements.Select(e => (float)e);
                IEnumerable<float> distinct = selected.Distinct();

                retVal[index++] = distinct.Count();
            }

            return new Extent(retVal);
        }


        public MaterialModel()
        {

        }

        private static String[] GetMaterialNames(XContainer docRoot)
        {
            // Each name's index is its position in this array; repeated names appear once.
            IEnumerable<string> selected = docRoot.Descendants("material").Select(e => e.Value);
            IEnumerable<string> distinct = selected.Distinct();
            string[] retVal = distinct.ToArray();

            return retVal;
        }


        /// <summary>
        /// Open space has no cells and no material names, so both become null.
        /// </summary>
        public void FromExtentOpenSpace(Extent extent)
        {
            _extent = extent;
            _cellCount = 0;
            _cells = null;
            _materialNames = null;
        }

        private XDocument LoadXDocumentFromFile(string filename)
        {
            return XDocument.Load(filename);
        }

        public void LoadAndProcess(string filename)
        {
            XDocument doc = LoadXDocumentFromFile(filename);
            LoadAndProcessDoc(doc);
        }

        private void LoadAndProcessDoc(XDocument doc)
        {
            XElement root = doc.Root;

            // Without a root element, the model keeps its previous state.
            if (root == null)
                return;

            _extent = GuessExtent(doc.Root);

            _materialNames = GetMaterialNames(doc.Root);
            // Each load indexes its materials anew, as they stand in MaterialNames.
            Cell.MatTypes = _materialNames.ToDictionary(name => name, name => Array.IndexOf(_materialNames, name));
            _cellCount = doc.Descendants("position").Count();


            foreach (var xyz in XYZ)
            {
                // Min and Max throw InvalidOperationException if no element for this axis exists.
                var min = doc.Descendants(xyz).Min(e => (float)e);
                var max = doc.Descendants(xyz).Max(e => (float)e);

                // xyz[0] is the axis letter as a char: 'x', 'y' or 'z'.
                _extent.SetFloatRange(xyz[0], min, max);
            }

            _cells = new Cell[_cellCount];

            int index = 0;

            IEnumerable<XElement> xs = root.Descendants("position");
            foreach (XElement xElement in xs)
            {
                // Setting the default name through MaterialType adds it to the shared MatTypes at
                // the next index, even when the element names its own material.
                var cell = new Cell("default material");

                XElement materialElement = xElement.Element("material");
                if (materialElement != null)
                    cell.MaterialType = materialElement.Value;

                var p = new Point();
                for (int i = 0; i < XYZ.Length; i++)
                {
                    var coord = XYZ[i];
                    // The explicit float conversion throws if this position has no element for the
                    // axis.
                    var wavePos = (float)xElement.Element(coord) - _extent.FloatRanges[i].Min;
                    // The axis minimum was subtracted, so the offset is never negative, and adding
                    // 0.5 before truncating rounds to the nearest cell. An offset of 1.2 with a
                    // step of 0.5 gives 2.9, which is cell 2. An offset of 0 is cell 0, also on an
                    // axis with a single value, whose step is 0/0.
                    var pos = wavePos == 0 ? 0 : (int)(wavePos / _extent.GetStepSize(i) + 0.5f); //this rounds, so 0.95 -> 1

                    p[i] = pos;
                }
                cell.Position = p;

                _cells[index] = cell;
                index++;
            }
        }
    }
}
