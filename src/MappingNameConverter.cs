/*
 * Restricts a string property in a property grid to a drop-down of the names in
 * GlobalFields.ListOfFields; the values are both supported and exclusive, so no other text can be
 * entered.
 */
using System.ComponentModel;

namespace Lannerio.ReportDesigner
{
    public class MappingNameConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(GlobalFields.ListOfFields);
        }
    }
}
