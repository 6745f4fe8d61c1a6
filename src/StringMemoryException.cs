/*
 * An exception type that StringMemory throws when a write's acknowledgement carries a different id
 * from the one sent; it has the usual message, inner-exception and serialization constructors.
 */
namespace Helpers.Extensions {
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class StringMemoryException : Exception {

        #region Constructor

        public StringMemoryException() {
        }

        public StringMemoryException(string message)
            : base(message) {
        }

        public StringMemoryException(string message, Exception inner) : base(message, inner) { }

        protected StringMemoryException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion
        
    }

}
