/*
 * Application root that gives each new window a fresh AppShell as its content.
 */
namespace ELROTO
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            return new Window(new AppShell());
        }
    }
}
