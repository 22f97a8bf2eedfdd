/*
 * Walks an object graph by reflection and collects every IODeviceWriteableAttribute it finds, each
 * as an IODeviceWriteableItem holding the attribute's ValueDescriptor.
 * GetChildPropertyValuesWithIOAttribute walks live instances and stores property values.
 * GetChildPropertyNamesWithIOAttribute walks types, and accepts a Type in place of an instance,
 * and stores property names. Both descend through collection elements and give up on any
 * collection with more than collectionCountLimit items. IsNumber is a separate helper for boxed
 * numeric values.
 */
using Belsarel.VI.App.Common;
using Belsarel.VI.Core.Prediction.Image.Output;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belsarel.VI.App.Common
{
    public static class ObjectExtensions
    {
       

        /// <summary>
        /// The result is built depth first. For each property, the items found inside its value
        /// come before the item for the property itself. A null object gives an empty list.
        /// </summary>
        public static List<IODeviceWriteableItem> GetChildPropertyValuesWithIOAttribute(this object baseObject, bool includeInterfaces = true, int collectionCountLimit = 50)
        {
            var attributeType = typeof(IODeviceWriteableAttribute);
            List<IODeviceWriteableItem> outputList = new List<IODeviceWriteableItem>();

            if (baseObject == null)
            {
                return outputList;
            }

            // Private properties with the attribute are found as well as public ones; static
            // properties are not looked at.
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;


            // A collection passed in is never inspected for its own properties; only its elements
            // are walked. With the default limit, 51 elements give an empty result.
            if (baseObject is ICollection collection)
            {
                if(collection.Count > collectionCountLimit)
                {
                    return outputList;
                }

                foreach (var item in collection)
                {
                    outputList.AddRange(GetChildPropertyValuesWithIOAttribute(item, includeInterfaces, collectionCountLimit));
                }
            }
            else
            {
                var type = baseObject.GetType();

                // A runtime type in a System namespace ends the walk, so strings, DateTime and
                // boxed numbers add nothing.
                if (type.Namespace == "System" || type.Namespace.StartsWith("System."))
                {
                    return outputList;
                }

                // An attributed interface adds one item that holds the object itself, using only
                // the first such attribute. Its attributed properties are then read through the
                // interface. A property attributed on both the interface and the class yields two
                // items.
                if (includeInterfaces == true)
                {
                    foreach (var ifType in type.GetInterfaces())
                    {
                        Attribute[] customAttributes = Attribute.GetCustomAttributes(ifType, attributeType);

                        if (customAttributes.Length > 0)
                        {
                            if (customAttributes.First() is IODeviceWriteableAttribute ioAttribute)
                            {
                                outputList.Add(new IODeviceWriteableItem(ioAttribute.ValueDescriptor, baseObject));
                            }
                        }

                        foreach (var property in ifType.GetProperties(flags))
                        {
                            if (Attribute.GetCustomAttribute(property, attributeType) is IODeviceWriteableAttribute ioAttriblute)
                            {
                                outputList.Add(new IODeviceWriteableItem(ioAttriblute.ValueDescriptor, property.GetValue(baseObject)));
                            }
                        }
                    }
                }

                foreach (var property in type.GetProperties(flags))
                {
                    // Indexers are skipped because GetValue without index arguments cannot read
                    // them.
                    if (property.GetIndexParameters().Any())
                    {
                        continue;
                    }

                    var value = property.GetValue(baseObject);

                    // A collection larger than the limit is skipped without an error, but the
                    // property's own attribute is still checked below.
                    if (value is ICollection childCollection)
                    {
                        if(childCollection.Count <= collectionCountLimit)
                        {
                            foreach (var item in childCollection)
                            {
                                outputList.AddRange(GetChildPropertyValuesWithIOAttribute(item, includeInterfaces, collectionCountLimit));
                            }
                        }
                    }
                    else if (value != null && property.PropertyType.Namespace.StartsWith("System.") == false)
                    {
                        outputList.AddRange(GetChildPropertyValuesWithIOAttribute(value, includeInterfaces, collectionCountLimit));
                    }

                    // The item is added even when the value is null.
                    if (Attribute.GetCustomAttribute(property, attributeType) is IODeviceWriteableAttribute attribute)
                    {
                        outputList.Add(new IODeviceWriteableItem(attribute.ValueDescriptor, value));
                    }
                }
            }

            return outputList;
        }

        /// <summary>
        /// Lists attributed properties by name instead of by value, so it also works on a bare Type
        /// with no instance. The interface-level item still holds baseObject, which may be that
        /// Type.
        /// </summary>
        public static List<IODeviceWriteableItem> GetChildPropertyNamesWithIOAttribute(this object baseObject, bool includeInterfaces = true, int collectionCountLimit = 50)
        {
            var attributeType = typeof(IODeviceWriteableAttribute);
            List<IODeviceWriteableItem> outputList = new List<IODeviceWriteableItem>();

            if (baseObject == null)
            {
                return outputList;
            }

            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            if (baseObject is ICollection collection)
            {
                if(collection.Count > collectionCountLimit)
                {
                    return outputList;
                }

                foreach (var item in collection)
                {
                    outputList.AddRange(GetChildPropertyNamesWithIOAttribute(item, includeInterfaces, collectionCountLimit));
                }
            }
            else
            {
                Type type;

                // Generic arguments reach this method as Type objects, which are inspected
                // directly rather than through GetType.
                if (baseObject is Type baseType)
                {
                    type = baseType;
                }
                else
                {
                    type = baseObject.GetType();
                }

                if (includeInterfaces == true)
                {
                    foreach (var ifType in type.GetInterfaces())
                    {
                        Attribute[] customAttributes = Attribute.GetCustomAttributes(ifType, attributeType);

                        if (customAttributes.Length > 0)
                        {
                            if (customAttributes.First() is IODeviceWriteableAttribute ioAttribute)
                            {
                                outputList.Add(new IODeviceWriteableItem(ioAttribute.ValueDescriptor, baseObject));
                            }
                        }

                        foreach (var property in ifType.GetProperties(flags))
                        {
                            if (Attribute.GetCustomAttribute(property, attributeType) is IODeviceWriteableAttribute ioAttriblute)
                            {
                                outputList.Add(new IODeviceWriteableItem(ioAttriblute.ValueDescriptor, property.Name));
                            }

                            // Only generic arguments are followed. For example, a property of type
                            // List<Foo> leads into Foo. A plain class-typed property or an array
                            // is not descended into.
                            if (property.PropertyType.IsGenericType == true)
                            {
                                foreach (var type2 in property.PropertyType.GetGenericArguments())
                                {
                                    outputList.AddRange(GetChildPropertyNamesWithIOAttribute(type2, includeInterfaces, collectionCountLimit));
                                }
                            }
                        }
                    }
                }

                foreach (var property in type.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Any())
                    {
                        continue;
                    }

                    if (Attribute.GetCustomAttribute(property, attributeType) is IODeviceWriteableAttribute attribute)
                    {
                        outputList.Add(new IODeviceWriteableItem(attribute.ValueDescriptor, property.Name));
                    }

                    if (property.PropertyType.IsGenericType == true)
                    {
                        foreach (var type2 in property.PropertyType.GetGenericArguments())
                        {
                            outputList.AddRange(GetChildPropertyNamesWithIOAttribute(type2, includeInterfaces, collectionCountLimit));
                        }
                    }
                }
            }

            return outputList;
        }


        /// <summary>
        /// Matches only the listed boxed primitives and decimal. Null, bool and char return false.
        /// </summary>
        public static bool IsNumber(this object value)
        {
            if (value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal)
            {
                return true;
            }
            return false;
        }
    }
}
