/*
 * Builds the rows of a vehicle comparison table and then lays them out and colours them.
 * MapFahrzeugModelToComparisonData takes group and row names from the first vehicle's technical
 * data groups. It fills each row with one entry per vehicle, in input order, and drops rows and
 * groups that no vehicle has a value for. It then appends two cost groups.
 * SetContentSizesForTechnicalData and MarkDifferencesInTechnicalData change that mapped output in
 * place and rely on every row already holding its per-vehicle entries.
 */
using Cynolin.AutoDb.Models.App.Comparison;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;
using Microsoft.Maui.Graphics;
using System.Linq;

namespace Cynolin.AutoDb.Services.Comparison
{
    public class ComparisonTableService : IComparisonTableService
    {
        /// <summary>
        /// Base height of every sized row; wrapped lines of the name and of the longest value are
        /// added on top in CalculateRowHeight.
        /// </summary>
        private const double _DEFAULT_ROW_HEIGHT = 56;
        private const string _LAUFENDE_KOSTEN = "Laufende Kosten";
        private const string _ALLGEMEINE_KOSTEN = "Allgemeine Kosten";

        /// <summary>
        /// Also throws ArgumentNullException when the list is empty or the first vehicle has no
        /// groups. Groups or rows that only other vehicles have never appear, because the table
        /// skeleton comes from the first vehicle alone.
        /// </summary>
        public IEnumerable<ComparisonDataGroup> MapFahrzeugModelToComparisonData(IEnumerable<FahrzeugModel> fahrzeugs)
        {
            if (fahrzeugs == null || !fahrzeugs.Any() || fahrzeugs.First().TechnischeDatenGruppen == null)
            {
                throw new ArgumentNullException(nameof(fahrzeugs));
            }

            List<ComparisonDataGroup> outData = GenerateListOfTechnicalDataGroupsAndEntries(fahrzeugs.First().TechnischeDatenGruppen);
            PopulateListWithTechnicalData(fahrzeugs, outData);
            AddGroupsForKosten(outData, fahrzeugs);
            return outData;
        }

        /// <summary>
        /// A group's ContentHeight is the sum of its rows' heights; a row skipped by
        /// CalculateRowHeight still adds whatever RowHeight it already had.
        /// </summary>
        public void SetContentSizesForTechnicalData(IEnumerable<ComparisonDataGroup> technicalData, double columnWidth, double lineHeight, int linebreakAfter)
        {
            foreach (ComparisonDataGroup group in technicalData)
            {
                double groupHeight = 0;
                foreach (ComparisonDataRow entry in group.DataRows)
                {
                    CalculateRowHeight(entry, lineHeight, linebreakAfter);
                    groupHeight += entry.RowHeight;
                }
                group.ContentHeight = groupHeight;
                group.ColumnWidth = columnWidth;
            }
        }

        /// <summary>
        /// Each cell is compared by ordinal string equality with the cell at selectedColumn in the
        /// same row, so that reference cell always gets defaultColor. Example: values "150 PS",
        /// "150 PS", "120 PS" with selectedColumn 0 highlight only the third. selectedColumn must
        /// be a valid index in every row.
        /// </summary>
        public void MarkDifferencesInTechnicalData(IEnumerable<ComparisonDataGroup> technicalData, int selectedColumn, Color defaultColor, Color highlightColor)
        {
            foreach (ComparisonDataGroup group in technicalData)
            {
                foreach (List<ComparisonDataCarEntry> row in group.DataRows.Select(row => row.EntriesPerCar))
                {
                    // Despite the name, this is the selected column's value, not necessarily the
                    // first one.
                    string firstValue = row[selectedColumn].Value;
                    foreach (ComparisonDataCarEntry entry in row)
                    {
                        if (entry.Value != firstValue)
                        {
                            entry.ColorSettings.CurrentColor = highlightColor;
                        }
                        else
                        {
                            entry.ColorSettings.CurrentColor = defaultColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows created here carry only a name; their per-vehicle entries are filled in later by
        /// PopulateListWithTechnicalData.
        /// </summary>
        private static List<ComparisonDataGroup> GenerateListOfTechnicalDataGroupsAndEntries(List<TechnischeDatenGruppen> inGroups)
        {
            List<ComparisonDataGroup> outGroups = new List<ComparisonDataGroup>();

            foreach (TechnischeDatenGruppen technischeDatenGruppen in inGroups)
            {
                outGroups.Add(
                    new ComparisonDataGroup()
                    {
                        Name = technischeDatenGruppen.Name,
                        DataRows = GenerateListOfEntries(technischeDatenGruppen.TechnischeDaten)
                    }
                );
            }

            return outGroups;
        }

        private static List<ComparisonDataRow> GenerateListOfEntries(List<TechnischeDaten> technischeDatens)
        {
            List<ComparisonDataRow> entries = new List<ComparisonDataRow>();

            foreach (TechnischeDaten technischeDaten in technischeDatens)
            {
                entries.Add(
                    new ComparisonDataRow()
                    {
                        Name = technischeDaten.Name
                    }
                );
            }

            return entries;
        }

        /// <summary>
        /// Runs backwards over groups and rows so that removing the current item does not shift
        /// items still to be visited. Each vehicle's value is looked up by group name and row name,
        /// not by position.
        /// </summary>
        private static void PopulateListWithTechnicalData(IEnumerable<FahrzeugModel> fahrzeugs, List<ComparisonDataGroup> outGroups)
        {
            for (int groupIndex = outGroups.Count - 1; groupIndex >= 0; groupIndex--)
            {
                ComparisonDataGroup currentGroup = outGroups[groupIndex];
                for (int entryIndex = currentGroup.DataRows.Count - 1; entryIndex >= 0; entryIndex--)
                {
                    ComparisonDataRow currentEntry = currentGroup.DataRows[entryIndex];
                    currentEntry.EntriesPerCar = new List<ComparisonDataCarEntry>();
                    foreach (FahrzeugModel fahrzeug in fahrzeugs)
                    {
                        currentEntry.EntriesPerCar.Add(DetermineValueForCar(fahrzeug, currentGroup.Name, currentEntry.Name));
                    }
                    // A row counts as empty when every vehicle's value is null, "" or "-". For
                    // example, "", "-" drops the row, while "-", "5" keeps it.
                    if (currentEntry.EntriesPerCar.All(x => string.IsNullOrEmpty(x.Value) || x.Value == "-"))
                    {
                        currentGroup.DataRows.Remove(currentEntry);
                    }
                }

                // A group whose rows were all dropped is removed too, so no empty headers reach
                // the table.
                if (currentGroup.DataRows.Count == 0)
                {
                    outGroups.Remove(currentGroup);
                }
            }
        }

        /// <summary>
        /// The cell always carries the vehicle's colours, even when it has no value. Value stays
        /// unset if the group or row name is missing for this vehicle. The first match by name wins
        /// when names repeat.
        /// </summary>
        private static ComparisonDataCarEntry DetermineValueForCar(FahrzeugModel fahrzeug, string group, string entry)
        {
            ComparisonDataCarEntry outEntry = new ComparisonDataCarEntry()
            {
                ColorSettings = GetColorSettingsForFahrzeug(fahrzeug)
            };

            TechnischeDatenGruppen? techDataGroup = fahrzeug.TechnischeDatenGruppen?.FirstOrDefault(g => g.Name == group);
            if (techDataGroup == null)
            {
                return outEntry;
            }

            TechnischeDaten? techData = techDataGroup.TechnischeDaten.FirstOrDefault(e => e.Name == entry);
            if (techData == null)
            {
                return outEntry;
            }

            outEntry.Value = techData.Wert;
            return outEntry;
        }

        /// <summary>
        /// Both cost groups are added together after the technical groups as soon as at least one
        /// vehicle has Kosten. Unlike technical rows, they are not filtered for empty values.
        /// </summary>
        private void AddGroupsForKosten(List<ComparisonDataGroup> outGroups, IEnumerable<FahrzeugModel> fahrzeugs)
        {
            if (fahrzeugs.Any(x => x.Kosten != null))
            {
                outGroups.Add(new ComparisonDataGroup()
                {
                    Name = _LAUFENDE_KOSTEN,
                    DataRows = GenerateLaufendeKostenGrid(fahrzeugs)
                });
                outGroups.Add(new ComparisonDataGroup()
                {
                    Name = _ALLGEMEINE_KOSTEN,
                    DataRows = GenerateAllgemeineKostenGrid(fahrzeugs)
                });
            }
        }

        /// <summary>
        /// All rows here read from Kosten.KostenLaufzeit; the fieldName arguments must match its
        /// public property names exactly.
        /// </summary>
        private List<ComparisonDataRow> GenerateLaufendeKostenGrid(IEnumerable<FahrzeugModel> fahrzeugs)
        {
            return
            [
                GetKostenRow(fahrzeugs, "Wertverlust", true, "Wertverlust", "€"),
                GetKostenRow(fahrzeugs, "Betriebskosten", true, "Betrieb", "€"),
                GetKostenRow(fahrzeugs, "Fixkosten", true, "Fix", "€"),
                GetKostenRow(fahrzeugs, "Werkstattkosten", true, "Werkstatt", "€"),
                GetKostenRow(fahrzeugs, "Gesamt pro Monat", true, "ProMonat", "€"),
                GetKostenRow(fahrzeugs, "Pro Kilometer", true, "ProKilometer", "Cent")
            ];
        }

        private List<ComparisonDataRow> GenerateAllgemeineKostenGrid(IEnumerable<FahrzeugModel> fahrzeugs)
        {
            return
            [
                GetKostenRow(fahrzeugs, "KFZ-Steuer pro Jahr", false, "KfzSteuerFormatiert", "€"),
                GetKostenRow(fahrzeugs, "Steuerbefreiung", false, "SteuerbefreiungText", string.Empty),
                GetKostenRow(fahrzeugs, "Typklassen (KH/VK/TK)", false, "Typklassen", string.Empty),
                GetKostenRow(fahrzeugs, "Haftpflichtbetrag 100%", false, "BeitragHaftpflichtFormatiert", "€"),
                GetKostenRow(fahrzeugs, "Vollkaskobetrag 100% 500 Euro SB", false, "BeitragVollkaskoFormatiert", "€"),
                GetKostenRow(fahrzeugs, "Teilkaskobeitrag 150 Euro SB", false, "BeitragTeilkaskoFormatiert", "€")
            ];
        }

        /// <summary>
        /// Reads the property named fieldName by reflection from KostenLaufzeit or from Kosten
        /// itself. A property whose value is not a string yields null. The suffix is always
        /// appended after a space, so "120" with "€" becomes "120 €", and a vehicle without Kosten
        /// gets " €". These cells are never empty, so they always take part in height and
        /// difference calculations.
        /// </summary>
        private static ComparisonDataRow GetKostenRow(IEnumerable<FahrzeugModel> fahrzeugs, string name, bool fromKostenLaufzeit, string fieldName, string suffix)
        {
            ComparisonDataRow row = new ComparisonDataRow()
            {
                Name = name,
                EntriesPerCar = new List<ComparisonDataCarEntry>()
            };
            foreach (FahrzeugModel fahrzeug in fahrzeugs)
            {
                string? value;
                if (fromKostenLaufzeit)
                {
                    value = fahrzeug.Kosten?.KostenLaufzeit?.GetType().GetProperty(fieldName)!.GetValue(fahrzeug.Kosten.KostenLaufzeit) as string;
                }
                else
                {
                    value = fahrzeug.Kosten?.GetType().GetProperty(fieldName)!.GetValue(fahrzeug.Kosten) as string;
                }
                row.EntriesPerCar.Add(new ComparisonDataCarEntry()
                {
                    Value = value + " " + suffix,
                    ColorSettings = GetColorSettingsForFahrzeug(fahrzeug)
                });
            }
            return row;
        }

        /// <summary>
        /// Leaves RowHeight untouched when the row has no name or no entries. Otherwise the height
        /// is 56 plus one lineHeight per full linebreakAfter characters of the name, plus the same
        /// for the longest non-empty value, using integer division. Example: lineHeight 20 and
        /// linebreakAfter 25, with a 30-character name (1) and a 60-character longest value (2),
        /// give 56 + 20 + 40 = 116. A linebreakAfter of 0 throws DivideByZeroException.
        /// </summary>
        private static void CalculateRowHeight(ComparisonDataRow entry, double lineHeight, int linebreakAfter)
        {
            if (string.IsNullOrEmpty(entry.Name) || entry.EntriesPerCar == null)
            {
                return;
            }

            entry.RowHeight = _DEFAULT_ROW_HEIGHT;
            int entryLinebreakCount = entry.Name!.Length / linebreakAfter;
            entry.RowHeight += lineHeight * entryLinebreakCount;

            int otherEntriesMaxLinebreakCount = 0;
            foreach (ComparisonDataCarEntry carEntry in entry.EntriesPerCar.Where(x => !String.IsNullOrEmpty(x.Value)))
            {
                int linebreakCount = carEntry.Value!.Length / linebreakAfter;
                if (linebreakCount > otherEntriesMaxLinebreakCount)
                {
                    otherEntriesMaxLinebreakCount = linebreakCount;
                }
            }
            entry.RowHeight += lineHeight * otherEntriesMaxLinebreakCount;
        }

        /// <summary>
        /// Each cell gets its own settings object, so assigning CurrentColor on a cell in
        /// MarkDifferencesInTechnicalData does not change the vehicle's own ColorSettings.
        /// </summary>
        private static ComparisonColorSettings GetColorSettingsForFahrzeug(FahrzeugModel fahrzeug)
        {
            return new ComparisonColorSettings()
            {
                DefaultColor = fahrzeug.ColorSettings?.DefaultColor,
                CurrentColor = fahrzeug.ColorSettings?.CurrentColor
            };
        }
    }
}
