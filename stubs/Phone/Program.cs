// Starts the app on the phone stand-in and takes the phone's commands from the console.
var phone = new Phone(Console.Out);
phone.Show();
for (string? line; (line = Console.ReadLine()) is not null && line != "quit";)
{
    try
    {
        phone.Command(line);
    }
    catch (Exception e)
    {
        Console.WriteLine($"[error] {e.Message}");
    }
}
