namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Kind of file that a spreadsheet is exported to.
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// HTML table, written to a .htm file.
        /// </summary>
        Html,

        /// <summary>
        /// Excel XML workbook, written to a .xml file.
        /// </summary>
        Excel
    }
}
