/*
 * Declares operations to set up with a page, then show and close Community Toolkit popups.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace MauiAppOnlineBooking.Interfaces;

public interface IPopupService
{
    void Init(Page page);
    void ClosePopup(Popup popup);
    void ShowPopup(Popup popup);
}
