/*
 * Stand-in for the Notes (Domino) COM classes, which need the Notes host program that these machines
 * lack. It holds only the members that Conversion calls, and everything it returns comes from the
 * database file at the path given to OpenDatabase: a small XML file of views that hold documents
 * with named items and attachments (the README gives the format).
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Domino
{
    public enum IT_TYPE
    {
        MIME_PART = 25,
        DATETIMES = 1024,
        ATTACHMENT = 1084,
        TEXT = 1280
    }

    public class NotesSession
    {
        public bool ConvertMime { get; set; }

        public void Initialize(string password)
        {
        }

        public NotesDbDirectory GetDbDirectory(string server)
        {
            return new NotesDbDirectory();
        }
    }

    public class NotesDbDirectory
    {
        // Reads the whole database file; a path that doesn't exist throws.
        public NotesDatabase OpenDatabase(string path, bool failover)
        {
            using (Stream file = File.OpenRead(path))
            {
                return new NotesDatabase(XDocument.Load(file).Root);
            }
        }
    }

    public class NotesDatabase
    {
        internal NotesDatabase(XElement database)
        {
            Views = database.Elements("view").Select(v => new NotesView(v)).ToArray();
        }

        public NotesView[] Views { get; }

        // The view of that name, or null.
        public NotesView GetView(string name)
        {
            return Views.FirstOrDefault(v => v.Name == name);
        }
    }

    public class NotesView
    {
        readonly NotesDocument[] documents;

        internal NotesView(XElement view)
        {
            Name = (string)view.Attribute("name");
            IsFolder = (bool?)view.Attribute("folder") ?? false;
            documents = view.Elements("document").Select(d => new NotesDocument(d)).ToArray();
        }

        public string Name { get; }

        public bool IsFolder { get; }

        public int EntryCount
        {
            get { return documents.Length; }
        }

        public NotesDocument GetFirstDocument()
        {
            return documents.FirstOrDefault();
        }

        // The document after the given one, or null after the last.
        public NotesDocument GetNextDocument(NotesDocument document)
        {
            int next = Array.IndexOf(documents, document) + 1;
            return next > 0 && next < documents.Length ? documents[next] : null;
        }
    }

    public class NotesDocument
    {
        readonly NotesItem[] items;

        internal NotesDocument(XElement document)
        {
            items = document.Elements().Select(e => new NotesItem(e)).ToArray();
        }

        // Every item of the document, its attachments among them.
        public object Items
        {
            get { return items; }
        }

        public bool HasEmbedded
        {
            get { return items.Any(i => i.type == IT_TYPE.ATTACHMENT); }
        }

        // The item's values; a missing item gives an empty array.
        public dynamic GetItemValue(string name)
        {
            NotesItem item = Find(name);
            return item == null ? new object[0] : item.Values;
        }

        // The body of a MIME item, or null when the item is not MIME.
        public NotesMIMEEntity GetMIMEEntity(string name)
        {
            NotesItem item = Find(name);
            return item != null && item.type == IT_TYPE.MIME_PART ? new NotesMIMEEntity((string)((object[])item.Values)[0]) : null;
        }

        public bool HasItem(string name)
        {
            return Find(name) != null;
        }

        public NotesEmbeddedObject GetAttachment(string fileName)
        {
            NotesItem item = items.FirstOrDefault(i => i.type == IT_TYPE.ATTACHMENT && (string)((object[])i.Values)[0] == fileName);
            return item == null ? null : new NotesEmbeddedObject(item.Content);
        }

        // Item names match in any letter case, as in Notes.
        NotesItem Find(string name)
        {
            return items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class NotesItem
    {
        internal NotesItem(XElement element)
        {
            if (element.Name == "attachment")
            {
                // An attachment is a $FILE item whose first value is the file name.
                Name = "$FILE";
                type = IT_TYPE.ATTACHMENT;
                Values = new object[] { (string)element.Attribute("name") };
                Content = Convert.FromBase64String(element.Value);
                return;
            }
            Name = (string)element.Attribute("name");
            string kind = (string)element.Attribute("type");
            if (kind == "datetime")
            {
                type = IT_TYPE.DATETIMES;
                Values = new object[] { DateTime.Parse(element.Value, CultureInfo.InvariantCulture) };
            }
            else
            {
                type = kind == "mime" ? IT_TYPE.MIME_PART : IT_TYPE.TEXT;
                Values = new object[] { element.Value };
            }
        }

        public string Name { get; }

        public IT_TYPE type { get; }

        public object Values { get; }

        internal byte[] Content { get; }
    }

    public class NotesMIMEEntity
    {
        internal NotesMIMEEntity(string content)
        {
            ContentAsText = content;
        }

        public string ContentAsText { get; }
    }

    public class NotesEmbeddedObject
    {
        readonly byte[] content;

        internal NotesEmbeddedObject(byte[] content)
        {
            this.content = content;
        }

        public void ExtractFile(string path)
        {
            File.WriteAllBytes(path, content);
        }
    }
}
