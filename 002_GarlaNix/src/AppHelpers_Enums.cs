/*
 * Two enums with explicit, non-sequential values: parent kinds, most in a band from 100 to 255
 * with 0 as _null, and file kinds from 50 to 80.
 */
using System;

namespace GarlaNix
{
    public enum BizParentTypes
    {
        _null = 0,
        Product = 1,

        // Reserved Range 100 -300:
        Invoice = 253,
        BuyDocument = 255,
        SellDocument = 254,
        Attachment = 210,
        Logistics = 200,
        CompanyWise  =100,
        Personal = 101,
        Staff =104,
        Location =105,
        Party =106,   
        Project =107,
    }

    public enum BizFileTypes
    {
        Documentation = 50,
        Image = 55,
        Executable_Or_Driver = 70,
        Instructions = 80,

        Other = 77
    }
}
