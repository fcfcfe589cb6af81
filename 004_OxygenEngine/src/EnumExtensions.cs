/*
 * Extension form of EnumHelper.GetDescription for enum values.
 */
using System;

namespace OxygenEngine
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            return EnumHelper.GetDescription(value);
        }
    }
}
