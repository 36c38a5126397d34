/*
 * Validation result that round-trips through XML, with the display URI, error message and error
 * field id as attributes and an arbitrary extended info object as an element. Parse reads it and
 * ToXmlString writes it; the runtime type of ExtendedValidationInfo must be among the serializer's
 * extra types, which ToXmlString adds itself but Parse callers must pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [Serializable]
    public class ValidationResult
    {
        [XmlAttribute("DisplayUri")]
        public string DisplayUri { get; set; }

        [XmlAttribute("ErrorMessage")]
        public string ErrorMessage { get; set; }

        [XmlAttribute("ErrorFieldId")]
        public string ErrorFieldId { get; set; }

        [XmlElement]
        public object ExtendedValidationInfo { get; set; }

        /// <summary>
        /// Only ErrorMessage decides this: null or empty means no error, whatever ErrorFieldId
        /// holds.
        /// </summary>
        public bool HasError => !String.IsNullOrEmpty(ErrorMessage);

        public bool HasExtendedValidationInfo => ExtendedValidationInfo != null;

        public static ValidationResult Parse(string xml, params Type[] extraTypes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ValidationResult), extraTypes);
            try
            {
                XmlReader stream = XmlReader.Create(new StringReader(xml));
                // ReSharper disable once AssignNullToNotNullAttribute
                return (ValidationResult)xmlSerializer.Deserialize(stream);
            }
            catch
            {
                // Any failure, including null input, malformed XML or an unlisted extended info
                // type, returns a result that holds only this message, so HasError is true.
                return new ValidationResult
                {
                    ErrorMessage = "Server returned wrong response"
                };
            }
        }

        public string ToXmlString(params Type[] extraTypes)
        {
            HashSet<Type> types = new HashSet<Type>(extraTypes ?? Enumerable.Empty<Type>());
            if (ExtendedValidationInfo != null)
            {
                // Adds the object's own type so that the serializer can write it; the HashSet
                // stops a type already passed in extraTypes from being listed twice.
                types.Add(ExtendedValidationInfo.GetType());
            }
            var serializer = new XmlSerializer(typeof(ValidationResult), types.ToArray());
            using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
            using (XmlWriter xmlWriter = XmlWriter.Create(sw))
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                serializer.Serialize(xmlWriter, this);

                return sw.ToString();
            }
        }
    }
}
