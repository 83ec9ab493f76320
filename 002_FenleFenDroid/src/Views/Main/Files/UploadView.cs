/*
 * Collects files that another app shares into this one and hands them to the upload view model.
 * OnCreate inspects the launching intent. For a single or multiple send, it turns each content URI
 * into an UploadFile holding the display name, the full byte content and a resolved path. It also
 * records whether the launch was a share and whether a single share lacked a URI. All of this runs
 * before base.OnCreate is called, and OnViewModelSet then forwards the list and both flags to the
 * view model in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;

using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Files;
using FenleFen.Droid.Helpers;

using Uri = Android.Net.Uri;

namespace FenleFen.Droid.Views.Main.Files
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    [Register("fenlefen.droid.views.main.files.UploadView")]
    public class UploadView : BaseActivity<UploadViewModel>
    {
        /// <summary>
        /// Set only when an ActionSend clip item has no URI, in which case the file list stays
        /// empty.
        /// </summary>
        private bool _invalidContent;
        /// <summary>
        /// True for both send actions; any other launch leaves it false.
        /// </summary>
        private bool _startedFromExternal;
        private List<UploadFile> _uploadFiles = new List<UploadFile>();

        protected override bool ShowBackButtonInToolbar => true;
        protected override int ActivityLayoutId => Resource.Layout.activity_upload;

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.AddFilesToUpload(_uploadFiles);
            ViewModel.InvalidContent = _invalidContent;
            // Called last, after the files and InvalidContent are set, so the view model has the
            // complete state when it is told how the view was started.
            ViewModel.ViewLoadComplete(_startedFromExternal);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            string action = Intent.Action;
            if (action != null)
            {
                // Actions other than the two send actions add nothing, so an ordinary launch opens
                // with an empty list.
                switch (action)
                {
                    case Intent.ActionSend:
                        _startedFromExternal = true;
                        // Only the first clip item is read for a single send.
                        ClipData.Item item = Intent.ClipData.GetItemAt(0);
                        if (item.Uri == null)
                        {
                            _invalidContent = true;
                            break;
                        }
                        UploadFile uploadFile = GetUploadFile(item.Uri);
                        _uploadFiles.Add(uploadFile);
                        break;
                    case Intent.ActionSendMultiple:
                        _startedFromExternal = true;
                        // Each URI in the stream extra becomes one UploadFile, in the order the
                        // sender listed them.
                        List<Uri> uris = Intent.GetParcelableArrayListExtra(Intent.ExtraStream)
                            .Cast<Uri>().ToList();
                        _uploadFiles.AddRange(uris.Select(GetUploadFile));
                        break;
                }
            }

            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Builds one upload entry from a URI: the name comes from the provider query, the bytes
        /// from reading the whole stream, and Path from FilesHelper; the size the provider reports
        /// is discarded.
        /// </summary>
        private UploadFile GetUploadFile(Uri uri)
        {
            (string fileName, long _) = GetFileInfo(uri);
            byte[] bytes = GetBytes(uri);
            var uploadFile = new UploadFile(fileName, bytes)
            {
                Path = FilesHelper.GetActualPathForFile(uri, this)
            };
            return uploadFile;
        }
        
        private (string Name, long Size) GetFileInfo(Uri uri)
        {
            // Queries every column for the URI and reads the display name and size from the first
            // row; for a shared photo.jpg of 2048 bytes this returns ("photo.jpg", 2048).
            var cursor = ContentResolver.Query(uri, null, null, null);
            int nameIndex = cursor.GetColumnIndex(OpenableColumns.DisplayName);
            int sizeIndex = cursor.GetColumnIndex(OpenableColumns.Size);
            cursor.MoveToFirst();

            string name = cursor.GetString(nameIndex);
            long size = cursor.GetLong(sizeIndex);
            cursor.Close();
            return (name, size);
        }

        private byte[] GetBytes(Uri uri)
        {
            // Copies the whole stream into memory, so the returned array is the complete file
            // content; both streams are disposed when the method returns.
            using var inputStream = ContentResolver.OpenInputStream(uri);
            using var memoryStream = new MemoryStream();
            inputStream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
    }
}
