/*
 * Type converter that shows enum members by their Description text and converts that text back to
 * members. It also supplies the allowed descriptions as standard values, and as a range of display
 * name and value pairs for a property. Members are filtered per field by the mixer product ignore
 * attribute and the property exclusive attribute. A Json.NET contract resolver alongside it drops
 * inherited converters for concrete source, output and bus types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Model;
using OxygenProxy;
using OxygenProxy.Attributes;
using OxygenProxy.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace OxygenEngine
{
    /// <summary>
    /// enum helper
    /// </summary>
    public class EnumDescConverter : EnumConverter, IRangeValueConverter
    {
        /// <summary>
        /// Get the Description attruibute value of an enum, if any
        /// </summary>
        public static String GetEnumDescription(Enum value)
        {
            // Use reflection to get the Field property of the enumerator
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());

            // Get the first Description from the attributes.
            // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Falls back to the member name when the member has no Description.
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Get the Description attruibute value of an enum, if any
        /// </summary>
        public static String GetEnumDescription(Type value, string name)
        {
            // Use reflection to get the Field property of the enumerator
            FieldInfo fieldInfo = value.GetField(name);

            // Get the first Description from the attributes.
            // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Same lookup as above, but by member name on the given type; the name itself comes
            // back when there is no Description.
            return attributes.Length > 0 ? attributes[0].Description : name;
        }

        /// <summary>
        /// Get the Description attruibute value of an enum, if any
        /// </summary>
        public static String[] GetEnumDescriptions(Type value, string propertyName)
        {
            // Fields are walked in declaration order, and only those with a Description attribute
            // are listed, so the result follows the enum's declaration order.
            List<String> lDescriptions = new List<string>();
            // Use reflection to get all the Fields property of the enumerator
            FieldInfo[] fieldInfos = value.GetFields();
            foreach (FieldInfo fi in fieldInfos)
            {

                // Get the first Description from the attributes.
                // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
                DescriptionAttribute[] attributes = (DescriptionAttribute[])
                    fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                // Get the first IgnoreAttribute from the attributes.
                // Since there can be multiple IgnoreAttribute attributes on an enumerator, we'll take the first only.
                OxygenIgnoreAttribute[] lstIgnorbutes = (OxygenIgnoreAttribute[])
                    fi.GetCustomAttributes(typeof(OxygenIgnoreAttribute), false);

                PropertyExclusiveAttribute[] lstPropertiesAtts = (PropertyExclusiveAttribute[])
                    fi.GetCustomAttributes(typeof(PropertyExclusiveAttribute), false);

                bool bAdd = false;

                // The property-exclusive check sits inside this block, so it applies only to
                // members that also carry OxygenIgnoreAttribute. A member with only
                // PropertyExclusiveAttribute is listed for every property.
                if (lstIgnorbutes != null && lstIgnorbutes.Length > 0)
                {
               
                    foreach (OxygenIgnoreAttribute att in lstIgnorbutes)
                        if (att.IsIgnorable(SystemHelper.MixerVersion.Product))
                        {
                            bAdd = true;
                            break;
                        }
                    // Example: a member ignorable on the current product is dropped. One that is
                    // not ignorable but is exclusive to "Gain" is listed for "Gain" and dropped
                    // for "Pan".
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        if (lstPropertiesAtts != null && lstPropertiesAtts.Length > 0 && !bAdd)
                        {
                            bAdd = true;
                            foreach (var atts in lstPropertiesAtts)
                            {
                                if (atts.PropertyNames.Contains(propertyName))
                                {
                                    bAdd = false;
                                    break;
                                }
                            }
                        }
                    }
                }
         
                if (bAdd)
                   continue;

                if (attributes.Length > 0)
                    lDescriptions.Add(attributes[0].Description);

            }
            return lDescriptions.ToArray();
        }

        /// <summary>
        /// Get the id value of a description, if any
        /// </summary>
        public static object GetEnumValue(Type value, string description)
        {

            // Use reflection to get all the Fields property of the enumerator
            FieldInfo[] fieldInfos = value.GetFields();

            // For each field, the first Description is compared before the member name. A
            // description that equals another member's name therefore resolves to whichever field
            // comes first. With no match, the input string is returned unchanged, so callers
            // receive a string rather than an enum.
            foreach (FieldInfo fi in fieldInfos)
            {
                // Get the first Description from the attributes.
                // Since there can be multiple Description attributes on an enumerator, we'll take the first only.
                DescriptionAttribute[] attributes = (DescriptionAttribute[])
                    fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    if (attributes[0].Description == description)
                    {

                        return fi.GetValue(fi.Name);

                    }


                }
                if (fi.Name == description)
                {
                    return fi.GetValue(fi.Name);
                }
            }

            return description;
        }



        public EnumDescConverter(Type type)
            : base(type)
        {
            enumType = type;
        }

        /// <summary>
        /// The enum type used by every lookup in this converter, set by the constructor.
        /// </summary>
        protected Type enumType;

        //Get the RangeValue
        public virtual bool GetRange(PropertyInfo pi, object parent, object component, out PropertyRangeValues values)
        {
            // Starts from an empty set so the out parameter is assigned even on the false returns.
            values = PropertyRangeValues.Empty;

            string[] desc = GetEnumDescriptions(enumType, pi.Name);
            if (desc == null)
                return false;

            values = PropertyRangeValue.GetHashCode(pi);
            if (values == null || values.IsNullOrEmpty())
                return false;

            // Each allowed description becomes one display name and value pair. The value is found
            // again by description through GetEnumValue, where the first matching field wins.
            foreach (string sDesc in desc)
            {

                PropertyRangeValue pv = new PropertyRangeValue();
                pv.DisplayName = sDesc;
                pv.Value = GetEnumValue(enumType, sDesc);
                values.Range.Add(pv);

                pv = null;
            }
            desc = null;
            return true;
        }

        /// <summary>
        /// An enum converted to string yields its Description text and a string passes through
        /// unchanged; other conversions are left to EnumConverter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {


            if (value is Enum && destinationType == typeof(string))
            {


                return GetEnumDescription((Enum)value);



            }
            else if (value is string && destinationType == typeof(string))
            {


                return (string)value;
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Strings are resolved by description first and then by member name, and an unmatched
        /// string comes back as is. An enum value is turned into its description text.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {

            if (value is string)
            {
                return GetEnumValue(enumType, (string)value);
            }
            else if (value is Enum)
            {
                return GetEnumDescription((Enum)value);
            }
            else
                return base.ConvertFrom(context, culture, value);
        }



        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {


            // With no property name, only the product ignore filter applies, so the list holds
            // every non-ignored member that has a description.
            return new StandardValuesCollection(GetEnumDescriptions(enumType, string.Empty));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive tells property editors that only the listed descriptions are valid
            // entries.
            return true;
        }






    }

    public class BaseSpecifiedConcreteClassConverter : DefaultContractResolver
    {
        /// <summary>
        /// Returning null for a concrete type derived from any of these bases makes Json.NET use
        /// its default contract for that type. A converter declared on the base type is then not
        /// applied again when that converter serializes the concrete object. Abstract types and all
        /// other types keep their normal converter lookup.
        /// </summary>
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (typeof(Source).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            if (typeof(IBus).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            if (typeof(IBusInputEntity).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            if (typeof(IVuMeteredMixerEntity).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            if (typeof(Output).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            if (typeof(Bus).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)

            return base.ResolveContractConverter(objectType);
        }
    }


}
