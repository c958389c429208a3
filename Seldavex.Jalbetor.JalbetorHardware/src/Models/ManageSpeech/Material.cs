/*
 * Holds a directory name in Item1, a title in Item2, and whether the material is hidden.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    public class Material
    {
        public Material(string directoryName, string title, bool isHidden)
        {
            Item1 = directoryName;
            Item2 = title;
            IsHidden = isHidden;
        }

        public string Item1 { get; }

        public string Item2 { get; }

        public bool IsHidden { get; }
    }
}
