/*
 * Reads the wizard settings XML through Load, which yields the root element only when its local
 * name matches the expected root (setupwizard unless a caller passes another) and yields null on
 * any failure. Each reader turns that null into its own empty result: null, an empty list or
 * false. WriteSection loads the file by itself, without the root check, and writes the changed
 * document back. Every call reloads the file from disk, and nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Velneto.DocumentImaging.OS.Logging;

namespace Velneto.DocumentImaging.Wizard
{
    /// <summary>
    /// Reads and writes the wizard settings file.
    /// </summary>
    public static class WizardXml
    {
        /// <summary>
        /// Picks the shape of each list that ReadSection builds for one child element.
        /// </summary>
        public enum WizardXmlType
        {
            Normal,
            PathAndInstall,
            Model,
        }

        private const string _root = "setupwizard";

        /// <summary>
        /// The order here fixes positions in every Model list: index 0 is number and index 6 is
        /// pairingid.
        /// </summary>
        private static readonly string[] _modelTags = { "number", "name", "link", "swkey", "map", "usb", "pairingid" };

        /// <summary>
        /// One value per tag from the first element of that name, null for an absent attribute;
        /// null when the element or the file is absent.
        /// </summary>
        public static List<string> ReadAttributes(string file, string element, string[] tags, bool noFileOk)
        {
            XElement node = Load(file, noFileOk, _root)?.Element(element);
            if (node == null)
                return null;
            // Casting an absent attribute to string gives null, so the list always has tags.Length
            // entries in tag order.
            return tags.Select(tag => (string)node.Attribute(tag)).ToList();
        }

        /// <summary>
        /// One list per child element of the section; empty when the section is absent.
        /// </summary>
        public static List<List<string>> ReadSection(string file, string section, WizardXmlType type, bool noFileOk, string root = _root)
        {
            List<List<string>> items = new List<List<string>>();
            XElement node = Load(file, noFileOk, root)?.Element(section);
            if (node == null)
                return items;
            foreach (XElement child in node.Elements())
            {
                switch (type)
                {
                    case WizardXmlType.Model:
                        // Absent attributes become "" here, unlike in ReadAttributes, which keeps
                        // null.
                        items.Add(_modelTags.Select(tag => (string)child.Attribute(tag) ?? "").ToList());
                        break;
                    case WizardXmlType.PathAndInstall:
                        // For example, <scan install="1">C:\x</scan> gives ["scan", "C:\x", "1"],
                        // and without the attribute the last entry is "".
                        items.Add(new List<string> { child.Name.LocalName, child.Value, (string)child.Attribute("install") ?? "" });
                        break;
                    default:
                        items.Add(new List<string> { child.Name.LocalName, child.Value });
                        break;
                }
            }
            return items;
        }

        /// <summary>
        /// The texts of the elements under section/child; empty when absent.
        /// </summary>
        public static List<string> ReadValues(string file, string child, string section, bool noFileOk)
        {
            // Only the first section element and the first child element of those names are read,
            // and their element texts come back in document order.
            XElement node = Load(file, noFileOk, _root)?.Element(section)?.Element(child);
            if (node == null)
                return new List<string>();
            return node.Elements().Select(value => value.Value).ToList();
        }

        public static bool SectionExist(string file, string section, bool noFileOk)
        {
            return Load(file, noFileOk, _root)?.Element(section) != null;
        }

        /// <summary>
        /// Replaces the section under the root with the given XML, or adds it, and saves the file.
        /// </summary>
        public static bool WriteSection(string file, string section, string xml)
        {
            try
            {
                // The file must already exist and parse. A missing or broken file ends in the
                // catch below.
                XDocument document = XDocument.Load(file);
                XElement node = XElement.Parse(xml);
                XElement old = document.Root.Element(section);
                if (old != null)
                    old.ReplaceWith(node);
                else
                    document.Root.Add(node);
                document.Save(file);
                return true;
            }
            catch (Exception ex)
            {
                OsLog.WriteMessage("cannot write section " + section + " to " + file + ": " + ex.Message);
                AddError(file);
                return false;
            }
        }

        public static void AddError(string name)
        {
            OsLog.WriteMessage("Error: " + name);
        }

        private static XElement Load(string file, bool noFileOk, string root)
        {
            try
            {
                XElement node = XDocument.Load(file).Root;
                if (node.Name.LocalName == root)
                    return node;
                // Throwing here lets a wrong root take the same logging and null path as an
                // unreadable file.
                throw new FormatException("the root element is not " + root);
            }
            catch (Exception ex)
            {
                // noFileOk only silences the log lines; the caller still gets null.
                if (!noFileOk)
                {
                    OsLog.WriteMessage("cannot read " + file + ": " + ex.Message);
                    AddError(file);
                }
                return null;
            }
        }
    }
}
