/*
 * Shows and closes Community Toolkit popups through a Page kept in a property. Init sets that
 * page; otherwise the first ShowPopup or ClosePopup falls back to the app's main page. Any
 * exception in either call is caught and discarded.
 */
using CommunityToolkit.Maui.Views;
using MauiAppOnlineBooking.Interfaces;
using System;

namespace MauiAppOnlineBooking.ViewModels
{
    public class PopupService : IPopupService
    {
        Page page { get; set; }
        public void ClosePopup(Popup popup)
        {
            try
            {
                if (page == null)
                {
                    // With no main page, this throw goes to the catch below, so nothing is shown.
                    page = Application.Current?.MainPage ?? throw new NullReferenceException();
                }
                // Close acts on the popup itself; the page lookup above still runs first.
                popup.Close();
            }
            catch (Exception ex)
            {
            }
        }

        public void Init(Page page)
        {
            this.page = page;
        }

        public void ShowPopup(Popup popup)
        {
            try
            {
                if (page == null)
                {
                    page = Application.Current?.MainPage ?? throw new NullReferenceException();
                }
                page.ShowPopup(popup);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
