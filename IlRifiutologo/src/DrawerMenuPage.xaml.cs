/*
 * A drawer menu page that, once its XAML is loaded, passes itself to a view model's Bind and
 * forwards menu taps to the OnElementSelected command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IlRifiutologo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerMenuPage : ContentPage
    {
        public Command OnElementSelected;

        public DrawerMenuPage()
        {
            InitializeComponent();

            DrawerMenuViewModel vm = new DrawerMenuViewModel(Navigation);
            vm.Bind(this);
        }


        private void Menu_Tapped(object sender, EventArgs e)
        {
            // When no command is assigned, a tap does nothing; otherwise the command runs with a
            // null parameter.
            OnElementSelected?.Execute(null);
        }
    }
}
