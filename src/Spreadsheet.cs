using System;
using System.Text;
using System.Data;
using System.IO;
using System.Net;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Spreadsheet is a class whose instance of object can create Excel worksheet from a source Dataview with the columns 
    /// settings of SpreadsheetColumnCollection
    /// </summary>
    /// <remarks>
    ///     
    ///     Usage:
    ///     1. Create an instance of Spreadsheet class.
    ///     2. Create a DataView , populate it with datas, set to the datasource property. 
    ///     3. Call GenerateWorkSheet with type of Excel. 
    ///     4. Call Preview. 
    /// </remarks>
    public class Spreadsheet
    {
        /// <summary>
        /// Constant number that indicates the given file cannot be found.
        /// </summary>
        private const int ERROR_FILE_NOT_FOUND = 2;

        /// <summary>
        /// Constant number that indicates the the given file has no printing permission.
        /// </summary>
        private const int ERROR_ACCESS_DENIED = 5;

        /// <summary>
        /// Spreadsheet column collection.
        /// </summary>
        private SpreadsheetColumnCollection columnStyles = new SpreadsheetColumnCollection();

        /// <summary>
        /// Styles that can be imported from configuration file.
        /// </summary>
        private string styleConfigFile = "SpreadsheetStyles.config";

        /// <summary>
        /// Date Seperator.
        /// </summary>
        private string dateSeperator = "-";

        /// <summary>
        /// Data that provides reference of export data.
        /// </summary>
        private DataView dataView;

        /// <summary>
        /// Name of returning WorkSheet.
        /// </summary>
        private string sheetName = "WorksSeet1";

        /// <summary>
        /// Path of the exporting WorkSheet.
        /// </summary>
        private string exportFile = "TestExcel";


        /// <summary>
        /// Report output type
        /// </summary>
        private OutputType outputType = OutputType.Excel;

        /// <summary>
        /// When true, Date columns are written as String cells; when false, they are written as
        /// DateTime cells with style s22.
        /// </summary>
        private bool exportDateAsString = true;



        public Spreadsheet()
        {
        }

        public bool ExportDateAsString
        {
            get { return exportDateAsString; }
            set { exportDateAsString = value; }
        }
        
        private bool generateAutoColumn;
        public bool GenerateAutoColumn
        {
            get { return generateAutoColumn; }
            set { generateAutoColumn = value; }
        }

        /// <summary>
        /// Handler for do something on progress
        /// </summary>
        public event EventHandler<StatusEventArgs> OnProgress;

        /// <summary>
        /// Handler for do something on error
        /// </summary>
        public event EventHandler<StatusEventArgs> OnError;

        /// <summary>
        /// Handler for do something on finish
        /// </summary>
        public event EventHandler<StatusEventArgs> OnFinish;

        /// <summary>
        /// Determines the output type for spreadsheet
        /// </summary>
        public OutputType OutputType
        {
            get { return outputType; }
        }

        /// <summary>
        /// Gets or sets the date seperator.
        /// </summary>
        /// <value>The date seperator.</value>
        public string DateSeperator
        {
            get { return dateSeperator; }
            set { dateSeperator = value; }
        }


        /// <summary>
        /// Gets or sets the name of the style config file.
        /// </summary>
        /// <value>The name of the style config file.</value>
        public string StyleConfigFile
        {
            get { return styleConfigFile; }
            set { styleConfigFile = value; }
        }


        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public DataView DataSource
        {
            get { return dataView; }
            set { dataView = value; }
        }

        /// <summary>
        /// Gets the column styles.
        /// </summary>
        /// <value>The column styles.</value>
        public SpreadsheetColumnCollection ColumnStyles
        {
            get { return columnStyles; }
        }

        /// <summary>
        /// Calculates the total column width.
        /// </summary>
        private int GetTotalColumnWidth()
        {
            // Only visible columns count toward the total, e.g. visible widths 10 and 30 plus a
            // hidden 50 give a total of 40.
            int tot = 0;
            foreach (SpreadsheetColumn col in columnStyles)
            {
                if(col.Visible)
                    tot += col.Width;                
            }
            return tot;
        }

        /// <summary>
        /// Generates the work sheet.
        /// </summary>
        public void GenerateWorkSheet(OutputType type)
        {
            // Automatic columns are switched on whenever the collection is empty, which overrides
            // any value set through GenerateAutoColumn.
            generateAutoColumn = columnStyles.Count == 0;

            outputType = type;
            if (OnProgress != null)
            {
                StatusEventArgs e = new StatusEventArgs();
                e.Message = "Start Generating " + DateTime.Now.ToString();
                OnProgress(this, e);
            }

            StringBuilder sb = new StringBuilder();
            string cData = string.Empty;

            switch (outputType)
            {
                case OutputType.Excel : 
                    sb.Append(Utils.GetExcelHeader()); 
                    break;
            }
            //Styles
            sb.Append(Utils.GetExcelStyles(styleConfigFile));
            //WorkSheet Options
            sb.Append(Utils.GetExcelWorkSheetOptions());

            sb.Append("<Worksheet ss:Name=\"" + WebUtility.HtmlEncode(sheetName) + "\">");
            
            switch (outputType)
            {
                case OutputType.Html : 
                    sb.Append(Utils.GetHtmlStyle());
                    sb.Append("<Table class='TableBorder' border=0 cellspacing=0 style='width:" + this.GetTotalColumnWidth() + "pt'>");
                    break;
                case OutputType.Excel : 
                    sb.Append("<Table>"); 
                    break;
            }          
          

            // Passes the property value, which at this point equals the generateAutoColumn field
            // that was just computed.
            sb.Append(Utils.GetTableHeaderStyle(columnStyles, outputType, dataView, GenerateAutoColumn));

            foreach (DataRowView row in dataView)
            {
                sb.Append("<tr>");
                if (!generateAutoColumn)
                {
                    // Each MappingName must exist in the data view, otherwise the row indexer
                    // throws. Hidden columns return an empty string from GetColumnTag and so emit
                    // nothing.
                    foreach (SpreadsheetColumn col in columnStyles)
                    {
                            cData = Utils.GetColumnTag(row[col.MappingName], col, outputType, dateSeperator, exportDateAsString);
                            sb.Append(cData);
                    }
                }                
                else
                {
                    foreach (DataColumn col in dataView.Table.Columns)
                    {
                        cData = string.Empty;
                        if (!Convert.IsDBNull(row[col.ColumnName]))
                            cData = WebUtility.HtmlEncode(row[col.ColumnName].ToString());

                        switch (outputType)
                        {
                            case OutputType.Html:
                                cData = "<td class='ColDataBorder'>" + cData + "&nbsp;</td>"; 
                                break;
                            case OutputType.Excel:
                                // For Excel, these plain td and tr tags are rewritten into Cell
                                // and Row elements by ToExcelText just before writing.
                                cData = "<td>" + cData + "</td>";
                                break;
                        }

                        sb.Append(cData);                        

                    }
                }
                sb.Append("</tr>");
            }

            sb.Append("</Table>");
            sb.Append("</Worksheet>");
            sb.Append("</Workbook>\n");

            if (OnProgress != null)
            {
                StatusEventArgs e = new StatusEventArgs();
                e.Message = "Finished  " + DateTime.Now.ToString();
                OnProgress(this, e);
            }

            bool exported = false;
            try
            {
                string filePath = GetOutputFileName();
                // Deleting the old file first makes the append-mode writer start from an empty
                // file.
                File.Delete(filePath);
                // The file is written as UTF-16, matching the plain xml declaration, which has no
                // encoding attribute.
                using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.Unicode))
                {
                    switch (outputType)
                    {
                        case OutputType.Html :
                            sw.Write(sb.ToString());
                            break;
                        case OutputType.Excel :
                            sw.Write(CustomConvert.ToExcelText(sb.ToString()));
                            break;
                    }
                }
                exported = true;
            }
            catch (Exception ex)
            {
                // A write failure is reported through OnError, and OnFinish still fires
                // afterwards with a message that tells the export failed.
                if (OnError != null)
                {
                    StatusEventArgs e = new StatusEventArgs();
                    e.Message = ex.ToString();
                    OnError(this, e);
                }
            }
            if (OnFinish != null)
            {
                StatusEventArgs e = new StatusEventArgs();
                e.Message = exported ? "Data Exported Successfully." : "Data Export Failed.";
                OnFinish(this, e);
            }
        }


        public void Preview()
        {
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            try
            {
                //This may throw out invalid application not available exception.

                proc.StartInfo.FileName = GetOutputFileName();
                // The file opens in whatever program the shell associates with its extension (.xml
                // or .htm).
                proc.StartInfo.Verb = "Open";
                proc.Start();
            }
            catch (System.ComponentModel.Win32Exception err)
            {
                // The file-not-found and access-denied errors get a hint; any other Win32 error is
                // reported with its own message.
                if (err.NativeErrorCode == ERROR_FILE_NOT_FOUND)
                {
                    if (OnError != null)
                    {
                        StatusEventArgs e = new StatusEventArgs();
                        e.Message = err.Message + ". Check the path.";
                        OnError(this, e);

                    }
                }
                else
                    if (err.NativeErrorCode == ERROR_ACCESS_DENIED)
                {
                    if (OnError != null)
                    {
                        StatusEventArgs e = new StatusEventArgs();
                        e.Message = err.Message + ". You do not have permission to print this file.";
                        OnError(this, e);
                    }
                }
                else if (OnError != null)
                {
                    StatusEventArgs e = new StatusEventArgs();
                    e.Message = err.Message;
                    OnError(this, e);
                }

            }            

        }

        /// <summary>
        /// Gets or sets the name of the sheet.
        /// </summary>
        /// <value>The name of the sheet.</value>
        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }

        /// <summary>
        /// Gets or sets the export file.
        /// </summary>
        /// <value>The export file.</value>
        public string ExportFile
        {
            get
            {
                // The extension depends on the current output type, so the value can change after
                // GenerateWorkSheet switches the type.
                return GetOutputFileName();
            }
            set
            {
                exportFile = value;
            }
        }

        /// <summary>
        /// Get WorkSheet file name based on the output type.
        /// </summary>
        /// <returns>Full qualified name of the output file</returns>
        private string GetOutputFileName()
        {
            string filePath = exportFile;
            switch (outputType)
            {
                case OutputType.Html:
                    filePath = filePath + ".htm";
                    break;
                case OutputType.Excel :
                    filePath = filePath + ".xml";
                    break;
            }
            return filePath;
        }


        /// <summary>
        /// Loads the definition of the columns from xml config file
        /// </summary>
        /// <param name="configFile">file path</param>
        /// <param name="reportId">report type identifier</param>
        public void InitializeReportColumns(string configFile, string reportId)
        {
            // The existing columns are cleared first, so a missing file or an unknown report id
            // leaves the collection empty, which turns on automatic columns.
            columnStyles.Clear();
            if (!File.Exists(configFile))
                return;
            
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(configFile);
            // Only the first element with the report id tag is used; each of its child elements
            // defines one column.
            System.Xml.XmlNodeList reports=doc.GetElementsByTagName(reportId);
            if (reports.Count == 0)
                return;
            foreach (System.Xml.XmlNode column in reports.Item(0))
            {
                    Utils.CreateSpreadsheetColumn(column, columnStyles);
            }
        }
    }
}
