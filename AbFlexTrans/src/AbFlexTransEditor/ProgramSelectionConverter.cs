using System;
using System.ComponentModel;

namespace AbFlexTransEditor
{
    //<summary>
    //Custom type converter offering the list of supported programs
    //</summary>
    class ProgramSelectionConverter : StringConverter
    {
        // Set to True to indicate that we 
        // support a standard set of values.
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // Return the list of standard string values.
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // "WinOpta" is the only program offered. Because the list is exclusive, the editor
            // accepts no other program name until it is added here.
            return new StandardValuesCollection(new String[] {
                "WinOpta"
            });
        }

        // Set to True if the list of standard values
        // is exclusive--the only acceptable values 
        // are represented by the list. False if 
        // other values are possible.
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True makes the property grid offer only a drop-down of these values.
            return true;
        }  
    }
}
