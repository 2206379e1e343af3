using System.ComponentModel;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// EventArgs for a property value that is changing or has changed. A handler of the
    /// changing event sets Cancel to refuse the change.
    /// </summary>
    public class ChangeEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Name of the property that changes.
        /// </summary>
        private string propertyName = string.Empty;

        /// <summary>
        /// New value of the property.
        /// </summary>
        private object propertyValue;

        /// <summary>
        /// Gets or sets the name of the property that changes.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// Gets or sets the new property value.
        /// </summary>
        /// <value>The property value.</value>
        public object PropertyValue
        {
            get { return propertyValue; }
            set { propertyValue = value; }
        }
    }
}
