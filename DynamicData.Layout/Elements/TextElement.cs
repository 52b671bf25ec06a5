/*
 * Renders fixed text as a literal control, after resolving it through a resource when
 * TextResourceType is set. Plain text is HTML-encoded and split into one paragraph per line; when
 * IsHtml is set it is emitted unchanged.
 */
namespace DynamicData.Layout.Elements {
    using System;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Windows.Markup;

    [ContentProperty("Text")]
    public class TextElement : LayoutElement {
        public Type TextResourceType { get; set; }
        public string Text { get; set; }
        public bool IsHtml { get; set; }

        public TextElement() {
            Text = String.Empty;
        }

        public TextElement(string text, bool isHtml) {
            Text = text;
            IsHtml = isHtml;
        }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container) {
            string text = LayoutUtils.GetResourceValue(TextResourceType, Text);
            if (!IsHtml)
                text = ConvertTextToHtml(text);
            container.Controls.Add(new LiteralControl(text));
        }

        /// <summary>
        /// Example: "a&lt;b" then a line break then "c" gives "&lt;p&gt;a&amp;lt;b&lt;/p&gt;" and
        /// "&lt;p&gt;c&lt;/p&gt;", each followed by a newline; empty text gives an empty string.
        /// </summary>
        private static string ConvertTextToHtml(string text) {
            using (StringReader reader = new StringReader(text)) {
                StringBuilder sb = new StringBuilder();

                string line;
                while ((line = reader.ReadLine()) != null) {
                    sb.AppendFormat("<p>{0}</p>", HttpUtility.HtmlEncode(line));
                    sb.AppendLine();
                }

                return sb.ToString();
            }
        }
    }
}
