/*
 * Bindable contact header with a name and an optional avatar. Without an avatar, AvatarPath is
 * null and IsEmptyImage is true. Each Transformations list holds the one static circle
 * transformation.
 */
using System.Collections.Generic;
using FenleFen.Core.Models;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace FenleFen.Core.ViewModels.Main.Contact {
    public class ContactNameBlock {

        private ContactAvatar _avatar;

        public ContactNameBlock(string name, ContactAvatar avatar = null) {
            Name = name;
            _avatar = avatar;
        }

        public string Name { get; }
        public string AvatarPath => _avatar?.Path;
        private static  ITransformation CircleTrans = new CircleTransformation();
        public List<ITransformation> Transformations => new List<ITransformation>() { CircleTrans };
        public bool IsEmptyImage => _avatar == null;
    }
}
