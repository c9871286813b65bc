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
        static readonly string[] Sounds = { ".wav", ".ogg", ".mp3" };

        // A path without extension: .json or .txt give a TextAsset, .wav, .ogg or .mp3 an AudioClip,
        // .png a Sprite; missing, null.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset) && asset != null)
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
            else if (File.Exists(file + ".txt"))
            {
                asset = new TextAsset(name, File.ReadAllText(file + ".txt"));
            }
            else if (Array.Exists(Sounds, ext => File.Exists(file + ext)))
            {
                asset = new AudioClip { name = name };
            }
            else if (File.Exists(file + ".png"))
            {
                Texture2D texture = Texture2D.Decode(File.ReadAllBytes(file + ".png"));
                if (texture != null)
                {
                    texture.name = name;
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
        internal Rect rect;
        internal Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = "" };
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    // Pixels are kept bottom row first, as in Unity; files are written top row first.
    public class Texture2D : Object
    {
        Color32[] pixels;
        readonly bool alpha;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, false)
        {
        }

        Texture2D(int width, int height, bool alpha)
        {
            this.width = width;
            this.height = height;
            this.alpha = alpha;
            pixels = new Color32[width * height];
            name = "";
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
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels: " + colors.Length + " colours for " + pixels.Length + " pixels");
            }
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
                new ImageWriter().WritePng(Bytes(), width, height, Components(), stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(Bytes(), width, height, Components(), stream, 75);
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
            Texture2D texture = new Texture2D(image.Width, image.Height, true);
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

        StbImageWriteSharp.ColorComponents Components()
        {
            return alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
        }

        // The pixels top row first, with or without alpha.
        byte[] Bytes()
        {
            int size = alpha ? 4 : 3;
            byte[] data = new byte[width * height * size];
            int at = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    data[at++] = p.r;
                    data[at++] = p.g;
                    data[at++] = p.b;
                    if (alpha)
                    {
                        data[at++] = p.a;
                    }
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

        public bool playOnAwake { get; set; } = true;

        public void Play()
        {
            if (clip != null)
            {
                Console.WriteLine("Sound: " + clip.name + (loop ? " (loop)" : "") + ", volume " + volume);
            }
        }
    }
}
