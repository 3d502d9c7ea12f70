/*
 * Attribute holding one string on an enum member, which GetGroupValue reads back.
 */
using System;
namespace BradeRo
{
    public class GroupValueAttribute : Attribute
    {
        public string GroupValue { get; protected set; }

        public GroupValueAttribute(string value)
        {
            GroupValue = value;
        }
    }
}
