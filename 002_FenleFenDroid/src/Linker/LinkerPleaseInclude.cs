/*
 * Each Include method touches the events, properties, methods or constructors of one Android
 * widget, .NET interface or MvvmCross type, so that the linker sees them referenced from code.
 * Together with the Preserve attribute on the class, this keeps members that data binding and the
 * MvvmCross container reach only through reflection. What the bodies would do at run time does not
 * matter; a body only has to name the member. That is why handlers write a property back to itself
 * or store into unused locals, and why constructors get null arguments. To keep another member,
 * add a method that references it in the same way.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;


namespace FenleFen.Droid.Linker
{
    /// <summary>
    /// This class is never used but is kept around so that the linker guesses the
    /// correct set of types and properties to preserve when building for release 
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Keeps Button.Click and the getter and setter of Text.
            button.Click += (s, e) => { button.Text = button.Text ?? ""; };
        }

        public void Include(View view)
        {
            // Keeps the general View.Click event and ContentDescription.
            view.Click += (s, e) => { view.ContentDescription = view.ContentDescription ?? ""; };
        }

        public void Include(TextView text)
        {
            // Keeps AfterTextChanged, Text and Hint on every TextView, which includes edit fields.
            text.AfterTextChanged += (sender, args) => { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        public void Include(CompoundButton cb)
        {
            // Keeps CheckedChange and the Checked setter for all compound buttons, such as check
            // boxes and switches.
            cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
        }

        public void Include(SeekBar sb)
        {
            // Keeps ProgressChanged and Progress.
            sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
        }

        public void Include(RadioGroup radioGroup)
        {
            // Keeps CheckedChange, the CheckedId of its event args, and Check.
            radioGroup.CheckedChange += (sender, args) => { radioGroup.Check(args.CheckedId); };
        }

        public void Include(RatingBar ratingBar)
        {
            // Keeps RatingBarChange and Rating.
            ratingBar.RatingBarChange += (sender, args) => { ratingBar.Rating = 0 + ratingBar.Rating; };
        }

        public void Include(Activity act)
        {
            act.Title = act.Title ?? "";
        }

        public void Include(ICommand command)
        {
            // Keeps CanExecuteChanged, CanExecute and Execute, which are what command bindings
            // need on view model commands.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged +=
                (s, e) =>
                {
                    // Reads every property of the event args, so none of them is stripped.
                    var test = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex,
                                             e.OldItems, e.OldStartingIndex);
                };
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => { var test = e.PropertyName; };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // This constructor call and those below only have to compile; with null arguments they
            // are not meant to produce usable objects.
            new MvxPropertyInjector();
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            context.Dispose();
            new MvxTaskBasedBindingContext().Dispose();
        }

        public void Include(MvxViewModelViewTypeFinder viewModelViewTypeFinder)
        {
            new MvxViewModelViewTypeFinder(null, null);
        }

        public void Include(MvxNavigationService service, IMvxViewModelLoader loader)
        {
            // Also keeps the closed generic MvxAppStart over MvxNullViewModel.
            new MvxNavigationService(null, loader);
            new MvxAppStart<MvxNullViewModel>(null, null);
        }

        public void Include(ConsoleColor color)
        {
            // Keeps Console writing and ForegroundColor together with these colour values.
            Console.Write("");
            Console.WriteLine("");
            var temp = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.ForegroundColor = ConsoleColor.White;
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.ForegroundColor = ConsoleColor.DarkGray;
        }

        public void Include(MvxSettings settings)
        {
            new MvxSettings();
        }

        public void Include(MvxStringToTypeParser parser)
        {
            new MvxStringToTypeParser();
        }

        public void Include(MvxViewModelLoader loader)
        {
            new MvxViewModelLoader(null);
        }

        public void Include(MvxViewModelViewLookupBuilder builder)
        {
            new MvxViewModelViewLookupBuilder();
        }

        public void Include(MvxCommandCollectionBuilder builder)
        {
            new MvxCommandCollectionBuilder();
        }

        public void Include(MvxStringDictionaryNavigationSerializer serializer)
        {
            new MvxStringDictionaryNavigationSerializer();
        }
        public void Include(MvxChildViewModelCache cache)
        {
            new MvxChildViewModelCache();
        }

        public void Include(RecyclerView.ViewHolder vh, MvxRecyclerView list)
        {
            // Keeps the click events of view holder item views, and ItemsSource and Click on
            // MvxRecyclerView.
            vh.ItemView.Click += (sender, args) => { };
            vh.ItemView.LongClick += (sender, args) => { };
            list.ItemsSource = null;
            list.Click += (sender, args) => { };
        }
    }
}
