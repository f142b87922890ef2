// Stand-in for Unity's textures, sprites and the webcam device. Texture2D keeps its pixels (rows
// from the bottom, as in Unity); LoadImage and EncodeToJPG hand on to StbImageSharp and
// StbImageWriteSharp. The renderer is not rebuilt: render targets and the screen hold blank pixels.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32,
        RGBA32,
        RGB24
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// format and mipChain are ignored: every texture keeps four bytes a pixel, in red, green,
        /// blue, alpha order, unlike Unity, which honours the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = new byte[Math.Max(0, w) * Math.Max(0, h) * 4];
        }

        public override int width
        {
            get { return base.width; }
            set { }
        }

        public override int height
        {
            get { return base.height; }
            set { }
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge. Unity clamps or repeats
            // them according to the texture's wrap mode.
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            int i = (y * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return;
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(c.r);
            pixels[i + 1] = ToByte(c.g);
            pixels[i + 2] = ToByte(c.b);
            pixels[i + 3] = ToByte(c.a);
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        public Color[] GetPixels()
        {
            var result = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    result[y * width + x] = GetPixel(x, y);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    if (y * width + x < colors.Length)
                        SetPixel(x, y, colors[y * width + x]);
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the pixels to the GPU. Reads through GetPixel see
        /// SetPixel's changes without it.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Decodes a JPG or PNG and takes the image's size; false when it is not one.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(img.Width, img.Height);
            int row = img.Width * 4;
            for (int y = 0; y < img.Height; y++)
                Buffer.BlockCopy(img.Data, (img.Height - 1 - y) * row, pixels, y * row, row);
            return true;
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            int row = width * 4;
            var top = new byte[pixels.Length];
            for (int y = 0; y < height; y++)
                Buffer.BlockCopy(pixels, (height - 1 - y) * row, top, y * row, row);
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(top, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>Reads RenderTexture.active, or the screen: both hold blank pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

    }

    public class Sprite : Object
    {
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>A camera device: two stand-in cameras that give blank frames of a fixed size.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Stand-in camera 1" }, new WebCamDevice { name = "Stand-in camera 2" } }; }
        }

        public string deviceName;
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName)
        {
            this.deviceName = deviceName;
            // The size is fixed from construction. Unity's WebCamTexture reports a small
            // placeholder size until the camera has delivered its first frame.
            base.width = 1920;
            base.height = 1080;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>A block of the frame, which is blank.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            var result = new Color[blockWidth * blockHeight];
            for (int i = 0; i < result.Length; i++)
                result[i] = Color.black;
            return result;
        }
    }
}
