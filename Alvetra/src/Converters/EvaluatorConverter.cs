/*
 * Computes an arithmetic expression from a binding. The value's text replaces each $1 in the
 * ConverterParameter, the expression is evaluated as XPath by a one-off XSLT transform, and the
 * resulting string is converted to the target type with the invariant culture. For example, value
 * 5 with parameter "$1*2" gives "5 * 2", which yields "10".
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Windows.Data.Xml.Dom;
using Windows.Data.Xml.Xsl;
using Windows.UI.Xaml.Data;

namespace Alvetra.Converters
{
    public class EvaluatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var template = parameter as string ?? string.Empty;
            var val = (value ?? string.Empty).ToString();
            template = template.Replace(@"$1", val);
            return System.Convert.ChangeType(Evaluate(template), targetType, CultureInfo.InvariantCulture);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }

        protected static string Evaluate(string expression)
        {
            const string templateTemplate =
                @"<?xml version=""1.0"" encoding=""ISO-8859-1""?>" +
                @"<xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">" +
                @"<xsl:template match=""/"">" +
                @"<result><xsl:value-of select=""{0}"" /></result>" +
                @"</xsl:template></xsl:stylesheet>";
            // XPath needs spaces around - because a hyphen can be part of a name, and it uses div
            // and mod instead of / and %. So "$1/4" with value 6 becomes "6 div 4", which
            // evaluates to 1.5.
            var code = string.Format(
                templateTemplate,
                new Regex("([\\+\\-\\*])")
                    .Replace(expression, " ${1} ")
                    .Replace("/", " div ")
                    .Replace("%", " mod "));
            var template = new XmlDocument();
            template.LoadXml(code);
            var processor = new XsltProcessor(template);
            var input = new XmlDocument();
            input.LoadXml("<r/>");
            var result = processor.TransformToString(input);
            var document = XDocument.Parse(result);
            return document.Element("result").Value;
        }
    }
}
