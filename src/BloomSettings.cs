namespace Vectorius
{
    /// <summary>
    /// Class which stores the tweakable values used to control the bloom settings.
    /// </summary>
    public class BloomSettings
    {
        // Name of a preset bloom setting, for display to the user.
        public readonly string Name;


        // Controls how bright a pixel needs to be before it will bloom.
        // Zero makes everything bloom equally, while higher values select
        // only brighter colors. Somewhere between 0.25 and 0.5 is good.
        public readonly float BloomThreshold;


        // Controls how much blurring is applied to the bloom image.
        // The typical range is from 1 up to 10 or so.
        public readonly float BlurAmount;


        // Controls the amount of the bloom and base images that
        // will be mixed into the final scene. Range 0 to 1.
        public readonly float BloomIntensity;
        /// <summary>
        /// Base image intensity, mixed into the final scene with BloomIntensity.
        /// </summary>
        public readonly float BaseIntensity;


        // Independently control the color saturation of the bloom and
        // base images. Zero is totally desaturated, 1.0 leaves saturation
        // unchanged, while higher values increase the saturation level.
        public readonly float BloomSaturation;
        /// <summary>
        /// Base image saturation, set apart from BloomSaturation.
        /// </summary>
        public readonly float BaseSaturation;


        /// <summary>
        /// Constructs a new bloom settings descriptor.
        /// </summary>
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }


        /// <summary>
        /// Table of some interesting bloom settings. For entertainment purposes only;
        /// the specific look of your bloom will depend on the contents of your scene.
        /// </summary>
        public static BloomSettings[] PresetSettings = 
        {
            //                   Name         Thresh  Blur Bloom  Base  BloomSat BaseSat
            new BloomSettings("Bright",        0.75f, 2.5f, 1.0f, 0.9f,   0.25f,   1.1f),
            new BloomSettings("Dark",          0.75f, 2.5f, 1.0f, 0.9f,   0.35f,  1.1f),
            new BloomSettings("Dark",          0.75f, 2.5f, 1.0f, 0.9f,   0.45f,  1.1f),
            new BloomSettings("Default",          0f, 1f, 0f, 1f,   1f,  1f),
        };
    }
}
