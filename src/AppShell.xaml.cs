/*
 * Shell container whose navigation layout comes from its XAML through InitializeComponent.
 */
namespace ELROTO
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
