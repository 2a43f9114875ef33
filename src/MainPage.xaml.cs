namespace ELROTO;

public partial class MainPage : ContentPage
{
	public MainPage()
	{
		InitializeComponent();
	}

    private async void OnActivateClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new Activate());
    }

    private async void OnScanClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new ScanCode());
    }
}
