using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Fills a settings object from stored settings whose names are the object's property names
    /// and whose values are text. A setting that is missing or empty leaves the property's default.
    /// </summary>
    internal static class SettingsReader
    {
        public static T Read<T>(IDictionary storedSettings) where T : new()
        {
            T settings = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                object storedValue = storedSettings[property.Name];
                if (storedValue == null)
                {
                    continue;
                }

                string text = storedValue.ToString();
                if (property.PropertyType == typeof(string))
                {
                    property.SetValue(settings, text, null);
                }
                else if (text.Length > 0)
                {
                    object value = property.PropertyType.IsEnum
                        ? Enum.Parse(property.PropertyType, text, true)
                        : Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture);
                    property.SetValue(settings, value, null);
                }
            }
            return settings;
        }
    }
}
