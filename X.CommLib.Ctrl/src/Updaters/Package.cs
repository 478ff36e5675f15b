using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// What a package says of itself: its version, the programs run around the update and its notes.
    /// </summary>
    public class PackageInfo
    {
        public Version Version { get; set; }

        public string RunBeforeUpdate { get; set; }

        public string RunAfterUpdate { get; set; }

        public Description Description { get; set; } = new Description();

        public string WebLink { get; set; }
    }

    /// <summary>
    /// Notes shown after an update, kept in the package's index.
    /// </summary>
    public class Description
    {
        public string Text { get; set; }

        public string Extension { get; set; } = ".txt";

        public bool IsEmpty => string.IsNullOrEmpty(Text);

        public void SaveToFile(string path)
        {
            File.WriteAllText(path, Text);
        }
    }

    /// <summary>
    /// An update package: its information and its files, saved to and read from an XML index.
    /// </summary>
    public class Package : PackageInfo
    {
        private readonly List<FileItem> fileItems = new List<FileItem>();

        public Package()
        {
        }

        public Package(PackageInfo info)
        {
            Version = info.Version;
            RunBeforeUpdate = info.RunBeforeUpdate;
            RunAfterUpdate = info.RunAfterUpdate;
            Description = info.Description;
            WebLink = info.WebLink;
        }

        public FileItem[] FileItems => fileItems.ToArray();

        public int Count => fileItems.Count;

        public void AddFileItems(params FileItem[] items)
        {
            fileItems.AddRange(items);
        }

        public void SaveConfig(string path)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);

            var root = new XElement("Package",
                new XAttribute("Version", Version?.ToString() ?? string.Empty),
                new XAttribute("RunBeforeUpdate", RunBeforeUpdate ?? string.Empty),
                new XAttribute("RunAfterUpdate", RunAfterUpdate ?? string.Empty),
                new XAttribute("WebLink", WebLink ?? string.Empty),
                new XElement("Description", new XAttribute("Extension", Description.Extension ?? string.Empty), Description.Text ?? string.Empty),
                fileItems.Select(item => new XElement("FileItem",
                    new XAttribute("Uri", item.Uri),
                    new XAttribute("Name", item.Name),
                    new XAttribute("Size", item.Size),
                    new XAttribute("Compression", item.Compression),
                    new XAttribute("CheckCodeType", item.CheckCode.Type),
                    new XAttribute("CheckCode", item.CheckCode.Code ?? string.Empty))));

            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Reads the index from an http or file address.
        /// </summary>
        public void LoadConfig(Uri uri)
        {
            var root = XDocument.Load(uri.AbsoluteUri).Root;

            var version = (string)root.Attribute("Version");
            Version = string.IsNullOrEmpty(version) ? null : new Version(version);
            RunBeforeUpdate = (string)root.Attribute("RunBeforeUpdate");
            RunAfterUpdate = (string)root.Attribute("RunAfterUpdate");
            WebLink = (string)root.Attribute("WebLink");

            var description = root.Element("Description");
            Description = new Description { Text = description.Value, Extension = (string)description.Attribute("Extension") };

            fileItems.Clear();
            foreach (var element in root.Elements("FileItem"))
            {
                fileItems.Add(new FileItem((string)element.Attribute("Uri"))
                {
                    Name = (string)element.Attribute("Name"),
                    Size = (long)element.Attribute("Size"),
                    Compression = (FileItem.CompressFormat)Enum.Parse(typeof(FileItem.CompressFormat), (string)element.Attribute("Compression")),
                    CheckCode = new CheckCode
                    {
                        Type = (CheckCode.CheckCodeType)Enum.Parse(typeof(CheckCode.CheckCodeType), (string)element.Attribute("CheckCodeType")),
                        Code = (string)element.Attribute("CheckCode")
                    }
                });
            }
        }
    }
}
