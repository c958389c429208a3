/*
 * Loads an image by file name from the Resources folder of the CalibrationUiWpf assembly through a
 * pack URI.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavex.Common.CalibrationUiWpf
{
    public static class ResourceLibrary
    {
        public static ImageSource GetImage(string filename)
        {
            return new BitmapImage(new Uri("pack://application:,,,/CalibrationUiWpf;component/Resources/" + filename, UriKind.Absolute));
        }
    }
}
