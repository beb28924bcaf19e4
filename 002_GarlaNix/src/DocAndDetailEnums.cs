/*
 * Declares two int-backed enums whose members carry explicit codes, all between 0 and 255: one
 * lists document types and the other lists document natures. The numeric values, not the
 * declaration order, identify each member. Casting between integers and these enums therefore
 * relies on the codes, so renumbering a member changes what existing values mean.
 */
namespace GarlaNix
{
    public enum QuaberexDocTypes
    {
        Label = 0x01,
        Invoice = 0x14,
        Delivery = 0x15,
        ProductTransfer = 0x1E,
        ProductDemand = 0x1F,
        ProductAllocation = 0x28,
        ProductAssembly = 0x32,
        ProductDissembly = 0x33,
        ProductProduction = 0x37,
        Payment = 0x3C,
        MoneyTransfer = 0x3D,
        MoneyConversion = 0x3E,
        Project = 0x46,
        Task = 0x49,
        ServiceItem = 0x4B,
        Ticket = 0x4D,
        /// <summary>
        /// Written in decimal. 99 equals 0x63, which no other member uses.
        /// </summary>
        Barcode = 99
    }

    public enum DocumentNature { 
        _null                       = 0x00,
        Product                     = 0x01,

        Assemby                     = 0x09,
        Dissembly                   = 0x0A,


        Expense                     = 0xBD, // 189

        ProductTransfer             = 0xBE, // 190
        Payment                     = 0xBF, // 191
        Receipt                     = 0xC0, // 192
        MoneyTranfer                = 0xC1, // 193


        Logistics                   = 0xC8, // 200

        Attachment                  = 0xD2, // 210


        /// <summary>
        /// Listed out of numeric order: 0xFE comes before 0xFD. Sorting by value puts Invoice
        /// first.
        /// </summary>
        SellDocument                = 0xFE, // 254
        Invoice                     = 0xFD, // 253
        BuyDocument                 = 0xFF,



        /// <summary>
        /// This group uses 100 to 107, apart from the codes above. 102 and 103 are unassigned.
        /// </summary>
        CompanyWise     = 0x64, // 100
        Personal        = 0x65, // 101
        Staff           = 0x68, // 104
        Location        = 0x69, // 105
        Party           = 0x6A, // 106
        Project         = 0x6B, // 107
    }
}
