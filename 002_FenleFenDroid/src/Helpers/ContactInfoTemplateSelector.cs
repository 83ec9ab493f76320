/*
 * Maps contact detail list items to RecyclerView view types, and view types to layouts, so one
 * list can mix name, big name, action and label rows. GetItemViewType picks a number from the
 * item's runtime type, and GetItemLayoutId turns the same number into a layout, so the two
 * switches must stay in step.
 */
using System;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Contact;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace FenleFen.Droid.Helpers
{
    public class ContactInfoTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object item)
        {
            int viewType;
            // The checks run top to bottom and the first matching type wins, so an item that is
            // several of these types gets the earliest number. Anything else throws, including
            // null, whose GetType call fails.
            if (item is ContactBigNameBlock)
                viewType = 2;
            else if (item is ContactActionBlock)
                viewType = 3;
            else if (item is LabelItem)
                viewType = 4;
            else if (item is ContactNameBlock)
                viewType = 1;
            else
                throw new NotImplementedException(item.GetType().Name +
                                                  " type not implemented in ContactInfoTemplateSelector");

            return viewType;
        }

        public int GetItemLayoutId(int viewType)
        {
            int id;

            // For example a LabelItem gets 4 above, and 4 selects ContactDetailLabel here; a
            // number outside 1 to 4 throws.
            switch (viewType)
            {
                case 1:
                    id = Resource.Layout.ContactDetailName;
                    break;
                case 2:
                    id = Resource.Layout.ContactDetailBigNameBlock;
                    break;
                case 3:
                    id = Resource.Layout.ContactActionBlock;
                    break;
                case 4:
                    id = Resource.Layout.ContactDetailLabel;
                    break;
                default:
                    throw new NotImplementedException(viewType.GetType().Name +
                                                      " type not implemented in ContactInfoTemplateSelector");
            }

            return id;
        }
    }
}
