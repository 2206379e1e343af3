/*
 * Holds one column's export settings: the source field that feeds it, its header text, width in
 * points, visibility, data type, and the texts shown for null, true and false. Utils.GetColumnTag
 * and Utils.GetTableHeaderStyle read these settings when they write each cell and header. Only the
 * Name setter validates. It rejects an empty name, or a name the owning collection reports as a
 * duplicate, and it lets OnValueChanging cancel the change. Only then does it store the name and
 * raise OnValueChanged. MappingName falls back to the first entry of the sorted
 * GlobalFields.ListOfFields when no mapping is stored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Column definition of a spreadsheet.
    /// </summary>
    [DefaultProperty("Name")]
    public class SpreadsheetColumn
    {
        /// <summary>
        /// Starts empty rather than null, so the MappingName getter's fallback runs only after
        /// MappingName has been set to null.
        /// </summary>
        private string mappingName = string.Empty;
        private string headerText = string.Empty;
        /// <summary>
        /// Width in points; 10 matches the default that Utils.CreateSpreadsheetColumn uses when the
        /// config gives no Width.
        /// </summary>
        private int width = 10;
        private string nullText = string.Empty;
        /// <summary>
        /// CustomConvert.ToBoolean writes these texts for Boolean columns in place of the parsed
        /// true or false.
        /// </summary>
        private string trueValue = "Y";
        private string falseValue = "N";

        private string name = string.Empty;

        private bool visible = true;

        /// <summary>
        /// String columns are written as encoded text with no conversion.
        /// </summary>
        private SpreadsheetColumnType dataType = SpreadsheetColumnType.String;

        /// <summary>
        /// Null until set through Container, and while it is null the Name setter does no duplicate
        /// check.
        /// </summary>
        private SpreadsheetColumnCollection container;

        /// <summary>
        /// The same message and title are used for both kinds of rejection in the Name setter.
        /// </summary>
        private const string INVALID_PROPERTY_VALUE = "Invalid property value";
        private const string PROPERTY_TITLE = "Designer Properties Window";

        /// <summary>
        /// Column name.
        /// </summary>
        [Description("Indicates the name used by designer to identify the column")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // An empty name is rejected and the old name is kept; the return means no change
                // events are raised.
                if (value.Length == 0)
                {
                    // With no OnError handler, the rejection is shown in a message box instead.
                    if (OnError != null)
                    {
                        ErrorEventArgs e = new ErrorEventArgs();
                        e.PropertyName = "Name";
                        e.PropertyValue = value;
                        e.Message = INVALID_PROPERTY_VALUE;
                        OnError(this, e);
                    }
                    else
                        MessageBox.Show(INVALID_PROPERTY_VALUE, PROPERTY_TITLE, MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                    return;
                }
                // Runs only once the column belongs to a collection; a name that IsDuplicateKey
                // reports as taken is rejected the same way as an empty one.
                if (Container != null)
                    if (Container.IsDuplicateKey(value))
                    {
                        if (OnError != null)
                        {
                            ErrorEventArgs e = new ErrorEventArgs();
                            e.PropertyName = "Name";
                            e.PropertyValue = value;
                            e.Message = INVALID_PROPERTY_VALUE;
                            OnError(this, e);
                        }
                        else
                            MessageBox.Show(INVALID_PROPERTY_VALUE, PROPERTY_TITLE, MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        return;
                    }

                if (this.OnValueChanging != null)
                {
                    ChangeEventArgs e = new ChangeEventArgs();
                    e.PropertyName = "Name";
                    e.PropertyValue = value;
                    OnValueChanging(this, e);
                    // A handler that sets Cancel leaves the old name in place, and OnValueChanged
                    // is not raised.
                    if (e.Cancel)
                    {
                        return;
                    }
                }

                // The value is stored only after both checks have passed and no handler has
                // cancelled.
                name = value;
                
                // Raised after storing, so handlers already read the new Name.
                if (OnValueChanged != null)
                {
                    ChangeEventArgs e = new ChangeEventArgs();
                    e.PropertyName = "Name";
                    e.PropertyValue = value;
                    OnValueChanged(this, e);
                }

            }
        }

        /// <summary>
        /// Column visibility.
        /// </summary>
        [Description("Determines whether the column is visible or hidden.")]
        public bool Visible
        {
            get
            {
                return visible;
            }
            // A hidden column gets no cell, no Column width element and no header cell, and it is
            // left out of the total width that Spreadsheet.GetTotalColumnWidth sums.
            set
            {
                visible = value;
            }
        }

        /// <summary>
        /// Column datatype.
        /// </summary>
        [Description("Determines datatype used for displaying column value.")]
        public SpreadsheetColumnType DataType
        {
            get { return dataType; }
            // Selects the conversion that Utils.GetColumnTag applies to each value and the ss:Type
            // it writes.
            set { dataType = value; }
        }

        /// <summary>
        /// Column null text.
        /// </summary>
        [Description("Text that is displayed when the column contains a null reference.")]
        public string NullText
        {
            get
            {
                return nullText;
            }
            set
            {
                // Written for DBNull values, and also returned by the CustomConvert methods when a
                // value's text is empty.
                nullText = value;
            }
        }

        /// <summary>
        /// Column TrueValue.
        /// </summary>
        [Description("Text that is displayed when the column contains a True value.")]
        public string TrueValue
        {
            get
            {
                return trueValue;
            }
            set
            {
                trueValue = value;
            }
        }

        /// <summary>
        /// Column FalseValue.
        /// </summary>
        [Description("Text that is displayed when the column contains a False value.")]
        public string FalseValue
        {
            get
            {
                return falseValue;
            }
            set
            {
                falseValue = value;
            }
        }

        /// <summary>
        /// The converter limits the property grid to a drop-down of GlobalFields.ListOfFields.
        /// </summary>
        [TypeConverter(typeof(MappingNameConverter))]
        [Browsable(true)]
        [Description("Indicates the property to display the column in report.")]
        public string MappingName
        {
            get
            {
                string val = "";
                // Any stored string, including an empty one, is returned as it is.
                if (mappingName != null)
                {
                    val = mappingName;
                }
                else
                {
                    if (GlobalFields.ListOfFields.Length > 0)
                    {
                        // Sorting first makes the fallback the lowest name in sort order; with an
                        // empty list the getter returns "".
                        Array.Sort(GlobalFields.ListOfFields);
                        val = GlobalFields.ListOfFields[0];
                    }
                }
                return val;
            }
            set
            {
                mappingName = value;
            }
        }

        [Description("Indicates the property that displayed in the header section of the column.")]
        public string HeaderText
        {
            get
            {
                return headerText;
            }
            set
            {
                headerText = value;
            }
        }

        /// <summary>
        /// Written as ss:Width in Excel output and as a CSS width in points on HTML header cells.
        /// </summary>
        [Description("The width of column in point.")]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Hidden from the property grid, and internal so that only this assembly can attach the
        /// column to a collection.
        /// </summary>
        [Browsable(false)]
        internal SpreadsheetColumnCollection Container
        {
            get
            {
                return container;
            }
            set
            {
                container = value;
            }
        }

        /// <summary>
        /// ChangeEvents
        /// </summary>
        public event EventHandler<ChangeEventArgs> OnValueChanged;

        /// <summary>
        /// Request for update
        /// </summary>
        public event EventHandler<ChangeEventArgs> OnValueChanging;

        /// <summary>
        /// To raise invalid value message
        /// </summary>
        public event EventHandler<ErrorEventArgs> OnError;


    }

}
