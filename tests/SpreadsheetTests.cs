/*
 * The tests build a two-row order view, export it through Spreadsheet as Excel XML and as HTML,
 * and check the written text, the parsed workbook and the raised events. NewSheet routes OnError
 * into a per-test list and points StyleConfigFile at a file that does not exist, so the built-in
 * styles apply unless a test writes that file. DefinedSheet adds six column definitions, one
 * hidden and two on the same field. Generate exports, then reads the file back. Later tests cover
 * the report config reader, the column Name checks and the MappingName converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Xml;
using Lannerio.ReportDesigner;
using Xunit;

namespace Lannerio.ReportDesigner.Tests
{
    /// <summary>
    /// One test a job of the spreadsheet export, then the error paths that the jobs rest on.
    /// </summary>
    public class SpreadsheetTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own fresh temp
        /// directory and never reads another test's files.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Collects OnError messages from sheets made by NewSheet; tests either assert it stays
        /// empty or inspect its entries by position.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        /// <summary>
        /// Row one needs &amp;, &lt; and &gt; escaped and has a time of 9:07. Row two has DBNull in
        /// every typed column and "- -" as customer, which the Excel test expects to come out as an
        /// empty cell.
        /// </summary>
        private static DataView Orders()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Paid", typeof(bool));
            table.Columns.Add("Ordered", typeof(DateTime));
            table.Rows.Add(7, "Smith & <Sons>", true, new DateTime(2024, 3, 5, 9, 7, 0));
            table.Rows.Add(DBNull.Value, "- -", DBNull.Value, DBNull.Value);
            return table.DefaultView;
        }

        /// <summary>
        /// Name is derived from the mapping name, so both "Ordered" columns of DefinedSheet get the
        /// same Name.
        /// </summary>
        private static SpreadsheetColumn Column(string mappingName, SpreadsheetColumnType type, int width)
        {
            SpreadsheetColumn col = new SpreadsheetColumn();
            col.MappingName = mappingName;
            col.HeaderText = mappingName + " head";
            col.DataType = type;
            col.Width = width;
            col.Name = mappingName + "Col";
            return col;
        }

        /// <summary>
        /// ExportFile has no extension; the export adds .xml or .htm, as the EndsWith assertions
        /// show.
        /// </summary>
        private Spreadsheet NewSheet()
        {
            Spreadsheet sheet = new Spreadsheet();
            sheet.DataSource = Orders();
            sheet.ExportFile = Path.Combine(dir, "orders");
            sheet.StyleConfigFile = Path.Combine(dir, "none.config");
            sheet.OnError += (s, e) => errors.Add(e.Message);
            return sheet;
        }

        /// <summary>
        /// Visible widths sum to 30+80+20+40+50 = 220, the width the HTML test expects; the hidden
        /// 500 is left out.
        /// </summary>
        private Spreadsheet DefinedSheet()
        {
            Spreadsheet sheet = NewSheet();
            sheet.ColumnStyles.Add(Column("Id", SpreadsheetColumnType.Number, 30));
            sheet.ColumnStyles.Add(Column("Customer", SpreadsheetColumnType.String, 80));
            SpreadsheetColumn paid = Column("Paid", SpreadsheetColumnType.Boolean, 20);
            paid.NullText = "n/a";
            sheet.ColumnStyles.Add(paid);
            sheet.ColumnStyles.Add(Column("Ordered", SpreadsheetColumnType.Date, 40));
            sheet.ColumnStyles.Add(Column("Ordered", SpreadsheetColumnType.DateTime, 50));
            SpreadsheetColumn hidden = Column("Customer", SpreadsheetColumnType.String, 500);
            hidden.Name = "Hidden";
            hidden.Visible = false;
            sheet.ColumnStyles.Add(hidden);
            return sheet;
        }

        /// <summary>
        /// ExportFile is read after the export because the export has changed its extension.
        /// </summary>
        private static string Generate(Spreadsheet sheet, OutputType type)
        {
            sheet.GenerateWorkSheet(type);
            return File.ReadAllText(sheet.ExportFile);
        }

        [Fact]
        public void ExcelWorkbookHasTypedCellsOfTheVisibleColumns()
        {
            Spreadsheet sheet = DefinedSheet();
            string text = Generate(sheet, OutputType.Excel);

            Assert.EndsWith("orders.xml", sheet.ExportFile);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
            // Five of the six definitions are visible. The fifth Column carries Index 5 because
            // the hidden one comes last.
            Assert.Equal(5, doc.SelectNodes("//ss:Column", ns).Count);
            Assert.Equal("5", doc.SelectSingleNode("//ss:Column[5]/@ss:Index", ns).Value);
            // One header row plus the two data rows.
            Assert.Equal(3, doc.SelectNodes("//ss:Row", ns).Count);
            Assert.Contains("<Cell ss:StyleID=\"s24\"><Data ss:Type=\"String\">Id head</Data></Cell>", text);
            // Row one traced: Number stays Number; true gives Y; the Date column is text
            // "2024-03-05"; the DateTime column gives day-month-year with unpadded hour and
            // minute, 9:07 becoming "9h7".
            Assert.Contains("<Cell ><Data ss:Type=\"Number\">7</Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\">Smith &amp; &lt;Sons&gt;</Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\">Y</Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\">2024-03-05</Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\">05-03-2024 9h7</Data></Cell></Row>", text);
            // DBNull gives the NullText, also in a Boolean column; dashes and spaces give an empty cell.
            Assert.Contains("<Cell ><Data ss:Type=\"String\"></Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\"></Data></Cell>"
                + "<Cell ><Data ss:Type=\"String\">n/a</Data></Cell>", text);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Turning ExportDateAsString off makes only the Date column a styled DateTime cell; the
        /// "/" separator replaces "-" in both date formats, while the DateTime column stays text.
        /// </summary>
        [Fact]
        public void ExcelDateColumnIsDateTimeCellUnlessExportedAsString()
        {
            Spreadsheet sheet = DefinedSheet();
            sheet.ExportDateAsString = false;
            sheet.DateSeperator = "/";
            string text = Generate(sheet, OutputType.Excel);

            Assert.Contains("<Cell ss:StyleID=\"s22\"><Data ss:Type=\"DateTime\">2024/03/05</Data></Cell>", text);
            Assert.Contains("<Data ss:Type=\"String\">05/03/2024 9h7</Data>", text);
        }

        /// <summary>
        /// HTML uses day-month-year for the Date column, right-aligns the Number column and ends
        /// every data cell with a non-breaking space.
        /// </summary>
        [Fact]
        public void HtmlTableIsAsWideAsTheVisibleColumns()
        {
            Spreadsheet sheet = DefinedSheet();
            string text = Generate(sheet, OutputType.Html);

            Assert.EndsWith("orders.htm", sheet.ExportFile);
            Assert.Contains(".ColHeaderBorder", text);
            Assert.Contains("<Table class='TableBorder' border=0 cellspacing=0 style='width:220pt'>", text);
            Assert.Contains("<td class='ColHeaderBorder' style='width:80pt' >Customer head</td>", text);
            Assert.Contains("<tr><td class='ColDataBorder' align='right'>7&nbsp;</td>"
                + "<td class='ColDataBorder' >Smith &amp; &lt;Sons&gt;&nbsp;</td>"
                + "<td class='ColDataBorder' >Y&nbsp;</td>"
                + "<td class='ColDataBorder' >05-03-2024&nbsp;</td>", text);
        }

        /// <summary>
        /// With no definitions every table column is exported under its own name, always as
        /// unstyled String cells, with no Column elements and no width on the HTML cells.
        /// </summary>
        [Fact]
        public void WithoutColumnsEveryTableColumnIsExportedAsText()
        {
            Spreadsheet sheet = NewSheet();
            string excel = Generate(sheet, OutputType.Excel);
            string html = Generate(sheet, OutputType.Html);

            Assert.Contains("<Cell ss:StyleID=\"s24\"><Data ss:Type=\"String\">Ordered</Data></Cell>", excel);
            Assert.Contains("<Cell><Data ss:Type=\"String\">7</Data></Cell>\n<Cell><Data ss:Type=\"String\">Smith &amp; &lt;Sons&gt;</Data></Cell>", excel);
            Assert.DoesNotContain("<Column ", excel);
            Assert.Contains("<td class='ColHeaderBorder'>Paid</td>", html);
            Assert.Contains("<td class='ColDataBorder'>Smith &amp; &lt;Sons&gt;&nbsp;</td>", html);
        }

        /// <summary>
        /// The Other report is ignored and the Col without MappingName is dropped, leaving two
        /// columns.
        /// </summary>
        [Fact]
        public void ReportConfigDefinesTheColumns()
        {
            string config = Path.Combine(dir, "Report.config");
            File.WriteAllText(config,
                "<Reports><Other><Col><MappingName>Id</MappingName></Col></Other>"
                + "<Orders>"
                + "<Col><MappingName>Customer</MappingName><HeaderText>Who</HeaderText><Width>70</Width>"
                + "<NullText>-</NullText><TrueValue>yes</TrueValue><FalseValue>no</FalseValue>"
                + "<Name>Column1</Name><Visible>false</Visible><DataType>Boolean</DataType></Col>"
                + "<Col><HeaderText>No mapping</HeaderText><DataType>String</DataType></Col>"
                + "<Col><MappingName>Id</MappingName><DataType>Number</DataType></Col>"
                + "</Orders></Reports>");
            Spreadsheet sheet = NewSheet();
            sheet.InitializeReportColumns(config, "Orders");

            Assert.Equal(2, sheet.ColumnStyles.Count);
            SpreadsheetColumn first = sheet.ColumnStyles[0];
            Assert.Equal(new object[] { "Customer", "Who", 70, "-", "yes", "no", "Column1", false, SpreadsheetColumnType.Boolean },
                new object[] { first.MappingName, first.HeaderText, first.Width, first.NullText, first.TrueValue, first.FalseValue, first.Name, first.Visible, first.DataType });
            SpreadsheetColumn second = sheet.ColumnStyles[1];
            Assert.Equal(SpreadsheetColumnType.Number, second.DataType);
            // The second Col has no Name, so one is generated that differs from Column1.
            Assert.NotEqual("", second.Name);
            Assert.NotEqual(first.Name, second.Name);
            // The hidden first column is skipped, so Id is numbered 1; it had no Width and comes
            // out as 10.
            Assert.Contains("<Column ss:Index=\"1\" ss:Width=\"10\"/>\n<Row ", Generate(sheet, OutputType.Excel));
        }

        /// <summary>
        /// Loading a report that the file lacks empties the six columns of DefinedSheet.
        /// </summary>
        [Fact]
        public void MissingConfigOrReportLeavesNoColumnsAndExportsAutomatically()
        {
            string config = Path.Combine(dir, "Report.config");
            File.WriteAllText(config, "<Reports><Orders><Col><MappingName>Id</MappingName><DataType>Number</DataType></Col></Orders></Reports>");
            Spreadsheet sheet = DefinedSheet();
            sheet.InitializeReportColumns(config, "Invoices");
            Assert.Empty(sheet.ColumnStyles);

            // Loading Orders first shows that a missing file also clears columns already loaded,
            // after which HTML falls back to the table's own column names.
            sheet.InitializeReportColumns(config, "Orders");
            sheet.InitializeReportColumns(Path.Combine(dir, "missing.config"), "Orders");
            Assert.Empty(sheet.ColumnStyles);
            Assert.Contains("<td class='ColHeaderBorder'>Customer</td>", Generate(sheet, OutputType.Html));
        }

        /// <summary>
        /// The lowercase "number" fails because DataType names must match exactly; Assert.Throws
        /// needs the thrown type to be exactly Exception, not a subclass.
        /// </summary>
        [Fact]
        public void ConfigDataTypeMustBeAnExactName()
        {
            string config = Path.Combine(dir, "Report.config");
            File.WriteAllText(config, "<Reports><Orders><Col><MappingName>Id</MappingName><DataType>number</DataType></Col></Orders></Reports>");
            Assert.Throws<Exception>(() => NewSheet().InitializeReportColumns(config, "Orders"));
        }

        /// <summary>
        /// Before the style file exists the built-in styles are written.
        /// </summary>
        [Fact]
        public void StyleConfigFileReplacesTheBuiltInStyles()
        {
            Spreadsheet sheet = DefinedSheet();
            Assert.Contains("<Style ss:ID=\"s22\">", Generate(sheet, OutputType.Excel));

            string styles = "<Styles>\n <Style ss:ID=\"s22\"\n  ss:Name=\"Date\">\n </Style>\n</Styles>\n";
            File.WriteAllText(sheet.StyleConfigFile, styles);
            string text = Generate(sheet, OutputType.Excel);
            // Once it exists its text is copied unchanged between ExcelWorkbook and
            // WorksheetOptions, and no built-in style remains.
            Assert.Contains("</ExcelWorkbook>\n" + styles + "\n<WorksheetOptions", text);
            Assert.DoesNotContain("s27", text);
        }

        [Fact]
        public void StatusEventsFollowTheGeneration()
        {
            List<string> events = new List<string>();
            Spreadsheet sheet = NewSheet();
            sheet.OnProgress += (s, e) => events.Add("progress " + e.Message);
            sheet.OnError += (s, e) => events.Add("error");
            sheet.OnFinish += (s, e) => events.Add("finish " + e.Message);
            sheet.GenerateWorkSheet(OutputType.Excel);

            // A successful run raises exactly two progress events and then the success finish,
            // with no error.
            Assert.Equal(3, events.Count);
            Assert.StartsWith("progress Start Generating", events[0]);
            Assert.StartsWith("progress Finished", events[1]);
            Assert.Equal("finish Data Exported Successfully.", events[2]);

            events.Clear();
            // The directory does not exist, so writing fails.
            sheet.ExportFile = Path.Combine(dir, "missing", "orders");
            sheet.GenerateWorkSheet(OutputType.Html);
            // The first two entries are left unchecked; the error is followed by the failure
            // finish.
            Assert.Equal(new[] { "error", "finish Data Export Failed." }, events.GetRange(2, 2));
            // The message already names the .htm file, so the extension is added before writing
            // fails.
            Assert.Contains("orders.htm", errors[0]);
        }

        [Fact]
        public void PreviewReportsAMissingFileAndAccessDenied()
        {
            Spreadsheet sheet = DefinedSheet();
            // Previewing before any export reports the missing file, and Single requires that it
            // be the only error.
            sheet.Preview();
            Assert.EndsWith(". Check the path.", Assert.Single(errors));

            // Mono reports access denied for opening any existing data file.
            sheet.GenerateWorkSheet(OutputType.Html);
            sheet.Preview();
            Assert.EndsWith(". You do not have permission to print this file.", errors[1]);
        }

        [Fact]
        public void ColumnNameRefusesEmptyAndDuplicateNames()
        {
            Spreadsheet sheet = DefinedSheet();
            SpreadsheetColumn col = sheet.ColumnStyles[0];
            List<ErrorEventArgs> refused = new List<ErrorEventArgs>();
            List<string> changes = new List<string>();
            col.OnError += (s, e) => refused.Add(e);
            col.OnValueChanging += (s, e) => e.Cancel = (string)e.PropertyValue == "Vetoed";
            col.OnValueChanged += (s, e) => changes.Add(e.PropertyName + "=" + e.PropertyValue);

            col.Name = "";
            col.Name = "CustomerCol";
            col.Name = "Vetoed";
            // All three assignments left the name unchanged.
            Assert.Equal("IdCol", col.Name);
            Assert.Equal(new object[] { "", "CustomerCol" }, refused.ConvertAll(e => e.PropertyValue));
            // Each refusal carries the property name and the message "Invalid property value", and
            // neither kind of refusal raises OnValueChanged.
            Assert.All(refused, e => Assert.Equal("Name Invalid property value", e.PropertyName + " " + e.Message));
            Assert.Empty(changes);

            // An accepted name raises exactly one change event with the new value.
            col.Name = "Number";
            Assert.Equal("Number", col.Name);
            Assert.Equal(new[] { "Name=Number" }, changes);
        }

        [Fact]
        public void MappingNameOffersTheKnownFields()
        {
            // ListOfFields is static, so this value stays for any later test in the process.
            GlobalFields.ListOfFields = new[] { "Total", "Customer", "Id" };
            SpreadsheetColumn col = new SpreadsheetColumn();
            PropertyDescriptor mapping = TypeDescriptor.GetProperties(col)["MappingName"];

            // The converter offers exactly the known fields and allows no other value.
            Assert.True(mapping.Converter.GetStandardValuesExclusive());
            Assert.Equal(GlobalFields.ListOfFields, mapping.Converter.GetStandardValues());
            // Setting null reads back "Customer", the second entry of the list.
            mapping.SetValue(col, null);
            Assert.Equal("Customer", mapping.GetValue(col));
        }
    }
}
