using System;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// EventArgs for indicating error in runtime process.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the property that is in error state.
        /// </summary>
        private string propertyName=string.Empty;

        /// <summary>
        /// Value of the property that is in error state.
        /// </summary>
        private object propertyValue;

        /// <summary>
        /// Message that give detail about the error.
        /// </summary>
        private string message;

        /// <summary>
        /// Gets or sets the name of the property that is in error state.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            // Holds the name of the property that failed validation; it defaults to an empty
            // string.
            get { return propertyName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        /// <value>The property value.</value>
        public object PropertyValue
        {
            // Holds the value that was rejected, so a handler can show it or restore the previous
            // value.
            get { return propertyValue; }
            set { propertyValue = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            // Holds the error text describing why the value was rejected.
            get { return message; }
            set { message = value; }
        }

    }

}
