/*
 * Code-behind for a popup whose constructor only loads its XAML layout.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;

namespace MauiAppOnlineBooking.Views.Addition;

public partial class LoadingPopup : Popup
{
	public LoadingPopup()
	{
		InitializeComponent();

	}


}
