namespace ELROTO
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Creates the controls declared in MainPage.xaml.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
