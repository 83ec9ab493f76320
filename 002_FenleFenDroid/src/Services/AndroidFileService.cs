/*
 * Stores documents on the device, hands them to other apps and scales images. OpenFile writes the
 * bytes into a per-brand folder under the app's external Downloads files directory and starts a
 * viewer through a FileProvider content URI. ShareFiles sends several stored files through a
 * chooser, and ResizeImage scales an image to a given width and re-encodes it as PNG. Opening and
 * sharing both start activities from the activity MvvmCross reports as topmost, so one must be
 * showing.
 */
using FenleFen.Core;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using MvvmCross.Platform;
using MvvmCross.Platforms.Android;
using Xamarin.Essentials;
using FenleFen.Droid.Helpers;
using System;
using Android.Content;
using AndroidX.Core.Content;
using Android.Webkit;
using Path = System.IO.Path;

namespace FenleFen.Droid.Services
{
    public class AndroidFileService : BaseFileService, Core.File.IFileViewer
    {
        private readonly IBrandService _brandService;
        public AndroidFileService(IBrandService brandService)
        {
            _brandService = brandService;
        }

        /// <summary>
        /// True because ResizeImage below is implemented on this platform.
        /// </summary>
        public override bool SupportsImageResizing => true;

        public override async Task OpenFile(string fileName, byte[] document)
        {
            await Execution.Try(async () =>
            {
                // Files are grouped per brand folder, with "FenleFen" used when there is no
                // brand.
                var brandName = _brandService.GetCurrentBrand()?.BrandId;
                if (string.IsNullOrEmpty(brandName))
                {
                    brandName = "FenleFen";
                }
                // The external Downloads files directory joined with the brand folder; the step
                // below creates it on first use.
                var dir = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, brandName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                var path = Path.Combine(dir, fileName);
                // An old file with the same name is removed first. If that fails, the error is
                // only logged, and WriteAllBytes still overwrites the file.
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine("Failed to delete: " + e.Message);
                    }
                }

                try
                {
                    // GetExtension keeps the dot, so "report.pdf" gives ".pdf" and Substring(1)
                    // gives "pdf". A name without an extension gives "", so Substring throws
                    // before anything is written, and the general catch below reports it.
                    var extension = Path.GetExtension(fileName).Substring(1);
                    File.WriteAllBytes(path, document);

                    string mimeType;
                    if (MimeTypeMap.Singleton.HasExtension(extension))
                    {
                        mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
                    }
                    else
                    {
                        // An unknown extension leaves the type empty, so the intent carries only
                        // the URI and the receiving apps decide.
                        mimeType = string.Empty;
                    }

                    var intent = new Intent(Intent.ActionView);
                    // A content URI from FileProvider is used, with the MIME type when it is known;
                    // the authority must match the provider declared as packagename.fileprovider.
                    var uri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.ApplicationContext.PackageName + ".fileprovider", new Java.IO.File(path));
                    if (!string.IsNullOrEmpty(mimeType))
                    {
                        intent.SetDataAndType(uri, mimeType);
                        // The read grant lets the viewer app open the content URI, which it could
                        // not read otherwise.
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    }
                    else
                    {
                        intent.SetData(uri);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    }
                    Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivityForResult(intent, 0);
                }
                catch (ActivityNotFoundException ex)
                {
                    // Raised when no installed app handles the view intent; this case gets its own
                    // message instead of the general one.
                    throw new System.Exception("Geen app beschikbaar om dit document te openen", ex);
                }
                catch (System.Exception ex)
                {
                    // Every other failure is wrapped with the exception type name and message run
                    // together, and the original is kept as the inner exception.
                    throw new System.Exception("Fout bij openen bestand (" + ex.GetType().Name + ex.Message + ")", ex);

                }
            });
        }

        /// <summary>
        /// Offers the stored files to the apps that can receive them.
        /// </summary>
        public override void ShareFiles(System.Collections.Generic.List<string> urls)
        {
            var context = Android.App.Application.Context;
            var uris = new System.Collections.Generic.List<Android.OS.IParcelable>();
            foreach (var path in urls)
                uris.Add(FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".fileprovider", new Java.IO.File(path)));
            var intent = new Intent(Intent.ActionSendMultiple);
            intent.SetType("*/*");
            intent.PutParcelableArrayListExtra(Intent.ExtraStream, uris);
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity.StartActivity(Intent.CreateChooser(intent, "Delen"));
        }

        public override async Task<Result<byte[]>> ResizeImage(byte[] image, int width)
        {
            if (image == null)
            {
                // A null image returns a failed result without decoding anything.
                return Result<byte[]>.FailedResult("Image is null");
            }

            return await Execution.TryGetResult(async () =>
            {
                using var bmp = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length);
                using var stream = new MemoryStream();
                // The height keeps the aspect ratio: width 400 on a 1200 by 900 bitmap gives 400 /
                // 1200 * 900 = 300. The float cast keeps 400 / 1200 from becoming 0 in integer
                // division.
                var height = (int)Math.Round(((float)width / bmp.Width) * bmp.Height, 0);
                using var scaled = Bitmap.CreateScaledBitmap(bmp, width, height, true);
                // PNG is lossless, so the quality value 90 does not change the output.
                await scaled.CompressAsync(Bitmap.CompressFormat.Png, 90, stream);
                stream.Seek(0, SeekOrigin.Begin);
                return Result<byte[]>.SuccessResult(stream.ToArray());
            });
        }

    }
}
