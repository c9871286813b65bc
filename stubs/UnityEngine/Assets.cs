// Stand-in for Unity's assets: UnityEngine.Resources (files in the Resources folder beside the
// program), TextAsset, Sprite, Texture2D (PNG and JPG through StbImageSharp and StbImageWriteSharp;
// the screen it reads is blank, as nothing renders), AudioClip and AudioSource (no sound device).
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // A path without extension: .json gives a TextAsset, .wav an AudioClip, .png a Sprite;
        // missing, null. Each asset is loaded once.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            asset = null;
            if (File.Exists(file + ".json"))
            {
                asset = new TextAsset(name, File.ReadAllText(file + ".json"));
            }
            else if (File.Exists(file + ".wav"))
            {
                asset = new AudioClip { name = name };
            }
            else if (File.Exists(file + ".png"))
            {
                Texture2D texture = Texture2D.Decode(File.ReadAllBytes(file + ".png"));
                if (texture != null)
                {
                    asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    asset.name = name;
                }
            }
            if (asset != null)
            {
                loaded[path] = asset;
            }
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
        internal Texture2D texture;

        // Only the texture is kept: the game always passes the whole of it, pivot in the middle.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    // Pixels are kept bottom row first, as in Unity; files are written top row first, in RGB
    // (the game saves only RGB24 textures).
    public class Texture2D : Object
    {
        readonly Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public int width { get; }

        public int height { get; }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                colors[i] = pixels[i];
            }
            return colors;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        // Copies a part of the screen into the texture at (destX, destY). Nothing renders here,
        // so the screen is blank: opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)Math.Min(source.width, Screen.width - source.x);
            int h = (int)Math.Min(source.height, Screen.height - source.y);
            for (int y = 0; y < h && destY + y < height; y++)
            {
                for (int x = 0; x < w && destX + x < width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
                }
            }
        }

        // Unity sends the pixels to the graphics card here; there is none, the pixels are kept.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 75);
                return stream.ToArray();
            }
        }

        // A PNG or JPG file's picture, or null when the bytes are no picture.
        internal static Texture2D Decode(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return null;
            }
            Texture2D texture = new Texture2D(image.Width, image.Height, TextureFormat.RGB24, false);
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int at = ((image.Height - 1 - y) * image.Width + x) * 4;
                    texture.pixels[y * image.Width + x] = new Color32(image.Data[at], image.Data[at + 1], image.Data[at + 2], image.Data[at + 3]);
                }
            }
            return texture;
        }

        // The pixels top row first.
        byte[] Bytes()
        {
            byte[] data = new byte[width * height * 3];
            int at = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    data[at++] = p.r;
                    data[at++] = p.g;
                    data[at++] = p.b;
                }
            }
            return data;
        }
    }

    // A sound loaded from the Resources folder; only its name matters without a sound device.
    public class AudioClip : Object
    {
    }

    // No sound device: Play writes what would be heard to the console.
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        public bool playOnAwake { get; set; }

        public void Play()
        {
            if (clip != null)
            {
                Console.WriteLine("Sound: " + clip.name + (loop ? " (loop)" : "") + ", volume " + volume);
            }
        }
    }
}
