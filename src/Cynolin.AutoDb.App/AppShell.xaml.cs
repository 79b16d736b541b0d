/*
 * Registers each page type as a Shell route whose name is the class name, so a page can be reached
 * by that string. The view models navigate with literals such as "VehicleSearchPage" and
 * "MenuPage". Renaming a page class changes its route, and those literals then no longer match it.
 */
using Cynolin.AutoDb.App.Pages.ComparisonPage;
using Cynolin.AutoDb.App.Pages.ContactPage;
using Cynolin.AutoDb.App.Pages.ImprintPage;
using Cynolin.AutoDb.App.Pages.InfoPage;
using Cynolin.AutoDb.App.Pages.MarkenListPage;
using Cynolin.AutoDb.App.Pages.MenuPage;
using Cynolin.AutoDb.App.Pages.VehicleDetailPage;
using Cynolin.AutoDb.App.Pages.VehicleSearch;
using Cynolin.AutoDb.App.Pages.VehicleSearchResult;
using Cynolin.AutoDb.App.Pages.Walkthrough;
using Cynolin.AutoDb.App.Pages.VrPage;

namespace Cynolin.AutoDb.App;

public partial class AppShell
{
    public AppShell()
    {
        InitializeComponent();

        Routing.RegisterRoute(nameof(MainPage), typeof(MainPage));
        Routing.RegisterRoute(nameof(MarkenListPage),
            typeof(MarkenListPage));
        Routing.RegisterRoute(nameof(VehicleSearchPage),
            typeof(VehicleSearchPage));
        Routing.RegisterRoute(nameof(VehicleSearchResultPage),
            typeof(VehicleSearchResultPage));
        Routing.RegisterRoute(nameof(MenuPage),
            typeof(MenuPage));
        Routing.RegisterRoute(nameof(InfoPage),
            typeof(InfoPage));
        Routing.RegisterRoute(nameof(ContactPage),
            typeof(ContactPage));
        Routing.RegisterRoute(nameof(ImprintPage),
            typeof(ImprintPage));
        // TestInfoPage and BerechnenInfoPage have no using directive of their own; they resolve
        // through one of the namespaces imported above.
        Routing.RegisterRoute(nameof(TestInfoPage),
            typeof(TestInfoPage));
        Routing.RegisterRoute(nameof(BerechnenInfoPage),
            typeof(BerechnenInfoPage));
        Routing.RegisterRoute(nameof(WalkthroughPage),
            typeof(WalkthroughPage));
        Routing.RegisterRoute(nameof(VehicleDetailPage),
            typeof(VehicleDetailPage));
        Routing.RegisterRoute(nameof(VrPage),
            typeof(VrPage));
        Routing.RegisterRoute(nameof(ComparisonPage),
            typeof(ComparisonPage));
    }
}
