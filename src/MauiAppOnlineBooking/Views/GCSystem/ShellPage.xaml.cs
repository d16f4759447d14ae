/*
 * Loads the shell's XAML, then registers named routes that map strings to page types so Shell
 * navigation can reach them.
 */
using MauiAppOnlineBooking.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace MauiAppOnlineBooking.Views.GCSystem
{
    public partial class ShellPage : Shell
    {
        public ShellPage()
        {
            InitializeComponent();

            // Shell.GoToAsync matches routes by these exact strings, including this page's own.
            // Renaming one here breaks every navigation call that still uses the old name.
            Routing.RegisterRoute("ShellPage", typeof(ShellPage));
            Routing.RegisterRoute("GCEditProfilePage", typeof(GCEditProfilePage));
            Routing.RegisterRoute("GCDetailItemcodePage", typeof(GCDetailItemcodePage));
            Routing.RegisterRoute("GCRemoveAccount", typeof(GCRemoveAccount));
            Routing.RegisterRoute("GCBookingInfo", typeof(GCBookingInfo));
            Routing.RegisterRoute("GCBookingPage", typeof(GCBookingPage));
            Routing.RegisterRoute("GCContactPage", typeof(GCContactPage));
            Routing.RegisterRoute("GCGolferSelectPage", typeof(GCGolferSelectPage));
            Routing.RegisterRoute("GCMoveTeetimePage", typeof(GCMoveTeetimePage));
            Routing.RegisterRoute("GCMoveConfirmPage", typeof(GCMoveConfirmPage));
            
        }

    }






}
