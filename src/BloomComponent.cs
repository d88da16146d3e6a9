#region Using Statements
using System;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Vectorius
{
    /// <summary>
    /// Post-process bloom done on the CPU, since no compiled effect is available. Drawn after the
    /// game's own Draw, it reads the back buffer, extracts what is brighter than the threshold at
    /// half size, blurs it with a separable Gaussian, combines it with the base image and draws
    /// the result back over the whole screen. Colours are kept as separate R, G, B float planes
    /// so every pass works on SIMD vectors of eight pixels.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// Kernel radius of the blur, in half-size pixels (15 taps).
        /// </summary>
        private const int RADIUS = 7, LANES = 8, PAD = 8;

        private SpriteBatch sprite_batch;
        private Texture2D frame_texture;
        private Color[] frame_pixels;

        // Sizes; row strides are rounded up to whole vectors so no pass needs a scalar tail.
        private int full_width, full_height, half_width, half_height, half_stride, full_stride;
        // bloom_planes and blur_planes: 3 planes of half_height rows; bloom_row: one padded half row
        // of each plane; padded_row: one blur input row; row_a and row_b: full rows of pixels.
        private float[] bloom_planes, blur_planes, bloom_row, padded_row;
        private uint[] row_a, row_b;
        private readonly Vector256<float>[] kernel = new Vector256<float>[RADIUS + 1];
        private float kernel_sigma = -1;

        /// <summary>
        /// The bloom settings in use; defaults to the first preset.
        /// </summary>
        public BloomSettings Settings { get; set; }

        public BloomComponent(Game game) : base(game)
        {
            Settings = BloomSettings.PresetSettings[0];
        }

        protected override void LoadContent()
        {
            sprite_batch = new SpriteBatch(GraphicsDevice);
        }

        protected override void UnloadContent()
        {
            if (frame_texture != null) frame_texture.Dispose();
            frame_texture = null;
        }

        /// <summary>
        /// Reads back the frame drawn so far, applies bloom to it and draws it back.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth, height = pp.BackBufferHeight;
            if (frame_texture == null || frame_texture.Width != width || frame_texture.Height != height)
            {
                if (frame_texture != null) frame_texture.Dispose();
                frame_texture = new Texture2D(GraphicsDevice, width, height, false, SurfaceFormat.Color);
                frame_pixels = new Color[width * height];
            }
            GraphicsDevice.GetBackBufferData(frame_pixels);
            Apply(frame_pixels, width, height);
            frame_texture.SetData(frame_pixels);

            GraphicsDevice.Viewport = new Viewport(0, 0, width, height);
            sprite_batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.PointClamp,
                               DepthStencilState.None, RasterizerState.CullNone);
            sprite_batch.Draw(frame_texture, new Rectangle(0, 0, width, height), Color.White);
            sprite_batch.End();
        }

        /// <summary>
        /// Applies bloom in place to a frame of width by height pixels, stored row by row.
        /// Buffers are kept between calls and only reallocated when the size changes.
        /// </summary>
        public void Apply(Color[] frame, int width, int height)
        {
            BloomSettings s = Settings;
            Prepare(width, height, s.BlurAmount);
            Span<uint> pixels = MemoryMarshal.Cast<Color, uint>(frame.AsSpan(0, width * height));
            int plane = half_height * half_stride;

            // Threshold, saturate((c - t) / (1 - t)), per full-size pixel and average 2x2 blocks:
            // two rows are summed, then neighbouring pairs are added and packed by shuffles.
            Vector256<float> threshold = Vector256.Create(s.BloomThreshold * 255f);
            Vector256<float> scale = Vector256.Create(0.25f / 255f / Math.Max(1f - s.BloomThreshold, 1e-5f));
            Vector256<int> swap = Vector256.Create(1, 0, 3, 2, 5, 4, 7, 6), evens = Vector256.Create(0, 2, 4, 6, 0, 2, 4, 6);
            for (int y = 0; y < half_height; y++)
            {
                LoadRow(pixels, y * 2, row_a);
                LoadRow(pixels, Math.Min(y * 2 + 1, height - 1), row_b);
                for (int c = 0; c < 3; c++)
                    for (int x = 0; x < full_stride; x += LANES * 2)
                    {
                        Vector256<float> lo = Bright(row_a, x, c, threshold, scale) + Bright(row_b, x, c, threshold, scale);
                        Vector256<float> hi = Bright(row_a, x + LANES, c, threshold, scale) + Bright(row_b, x + LANES, c, threshold, scale);
                        lo = Vector256.Shuffle(lo + Vector256.Shuffle(lo, swap), evens);
                        hi = Vector256.Shuffle(hi + Vector256.Shuffle(hi, swap), evens);
                        Vector256.Create(lo.GetLower(), hi.GetLower()).CopyTo(bloom_planes, c * plane + y * half_stride + x / 2);
                    }
            }

            // Blur the rows of all three planes into blur_planes, edges clamped. The kernel is
            // symmetric, so taps at equal distances are added before weighting.
            ref float padded = ref MemoryMarshal.GetArrayDataReference(padded_row);
            for (int o = 0; o < plane * 3; o += half_stride)
            {
                Array.Fill(padded_row, bloom_planes[o]);
                Array.Copy(bloom_planes, o, padded_row, RADIUS, half_width);
                Array.Fill(padded_row, bloom_planes[o + half_width - 1], RADIUS + half_width, padded_row.Length - RADIUS - half_width);
                for (int x = 0; x < half_stride; x += LANES)
                {
                    Vector256<float> sum = Vector256.LoadUnsafe(ref padded, (nuint)(x + RADIUS)) * kernel[0];
                    for (int k = 1; k <= RADIUS; k++)
                        sum += (Vector256.LoadUnsafe(ref padded, (nuint)(x + RADIUS - k)) + Vector256.LoadUnsafe(ref padded, (nuint)(x + RADIUS + k))) * kernel[k];
                    sum.CopyTo(blur_planes, o + x);
                }
            }

            // Blur the columns back into bloom_planes, then apply bloom saturation and intensity.
            ref float blurred = ref MemoryMarshal.GetArrayDataReference(blur_planes);
            for (int y = 0; y < half_height; y++)
            {
                for (int o = y * half_stride; o < plane * 3; o += plane)
                    for (int x = 0; x < half_stride; x += LANES)
                    {
                        Vector256<float> sum = Vector256.LoadUnsafe(ref blurred, (nuint)(o + x)) * kernel[0];
                        for (int k = 1; k <= RADIUS; k++)
                        {
                            int up = Math.Max(y - k, 0) - y, down = Math.Min(y + k, half_height - 1) - y;
                            sum += (Vector256.LoadUnsafe(ref blurred, (nuint)(o + up * half_stride + x)) +
                                    Vector256.LoadUnsafe(ref blurred, (nuint)(o + down * half_stride + x))) * kernel[k];
                        }
                        sum.CopyTo(bloom_planes, o + x);
                    }
                for (int o = y * half_stride; o < (y + 1) * half_stride; o += LANES)
                {
                    Vector256<float> r = Vector256.Create(bloom_planes, o), g = Vector256.Create(bloom_planes, o + plane);
                    Vector256<float> b = Vector256.Create(bloom_planes, o + plane * 2);
                    Vector256<float> grey = (r * 0.3f + g * 0.59f + b * 0.11f) * (1f - s.BloomSaturation);
                    ((r * s.BloomSaturation + grey) * s.BloomIntensity).CopyTo(bloom_planes, o);
                    ((g * s.BloomSaturation + grey) * s.BloomIntensity).CopyTo(bloom_planes, o + plane);
                    ((b * s.BloomSaturation + grey) * s.BloomIntensity).CopyTo(bloom_planes, o + plane * 2);
                }
            }

            // Combine: base (saturation, intensity) darkened by the bloom, plus the bloom. The bloom
            // is upsampled bilinearly: full pixel y sits at half y / 2 - 1/4, so it takes 3/4 of the
            // nearest half row and 1/4 of the next one away; the same along x, in Mix.
            Vector256<float> base_scale = Vector256.Create(s.BaseSaturation * s.BaseIntensity / 255f);
            Vector256<float> grey_scale = Vector256.Create((1f - s.BaseSaturation) * s.BaseIntensity / 255f);
            int span = half_stride + PAD * 2;
            for (int y = 0; y < height; y++)
            {
                int near = Math.Min(y >> 1, half_height - 1) * half_stride;
                int far = Math.Clamp((y & 1) == 0 ? (y >> 1) - 1 : (y >> 1) + 1, 0, half_height - 1) * half_stride;
                for (int c = 0; c < 3; c++)
                {
                    for (int x = 0; x < half_stride; x += LANES)
                        (Vector256.Create(bloom_planes, c * plane + near + x) * 0.75f +
                         Vector256.Create(bloom_planes, c * plane + far + x) * 0.25f).CopyTo(bloom_row, c * span + PAD + x);
                    bloom_row[c * span + PAD - 1] = bloom_row[c * span + PAD];
                    bloom_row[c * span + PAD + half_width] = bloom_row[c * span + PAD + half_width - 1];
                }
                LoadRow(pixels, y, row_a);
                for (int x = 0; x < full_stride; x += LANES)
                {
                    Vector256<int> p = Vector256.Create(row_a, x).AsInt32();
                    Vector256<float> r = Channel(p, 0), g = Channel(p, 1), b = Channel(p, 2);
                    Vector256<float> grey = (r * 0.3f + g * 0.59f + b * 0.11f) * grey_scale;
                    Vector256<int> packed = Vector256.Create(unchecked((int)0xFF000000))
                        | Mix(r * base_scale + grey, Vector256.Create(bloom_row, PAD + x / 2 - 1), 0)
                        | Mix(g * base_scale + grey, Vector256.Create(bloom_row, span + PAD + x / 2 - 1), 8)
                        | Mix(b * base_scale + grey, Vector256.Create(bloom_row, span * 2 + PAD + x / 2 - 1), 16);
                    packed.AsUInt32().CopyTo(row_a, x);
                }
                row_a.AsSpan(0, width).CopyTo(pixels.Slice(y * width, width));
            }
        }

        /// <summary>
        /// Upsamples eight full pixels of bloom from half pixels x / 2 - 1 onwards, darkens the base
        /// colour by it, adds it and returns the result as a byte channel shifted into place.
        /// </summary>
        private static Vector256<int> Mix(Vector256<float> color, Vector256<float> half, int shift)
        {
            Vector256<float> bloom = Vector256.Shuffle(half, Vector256.Create(1, 1, 2, 2, 3, 3, 4, 4)) * 0.75f +
                                     Vector256.Shuffle(half, Vector256.Create(0, 2, 1, 3, 2, 4, 3, 5)) * 0.25f;
            color = color * (Vector256<float>.One - Saturate(bloom)) + bloom;
            return Vector256.ShiftLeft(Vector256.ConvertToInt32Native(Saturate(color) * 255f + Vector256.Create(0.5f)), shift);
        }

        private static Vector256<float> Saturate(Vector256<float> v)
        {
            return Vector256.MinNative(Vector256.MaxNative(v, Vector256<float>.Zero), Vector256<float>.One);
        }

        private static Vector256<float> Channel(Vector256<int> pixels, int channel)
        {
            return Vector256.ConvertToSingle(Vector256.ShiftRightLogical(pixels, channel * 8) & Vector256.Create(0xFF));
        }

        /// <summary>
        /// One channel of eight pixels above the threshold, scaled to 0-1/4 (a quarter of a 2x2 block).
        /// </summary>
        private static Vector256<float> Bright(uint[] row, int x, int channel, Vector256<float> threshold, Vector256<float> scale)
        {
            Vector256<float> c = Channel(Vector256.Create(row, x).AsInt32(), channel);
            return Vector256.MinNative(Vector256.MaxNative((c - threshold) * scale, Vector256<float>.Zero), Vector256.Create(0.25f));
        }

        /// <summary>
        /// Copies one frame row into a padded row, repeating its last pixel to the end.
        /// </summary>
        private void LoadRow(Span<uint> pixels, int y, uint[] row)
        {
            pixels.Slice(y * full_width, full_width).CopyTo(row);
            Array.Fill(row, row[full_width - 1], full_width, row.Length - full_width);
        }

        /// <summary>
        /// Reallocates buffers when the frame size changes and rebuilds the normalised Gaussian
        /// kernel (centre, then one side) when BlurAmount, its sigma, changes.
        /// </summary>
        private void Prepare(int width, int height, float sigma)
        {
            if (width != full_width || height != full_height)
            {
                full_width = width;
                full_height = height;
                half_width = (width + 1) / 2;
                half_height = (height + 1) / 2;
                half_stride = (half_width + LANES - 1) / LANES * LANES;
                full_stride = half_stride * 2;
                bloom_planes = new float[3 * half_height * half_stride];
                blur_planes = new float[3 * half_height * half_stride];
                bloom_row = new float[3 * (half_stride + PAD * 2)];
                padded_row = new float[half_stride + RADIUS * 2];
                row_a = new uint[full_stride];
                row_b = new uint[full_stride];
            }
            if (sigma != kernel_sigma)
            {
                kernel_sigma = sigma;
                float total = 0, two_sigma_sq = 2 * Math.Max(sigma * sigma, 1e-4f);
                for (int k = -RADIUS; k <= RADIUS; k++)
                    total += (float)Math.Exp(-k * k / two_sigma_sq);
                for (int k = 0; k <= RADIUS; k++)
                    kernel[k] = Vector256.Create((float)Math.Exp(-k * k / two_sigma_sq) / total);
            }
        }
    }
}
