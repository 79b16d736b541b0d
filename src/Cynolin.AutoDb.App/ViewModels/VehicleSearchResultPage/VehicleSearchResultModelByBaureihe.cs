/*
 * Groups the search results of one Baureihe with its display strings and its row view models, and
 * resets the row separators within each group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cynolin.AutoDb.App.ViewModels.VehicleSearchResultPage
{
    public class VehicleSearchResultModelByBaureihe
    {
        public string ImageUrl { get; set; }
        
        public string Bezeichnung { get; set; }
        
        public string Baujahr { get; set; }
        
        public string AnzahlFahrzeuge { get; set; }
        
        public List<FahrzeugeEntryViewModel> Fahrzeuge { get; set; }

        /// <summary>
        /// Each group clears the separator only on its own last row, independently of the other
        /// groups, and a group without vehicles is left unchanged.
        /// </summary>
        public static void MarkSeparatorAfterSort(ObservableCollection<VehicleSearchResultModelByBaureihe> list)
        {
            foreach (var l in list)
            {
                l.Fahrzeuge.ToList().ForEach(a => a.ShowSeparator = true);

                if (l.Fahrzeuge.Count is not 0)
                {
                    l.Fahrzeuge.Last().ShowSeparator = false;
                }
            }
        }
    }
}
