/*
 * Declares the GarlaNix class QuaberexPrint, which has no members of its own.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Xps.Packaging;
using static GarlaNix.QuaberexFetcher;
using static GarlaNix.QuaberexPrint;

namespace GarlaNix
{
    public class QuaberexPrint
    {
    }
}
