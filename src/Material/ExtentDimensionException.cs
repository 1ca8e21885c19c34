using System;

namespace EldaVan.Material {

    /// <summary>
    /// Thrown when dimensions doesn't match.
    /// </summary>
    class ExtentDimensionException : Exception {
        public ExtentDimensionException(string message) {
            Message = message;
        }
        /// <summary>
        /// This hides Exception.Message, so code that reads the exception through a base reference
        /// does not see this text.
        /// </summary>
        public new string Message { get; private set; }
    }
}
