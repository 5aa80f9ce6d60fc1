/*
 * Stand-in for Aspose.Email, a paid library that is not used here: the members of
 * Aspose.Email.Storage.Pst that Conversion calls. No package writes PST files, so PersonalStorage
 * writes a plain text file: one line for each folder and item, appended and flushed as it is added,
 * so that the file grows with what it holds. A line is the folder path (names joined by "/"), the
 * container or message class and the item's fields, separated by tabs (the README gives the format).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum MapiSensitivity
    {
        Personal
    }

    public class PersonalStorage : IDisposable
    {
        PersonalStorage(string path)
        {
            RootFolder = new FolderInfo(path, "");
        }

        public FolderInfo RootFolder { get; }

        // Creates the file, empty, at the path.
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            File.WriteAllText(path, "");
            return new PersonalStorage(path);
        }

        // Every record is on disk already.
        public void Dispose()
        {
        }
    }

    public class FolderInfo
    {
        readonly string file;
        readonly string path;
        readonly List<FolderInfo> subFolders = new List<FolderInfo>();

        internal FolderInfo(string file, string path)
        {
            this.file = file;
            this.path = path;
        }

        // The existing subfolder of that name, or null.
        public FolderInfo GetSubFolder(string name)
        {
            return subFolders.FirstOrDefault(f => f.path == Combine(name));
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            FolderInfo folder = new FolderInfo(file, Combine(name));
            subFolders.Add(folder);
            folder.Write(new string[] { containerClass });
            return folder;
        }

        public void AddMessage(MapiMessage message)
        {
            Write(message.Record());
        }

        public void AddMapiMessageItem(MapiMessageItemBase item)
        {
            Write(item.Record());
        }

        string Combine(string name)
        {
            return path == "" ? name : path + "/" + name;
        }

        // Appends one line to the file and closes it, so the record is on disk at once.
        void Write(string[] record)
        {
            string line = string.Join("\t", new string[] { path }.Concat(record).Select(f => (f ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n")));
            File.AppendAllText(file, line + "\n");
        }
    }
}
