/*
 * Common base for the app's view models. It holds the page's INavigation, a command table keyed by
 * name, the shared Settings and screen sizes, and paddings that allow for a notch. Subclasses
 * register commands with AddCommand in their constructors and expose them through properties that
 * call GetCommand, which uses the caller's member name as the key. Bind attaches a page to a view
 * model by setting its BindingContext and routing Appearing and Disappearing to the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using IlRifiutologo.Data;
using IlRifiutologo.Net;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IlRifiutologo
{
    public class ViewModelBase : MvvmHelpers.BaseViewModel
    {
        /// <summary>
        /// Starts true, and nothing here resets it.
        /// </summary>
        bool isFirstLoad = true;
        bool isLoaded;
        public Action<object> OnClose;

        public bool IsFirstLoad
        {
            get => isFirstLoad;
            set
            {
                if (isFirstLoad == value)
                    return;
                isFirstLoad = value;
                this.OnPropertyChanged();
            }
        }

        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                if (isLoaded == value)
                    return;
                isLoaded = value;
                this.OnPropertyChanged();
            }
        }

        protected Dictionary<string, ICommand> Commands { get; }
        protected INavigation Navigation { get; }

        public ICommand OpenUrlCommand => this.GetCommand();
        public ICommand CallNumberCommand => this.GetCommand();

        public Settings Settings => Settings.Current;

        public double ScreenHeight => App.ScreenHeight;

        public double ScreenWidth => App.ScreenWidth;

        /// <summary>
        /// Adds 24 units at the top, the bottom or both when App.HasNotch is set, and zero
        /// otherwise.
        /// </summary>
        public Thickness NotchTopPadding => App.HasNotch ? new Thickness(0, 24, 0, 0) : new Thickness(0);
        public Thickness NotchBottomPadding => App.HasNotch ? new Thickness(0, 0, 0, 24) : new Thickness(0);
        public Thickness NotchTopBottomPadding => App.HasNotch ? new Thickness(0, 24, 0, 24) : new Thickness(0);

        /// <summary>
        /// Navigation stays null when none is given, so members that use it need a real instance.
        /// </summary>
        public ViewModelBase(INavigation navigation = null)
        {
            this.Navigation = navigation;
            this.Commands = new Dictionary<string, ICommand>();
            // The command parameter must be a string, since the cast throws for any other type.
            this.AddCommand(nameof(OpenUrlCommand), new Command(async (url) => await GenericUtility.OpenUrl((string)url)));
            this.AddCommand(nameof(CallNumberCommand), new Command((number) => GenericUtility.CallNumber((string)number)));
        }

        /// <summary>
        /// Uses indexer assignment, so registering the same name again replaces the earlier
        /// command.
        /// </summary>
        protected void AddCommand(string commandName, Command command) => this.Commands[commandName] = command;
        /// <summary>
        /// A null or unregistered name yields null, so the binding receives no command.
        /// </summary>
        protected ICommand GetCommand([CallerMemberName] string commandName = null) => commandName != null && this.Commands.ContainsKey(commandName) ? this.Commands[commandName] : null;

        public void Bind(Page page)
        {
            page.BindingContext = this;
            // Handlers are added on every Bind call, so binding the same page twice runs each hook
            // twice.
            page.Appearing += this.OnAppearing;
            page.Disappearing += this.OnDisappearing;
        }

        protected virtual void OnAppearing(object sender, EventArgs e) { }

        protected virtual void OnDisappearing(object sender, EventArgs e) { }
    }
}
