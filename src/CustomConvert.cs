using System;

namespace Lannerio.ReportDesigner
{
    static class CustomConvert
    {
        /// <summary>
        /// convert string to specified enumerator type
        /// </summary>
        /// <param name="type">enumerator type</param>
        /// <param name="inString">name of the member</param>
        /// <returns>The value of the member</returns>
        public static object ToEnum(Type type,string inString)
        {
            System.Reflection.FieldInfo fi;
            // Uses the public fields of the enum type, so the lookup matches member names exactly.
            System.Reflection.FieldInfo[] infos = type.GetFields();
            for (int i = 0; i < infos.Length; i++)
            {
                fi = infos[i];
                if (fi.Name == inString)
                    return fi.GetValue(null);
            }
            // An unknown name throws a general Exception rather than returning a default value.
            throw new Exception(string.Format("Can't convert {0} to{1}", inString, type.ToString()));
        }
        /// <summary>
        /// Converts the data to the column's true or false text.
        /// </summary>
        /// <param name="data">data of the column</param>
        /// <param name="mapColumn">instance of the column</param>
        public static string ToBoolean(object data, SpreadsheetColumn mapColumn)
        {
            string sRet = string.Empty;
            if (Convert.IsDBNull(data))
            {
                return mapColumn.NullText;
            }
            if (data.ToString().Length == 0)
            {
                return mapColumn.NullText;
            }
            bool bData = false;
            try
            {
                bData = Convert.ToBoolean(data);
            }
            catch
            {
                // Text that cannot be parsed as a boolean, e.g. "Y" or "1", is written as it is.
                return data.ToString();
            }
            sRet = bData ? mapColumn.TrueValue : mapColumn.FalseValue;

            return sRet;
        }
        /// <summary>
        /// Converts the data to date text.
        /// </summary>
        /// <param name="data">data of the column</param>
        /// <param name="mapColumn">instance of the column</param>
        /// <param name="dateSeperator">seperator for date filed</param>
        /// <param name="outputType">type of output</param>
        public static string ToDate(object data, SpreadsheetColumn mapColumn, string dateSeperator, OutputType outputType)
        {
            string sRet = string.Empty;
            if (Convert.IsDBNull(data))
            {
                return mapColumn.NullText;
            }
            if (data.ToString().Length == 0)
            {
                return mapColumn.NullText;
            }
            try
            {
                // Parsing follows the current culture, and text that cannot be parsed as a date
                // gives an empty string, not NullText.
                DateTime date = DateTime.Parse(data.ToString());
                string month = date.Month.ToString();
                string day = date.Day.ToString();

                if (day.Length == 1)
                    day = "0" + day;

                if (month.Length == 1)
                    month = "0" + month;

                switch (outputType)
                {
                    case OutputType.Html: 
                        sRet = day + dateSeperator + month + dateSeperator + date.Year;
                        break;
                    case OutputType.Excel:
                        // Excel output is written year first, e.g. 2024-03-05, so that it can fill
                        // a DateTime cell; Html output is day first, e.g. 05-03-2024.
                        sRet = date.Year + dateSeperator + month + dateSeperator + day;
                        break;
                }

            }
            catch { }
            return sRet;
        }
        /// <summary>
        /// Converts the data to date and time text.
        /// </summary>
        /// <param name="data">data of the column</param>
        /// <param name="mapColumn">instance of the column</param>
        /// <param name="dateSeperator">seperator for date filed</param>
        public static string ToDateTime(object data, SpreadsheetColumn mapColumn, string dateSeperator)
        {
            string sRet = string.Empty;
            if (Convert.IsDBNull(data))
            {
                return mapColumn.NullText;
            }
            if (data.ToString().Length == 0)
            {
                return mapColumn.NullText;
            }
            try
            {
                DateTime date = DateTime.Parse(data.ToString());
                string month = date.Month.ToString();
                string day = date.Day.ToString();
                if (day.Length == 1)
                    day = "0" + day;
                if (month.Length == 1)
                    month = "0" + month;
                // The hour and minute are not padded, e.g. 9:07 becomes "9h7".
                sRet = day + dateSeperator + month + dateSeperator + date.Year + " " + date.Hour + "h" + date.Minute;
            }
            catch { }
            return sRet;
        }

        public static string ToExcelText(string htmlText)
        {
            // A plain text replace, so the same tag text appearing inside cell data would also be
            // rewritten. Html-encoding of the data prevents this, because it escapes the angle
            // brackets.
            htmlText = htmlText.Replace("<tr>", "<Row ss:AutoFitHeight=\"1\" >\n");
            htmlText = htmlText.Replace("</tr>", "</Row>\n");
            htmlText = htmlText.Replace("<td>", "<Cell><Data ss:Type=\"String\">");
            htmlText = htmlText.Replace("</td>", "</Data></Cell>\n");
            return htmlText;
        }

    }
}
