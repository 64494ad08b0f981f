// Stand-in for the Unity engine: Resources.Load reads the files under Resources/ beside the program;
// TextAsset.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);

        internal TextAsset(byte[] bytes) { this.bytes = bytes; }

        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>
        /// Only .csv and .json load as text and .png as an image here, whereas Unity also reads
        /// .txt, .bytes and other formats.
        /// </summary>
        static readonly string[] TextExtensions = { ".csv", ".json" };
        static readonly string[] ImageExtensions = { ".png" };

        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in TextExtensions.Concat(ImageExtensions))
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                byte[] data = File.ReadAllBytes(file);
                Object asset;
                if (TextExtensions.Contains(ext))
                    asset = new TextAsset(data);
                else
                {
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(data);
                    asset = texture;
                }
                asset.name = Path.GetFileName(path);
                if (asset is T found) return found;
            }
            return null;
        }
    }
}
