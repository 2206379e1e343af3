namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Field names known to the designer, offered as the values of a column's MappingName.
    /// </summary>
    public static class GlobalFields
    {
        /// <summary>
        /// Known field names; empty until a caller sets them.
        /// </summary>
        private static string[] listOfFields = new string[0];

        /// <summary>
        /// Gets or sets the known field names.
        /// </summary>
        /// <value>The list of fields.</value>
        public static string[] ListOfFields
        {
            get { return listOfFields; }
            set { listOfFields = value; }
        }
    }
}
