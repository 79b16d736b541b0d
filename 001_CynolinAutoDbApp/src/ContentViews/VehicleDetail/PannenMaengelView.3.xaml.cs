namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PannenMaengelView : ContentView
    {
        /// <summary>
        /// Layout and bindings come from the compiled XAML; this class adds no logic.
        /// </summary>
        public PannenMaengelView()
        {
            // Must run first so named XAML elements exist before any later use.
            InitializeComponent();
		}
	}
}
