/*
 * Contract for an alert exposing a settable message and color, both strings.
 */
using System.Windows;
namespace GarlaNix
{
    public interface IAlert {
        string Message { get; set; }
        string MessageColor { get; set; }
    }
}
