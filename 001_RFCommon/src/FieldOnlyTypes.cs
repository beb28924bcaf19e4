namespace RFCommon
{
    // Types of GM's other parts that this part only holds in fields; none of their members is used here.
    public class TagAndObjectData { }
    public class Positions { }
    public class ObjectFamily { }
    public class SingularObject { }
    public class RFPhrase { }
    public class InventoryStatus { }
    public class LifeCycleStatus { }
    public class PhraseNature { }
    public class PossibleValue { }
    public class DATA_UNIT_Class { }
    public class Campaign { }
    public class Responsible { }
    public class XLog { }
    public class FONT_CLASS { }
    public class RFMessageInfo { }
    public class DEFSETTING_CLASS { }
    public class DATA_CURRENCY_CLASS { }
    public class DATA_COMPANY_INFO { }
    public class RFReader { }
    public class CSL { }

    /// <summary>A member of staff; the edit form reads the current user's ID when it logs a change.</summary>
    public class TetrStaff
    {
        public int ID { get; set; }
    }
}
