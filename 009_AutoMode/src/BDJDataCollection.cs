using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace BDJDataCollection
{
    /// <summary>
    /// How a title row is shown in the disc window's list: as a thumbnail, a list row, a detail row,
    /// or the single "disc" placeholder row that carries a message.
    /// </summary>
    public enum SpecialFeatures
    {
        Thumbnail,
        List,
        Detail,
        Disk,
    }

    /// <summary>
    /// One title of the source disc as the list shows it. Duration is in milliseconds, kept as its
    /// number's text; Size is in bytes. Status is the title's check box.
    /// </summary>
    public class ImageItem : INotifyPropertyChanged
    {
        private bool status;
        private string imagePath;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Status
        {
            get { return status; }
            set
            {
                status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public int CurrentIndex { get; set; }

        public string Title { get; set; }

        public string Duration { get; set; }

        public long Size { get; set; }

        public string CreateDate { get; set; }

        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                NotifyPropertyChanged("ImagePath");
            }
        }

        public SpecialFeatures SpecialFeatures { get; set; }

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// The titles of the source disc, bound to the disc window's list.
    /// </summary>
    public class ImageList : ObservableCollection<ImageItem>
    {
    }

    /// <summary>
    /// A play unit of a BD-J disc: one title of the disc menu, played as a chain of contents.
    /// </summary>
    public class PlayUnit
    {
        public int ID;
        public string Title;
        public long Size;
        public List<Content> Contents = new List<Content>();
    }

    /// <summary>
    /// One stream of a play unit. EssentialListIndex is the stream's place in the importer's list;
    /// Title and Chapter are the disc's numbers for it; Duration is in milliseconds.
    /// </summary>
    public class Content
    {
        public int ID;
        public int Title;
        public int Chapter;
        public long Duration;
        public int EssentialListIndex;
        public PlayUnit Parent;
    }

    /// <summary>
    /// Reads the title index a BD-J disc made by this product carries (BDMV\JAR\index.xml):
    /// &lt;BDJData&gt;&lt;PlayUnit ID="1" Title="…" Size="bytes"&gt;&lt;Content ID="1" Title="1" Chapter="1"
    /// Duration="ms" EssentialListIndex="0"/&gt;…&lt;/PlayUnit&gt;…&lt;/BDJData&gt;.
    /// </summary>
    public class BDJXmlParser
    {
        private const string INDEX_FILE = "BDMV\\JAR\\index.xml";

        private XmlDocument document;
        private List<PlayUnit> playUnits = new List<PlayUnit>();
        private ImageList innerImageList;

        private static string IndexPath(string drive)
        {
            return Path.Combine(drive, INDEX_FILE.Replace('\\', Path.DirectorySeparatorChar));
        }

        public static bool IsExist(string drive)
        {
            return File.Exists(IndexPath(drive));
        }

        /// <summary>
        /// Loads the drive's index; false when it is missing or not readable XML.
        /// </summary>
        public bool InitializeParser(string drive)
        {
            try
            {
                document = new XmlDocument();
                document.Load(IndexPath(drive));
                return document.DocumentElement != null && document.DocumentElement.Name == "BDJData";
            }
            catch (Exception)
            {
                document = null;
                return false;
            }
        }

        public void CreatePlayUnits()
        {
            playUnits.Clear();
            foreach (XmlElement unitNode in document.DocumentElement.GetElementsByTagName("PlayUnit"))
            {
                PlayUnit unit = new PlayUnit();
                unit.ID = int.Parse(unitNode.GetAttribute("ID"));
                unit.Title = unitNode.GetAttribute("Title");
                long.TryParse(unitNode.GetAttribute("Size"), out unit.Size);
                foreach (XmlElement contentNode in unitNode.GetElementsByTagName("Content"))
                {
                    Content content = new Content();
                    content.ID = int.Parse(contentNode.GetAttribute("ID"));
                    content.Title = int.Parse(contentNode.GetAttribute("Title"));
                    content.Chapter = int.Parse(contentNode.GetAttribute("Chapter"));
                    content.Duration = long.Parse(contentNode.GetAttribute("Duration"));
                    content.EssentialListIndex = int.Parse(contentNode.GetAttribute("EssentialListIndex"));
                    content.Parent = unit;
                    unit.Contents.Add(content);
                }
                playUnits.Add(unit);
            }
        }

        public void SetInnerImageList(ImageList imageList)
        {
            innerImageList = imageList;
        }

        /// <summary>
        /// Fills the list with one checked title per play unit: its ID as CurrentIndex, the sum of
        /// its contents' durations as Duration.
        /// </summary>
        public void UpdatePlayUnits()
        {
            innerImageList.Clear();
            foreach (PlayUnit unit in playUnits)
            {
                long duration = 0;
                foreach (Content content in unit.Contents)
                {
                    duration += content.Duration;
                }
                ImageItem item = new ImageItem();
                item.CurrentIndex = unit.ID;
                item.Title = unit.Title;
                item.Duration = duration.ToString();
                item.Size = unit.Size;
                item.Status = true;
                innerImageList.Add(item);
            }
        }

        /// <summary>
        /// Pairs of (play unit ID, EssentialListIndex), one per content; false when there are none.
        /// </summary>
        public bool GetPlayUnitKeyValue(ref List<KeyValuePair<int, int>> playUnitsKeyValue)
        {
            foreach (PlayUnit unit in playUnits)
            {
                foreach (Content content in unit.Contents)
                {
                    playUnitsKeyValue.Add(new KeyValuePair<int, int>(unit.ID, content.EssentialListIndex));
                }
            }
            return playUnitsKeyValue.Count > 0;
        }

        public List<Content> GetSelectedContentsByUnitID(int unitID)
        {
            foreach (PlayUnit unit in playUnits)
            {
                if (unit.ID == unitID)
                {
                    return new List<Content>(unit.Contents);
                }
            }
            return new List<Content>();
        }

        /// <summary>
        /// The contents of the titles in the list, in list order.
        /// </summary>
        public List<Content> GetMarkedContents(ImageList markedItems)
        {
            List<Content> contents = new List<Content>();
            foreach (ImageItem item in markedItems)
            {
                contents.AddRange(GetSelectedContentsByUnitID(item.CurrentIndex));
            }
            return contents;
        }
    }
}
