using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace AddressPlus
{
	/// <summary>
	/// The frames of an animated GIF, which Save writes again as an animated GIF after passing
	/// each frame through a callback. System.Drawing writes one-frame GIFs only, so Save joins
	/// their image blocks under one header with a loop extension and each frame's delay.
	/// </summary>
	public class Gif : IDisposable
	{
		public delegate Bitmap FrameHandler(Bitmap bm, int nFrame);

		private List<Bitmap> lstFrames = new List<Bitmap>();
		private List<int> lstDelays = new List<int>();		// hundredths of a second
		private int nLoops;

		/// <summary>
		/// Reads every frame from the start of the stream. nLoops is the repeat count written by
		/// Save (0 for ever); nDelay the milliseconds of a frame where the GIF gives no delay.
		/// </summary>
		public Gif(Stream s, int nLoops, int nDelay)
		{
			this.nLoops = nLoops;
			s.Position = 0;
			using (Image img = Image.FromStream(s))
			{
				FrameDimension dim = new FrameDimension(img.FrameDimensionsList[0]);
				int nFrames = img.GetFrameCount(dim);
				byte[] aDelays = Array.IndexOf(img.PropertyIdList, 0x5100) >= 0 ? img.GetPropertyItem(0x5100).Value : new byte[0];
				for (int i = 0; i < nFrames; i++)
				{
					img.SelectActiveFrame(dim, i);
					lstFrames.Add(new Bitmap(img));
					lstDelays.Add(aDelays.Length >= i * 4 + 4 ? BitConverter.ToInt32(aDelays, i * 4) : nDelay / 10);
				}
			}
		}

		public void Save(Stream s, FrameHandler callback)
		{
			BinaryWriter w = new BinaryWriter(s);
			for (int i = 0; i < lstFrames.Count; i++)
			{
				MemoryStream ms = new MemoryStream();
				Indexed(callback(lstFrames[i], i)).Save(ms, ImageFormat.Gif);
				byte[] g = ms.ToArray();

				// Header (6 bytes), logical screen descriptor (7), then any global colour table
				int nScreenFlags = g[10];
				int nTableSize = (nScreenFlags & 0x80) != 0 ? 3 << ((nScreenFlags & 7) + 1) : 0;
				if (i == 0)
				{
					w.Write(Encoding.ASCII.GetBytes("GIF89a"));
					w.Write(g, 6, 4);								// width, height
					w.Write(new byte[] { 0, 0, 0 });				// no global colour table
					w.Write(new byte[] { 0x21, 0xFF, 11 });
					w.Write(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
					w.Write(new byte[] { 3, 1 });
					w.Write((ushort)nLoops);
					w.Write((byte)0);
				}

				// Graphic control extension with this frame's delay
				w.Write(new byte[] { 0x21, 0xF9, 4, 0 });
				w.Write((ushort)lstDelays[i]);
				w.Write(new byte[] { 0, 0 });

				// Skip the frame's own extensions up to its image descriptor
				int p = 13 + nTableSize;
				while (g[p] == 0x21)
				{
					p += 2;
					while (g[p] != 0)
						p += g[p] + 1;
					p++;
				}

				// Image descriptor; the frame's global colour table becomes its local one
				byte[] aDescriptor = new byte[10];
				Array.Copy(g, p, aDescriptor, 0, 10);
				p += 10;
				if ((aDescriptor[9] & 0x80) == 0 && nTableSize > 0)
				{
					aDescriptor[9] = (byte)((aDescriptor[9] & 0x40) | 0x80 | (nScreenFlags & 7));
					w.Write(aDescriptor);
					w.Write(g, 13, nTableSize);
				}
				else
					w.Write(aDescriptor);

				// Everything else up to the trailer: local colour table, LZW code size and data blocks
				int nEnd = g.Length - 1;
				while (g[nEnd] != 0x3B)
					nEnd--;
				w.Write(g, p, nEnd - p);
			}
			w.Write((byte)0x3B);
			w.Flush();
		}

		/// <summary>
		/// System.Drawing's GIF encoder may reduce the colours of a 32-bit image; a frame of 256
		/// colours or fewer is handed to it as an 8-bit indexed image with those exact colours.
		/// </summary>
		private static Bitmap Indexed(Bitmap bm)
		{
			Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
			int[] aPixels = new int[bm.Width * bm.Height];
			BitmapData data = bm.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < bm.Height; y++)
				Marshal.Copy(data.Scan0 + y * data.Stride, aPixels, y * bm.Width, bm.Width);
			bm.UnlockBits(data);

			Dictionary<int, byte> dictColours = new Dictionary<int, byte>();
			foreach (int nPixel in aPixels)
			{
				if (dictColours.ContainsKey(nPixel))
					continue;
				if (dictColours.Count == 256)
					return bm;
				dictColours[nPixel] = (byte)dictColours.Count;
			}

			Bitmap bmIndexed = new Bitmap(bm.Width, bm.Height, PixelFormat.Format8bppIndexed);
			ColorPalette palette = bmIndexed.Palette;
			foreach (KeyValuePair<int, byte> colour in dictColours)
				palette.Entries[colour.Value] = Color.FromArgb(colour.Key);
			bmIndexed.Palette = palette;
			data = bmIndexed.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
			byte[] aRow = new byte[bm.Width];
			for (int y = 0; y < bm.Height; y++)
			{
				for (int x = 0; x < bm.Width; x++)
					aRow[x] = dictColours[aPixels[y * bm.Width + x]];
				Marshal.Copy(aRow, 0, data.Scan0 + y * data.Stride, bm.Width);
			}
			bmIndexed.UnlockBits(data);
			return bmIndexed;
		}

		public void Dispose()
		{
			foreach (Bitmap bm in lstFrames)
				bm.Dispose();
			lstFrames.Clear();
		}
	}
}
