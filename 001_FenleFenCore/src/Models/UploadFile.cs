/*
 * Holds a file for upload with its bytes, target folder and optional source path, as a view model
 * so changes to Filename notify bound views. AltCommand runs a caller-supplied action on the file.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.IO;
using System.Threading.Tasks;

namespace FenleFen.Core.Models
{
    public class UploadFile : MvxViewModel
    {
        /// <summary>
        /// Reads the whole file into memory through the byte constructor before Path is set.
        /// </summary>
        public UploadFile(string filename, string path, string folderId = null) : this(filename, File.ReadAllBytes(path), folderId) 
        {
            Path = path;
        }
        
        public UploadFile(string filename, byte[] contents, string folderId = null)
        {
            Filename = filename;
            Contents = contents;
            UploadType = "files";
            FolderId = folderId;
        }

        /// <summary>
        /// Encodes the bytes anew on every read.
        /// </summary>
        public string ContentsBase64 { get => Convert.ToBase64String(Contents); }
        public byte[] Contents { get; private set; }

        public string UploadType { get; private set; }

        private string _filename;
        public string Filename
        {
            get => _filename; 
            set => SetProperty(ref _filename, value);
        }

        public string FolderId { get; set; }

        public string Path { get; set; }

        public Func<UploadFile, Task> AltFunc { get; set; }
        /// <summary>
        /// Returns a new command on each read; it does nothing when AltFunc is null.
        /// </summary>
        public MvxAsyncCommand AltCommand
        {
            get
            {
                return new MvxAsyncCommand(async () => { 
                    if (AltFunc != null)
                        await AltFunc(this);
                });
            }
        }
    }
}
