using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;

namespace GarlaNix
{
    public static class ClassComparer
    {
        /// <summary>
        /// Compares each writable public instance property except ICommand ones by its JSON text,
        /// keyed by DisplayAs translation, raw Translation key, or property name. A read-only
        /// property is worked out from the others, as DeepCopyReflection leaves it, so it is not
        /// compared. On a null original the outer catch leaves the result empty.
        /// </summary>
        public static Dictionary<string, (object old, object newly)> GetDifferenceOfClassInstances<TInstance>(TInstance original, TInstance mutated)
        {
            var result = new Dictionary<string, (object old, object newly)>();
            try
            {
                //these properties only.
                var properties = original.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(x => x.PropertyType != typeof(System.Windows.Input.ICommand) && x.CanWrite)
                    .ToArray();
                // Mutated properties are matched by name, so the two arguments may have different
                // runtime types; a name missing on mutated is skipped by the inner catch.
                var propertiesMut = mutated.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(x => x.PropertyType != typeof(System.Windows.Input.ICommand))
                        .ToArray();

                foreach (var prop in properties)
                {
                    try
                    {
                        object orig = prop.GetValue(original);
                        object mut = propertiesMut.FirstOrDefault(o => o.Name == prop.Name)
                                     .GetValue(mutated);  //may throw an exception if null.

                        //convert both original and mutated to a string 
                        var strOrig = JsonConvert.SerializeObject(orig);
                        // Text comparison treats separate but equal-valued objects or collections
                        // as unchanged, and null on both sides as equal.
                        var strMut = JsonConvert.SerializeObject(mut);

                        //compare the string versions. 
                        if (strOrig != strMut)
                        {
                            //if has DisplayAs attribute, replace the name of the field with the translation specified.
                            var prAAttr = (DisplayAsAttribute[])prop.GetCustomAttributes(typeof(DisplayAsAttribute), false);

                            if (prAAttr != null && prAAttr.Any())
                            {
                                var text = prAAttr[0].Translation;
                                // GetResourceAsString gives the raw Translation text when no
                                // resource has this key.
                                var trans = prAAttr[0].Translation.GetResourceAsString();
                                if (!string.IsNullOrEmpty(trans))
                                {
                                    // When two properties resolve to the same label, only the
                                    // first one found is kept.
                                    if (!result.TryGetValue(trans, out var pr))
                                        result.Add(trans, (orig, mut));
                                }
                                else if (!result.TryGetValue(text, out var pr))
                                    result.Add(text, (orig, mut));
                            }
                            else if (!result.TryGetValue(prop.Name, out var pr))
                                result.Add(prop.Name, (orig, mut));
                        }
                    }
                    catch (Exception)
                    {
                        //the property didn't exist in the mutated item.
                    }
                }
            }
            catch (Exception)
            {
                //invalid TInstance supplied.
            }
            return result;
        }
        /// <summary>
        /// T must be usable by XmlSerializer (public type, parameterless constructor); only members
        /// it serializes are copied.
        /// </summary>
        public static T DeepCopyXML<T>(this T input)
        {
            using (var ms = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(ms, input);
                // Rewind so deserialization reads from the start of what was just written.
                ms.Position = 0;
                return (T)serializer.Deserialize(ms);
            }
        }
        /// <summary>
        /// Only members Json.NET serializes survive the copy; a null input yields null or default.
        /// </summary>
        public static T DeepCopyJSON<T>(this T input)
        {
            return JsonConvert.DeserializeObject<T>(
              JsonConvert.SerializeObject(input));
        }
        /// <summary>
        /// Copies writable public properties of the runtime type, which needs a parameterless
        /// constructor. Values of other class types are copied recursively, while "System." types
        /// such as string or List, and arrays, are assigned by reference.
        /// </summary>
        public static T DeepCopyReflection<T>(this T input)
        {
            //caching this would help a little
            var properties = input.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.PropertyType != typeof(System.Windows.Input.ICommand));

            var output = (T)Activator.CreateInstance(input.GetType());

            foreach (var property in properties)
            {
                var dontCopyAttributes = (DontCopyAttribute[])(property.GetCustomAttributes(typeof(DontCopyAttribute), false));
                // A property marked DontCopy keeps the default value of the new instance.
                if (dontCopyAttributes.Length > 0 && dontCopyAttributes[0].DontCopy) continue;

                if (!property.CanWrite) continue;
                object value = property.GetValue(input);

                // Value types fail IsClass and are copied by plain assignment.
                if (value != null && value.GetType().IsClass && !value.GetType().IsArray && !value.GetType().FullName.StartsWith("System."))

                    property.SetValue(output, DeepCopyReflection(value));
                else
                    property.SetValue(output, value);
            }
            return output;
        }
        /// <summary>
        /// Nullable numerics report TypeCode.Object and so give false; enums report their
        /// underlying code and give true.
        /// </summary>
        public static bool IsNumericType(this Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }
    }
}
