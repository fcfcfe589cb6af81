/*
 * Reflection helpers that map enum members to their Description text and back. They also list the
 * members allowed for the current mixer product and a given model property. Lookups try a member's
 * first Description attribute before its name, and unmatched input comes back unchanged instead of
 * raising an error.
 */
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace OxygenEngine
{
    public class EnumHelper
    {
        // Get the Description attruibute value of an enum, if any
        public static String GetDescription(Enum value)
        {
            // Use reflection to get the Field property of the enumerator
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            // A value with no member of its own name has no field and yields an empty string.
            if (fieldInfo == null)
                return String.Empty;

            // Get the first Description from the attributes.
            // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        // get the enum value by his name
        public static object GetValueFromString(Type value, string eToString)
        {
            // Returns an empty string for null or empty input, and the input itself when no field
            // has that exact, case-sensitive name.
            if (string.IsNullOrEmpty(eToString))
                return String.Empty;


            FieldInfo[] fieldInfos = value.GetFields();
            foreach (FieldInfo fi in fieldInfos)
            {
                if (String.Compare(fi.Name, eToString) != 0)
                    continue;

                // Enum members are static fields, so the argument passed to GetValue is not used
                // and the boxed member is returned.
                return fi.GetValue(fi.Name);
            }

            return eToString;
        }

        /// <summary>
        /// Fields are checked in declaration order, first by their first Description and then by
        /// exact name. The first field to match either way is returned; with no match, the
        /// description string itself comes back.
        /// </summary>
        public static object GetValueFromDescription(Type value, string description)
        {
            FieldInfo[] fieldInfos = value.GetFields();
            foreach (FieldInfo fi in fieldInfos)
            {
                // Get the first Description from the attributes.
                // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
                DescriptionAttribute[] attributes = (DescriptionAttribute[])
                    fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    if (attributes[0].Description == description)
                        return fi.GetValue(fi.Name);
                }
                if (fi.Name == description)
                    return fi.GetValue(fi.Name);
            }

            return description;
        }

        /// <summary>
        /// Keeps a member unless OxygenIgnoreAttribute marks it ignorable for the current mixer
        /// product. When a property name is given, a member is also dropped if it carries
        /// PropertyExclusiveAttribute entries and none of them lists that property. Members with no
        /// exclusive attribute stay for every property.
        /// </summary>
        public static Array GetEnumValues(System.Type enumType, string modelPropertyName)
        {
            List<object> lContent = new List<object>();
            // Use reflection to get the Field property of the enumerator
            Array arValues = Enum.GetValues(enumType);
            for (int i = 0; i < arValues.Length; i++)
            {
                object objValue = arValues.GetValue(i);
                FieldInfo fieldInfo = enumType.GetField(objValue.ToString());
                if (fieldInfo == null)
                    continue;

                // Get the first IgnoreAttribute from the attributes.
                // Since there can be multiple IgnoreAttribute attributes on an enumerator, we'll take the first only.
                OxygenIgnoreAttribute[] lstIgnorbutes = (OxygenIgnoreAttribute[])fieldInfo.GetCustomAttributes(typeof(OxygenIgnoreAttribute), false);
                PropertyExclusiveAttribute[] lstPropertiesAtts = (PropertyExclusiveAttribute[])fieldInfo.GetCustomAttributes(typeof(PropertyExclusiveAttribute), false);

                bool bAdd = false;

                if (lstIgnorbutes != null && lstIgnorbutes.Length > 0)
                {
                    foreach (OxygenIgnoreAttribute att in lstIgnorbutes)
                        if (att.IsIgnorable(SystemHelper.MixerVersion.Product))
                        {
                            bAdd = true;
                            break;
                        }
                }
                // Example: a member exclusive to "Gain" is kept when asked for "Gain", dropped for
                // "Pan", and kept when no property name is given.
                if(!string.IsNullOrEmpty(modelPropertyName))
                {
                    if(lstPropertiesAtts != null && lstPropertiesAtts.Length > 0 && !bAdd)
                    {
                        bAdd = true;
                        foreach(var atts in lstPropertiesAtts)
                        {
                            if (atts.PropertyNames.Contains(modelPropertyName))
                            {
                                bAdd = false;
                                break;
                            }
                        }
                    }
                }
                if (bAdd)
                    continue;

                lContent.Add(objValue);
            }
            return lContent.ToArray();
        }
    }
}
