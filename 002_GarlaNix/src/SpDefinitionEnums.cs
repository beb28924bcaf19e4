/*
 * Defines enums for severity, operation kind, document status and import mapping. Each DocStatus
 * member carries a Description attribute holding a string key, which code can read through
 * reflection.
 */
using System.ComponentModel;

namespace GarlaNix
{
    public enum SeverityLevel { 
        Error = 0,
        DataError = 1,
        /// <summary>
        /// The severity codes leave gaps: Warning is 16 and Info is 32, above the error codes 0 and
        /// 1.
        /// </summary>
        Warning = 16,
        Info = 32
    };
    public enum OperationNature {
        NotDefined = 0,
        Update = 1, 
        Delete = 2, 
        Convert = 3,
        Create = 4
    }

    public enum DocStatus
    {
        [Description("C_ENUM_NEW")]
        New = 0x00,
        [Description("C_ENUM_DRAFT")]
        Draft = 0x01,
        [Description("C_ENUM_DECLINED")]
        Declined = 0x07,
        [Description("C_ENUM_DELETED")]
        Deleted = 0x08,
        [Description("C_ENUM_PLANNED")]
        Planned = 0x09,
        [Description("C_ENUM_IN_PROCESS")]
        InProcess = 0x0B, // if some action has begun, but it is not finished yet
        [Description("C_ENUM_APPROVED")]
        Approved = 0x0C,
        [Description("C_ENUM_LOCKED")]
        Locked = 0x0D,
        [Description("C_ENUM_ARCHIVED")]
        Archived = 0xFF
    }

    public enum MappedImportAction { 
        Update = 0,
        Skip = 1,
        
    }
}
