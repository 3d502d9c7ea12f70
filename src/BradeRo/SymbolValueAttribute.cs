/*
 * Attribute holding one string on an enum member, which GetSymbolValue reads back.
 */
using System;
namespace BradeRo
{
    public class SymbolValueAttribute : Attribute
    {
        public string SymbolValue { get; protected set; }

        public SymbolValueAttribute(string value)
        {
            SymbolValue = value;
        }
    }
}
