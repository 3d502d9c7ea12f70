/*
 * Extension methods on any enum value that return the string from a GroupValue, StringValue or
 * SymbolValue attribute on that enum member. Each one uses reflection to find the field named by
 * the value's ToString() and returns the first matching attribute's text. It returns null when
 * there is no such field or no such attribute.
 */
using System;
using System.Reflection;

namespace BradeRo
{
    public static class CommonAttribute
    {
        public static string GetGroupValue(this Enum value)
        {
            // A combined flags value such as "A, B", or an undefined number, formats to a name
            // that matches no field, so the method returns null.
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null) return null;
            GroupValueAttribute[] attributes = field.GetCustomAttributes(typeof(GroupValueAttribute), false) as GroupValueAttribute[];

            if (attributes.Length == 0)
                return null;
            else
                return attributes[0].GroupValue;
        }

        public static string GetStringValue(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null) return null;
            StringValueAttribute[] attributes = field.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            if (attributes.Length == 0)
                return null;
            else
                return attributes[0].StringValue;
        }

        public static string GetSymbolValue(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null) return null;
            SymbolValueAttribute[] attributes = field.GetCustomAttributes(typeof(SymbolValueAttribute), false) as SymbolValueAttribute[];

            if (attributes.Length == 0)
                return null;
            else
                return attributes[0].SymbolValue;
        }
    }
}
