/*
 * Attribute holding one string on an enum member, which GetStringValue reads back.
 */
using System;
namespace BradeRo
{
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; protected set; }

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }
}
