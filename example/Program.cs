using System;
using System.Data;
using System.IO;

namespace Lannerio.ReportDesigner.Example
{
    /// <summary>
    /// Exports a small table of orders with the columns of Report.config, as a caller does.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Writes the orders to the base name given as the first argument, or to Orders.
        /// </summary>
        /// <param name="args">base name of the output files</param>
        static void Main(string[] args)
        {
            DataTable orders = new DataTable("Orders");
            orders.Columns.Add("OrderId", typeof(int));
            orders.Columns.Add("Customer", typeof(string));
            orders.Columns.Add("Paid", typeof(bool));
            orders.Columns.Add("OrderDate", typeof(DateTime));
            orders.Columns.Add("Note", typeof(string));
            orders.Rows.Add(1001, "Smith & Sons <Ltd>", true, new DateTime(2024, 3, 5), "call first");
            orders.Rows.Add(1002, "Brown", false, new DateTime(2024, 3, 12), "");
            orders.Rows.Add(1003, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

            Spreadsheet sheet = new Spreadsheet();
            sheet.OnProgress += delegate(object sender, StatusEventArgs e) { Console.WriteLine("Progress: " + e.Message); };
            sheet.OnError += delegate(object sender, StatusEventArgs e) { Console.WriteLine("Error: " + e.Message); };
            sheet.OnFinish += delegate(object sender, StatusEventArgs e) { Console.WriteLine("Finish: " + e.Message); };
            sheet.DataSource = orders.DefaultView;
            sheet.InitializeReportColumns(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report.config"), "Orders");
            sheet.ExportFile = args.Length > 0 ? args[0] : "Orders";

            sheet.GenerateWorkSheet(OutputType.Excel);
            Console.WriteLine("Written: " + sheet.ExportFile);
            sheet.GenerateWorkSheet(OutputType.Html);
            Console.WriteLine("Written: " + sheet.ExportFile);
            sheet.Preview();
        }
    }
}
