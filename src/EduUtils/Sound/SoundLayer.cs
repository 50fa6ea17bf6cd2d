namespace EduUtils.Sound
{
    /// <summary>
    /// A named group of sounds ("SFX", "VOICE", "BACKGROUND", ...) sharing one volume.
    /// </summary>
    public class SoundLayer
    {
        public string Name { get; }

        /// <summary>Volume of the layer's sounds, 0..1; sounds already playing follow it.</summary>
        public float Volume { get; set; } = 1f;

        internal SoundLayer(string name)
        {
            Name = name;
        }
    }
}
