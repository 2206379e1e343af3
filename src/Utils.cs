/*
 * Builds the text pieces that Spreadsheet.GenerateWorkSheet joins into an Excel XML workbook or an
 * HTML table: the workbook header, the style block, the worksheet options, the header row and one
 * cell per value. The style block comes from a config file when one exists and from built-in
 * defaults otherwise. The class also turns column nodes from an XML config file into
 * SpreadsheetColumn objects. Rows are wrapped in <tr> tags for both outputs, and for Excel
 * CustomConvert.ToExcelText later rewrites those tags into Row elements. Cells and headers refer
 * to style IDs s22 and s24 from the style block.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using System.IO;
using System.Net;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Utility functions for Spreadsheet Control
    /// </summary>
    static class Utils
    {
        /// <summary>
        /// Gets the excel styles from spreadsheet configuration file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>The style are written in xml format.</returns>
        public static string GetExcelStyles(string fileName)
        {
            // The file's text replaces the built-in block verbatim, so it must be a complete
            // Styles element; it also needs style IDs s22 and s24, which GetColumnTag and
            // GetTableHeaderStyle refer to.
            if (!File.Exists(fileName))
                return GetDefaultExcelStyles();
            else
            {
                // Open the file to read from.
                StreamReader sr = File.OpenText(fileName);
                StringBuilder sb = new StringBuilder();
                // Each line is appended with its newline, so the text stays as it is in the file.
                string s = sr.ReadLine();
                while (s != null)
                {
                    sb.Append(s);
                    sb.Append("\n");
                    s = sr.ReadLine();
                }

                sr.Close();
                return sb.ToString();
            }
        }

        /// <summary>
        /// Built-in style block used when the style config file is missing; s22 gives the Short
        /// Date format to dates written with DateTime type, and s24 gives header cells their bold
        /// font.
        /// </summary>
        public static string GetDefaultExcelStyles()
        {
            StringBuilder sb = new StringBuilder();
            string newLineChar = "\n";
            sb.Append(" <Styles>" + newLineChar);
            sb.Append("  <Style ss:ID=\"Default\" ss:Name=\"Normal\">" + newLineChar);
            sb.Append("   <Alignment ss:Vertical=\"Bottom\"/>" + newLineChar);
            sb.Append("   <Borders/>" + newLineChar);
            sb.Append("   <Font/>" + newLineChar);
            sb.Append("   <Interior/>" + newLineChar);
            sb.Append("   <NumberFormat/>" + newLineChar);
            sb.Append("   <Protection/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append("  <Style ss:ID=\"s22\">" + newLineChar);
            sb.Append("   <NumberFormat ss:Format=\"Short Date\"/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append("  <Style ss:ID=\"s27\" ss:Name=\"Hyperlink\">" + newLineChar);
            sb.Append("   <Font ss:Color=\"#0000FF\" ss:Underline=\"Single\"/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append("  <Style ss:ID=\"s24\">" + newLineChar);
            sb.Append("   <Font x:Family=\"Swiss\" ss:Bold=\"1\"/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append("  <Style ss:ID=\"s25\">" + newLineChar);
            sb.Append("   <Font x:Family=\"Swiss\" ss:Italic=\"1\"/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append("  <Style ss:ID=\"s26\">" + newLineChar);
            sb.Append("   <Alignment ss:Horizontal=\"Center\" ss:Vertical=\"Bottom\"/>" + newLineChar);
            sb.Append("  </Style>" + newLineChar);
            sb.Append(" </Styles>" + newLineChar);
            return sb.ToString();
        }

        /// <summary>
        /// Gets the options for Excel WorkSheet.
        /// </summary>
        /// <returns>The options are written in xml format.</returns>
        public static string GetExcelWorkSheetOptions()
        {
            StringBuilder sb = new StringBuilder();
            // Declares its own excel namespace, so it does not depend on the x prefix declared on
            // the Workbook element.
            sb.Append("\n<WorksheetOptions xmlns=\"urn:schemas-microsoft-com:office:excel\">\n<Selected/>\n </WorksheetOptions>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Load the spreadsheet columnstyle from xml configuration file
        /// </summary>
        /// <param name="items">xmlElement of parent</param>
        /// <param name="columnStyles">Collection of columns</param>
        public static void CreateSpreadsheetColumn(XmlNode items,SpreadsheetColumnCollection columnStyles)
        {
            // These defaults apply to any setting the column node leaves out: width 10, empty null
            // text, Y and N, visible.
            string mapName=string.Empty;
            string headerText=string.Empty;
            int width=10;
            string nullText = "";
            string trueValue = "Y";
            string falseValue = "N";
            string name = string.Empty;
            bool visible = true;
            string dataType = string.Empty;

            // Child elements are matched by exact, case-sensitive name. Unknown elements are
            // ignored, and a repeated element overwrites the earlier value.
            foreach (XmlNode item in items)
            {
                switch (item.Name)
                {
                    case "MappingName":
                        mapName = item.InnerText;
                        break;
                    case "HeaderText":
                        headerText = item.InnerText;
                        break;
                    case "Width":
                        // Non-numeric text such as "10pt" throws here; the exception propagates
                        // out of Spreadsheet.InitializeReportColumns, and the columns already
                        // added stay in the collection.
                        width = Convert.ToInt32(item.InnerText);
                        break;
                    case "NullText":
                        nullText = item.InnerText;
                        break;
                    case "TrueValue":
                        trueValue = item.InnerText;
                        break;
                    case "FalseValue":
                        falseValue = item.InnerText;
                        break;
                    case "Name":
                        name = item.InnerText;
                        break;
                    case "Visible":
                        // Accepts "True" or "False" in any letter case; other text, such as "1" or
                        // "Y", throws.
                        visible = Convert.ToBoolean(item.InnerText);
                        break;
                    case "DataType":
                        dataType = item.InnerText;
                        break;
                }
            }

            // A node with no MappingName, or an empty one, adds no column and raises no error.
            if (mapName.Length == 0)
                return;
            if (name.Length == 0)
                name = columnStyles.GetNewId();
            SpreadsheetColumn col=new SpreadsheetColumn();
            col.HeaderText = headerText;
            col.MappingName = mapName;
            col.Width = width;
            col.NullText = nullText;
            col.TrueValue = trueValue;
            col.FalseValue = falseValue;
            // col is new and not yet in columnStyles, so its Container is null and the Name setter
            // skips the duplicate check.
            col.Name = name;
            col.Visible = visible;
            // Without a DataType element, dataType stays empty and matches no enum member, so
            // GetColumnType throws before the column is added.
            col.DataType = GetColumnType(dataType);
            columnStyles.Add(col);

        }
        /// <summary>
        /// Convert the type enum from string
        /// </summary>
        /// <param name="typeName">name of the type member</param>
        /// <returns>Instance of enum type that requested</returns>
        public static SpreadsheetColumnType GetColumnType(string typeName)
        {
            // ToEnum compares field names exactly, so the text must match a member name in the
            // same letter case, such as "Number"; any other text throws.
            return ((SpreadsheetColumnType)CustomConvert.ToEnum(typeof(SpreadsheetColumnType),typeName));
        }

        /// <summary>
        /// Gets the HTML style.
        /// </summary>
        public static string GetHtmlStyle()
        {
            // Header cells draw their left, top and bottom borders, data cells their left and
            // bottom, and the table its right one, so neighbouring cells never draw the same edge
            // twice.
            string style=@"
			<style>
				.ColHeaderBorder
				{
					border-left:1px solid #999999 ;
					border-top:1px solid #999999 ;
					border-bottom:1px solid #999999 ;
					font-family:verdana,arial; 
					font-size:12px;
					font-color:black;
					font-weight:bold;
				}
				.ColDataBorder
				{
					border-left:1px solid #999999 ;
					border-bottom:1px solid #999999 ;
					font-family:verdana,arial; 
					font-size:12px;
					font-color:black;
				}
				.TableBorder
				{
					border-right:1px solid #999999 ;
					font-family:verdana,arial; 
					font-size:12px;
					font-color:black;
				}
			</style>";
			return style;
        }

        public static string GetExcelHeader()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>\n");
            sb.Append("<?mso-application progid=\"Excel.Sheet\"?>\n");
            // The Workbook element is left open here; GenerateWorkSheet closes it after the
            // worksheet. The ss, x and o prefixes declared here are used by attributes written
            // elsewhere, such as ss:Type and x:Family.
            sb.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" ");
            sb.Append("xmlns:o=\"urn:schemas-microsoft-com:office:office\" ");
            sb.Append("xmlns:x=\"urn:schemas-microsoft-com:office:excel\" ");
            sb.Append("xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\" ");
            sb.Append("xmlns:html=\"http://www.w3.org/TR/REC-html40\">\n");

            sb.Append("<DocumentProperties xmlns=\"urn:schemas-microsoft-com:office:office\">");
            sb.Append("<Author>Report Author (author@mail.example)</Author>");
            sb.Append("</DocumentProperties>");

            sb.Append("<ExcelWorkbook xmlns=\"urn:schemas-microsoft-com:office:excel\">\n");
            sb.Append("<ProtectStructure>False</ProtectStructure>\n");
            sb.Append("<ProtectWindows>False</ProtectWindows>\n");
            sb.Append("</ExcelWorkbook>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Formats the column value depending on the the type of the column
        /// </summary>
        /// <param name="data">data of the column</param>
        /// <param name="mapColumn">instance of the column</param>
        /// <param name="outputType">type of output</param>
        /// <param name="dateSeperator">seperator for date filed</param>
        /// <param name="exportDateAsString">whether dates are written as text</param>
        /// <returns>The cell markup of the column value.</returns>
        public static string GetColumnTag(object data, SpreadsheetColumn mapColumn, OutputType outputType, string dateSeperator, bool exportDateAsString)
        {
            string sData = string.Empty;
            // The enum member's name becomes the ss:Type value, for example Number or String; the
            // branches below may replace it.
            string type = mapColumn.DataType.ToString();
            string text = string.Empty;

            // A hidden column yields no cell at all. GetTableHeaderStyle skips hidden columns too,
            // so each cell stays under its own header.
            if (!mapColumn.Visible)
                return String.Empty;

            if (Convert.IsDBNull(data))
                sData = mapColumn.NullText;
            else
                sData = data.ToString();

            // Text made only of dashes and spaces counts as empty, so "- -" becomes ""; a NullText
            // of that form is blanked as well.
            if (sData.Length > 0 && Utils.IsEmptyData(sData))
                sData = string.Empty;

            switch (mapColumn.DataType)
            {
                case SpreadsheetColumnType.Boolean:
                    // DBNull is passed on as it is, so ToBoolean returns NullText. Otherwise the
                    // string is parsed, and since only True or False parse, a value such as "1" is
                    // written unchanged. The cell is always text.
                    sData = CustomConvert.ToBoolean(Convert.IsDBNull(data) ? data : sData, mapColumn);
                    type = SpreadsheetColumnType.String.ToString();
                    break;
                case SpreadsheetColumnType.Date:
                    // Gives zero-padded day-month-year for HTML and year-month-day for Excel,
                    // joined by dateSeperator. It returns "" when the text does not parse as a
                    // date.
                    sData = CustomConvert.ToDate(Convert.IsDBNull(data) ? data : sData, mapColumn, dateSeperator, outputType);
                    if (exportDateAsString)
                    {

                        type = SpreadsheetColumnType.String.ToString();
                    }
                    else
                    {
                        // Instead of String, the cell gets ss:Type DateTime with the s22 Short
                        // Date style.
                        text = "ss:StyleID=\"s22\"";
                        type = SpreadsheetColumnType.DateTime.ToString();
                    }
                    break;
                case SpreadsheetColumnType.DateTime:
                    // Appends the hour and minute, unpadded and joined by "h", so hour 9 and
                    // minute 5 give "9h5"; the cell is always written as text.
                    sData = CustomConvert.ToDateTime(Convert.IsDBNull(data) ? data : sData, mapColumn, dateSeperator);
                    type = SpreadsheetColumnType.String.ToString();
                    break;
                case SpreadsheetColumnType.Number:
                    // Only HTML gets the right alignment; Excel cells keep the Number type taken
                    // from DataType.
                    if (outputType == OutputType.Html)
                        text = "align='right'";
                    break;

            }
            //any Empty value is treated as string
            if (sData.Length == 0)
                type = SpreadsheetColumnType.String.ToString();

            // Encoding after every conversion stops <, > and & from breaking the markup; for
            // example, "a<b" becomes "a&lt;b".
            sData = WebUtility.HtmlEncode(sData);

            string sRet = string.Empty;
            switch (outputType)
            {
                case OutputType.Html:
                    // The trailing &nbsp; keeps empty cells from collapsing, so their borders are
                    // still drawn.
                    sRet = "<td class='ColDataBorder' " + text + ">" + sData + "&nbsp;</td>";
                    break;
                case OutputType.Excel:
                    // text sits inside the Cell tag, where for Excel it holds either the s22 style
                    // attribute or nothing.
                    sRet = "<Cell " + text + "><Data ss:Type=\"" + type + "\">" + sData + "</Data></Cell>";
                    break;
            }
            return sRet;
        }

        /// <summary>
        /// Treats null, empty, or text made only of '-' and ' ' as empty. "--" and " - " are empty,
        /// "-5" is not, and tabs are not removed.
        /// </summary>
        public static bool IsEmptyData(string data)
        {
            if (data == null)
                return true;
            if (data.Length == 0)
                return true;
            string tempData = data.Replace("-", "");
            tempData = tempData.Replace(" ", "");
            if (tempData.Length == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the column header string
        /// </summary>
        /// <param name="columnStyles">column collection</param>
        /// <param name="outputType">output type</param>
        /// <param name="dataView">source data</param>
        /// <param name="generateAutoColumn">whether the columns are taken from the source data</param>
        /// <returns>The header markup.</returns>
        public static string GetTableHeaderStyle(SpreadsheetColumnCollection columnStyles,OutputType outputType,DataView dataView,bool generateAutoColumn)
        {
            StringBuilder sb = new StringBuilder();
            string sColumn;
            int index = 1;

            // With no configured columns, the source table's own column names form the header in
            // table order, and no Column width elements are written.
            if (generateAutoColumn)
            {
                sb.Append("<tr>");
                foreach (DataColumn col in dataView.Table.Columns)
                {
                    sColumn = string.Empty;
                    switch (outputType)
                    {
                        case OutputType.Html:
                            sColumn = "<td class='ColHeaderBorder'>" + WebUtility.HtmlEncode(col.ColumnName) + "</td>";
                            break;
                        case OutputType.Excel:
                            // s24 is the bold header style, and column names are encoded in the
                            // same way as cell data.
                            sColumn = "<Cell ss:StyleID=\"s24\"><Data ss:Type=\"String\">" + WebUtility.HtmlEncode(col.ColumnName) + "</Data></Cell>";
                            break;
                    }
                    sb.Append(sColumn);
                }
                sb.Append("</tr>");
                return sb.ToString();
            }



            // Writes one Column element per visible column, ahead of the header row. index counts
            // visible columns only: if the first of three columns is hidden, the other two get
            // indexes 1 and 2, matching the cells GetColumnTag writes.
            foreach (SpreadsheetColumn col in columnStyles)
            {
                if (col.Visible)
                {
                    
                    string sColumnWidth = "<Column ss:Index=\"" + index + "\" ss:Width=\"" + col.Width + "\"/>";
                  
			        index++;
                    sb.Append(sColumnWidth + "\n");
                }
            }
            
            // Uses <tr> like the data rows, and ToExcelText rewrites it for Excel. The header
            // cells follow the same order and visibility as the data cells.
            sb.Append("<tr>");
            foreach (SpreadsheetColumn col in columnStyles)
            {
                if (col.Visible)
                {
                    sColumn = string.Empty;
                    switch (outputType)
                    {
                        case OutputType.Html:
                            // Each HTML header cell gets its own width in points;
                            // GetTotalColumnWidth sums these widths over the same visible columns
                            // to size the table.
                            sColumn = "<td class='ColHeaderBorder' style='width:" + col.Width + "pt' >" + WebUtility.HtmlEncode(col.HeaderText) + "</td>";
                            break;
                        case OutputType.Excel:
                            sColumn = "<Cell ss:StyleID=\"s24\"><Data ss:Type=\"String\">" + WebUtility.HtmlEncode(col.HeaderText) + "</Data></Cell>";
                            break;
                    }
                    sb.Append(sColumn);
                }
            }

            sb.Append("</tr>");
            return sb.ToString();
        }

    }
}
