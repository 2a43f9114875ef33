/*
 * Home page whose two buttons push either the activation page or the scanning page onto the
 * navigation stack.
 */
namespace ELROTO;

public partial class MainPage : ContentPage
{
	public MainPage()
	{
		InitializeComponent();
	}

    private async void OnActivateClicked(object sender, EventArgs e)
    {
        // A new page is built on each tap, so earlier entries are not kept.
        await Navigation.PushAsync(new Activate());
    }

    private async void OnScanClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new ScanCode());
    }
}
