// Stand-in for Android.Graphics, Android.Graphics.Drawables and Android.Graphics.Pdf: colours, bitmaps that keep their encoded bytes (size read from the PNG/JPEG/GIF/BMP header), a canvas that records what is drawn, and a PDF writer that embeds the drawn images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Android.Graphics
{
	/// <summary>
	/// Decoding reads only the image header, so a Bitmap holds the original bytes plus a width and
	/// height that scaling may change. A PdfDocument page's Canvas lists its DrawBitmap calls.
	/// WriteTo passes the finished pages to PdfWriter, which embeds JPEGs as they are and PNGs as
	/// zlib-packed RGB from Png. It places each image at the bitmap's size, with y measured from
	/// the page's bottom edge, then writes the objects and the cross-reference table.
	/// </summary>
	public struct Color
	{
		readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public static implicit operator int(Color color) => color.argb;

		public override string ToString() => "#" + ((uint)argb).ToString("X8", CultureInfo.InvariantCulture);
	}

	public class PorterDuff : Java.Lang.Object
	{
		public enum Mode
		{
			SrcAtop
		}
	}

	public class Paint : Java.Lang.Object
	{
	}

	/// <summary>An image: keeps its encoded bytes (PNG, JPEG, GIF or BMP) and its size.</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		internal Bitmap(byte[] encoded, ImageHeader header, int width, int height, string source)
		{
			Encoded = encoded;
			Header = header;
			Width = width;
			Height = height;
			Source = source;
		}

		public int Width { get; }
		public int Height { get; }

		internal byte[] Encoded { get; }
		internal ImageHeader Header { get; }

		/// <summary>Where it was decoded from (a file path), or null.</summary>
		internal string Source { get; }

		/// <summary>The same image, to be shown at another size (the encoded bytes are kept).</summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			return new Bitmap(src.Encoded, src.Header, dstWidth, dstHeight, src.Source);
		}

		/// <summary>Writes the image's encoded bytes.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Format and quality are ignored and the original bytes are written, so a JPEG stays a
			// JPEG even when PNG is asked for, whereas Android encodes the pixels in the requested
			// format.
			stream.Write(Encoded, 0, Encoded.Length);
			return true;
		}

		public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
		{
			return Task.FromResult(Compress(format, quality, stream));
		}

		public override string ToString() => Source ?? $"{Header.Format} {Width}x{Height}";

		public enum CompressFormat
		{
			Png
		}
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InPurgeable { get; set; }
		}

		/// <summary>Null when the bytes are not a PNG, JPEG, GIF or BMP image.</summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			return Decode(data.Skip(offset).Take(length).ToArray(), null);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			return DecodeByteArray(data, offset, length);
		}

		public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length)
		{
			return Task.FromResult(DecodeByteArray(data, offset, length));
		}

		static Bitmap Decode(byte[] data, string source)
		{
			var header = ImageHeader.Read(data);
			return header == null ? null : new Bitmap(data, header, header.Width, header.Height, source);
		}
	}

	/// <summary>Records the bitmaps drawn on it (a PDF page's canvas).</summary>
	public class Canvas : Java.Lang.Object
	{
		internal readonly List<(Bitmap Bitmap, float Left, float Top)> Drawn = new List<(Bitmap, float, float)>();

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			// Nothing is painted and the paint is ignored; the call is only recorded for
			// PdfWriter, whereas Android draws the pixels onto the canvas.
			Drawn.Add((bitmap, left, top));
		}
	}

	/// <summary>Format and size of an encoded image, read from its header.</summary>
	internal class ImageHeader
	{
		public string Format;
		public int Width;
		public int Height;
		public int Components = 3;

		public static ImageHeader Read(byte[] d)
		{
			if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
				return new ImageHeader { Format = "png", Width = BigEndian(d, 16), Height = BigEndian(d, 20) };
			if (d.Length > 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
				return new ImageHeader { Format = "gif", Width = d[6] | d[7] << 8, Height = d[8] | d[9] << 8 };
			if (d.Length > 26 && d[0] == 'B' && d[1] == 'M')
				return new ImageHeader { Format = "bmp", Width = BitConverter.ToInt32(d, 18), Height = Math.Abs(BitConverter.ToInt32(d, 22)) };
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF)
						return null;
					var marker = d[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					var length = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return new ImageHeader { Format = "jpeg", Height = d[i + 5] << 8 | d[i + 6], Width = d[i + 7] << 8 | d[i + 8], Components = d[i + 9] };
					i += 2 + length;
				}
			}
			return null;
		}

		static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public Color? ColorFilter { get; private set; }

		public virtual void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
			// The mode is ignored and only the colour is kept, whereas Android applies the filter
			// when the drawable is drawn.
			ColorFilter = color;
		}
	}

	/// <summary>A drawable of the app's resources, e.g. "@drawable/logo".</summary>
	internal class ResourceDrawable : Drawable
	{
		readonly string name;

		public ResourceDrawable(string name)
		{
			this.name = name;
		}

		public override string ToString() => name;
	}
}

namespace Android.Graphics.Pdf
{
	/// <summary>A PDF document of pages whose canvases get bitmaps drawn on them; WriteTo writes a PDF file.</summary>
	public class PdfDocument : Java.Lang.Object
	{
		readonly List<Page> pages = new List<Page>();
		Page current;
		bool closed;

		public Page StartPage(PageInfo pageInfo)
		{
			if (closed)
				throw new InvalidOperationException("document is closed!");
			if (current != null)
				throw new InvalidOperationException("Previous page not finished!");
			return current = new Page(pageInfo);
		}

		public void FinishPage(Page page)
		{
			if (page != current)
				throw new InvalidOperationException("invalid page");
			pages.Add(page);
			current = null;
		}

		public void WriteTo(Stream output)
		{
			if (closed)
				throw new InvalidOperationException("document is closed!");
			PdfWriter.Write(pages, output);
		}

		public Task WriteToAsync(Stream output)
		{
			WriteTo(output);
			return Task.CompletedTask;
		}

		public void Close()
		{
			closed = true;
		}

		public sealed class Page : Java.Lang.Object
		{
			internal Page(PageInfo info)
			{
				Info = info;
			}

			public PageInfo Info { get; }
			public Canvas Canvas { get; } = new Canvas();
		}

		public sealed class PageInfo : Java.Lang.Object
		{
			PageInfo(int width, int height, int number)
			{
				PageWidth = width;
				PageHeight = height;
				PageNumber = number;
			}

			public int PageWidth { get; }
			public int PageHeight { get; }
			public int PageNumber { get; }

			public sealed class Builder : Java.Lang.Object
			{
				readonly int width, height, number;

				public Builder(int pageWidth, int pageHeight, int pageNumber)
				{
					width = pageWidth;
					height = pageHeight;
					number = pageNumber;
				}

				public PageInfo Create() => new PageInfo(width, height, number);
			}
		}
	}

	/// <summary>Writes pages as a PDF 1.4 file: JPEG images embedded as they are (DCTDecode), PNG images as RGB (FlateDecode).</summary>
	internal static class PdfWriter
	{
		public static void Write(List<PdfDocument.Page> pages, Stream output)
		{
			var objects = new List<byte[]> { null, null };
			var pageNumbers = new List<int>();
			foreach (var page in pages)
			{
				var content = new StringBuilder();
				var images = new List<string>();
				foreach (var (bitmap, left, top) in page.Canvas.Drawn)
				{
					var image = ImageObject(bitmap);
					// Bitmaps of other formats, and interlaced PNGs that Png can't decode, are
					// left off the page silently, whereas Android draws any decoded bitmap.
					if (image == null)
						continue;
					objects.Add(image);
					var name = "Im" + (images.Count + 1);
					images.Add($"/{name} {objects.Count} 0 R");
					var y = page.Info.PageHeight - top - bitmap.Height;
					content.Append(FormattableString.Invariant($"q {bitmap.Width} 0 0 {bitmap.Height} {left} {y} cm /{name} Do Q\n"));
				}
				objects.Add(StreamObject("", Encoding.ASCII.GetBytes(content.ToString())));
				var contentNumber = objects.Count;
				objects.Add(Ascii($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {page.Info.PageWidth} {page.Info.PageHeight}] /Resources << /XObject << {string.Join(" ", images)} >> >> /Contents {contentNumber} 0 R >>"));
				pageNumbers.Add(objects.Count);
			}
			objects[0] = Ascii("<< /Type /Catalog /Pages 2 0 R >>");
			objects[1] = Ascii($"<< /Type /Pages /Kids [{string.Join(" ", pageNumbers.Select(n => n + " 0 R"))}] /Count {pageNumbers.Count} >>");

			var offsets = new List<long>();
			long written = 0;
			void Put(byte[] bytes)
			{
				output.Write(bytes, 0, bytes.Length);
				written += bytes.Length;
			}
			Put(new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2D, 0x31, 0x2E, 0x34, 0x0A, 0x25, 0xE2, 0xE3, 0xCF, 0xD3, 0x0A });
			for (int i = 0; i < objects.Count; i++)
			{
				offsets.Add(written);
				Put(Encoding.ASCII.GetBytes($"{i + 1} 0 obj\n"));
				Put(objects[i]);
				Put(Encoding.ASCII.GetBytes("\nendobj\n"));
			}
			var xref = written;
			var tail = new StringBuilder();
			tail.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
			foreach (var offset in offsets)
				tail.Append(offset.ToString("D10") + " 00000 n \n");
			tail.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
			Put(Encoding.ASCII.GetBytes(tail.ToString()));
		}

		static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);

		static byte[] StreamObject(string dictionary, byte[] data)
		{
			var head = Encoding.ASCII.GetBytes($"<< {dictionary}/Length {data.Length} >>\nstream\n");
			var foot = Encoding.ASCII.GetBytes("\nendstream");
			return head.Concat(data).Concat(foot).ToArray();
		}

		/// <summary>The image as a PDF image object; null for formats it can't embed.</summary>
		static byte[] ImageObject(Bitmap bitmap)
		{
			var header = bitmap.Header;
			if (header.Format == "jpeg")
			{
				var space = header.Components == 1 ? "/DeviceGray" : header.Components == 4 ? "/DeviceCMYK" : "/DeviceRGB";
				return StreamObject($"/Type /XObject /Subtype /Image /Width {header.Width} /Height {header.Height} /ColorSpace {space} /BitsPerComponent 8 /Filter /DCTDecode ", bitmap.Encoded);
			}
			if (header.Format == "png")
			{
				var rgb = Png.ToRgb(bitmap.Encoded, out var width, out var height);
				if (rgb == null)
					return null;
				var packed = new MemoryStream();
				using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
					z.Write(rgb, 0, rgb.Length);
				return StreamObject($"/Type /XObject /Subtype /Image /Width {width} /Height {height} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode ", packed.ToArray());
			}
			return null;
		}
	}

	/// <summary>Decodes a non-interlaced PNG to RGB bytes (transparency blended onto white).</summary>
	internal static class Png
	{
		public static byte[] ToRgb(byte[] png, out int width, out int height)
		{
			width = height = 0;
			int bitDepth = 0, colorType = 0, interlace = 0;
			byte[] palette = null, paletteAlpha = null;
			var idat = new MemoryStream();
			for (int i = 8; i + 8 <= png.Length;)
			{
				var length = png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
				var type = Encoding.ASCII.GetString(png, i + 4, 4);
				var data = i + 8;
				if (type == "IHDR")
				{
					width = png[data] << 24 | png[data + 1] << 16 | png[data + 2] << 8 | png[data + 3];
					height = png[data + 4] << 24 | png[data + 5] << 16 | png[data + 6] << 8 | png[data + 7];
					bitDepth = png[data + 8];
					colorType = png[data + 9];
					interlace = png[data + 12];
				}
				else if (type == "PLTE")
					palette = png.Skip(data).Take(length).ToArray();
				else if (type == "tRNS")
					paletteAlpha = png.Skip(data).Take(length).ToArray();
				else if (type == "IDAT")
					idat.Write(png, data, length);
				else if (type == "IEND")
					break;
				i = data + length + 4;
			}
			var channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
			if (channels == 0 || interlace != 0 || width <= 0 || height <= 0 || (colorType == 3 && palette == null))
				return null;

			var raw = new MemoryStream();
			idat.Position = 0;
			using (var z = new ZLibStream(idat, CompressionMode.Decompress))
				z.CopyTo(raw);
			var pixels = raw.ToArray();

			var bitsPerPixel = channels * bitDepth;
			var bpp = Math.Max(1, bitsPerPixel / 8);
			var stride = (width * bitsPerPixel + 7) / 8;
			if (pixels.Length < height * (stride + 1))
				return null;
			var rgb = new byte[width * height * 3];
			var previous = new byte[stride];
			var row = new byte[stride];
			var max = (1 << Math.Min(bitDepth, 8)) - 1;
			for (int y = 0; y < height; y++)
			{
				var filter = pixels[y * (stride + 1)];
				Array.Copy(pixels, y * (stride + 1) + 1, row, 0, stride);
				for (int x = 0; x < stride; x++)
				{
					int a = x >= bpp ? row[x - bpp] : 0, b = previous[x], c = x >= bpp ? previous[x - bpp] : 0;
					int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
					row[x] = (byte)(row[x] + add);
				}
				for (int x = 0; x < width; x++)
				{
					int Sample(int channel)
					{
						var index = x * channels + channel;
						if (bitDepth == 8)
							return row[index];
						if (bitDepth == 16)
							return row[index * 2];
						var bit = index * bitDepth;
						return row[bit / 8] >> (8 - bitDepth - bit % 8) & max;
					}
					int r, g, bl, alpha = 255;
					if (colorType == 3)
					{
						var p = Sample(0);
						r = palette[p * 3];
						g = palette[p * 3 + 1];
						bl = palette[p * 3 + 2];
						if (paletteAlpha != null && p < paletteAlpha.Length)
							alpha = paletteAlpha[p];
					}
					else
					{
						var scale = bitDepth < 8 ? 255 / max : 1;
						r = Sample(0) * scale;
						g = channels >= 3 ? Sample(1) * scale : r;
						bl = channels >= 3 ? Sample(2) * scale : r;
						if (colorType == 4)
							alpha = Sample(1);
						if (colorType == 6)
							alpha = Sample(3);
					}
					var o = (y * width + x) * 3;
					rgb[o] = (byte)((r * alpha + 255 * (255 - alpha)) / 255);
					rgb[o + 1] = (byte)((g * alpha + 255 * (255 - alpha)) / 255);
					rgb[o + 2] = (byte)((bl * alpha + 255 * (255 - alpha)) / 255);
				}
				var swap = previous;
				previous = row;
				row = swap;
			}
			return rgb;
		}

		static int Paeth(int a, int b, int c)
		{
			var p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}
}
