using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;

namespace GvDownloader
{
    /// <summary>
    /// An XML string table: &lt;String ID="IDS_..."&gt;text&lt;/String&gt; under one root.
    /// </summary>
    public class CMultiLanguage
    {
        private Dictionary<string, string> m_strings = new Dictionary<string, string>();

        public CMultiLanguage(string xmlPath)
        {
            foreach (XElement str in XDocument.Load(xmlPath).Root.Elements("String"))
            {
                m_strings[(string)str.Attribute("ID")] = str.Value;
            }
        }

        /// <summary>
        /// An id that the table lacks comes back as itself.
        /// </summary>
        public string GetStringFromXML(string id)
        {
            string text;
            return m_strings.TryGetValue(id, out text) ? text : id;
        }
    }

    /// <summary>
    /// Puts the string table's text for id on a control, a tool strip item or a column header.
    /// </summary>
    public class LANG_CONTROL_MAP
    {
        public static void MultiLang(Control target, string id, CMultiLanguage lang)
        {
            target.Text = lang.GetStringFromXML(id);
        }

        public static void MultiLang(ToolStripItem target, string id, CMultiLanguage lang)
        {
            target.Text = lang.GetStringFromXML(id);
        }

        public static void MultiLang(ColumnHeader target, string id, CMultiLanguage lang)
        {
            target.Text = lang.GetStringFromXML(id);
        }
    }
}
