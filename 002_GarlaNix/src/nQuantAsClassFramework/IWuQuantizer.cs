/*
 * Contract that takes a Bitmap plus two alpha integers and returns an Image.
 */
using System.Drawing;

namespace nQuantAsClassFramework
{
    public interface IWuQuantizer
    {
        Image QuantizeImage(Bitmap image, int alphaThreshold, int alphaFader);
    }
}
