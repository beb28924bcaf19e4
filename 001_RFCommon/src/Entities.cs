using System;
using System.Collections.Generic;
using System.Linq;
using GarlaNix;

namespace RFCommon
{
    /// <summary>An RFID tag as read: its EPC.</summary>
    public interface ITag
    {
        string tagid { get; }
    }

    public class RFTag : ITag
    {
        public RFTag(string tagid) { this.tagid = tagid; }
        public string tagid { get; }
        public override string ToString() => tagid;
    }

    /// <summary>
    /// Something that carries tags: its tags are one text column of tag IDs (comma, semicolon or
    /// space separated), and TagsBox holds one ITag per ID.
    /// </summary>
    public abstract class TaggedThing : BaseViewModel
    {
        private int mID;
        private string mName;
        private string mTags;

        /// <summary>Announces its change, so that an open edit form leaves new mode once the row is inserted.</summary>
        [IsPrimaryKey(true)]
        public int ID { get => mID; set { mID = value; RaisePropertyChanged(); } }

        /// <summary>Name and Tags announce their changes, so that a grid shows what a form edited.</summary>
        [DisplayAs("C_NAME")]
        public string Name { get => mName; set { mName = value; RaisePropertyChanged(); } }

        [DisplayAs("C_TAGS")]
        public string Tags { get => mTags; set { mTags = value; RaisePropertyChanged(); } }

        [IgnoreRender(true)]
        public List<ITag> TagsBox => (Tags ?? "").Split(new[] { ',', ';', ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(t => (ITag)new RFTag(t)).ToList();

        public override string ToString() => Name;
    }

    /// <summary>A cell of the warehouse.</summary>
    [DisplayClassAs("C_CELL", "Zones", "ICON_CELL", "__ZONES", CanBeEasilyDeleted = true)]
    public class Zone : TaggedThing { }

    /// <summary>A pallet.</summary>
    [DisplayClassAs("C_PALLET", "ObjectList", "ICON_PALLET", "__OBJECTS_INDIVIDUAL", CanBeEasilyDeleted = true)]
    public class IndividualObject : TaggedThing { }

    /// <summary>A forklift.</summary>
    [DisplayClassAs("C_FORK", "MobileEquipment", "ICON_FORK", "__MOBILE_EQUIPMENT", CanBeEasilyDeleted = true)]
    public class MobileEquipment : TaggedThing { }
}
