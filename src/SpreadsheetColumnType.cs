namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Data type of a spreadsheet column. The member names are written as the cell's ss:Type
    /// and are matched exactly when read from the report config file.
    /// </summary>
    public enum SpreadsheetColumnType
    {
        /// <summary>
        /// Plain text.
        /// </summary>
        String,

        /// <summary>
        /// Numeric value.
        /// </summary>
        Number,

        /// <summary>
        /// Written as the column's TrueValue or FalseValue text.
        /// </summary>
        Boolean,

        /// <summary>
        /// Date without time.
        /// </summary>
        Date,

        /// <summary>
        /// Date with hour and minute.
        /// </summary>
        DateTime
    }
}
