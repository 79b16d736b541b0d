using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;
using Microsoft.Extensions.Configuration;
using System.ComponentModel;

namespace Cynolin.AutoDb.App.ContentViews.VehicleDetail;

public partial class AutotestView : ContentView
{


    /// <summary>
    /// Hilfsklasse für die Visualisierung der Noten im Control
    /// </summary>
    public class AutotestNoten : Noten, INotifyPropertyChanged
    {
        /// <summary>
        /// Gibt die Farbe für StackLayout mit der Note
        /// </summary>
        public Color NoteFarbe { get; set; } = Colors.Transparent;

        /// <summary>
        /// Hides the inherited Note; code that sees the object as Noten reads the base member, not
        /// this one.
        /// </summary>
        public new string Note { get; set; } = "";

        /// <summary>
        /// Required by INotifyPropertyChanged; the values are set once when the list is created.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Erstellt die Liste für das Balkendiagramm
        /// </summary>
        /// <param name="noten">Liste von NotenListe</param>
        /// <returns>Liste von AutotestNoten</returns>
        public static List<AutotestNoten> Create(List<Noten?> noten)
        {
            List<AutotestNoten> returnColl = [];

            string[] bezeichnungReihenFolge = [Noten.BEZEICHNUNG_NOTE_19, Noten.BEZEICHNUNG_NOTE_18, Noten.BEZEICHNUNG_NOTE_17, Noten.BEZEICHNUNG_NOTE_16, Noten.BEZEICHNUNG_NOTE_16_2,
                                               Noten.BEZEICHNUNG_NOTE_15, Noten.BEZEICHNUNG_NOTE_14, Noten.BEZEICHNUNG_NOTE_13, Noten.BEZEICHNUNG_NOTE_12, Noten.BEZEICHNUNG_NOTE_11,
                                               Noten.BEZEICHNUNG_NOTE_10, Noten.BEZEICHNUNG_NOTE_9, Noten.BEZEICHNUNG_NOTE_8, Noten.BEZEICHNUNG_NOTE_7, Noten.BEZEICHNUNG_NOTE_6, Noten.BEZEICHNUNG_NOTE_5, Noten.BEZEICHNUNG_NOTE_4,
                                               Noten.BEZEICHNUNG_NOTE_3, Noten.BEZEICHNUNG_NOTE_2, Noten.BEZEICHNUNG_NOTE_1];



            // Must stay index-aligned with bezeichnungReihenFolge; the 16_2 slot reuses the colour
            // of grade 16.
            string[] farbeReihenFolge = [ Noten.NOTE_FARBE_NOTE_19, Noten.NOTE_FARBE_NOTE_18, Noten.NOTE_FARBE_NOTE_17, Noten.NOTE_FARBE_NOTE_16, Noten.NOTE_FARBE_NOTE_16,
                                                 Noten.NOTE_FARBE_NOTE_15, Noten.NOTE_FARBE_NOTE_14, Noten.NOTE_FARBE_NOTE_13, Noten.NOTE_FARBE_NOTE_12, Noten.NOTE_FARBE_NOTE_11,
                                                 Noten.NOTE_FARBE_NOTE_10, Noten.NOTE_FARBE_NOTE_9, Noten.NOTE_FARBE_NOTE_8, Noten.NOTE_FARBE_NOTE_7, Noten.NOTE_FARBE_NOTE_6, Noten.NOTE_FARBE_NOTE_5, 
                                                 Noten.NOTE_FARBE_NOTE_4, Noten.NOTE_FARBE_NOTE_3, Noten.NOTE_FARBE_NOTE_2, Noten.NOTE_FARBE_NOTE_1];


            // One entry per known grade, best to worst, so missing grades still produce a
            // zero-count bar and the list length is always 20.
            for (int i = 0; i < bezeichnungReihenFolge.Length; i++)
            {
                // Only the first entry per grade is used; duplicates in noten are ignored and null
                // entries are skipped.
                var notenTest = noten.FirstOrDefault(a => a?.Bezeichnung == bezeichnungReihenFolge[i]);

                if (notenTest != null)
                {
                    var anzahl = noten.FirstOrDefault(a => a?.Bezeichnung == bezeichnungReihenFolge[i])?.Anzahl;
                    // Bar unit shrinks as the count grows: Anzahl 5 gives 250 / 5 = 50, Anzahl 0
                    // or null gives 0, so a zero count never divides.
                    var packageInt = anzahl is > 0 ? 250 / anzahl : 0;
                    returnColl.Add(new AutotestNoten { Bezeichnung = notenTest.Bezeichnung, Anzahl = anzahl, NoteFarbe = Color.FromArgb(farbeReihenFolge[i]), ColsPackage = packageInt ?? default });
                }
                else
                {
                    // Grade absent from the input: kept with count 0 so the chart keeps every
                    // slot.
                    returnColl.Add(new AutotestNoten { Bezeichnung = bezeichnungReihenFolge[i], Anzahl = 0, NoteFarbe = Color.FromArgb(farbeReihenFolge[i]), ColsPackage = 0 });
                }
            }

            return returnColl;
        }
    }
}
