using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;

namespace FenleFen.Droid.Helpers
{
    /// <summary>
    /// The "ImagePath" binding of an ImageView: shows the image file at the bound path, or nothing.
    /// </summary>
    public class MvxImageViewImagePathTargetBinding : MvxAndroidTargetBinding
    {
        public MvxImageViewImagePathTargetBinding(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            var path = value as string;
            ((ImageView)target).SetImageURI(string.IsNullOrEmpty(path) ? null : Android.Net.Uri.Parse(path));
        }
    }
}
