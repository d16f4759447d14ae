/*
 * Starts the app on StartPage inside a NavigationPage, so later pages can be pushed onto a stack.
 */
using MauiAppOnlineBooking.Views;

namespace MauiAppOnlineBooking
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new StartPage());
        }
    }
}
