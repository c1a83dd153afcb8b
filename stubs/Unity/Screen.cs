// Stand-in for the Unity engine: Screen, answering as a phone held upright would, and ScreenCapture
// (nothing is drawn: a capture is a blank picture of the screen's size).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where width and height are read-only and change only
        /// through Screen.SetResolution.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}

namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen's size; a relative name goes under Application.persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once here, while Unity writes a capture only at the end of
            // the frame.
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using (var f = new BinaryWriter(File.Create(path)))
            {
                f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var ihdr = new MemoryStream();
                var bw = new BinaryWriter(ihdr);
                bw.Write(BigEndian(w)); bw.Write(BigEndian(h)); bw.Write(new byte[] { 8, 6, 0, 0, 0 });
                Chunk(f, "IHDR", ihdr.ToArray());
                Chunk(f, "IDAT", raw.ToArray());
                Chunk(f, "IEND", new byte[0]);
            }
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(BinaryWriter f, string type, byte[] data)
        {
            f.Write(BigEndian(data.Length));
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            f.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            f.Write(BigEndian((int)~crc));
        }
    }
}
