/*
 * Keeps control values per user and per page kind in one XML file. A Section caches one page's
 * items in a dictionary, reads the file the first time GetComponent is called, and writes back on
 * Save. Profile holds the file helpers and the lock that every read and write takes. Each write
 * reloads the file under that lock, edits only its own User and Section nodes, and saves the whole
 * document, so sections of other pages and users survive. Values are written as invariant-culture
 * text with their type's full name and are read back through Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Web.UI;
using System.Xml;
using TrafInsp;

namespace TIProfile
{
    /// <summary>
    /// Per-user, per-page store of control values (App_Data/Profiles.xml):
    /// Profiles/User[@name][@pages]/Section[@name]/Item[@id][@type]
    /// </summary>
    public class Section
    {
        private string sectionName;
        private bool isUserPages;
        /// <summary>
        /// Set before the file is read, so a user without a node still counts as read; NoLoad sets
        /// it to skip the file altogether.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Holds both values read from the file and values set through the indexer, keyed by Item
        /// id.
        /// </summary>
        private Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// The full name of the page's type is the section name, so each page class gets its own
        /// section.
        /// </summary>
        public Section(Page page, bool isUserPages)
            : this(page.GetType().FullName, isUserPages)
        {
        }

        public Section(string sectionName, bool isUserPages)
        {
            this.sectionName = sectionName;
            this.isUserPages = isUserPages;
        }

        /// <summary>
        /// Only writes the cache; nothing reaches the file until Save.
        /// </summary>
        public object this[string id]
        {
            set { values[id] = value; }
        }

        /// <summary>
        /// When defaultValue is null, any stored type is accepted, so a stored int 5 gives "5";
        /// with a default of "" the stored int fails the type check and "" comes back.
        /// </summary>
        public string GetComponent(string id, string defaultValue)
        {
            object val = GetComponent(id, (object)defaultValue);
            return val == null ? null : val.ToString();
        }

        public int GetComponent(string id, int defaultValue)
        {
            object val = GetComponent(id, (object)defaultValue);
            return val is int ? (int)val : defaultValue;
        }

        /// <summary>
        /// Reads the file first if needed. A stored value counts only when it is non-null and has
        /// exactly the default's runtime type, so a stored long never answers an int request.
        /// </summary>
        public object GetComponent(string id, object defaultValue)
        {
            Load();
            object val;
            if (values.TryGetValue(id, out val) && val != null &&
                (defaultValue == null || val.GetType() == defaultValue.GetType()))
                return val;
            return defaultValue;
        }

        /// <summary>
        /// The stored values are not needed: the section is about to be written
        /// </summary>
        public void NoLoad()
        {
            // Later GetComponent calls see only values set since then, never the file's.
            loaded = true;
        }

        public void Reload()
        {
            // Unsaved values are dropped; the next GetComponent rereads the file.
            loaded = false;
            values.Clear();
        }

        public void ResetToDefault()
        {
            // Leaves loaded as it is: after an earlier read, later gets return their defaults
            // without rereading the file.
            values.Clear();
            lock (Profile.FileLock)
            {
                XmlDocument doc = Profile.LoadFile();
                XmlNode node = Profile.UserNode(doc, isUserPages, false);
                XmlNode sect = node == null ? null : node.SelectSingleNode("Section[@name=" + Profile.Literal(sectionName) + "]");
                if (sect != null)
                {
                    node.RemoveChild(sect);
                    // The file is written only when a section was actually removed.
                    Profile.SaveFile(doc);
                }
            }
        }

        public void Save()
        {
            lock (Profile.FileLock)
            {
                // Rereads the file inside the lock, so sections that other requests saved in the
                // meantime are kept.
                XmlDocument doc = Profile.LoadFile();
                // Only Save creates the User node; reads and resets pass false and stop at a
                // missing node.
                XmlNode node = Profile.UserNode(doc, isUserPages, true);
                XmlElement sect = (XmlElement)node.SelectSingleNode("Section[@name=" + Profile.Literal(sectionName) + "]");
                if (sect == null)
                {
                    sect = doc.CreateElement("Section");
                    sect.SetAttribute("name", sectionName);
                    node.AppendChild(sect);
                }
                // Updates or adds each cached item; items in the file that are not in the cache
                // stay as they are.
                foreach (KeyValuePair<string, object> pair in values)
                {
                    XmlElement item = (XmlElement)sect.SelectSingleNode("Item[@id=" + Profile.Literal(pair.Key) + "]");
                    if (item == null)
                    {
                        item = doc.CreateElement("Item");
                        item.SetAttribute("id", pair.Key);
                        sect.AppendChild(item);
                    }
                    // Type.GetType in Load resolves a bare full name only in mscorlib and the
                    // calling assembly, so values of types from other assemblies read back as
                    // null.
                    item.SetAttribute("type", pair.Value == null ? "" : pair.Value.GetType().FullName);
                    // The invariant culture here matches the ChangeType call in Load, so 1.5 is
                    // stored and parsed as "1.5" whatever the request culture.
                    item.InnerText = pair.Value == null ? "" : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                Profile.SaveFile(doc);
            }
        }

        private void Load()
        {
            if (loaded)
                return;
            loaded = true;
            lock (Profile.FileLock)
            {
                XmlNode node = Profile.UserNode(Profile.LoadFile(), isUserPages, false);
                if (node == null)
                    return;
                foreach (XmlElement item in node.SelectNodes("Section[@name=" + Profile.Literal(sectionName) + "]/Item"))
                {
                    string id = item.GetAttribute("id");
                    // Values set through the indexer before the first read take precedence over
                    // the file's values.
                    if (values.ContainsKey(id))
                        continue;
                    Type type = Type.GetType(item.GetAttribute("type"));
                    // An unknown type gives null, which GetComponent treats as missing and answers
                    // with the default.
                    values[id] = type == null ? null :
                        Convert.ChangeType(item.InnerText, type, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }

    /// <summary>
    /// All the profile sections of the current user
    /// </summary>
    public static class Profile
    {
        /// <summary>
        /// Serialises every read-modify-write of the profile file within this application domain.
        /// </summary>
        internal static readonly object FileLock = new object();

        public static void ResetToDefault(bool isUserPages)
        {
            lock (FileLock)
            {
                XmlDocument doc = LoadFile();
                XmlNode node = UserNode(doc, isUserPages, false);
                if (node != null)
                {
                    // Removes the whole User node, with all its sections for this page kind.
                    node.ParentNode.RemoveChild(node);
                    SaveFile(doc);
                }
            }
        }

        private static string FileName
        {
            get { return HostingEnvironment.MapPath("~/App_Data/Profiles.xml"); }
        }

        internal static XmlDocument LoadFile()
        {
            XmlDocument doc = new XmlDocument();
            // A missing file gives an in-memory document with an empty Profiles root; it is
            // written only on the next SaveFile.
            if (File.Exists(FileName))
                doc.Load(FileName);
            else
                doc.AppendChild(doc.CreateElement("Profiles"));
            return doc;
        }

        internal static void SaveFile(XmlDocument doc)
        {
            doc.Save(FileName);
        }

        internal static string Literal(string s)
        {
            // Builds an XPath string literal: a value containing an apostrophe goes in double
            // quotes, so a'b becomes "a'b".
            return s.Contains("'") ? "\"" + s + "\"" : "'" + s + "'";
        }

        internal static XmlNode UserNode(XmlDocument doc, bool isUserPages, bool create)
        {
            // Visitors with no login name all share the User node whose name is empty.
            string user = TIIdentity.Current.LoginName ?? "";
            string pages = isUserPages ? "user" : "admin";
            XmlNode node = doc.DocumentElement.SelectSingleNode(
                "User[@name=" + Literal(user) + " and @pages='" + pages + "']");
            if (node == null && create)
            {
                XmlElement elem = doc.CreateElement("User");
                elem.SetAttribute("name", user);
                elem.SetAttribute("pages", pages);
                node = doc.DocumentElement.AppendChild(elem);
            }
            return node;
        }
    }
}
