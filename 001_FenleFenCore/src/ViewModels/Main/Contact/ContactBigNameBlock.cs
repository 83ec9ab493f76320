/*
 * Defines a name-block subtype that adds no behavior and passes its name and optional avatar
 * straight to the base constructor.
 */
using FenleFen.Core.Models;

namespace FenleFen.Core.ViewModels.Main.Contact
{
    public class ContactBigNameBlock: ContactNameBlock
    {
        /// <summary>
        /// The avatar defaults to null when the caller leaves it out.
        /// </summary>
        public ContactBigNameBlock(string name, ContactAvatar avatar = null): base(name, avatar)
        {

        }
    }
}
