using System;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// EventArgs for indicating the exporting process.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        /// <summary>
        /// Message that explain the exporting process.
        /// </summary>
        private string message;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            // Plain holder for the status text; it adds no formatting, so the handler receives the
            // text exactly as the sender set it.
            get { return message; }
            set { message = value; }
        }
    }
}
