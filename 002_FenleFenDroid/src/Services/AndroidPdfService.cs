/*
 * Builds a PDF from images, one page per image in the given order, writes it under the app's
 * personal folder with the given file name and returns the full path. Any failure closes the
 * document and returns null instead of throwing, so callers must check for null. The single-image
 * overload wraps its bytes in a one-element array and goes the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Pdf;
using FenleFen.Core.Services;

namespace FenleFen.Droid.Services
{
    public class AndroidPdfService : IPdfService
    {
        public async Task<string> SaveImageAsPdf(IEnumerable<byte[]> imageDatas, string fileName)
        {
            PdfDocument document = null;
            try
            {
                document = new PdfDocument();

                var options = new BitmapFactory.Options
                {
                    InPurgeable = true
                };

                foreach (var imageData in imageDatas)
                {
                    using var bitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);

                    // The page gets the bitmap's width and height, so a 1000 by 1400 bitmap gives
                    // a 1000 by 1400 page, and drawing it at 0,0 without scaling fills the page.
                    var pageInfo = new PdfDocument.PageInfo.Builder(bitmap.Width, bitmap.Height, 1).Create();

                    var page = document.StartPage(pageInfo);

                    var canvas = page.Canvas;

                    canvas.DrawBitmap(bitmap, 0, 0, null);
                    document.FinishPage(page);
                }

                var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                    fileName);

                // FileMode.Create replaces any existing file with the same name.
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                    await document.WriteToAsync(fileStream);
                    // Closing after the write frees the document; if anything throws, the catch
                    // closes it.
                    document.Close();
                }

                return path;
            }
            catch (Exception)
            {
                document?.Close();
                return null;
            }
        }

        public Task<string> SaveImageAsPdf(byte[] imageData, string fileName)
        {
            return SaveImageAsPdf(new[] { imageData }, fileName);
        }
    }
}
