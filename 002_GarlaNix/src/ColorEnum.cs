/*
 * Ten colour names, implicitly numbered 0 (Black) through 9 (BlueViolet).
 */
namespace GarlaNix
{
    public enum ColorEnum
    {
        Black,
        LimeGreen,
        Green,
        Red,
        Orange,
        DarkOrange,
        Gray,
        DodgerBlue,
        SkyBlue,
        BlueViolet
    }
}
