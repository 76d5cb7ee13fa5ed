/*
 * A serializable pair of a display description and an underlying value. The editor and converter
 * attributes connect it to single-choice editing in a property grid, and its text form is the
 * value, not the description.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    [Editor(typeof(SingleChoiceEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(SingleChoiceConverter))]
    [Serializable]
    public class EnumeratedValue
    {
        public string Description;
        public object Value;

        public EnumeratedValue()
        {
        }

        public EnumeratedValue(string description, object value)
        {
            Description = description;
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
