using System.Collections.Generic;

namespace EldaVan.Material
{
    class Cell
    {
        private Point _position;
        private string _materialType;


        internal Point Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// This property returns the material name. As we
        /// store this in the model as a character, the
        /// corresponding code with 1 subtracted is the index of the
        /// corresponding element in the array of all string names.
        /// See also the member MatTypes.
        /// </summary>
        public string MaterialType
        {
            get { return _materialType; }
            set
            {
                _materialType = value;
                // Setting null throws from ContainsKey.
                if (!MatTypes.ContainsKey(_materialType))
                {
                    MatTypes[_materialType] = MatTypes.Count;
                }
            }
        }

        /// <summary>
        /// This property returns the index of the material in the array
        /// of all string names.
        /// </summary>
        public int MaterialIndex
        {
            get { return MatTypes[_materialType]; }
        }

        /// <summary>
        /// This property returns a byte so that it can be used directly
        /// in xml files etc. The other properties return an index, which is convenient
        /// in the UI, but useless as a value in a displayable xml file.
        /// </summary>
        public byte MaterialByte
        {
            // Adding 1 keeps 0 free of any material. Beyond 255 materials the unchecked cast
            // wraps, so index 255 gives 0.
            get { return (byte)(MaterialIndex + 1); }
        }

        /// <summary>
        /// This is static, so indices are shared by every cell in the process. Each XML load starts
        /// it from the model's MaterialNames, and a name set later is added at the end.
        /// </summary>
        internal static Dictionary<string, int> MatTypes = new Dictionary<string, int>();

        public Cell(int x, int y, int z, string materialType)
        {
            _position = new Point(x, y, z);
            MaterialType = materialType;

        }

        public Cell(string materialType) : this(0, 0, 0, materialType)
        {

        }
    }
}
