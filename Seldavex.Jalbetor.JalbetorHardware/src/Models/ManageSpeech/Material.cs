namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    /// <summary>
    /// Immutable: all three values are set once, in the constructor.
    /// </summary>
    public class Material
    {
        public Material(string item1, string item2, bool isHidden)
        {
            Item1 = item1;
            Item2 = item2;
            IsHidden = isHidden;
        }

        public string Item1 { get; }

        public string Item2 { get; }

        public bool IsHidden { get; }
    }
}
