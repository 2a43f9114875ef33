/*
 * Page that activates the app for one user by checking the entered name and password against an
 * activation server in two GET requests. On success it keeps the name in secure storage so that
 * later visits show the activated state. OnAppearing reads that stored name to set the status
 * label. OnActivateClicked writes the name only after both replies pass the checks. Both methods
 * share the "user_name" storage key and the status label.
 */
namespace ELROTO;

public partial class Activate : ContentPage
{
    /// <summary>
    /// The activation server's address: ACTIVATION_URL when it is set.
    /// </summary>
    static string ActivationUrl => Environment.GetEnvironmentVariable("ACTIVATION_URL") ?? "https://eltator.sk/activateapp.asp";

	public Activate()
	{
		InitializeComponent();
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // A null result means no name was ever stored, so the page reports the app as not
        // activated.
        var savedValue = await SecureStorage.Default.GetAsync("user_name");

        if (savedValue is null)
        {
            ActivateTxt.Text = $"Nie je aktivované";
        }
        else
        {
            ActivateTxt.Text = $"Aktivované pre užívateľa - {savedValue}";
        }
    }

    private async void OnActivateClicked(object sender, EventArgs e)
	{
        // Both fields are required before any request is sent; the first missing one is reported
        // and the method stops.
        if (string.IsNullOrEmpty(userNameEnt.Text))
        {
            ResponseTxt.Text = "Zadajte užívateľa.";
            return;
        }

        if (string.IsNullOrEmpty(pwdEnt.Text))
        {
            ResponseTxt.Text = "Zadajte heslo.";
            return;
        }

        string content = "";
        try
        {
            HttpClient httpClient = new HttpClient();
            // A five-second limit; a timeout throws and is reported by the catch below.
            httpClient.Timeout = TimeSpan.FromSeconds(5);

            // The first request uses typ=0; both values are URL-escaped so spaces or '&' in them
            // cannot split the query string.
            Uri uri = new Uri(string.Format(ActivationUrl + "?typ=0&param1={0}&param2={1}", Uri.EscapeDataString(userNameEnt.Text), Uri.EscapeDataString(pwdEnt.Text)));
            HttpResponseMessage response = await httpClient.GetAsync(uri);
            // A non-success status leaves content empty, which the line-count check below then
            // reports as a communication error.
            if (response.IsSuccessStatusCode)
            {
                content = await response.Content.ReadAsStringAsync();
            }

            // Only the second line of the reply is used: "X\nOK" splits into two parts and passes,
            // while an empty or one-line body fails.
            string[] sep = content.Split('\n');
            if (sep.Length < 2) 
            {
                ResponseTxt.Text = "Chyba pri komunikacii.";
                return;
            }

            content = sep[1];
            // Any second line other than "OK" is shown to the user as the server's message, and
            // nothing is stored.
            if (sep[1] != "OK") 
            {
                ResponseTxt.Text = content;
                return;
            }

            content = "";
            // The typ=1 request runs only after the first reply said "OK"; its second line,
            // whatever it holds, becomes the message shown at the end.
            uri = new Uri(string.Format(ActivationUrl + "?typ=1&param1={0}&param2={1}", Uri.EscapeDataString(userNameEnt.Text), Uri.EscapeDataString(pwdEnt.Text)));
            response = await httpClient.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                content = await response.Content.ReadAsStringAsync();
            }

            sep = content.Split('\n');
            if (sep.Length < 2)
            {
                ResponseTxt.Text = "Chyba pri komunikacii.";
                return;
            }

            content = sep[1];
        }
        catch (Exception ex)
        {
            ResponseTxt.Text = $"Chyba pri komunikacii {ex.Message}";
            return;
        }

        // Reached only when both replies had at least two lines; the name is stored before the
        // labels change.
        string userName = userNameEnt.Text;
        await SecureStorage.Default.SetAsync("user_name", userName);

        ActivateTxt.Text = $"Aktivované pre užívateľa - {userName}";
        ResponseTxt.Text = content;
    }
}
