/*
 * Loads one vehicle record from a remote API into a FahrzeugModel in two stages and prepares it
 * for display. FetchFahrzeugBaseData creates the model and loads details, brand and optionally
 * road tests. If the details fail it returns null; otherwise it builds image and PDF URLs and
 * decodes HTML entities in the text. FetchRemainingData then fills each further section that is
 * still null, builds its asset URLs, decodes its text and marks the model as fully loaded;
 * FetchMissingData runs both steps on an existing model. All Get helpers write into the same model
 * and leave a property unset when the response or its Data is null, so a later call fetches it
 * again.
 */
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models.App.Fahrzeug;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Kosten;
using Cynolin.AutoDb.Services.Base;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Ecotest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Maengel;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Crashtest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Rueckrufe;
using Cynolin.AutoDb.Services.Helpers;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.TechnischeDaten;
using System.Web;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Gebrauchtwageninfos;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Details;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest;
using Cynolin.AutoDb.Models.Apil.Fahrzeug.PannenUndMaengel;
using Cynolin.AutoDb.Models.Apil.Base;
using Cynolin.AutoDb.Models.Apil.BaseData.MarkeSingle;
using BaureiheTest = Cynolin.AutoDb.Models.Apil.Fahrzeug.Autotest.BaureiheTest;

namespace Cynolin.AutoDb.Services.Fahrzeug
{
    /// <summary>
    /// Keeps no per-vehicle state of its own; every public method mutates and returns the model it
    /// is given.
    /// </summary>
    public class FahrzeugService : IFahrzeugService
    {
        /// <summary>
        /// Used both for typed JSON requests (GetAsync) and for existence checks on built image
        /// URLs (UrlExists).
        /// </summary>
        private readonly IApiClientService _apiService;
        private readonly IAssetUrlService _assetUrlService;

        public FahrzeugService(IApiClientService apiService, IAssetUrlService assetUrlService)
        {
            _apiService = apiService;
            _assetUrlService = assetUrlService;
        }

        /// <summary>
        /// Returns null only when the details request fails, because the later steps read
        /// Details.Eckdaten without checking it. With full set to false the road tests stay null,
        /// and FetchMissingBaseData can load them later.
        /// </summary>
        public async Task<FahrzeugModel> FetchFahrzeugBaseData(int id, bool full = true)
        {
            var fahrzeug = new FahrzeugModel { Id = id };

            // Details must come first: GetMarke takes the brand slug from Details.Eckdaten, and
            // SetAssetUrlsForBaseData takes the image names from it.
            var detailsSuccess = await GetDetails(fahrzeug);

            if (!detailsSuccess)
            {
                return null;
            }

            // The brand is fetched even when full is false, while the road test is skipped.
            // FullyLoaded stays false until FetchRemainingData has run.
            await GetMarke(fahrzeug);
            if (full)
            {
                await GetAutotest(fahrzeug);
            }

            // Runs after the road test fetch so that PDF URLs and decoded conclusions cover the
            // tests just loaded.
            await SetAssetUrlsForBaseData(fahrzeug);
            ReplaceHtmlEncodingForBaseData(fahrzeug);

            return fahrzeug;
        }

        /// <summary>
        /// Expects a model whose Details are already loaded, for example one returned by
        /// FetchFahrzeugBaseData, since the base asset step reads Details without a null check.
        /// </summary>
        public async Task<FahrzeugModel> FetchMissingData(FahrzeugModel fahrzeug)
        {
            await FetchMissingBaseData(fahrzeug);
            await FetchRemainingData(fahrzeug);

            return fahrzeug;
        }

        /// <summary>
        /// Only the road test is fetched again here, not the brand. The asset URLs are built anew
        /// each time, replacing the Assets object and repeating one UrlExists request per gallery
        /// image.
        /// </summary>
        public async Task<FahrzeugModel> FetchMissingBaseData(FahrzeugModel fahrzeug)
        {
            if (fahrzeug.Autotest == null)
            {
                await GetAutotest(fahrzeug);
            }

            await SetAssetUrlsForBaseData(fahrzeug);
            ReplaceHtmlEncodingForBaseData(fahrzeug);

            return fahrzeug;
        }

        /// <summary>
        /// Each section is requested only while its property is null, so a repeated call
        /// re-requests just those that failed or came back empty. The requests run one after
        /// another. FullyLoaded is set to true even when some of them failed.
        /// </summary>
        public async Task<FahrzeugModel> FetchRemainingData(FahrzeugModel fahrzeug)
        {
            if (fahrzeug.Kosten == null)
            {
                await GetKosten(fahrzeug);
            }

            if (fahrzeug.TechnischeDatenGruppen == null)
            {
                await GetTechnischeDaten(fahrzeug);
            }

            if (fahrzeug.Ecotest == null)
            {
                await GetEcotest(fahrzeug);
            }

            if (fahrzeug.Crashtest == null)
            {
                await GetCrashtest(fahrzeug);
            }

            if (fahrzeug.PannenUndMaengel == null)
            {
                await GetPannenUndMaengel(fahrzeug);
            }

            if (fahrzeug.Rueckrufe == null)
            {
                await GetRueckrufe(fahrzeug);
            }

            if (fahrzeug.Maengel == null)
            {
                await GetMaengelDaten(fahrzeug);
            }

            if (fahrzeug.Gebrauchtwageninfo == null)
            {
                await GetGebrauchtwageninfo(fahrzeug);
            }

            // URL building and decoding cover every loaded section, including sections filled by
            // an earlier call.
            SetAssetUrlsRemainingData(fahrzeug);
            ReplaceHtmlEncodingRemainingData(fahrzeug);

            fahrzeug.FullyLoaded = true;

            return fahrzeug;
        }

        private async Task GetMaengelDaten(FahrzeugModel fahrzeug)
        {
            // This endpoint takes the vehicle id as the query parameter kfzid, while crash test,
            // recalls and used car info use fahrzeugId.
            var queryParams = new Dictionary<string, string> { { "kfzid", fahrzeug.Id.ToString() }, };

            var result = await _apiService.GetAsync<MaengelResult>(ApiConstants.Maengel, queryParams);

            if (result != null && result.Data != null)
            {
                fahrzeug.Maengel = result.Data.Maengel;
            }
        }

        private async Task GetGebrauchtwageninfo(FahrzeugModel fahrzeug)
        {
            var queryParams = new Dictionary<string, string> { { "fahrzeugId", fahrzeug.Id.ToString() }, };

            var result = await _apiService.GetAsync<GebrauchtwageninfosResult>(ApiConstants.GebrauchtwagenDetails, queryParams);

            if (result != null && result.Data != null)
            {
                fahrzeug.Gebrauchtwageninfo = result.Data;
                // Charakterisierung and later Modellgeschichte are read without a null check, so a
                // successful response must contain both.
                var charakterisierung = fahrzeug.Gebrauchtwageninfo.Charakterisierung;
                if (charakterisierung.Staerken != null)
                {
                    // A one-item list may hold several values in one string; for example ["a, b"]
                    // becomes ["a", " b"] through SplitSingleItemList and then ["a", "b"] after
                    // the trim below.
                    if (charakterisierung.Staerken.Count == 1)
                    {
                        //some entries come as a single item holding a separated string
                        charakterisierung.Staerken = SplitSingleItemList(charakterisierung.Staerken);
                    }
                    // Trimming applies to every list, not only split ones, and removes the spaces
                    // left after the separators.
                    charakterisierung.Staerken = [.. charakterisierung.Staerken.Select(c => c.Trim())];
                }

                if (charakterisierung.Schwaechen != null)
                {
                    if (charakterisierung.Schwaechen.Count == 1)
                    {
                        //some entries come as a single item holding a separated string
                        charakterisierung.Schwaechen = SplitSingleItemList(charakterisierung.Schwaechen);
                    }
                    charakterisierung.Schwaechen = [.. charakterisierung.Schwaechen.Select(c => c.Trim())];
                }

                // Puts the model history in ascending SortDate order, oldest first.
                fahrzeug.Gebrauchtwageninfo.Modellgeschichte = [.. fahrzeug.Gebrauchtwageninfo.Modellgeschichte.OrderBy(g => g.SortDate)];
            }
        }

        /// <summary>
        /// The only fetch that reports success, because FetchFahrzeugBaseData cannot go on without
        /// details.
        /// </summary>
        private async Task<bool> GetDetails(FahrzeugModel fahrzeug)
        {
            var result = await _apiService.GetAsync<DetailsResult>(ApiConstants.FahrzeugDetails, fahrzeug.Id.ToString());

            if (result != null && result.Data != null)
            {
                fahrzeug.Details = result.Data;

                return true;
            }

            return false;
        }

        private async Task GetTechnischeDaten(FahrzeugModel fahrzeug)
        {
            var result = await _apiService.GetAsync<TechnischeDatenResult>(ApiConstants.FahrzeugTechnischeDaten, fahrzeug.Id.ToString());

            if (result != null && result.Data != null)
            {
                fahrzeug.TechnischeDatenGruppen = result.Data.TechnischeDatenGruppen;
            }
        }

        private async Task GetKosten(FahrzeugModel fahrzeug)
        {
            // Costs are always requested for a fixed period of 60 months and a mileage of 15000
            // km. The vehicle id goes in the trailing array rather than in the query.
            var queryParams = new Dictionary<string, string> { { "monate", "60" }, { "fahrleistungKm", "15000" }, };

            var result = await _apiService.GetAsync<KostenResult>(ApiConstants.FahrzeugKosten, queryParams, [fahrzeug.Id.ToString()]);

            if (result != null && result.Data != null)
            {
                fahrzeug.Kosten = result.Data;
            }
        }

        private async Task GetAutotest(FahrzeugModel fahrzeug)
        {
            var result = await _apiService.GetAsync<AutotestResult>(ApiConstants.FahrzeugAutotest, fahrzeug.Id.ToString());

            if (result != null && result.Data != null)
            {
                // If the series tests contain one for this exact vehicle id, only that test is
                // kept; otherwise all tests of the series are kept. For id 42, tests for ids 40
                // and 42 give [42], while tests for ids 40 and 41 give both.
                if (result.Data.BaureiheTests.Any(t => t.KfzId == fahrzeug.Id))
                {
                    var tests = new List<BaureiheTest> { result.Data.BaureiheTests.First(t => t.KfzId == fahrzeug.Id) };
                    fahrzeug.Autotest = SetRatingColors(tests);
                }
                else
                {
                    fahrzeug.Autotest = SetRatingColors(result.Data.BaureiheTests);
                }
            }
        }

        private async Task GetEcotest(FahrzeugModel fahrzeug)
        {
            var result = await _apiService.GetAsync<EcotestResult>(ApiConstants.FahrzeugEcotest, fahrzeug.Id.ToString());

            // Unlike the road test, there is no fallback to the whole series. Without a test for
            // this exact id Ecotest stays null, so every FetchRemainingData call requests it
            // again.
            if (result != null && result.Data != null && result.Data.BaureiheTests.Any(t => t.KfzId == fahrzeug.Id))
            {
                fahrzeug.Ecotest = [result.Data.BaureiheTests.First(t => t.KfzId == fahrzeug.Id)];
            }
        }
        private async Task GetCrashtest(FahrzeugModel fahrzeug)
        {
            var queryParams = new Dictionary<string, string> { { "fahrzeugId", fahrzeug.Id.ToString() }, };

            var result = await _apiService.GetAsync<CrashtestResult>(ApiConstants.Crashtest, queryParams);

            if (result != null && result.Data != null)
            {
                fahrzeug.Crashtest = result.Data;
            }
        }

        private async Task GetPannenUndMaengel(FahrzeugModel fahrzeug)
        {
            var result = await _apiService.GetAsync<PannenUndMaengelResult>(ApiConstants.FahrzeugPannenUndMaengel, fahrzeug.Id.ToString());

            if (result != null && result.Data != null)
            {
                // Colors are set on all entries before the filter below, so the entries that are
                // kept already have them.
                foreach (var pannenkennziffer in result.Data.Statistik.Pannenkennziffern)
                {
                    pannenkennziffer.Color = UiHelper.GetBreakdownRatingColor(pannenkennziffer.Bewertungsschluessel);
                }

                fahrzeug.PannenUndMaengel = result.Data;

                // FindAll builds a new list with only the entries that have a count; three entries
                // with one Anzahl null leave two.
                var pannenkennziffern = fahrzeug.PannenUndMaengel.Statistik.Pannenkennziffern.FindAll(t => t.Anzahl.HasValue);

                fahrzeug.PannenUndMaengel.Statistik.Pannenkennziffern = pannenkennziffern;
            }
        }

        private async Task GetRueckrufe(FahrzeugModel fahrzeug)
        {
            var queryParams = new Dictionary<string, string> { { "fahrzeugId", fahrzeug.Id.ToString() }, };

            var result = await _apiService.GetAsync<RueckrufeResult>(ApiConstants.Rueckrufe, queryParams);

            // A zero-recall response is replaced by an empty RueckrufeData. A failed request leaves
            // Rueckrufe null, so the next FetchRemainingData call tries again.
            if (result != null && result.Data != null)
            {
                fahrzeug.Rueckrufe = result.Data.Anzahl != 0 ? result.Data : new RueckrufeData();
            }
        }

        private async Task GetMarke(FahrzeugModel fahrzeug)
        {
            // Uses the brand slug from the loaded details as the request argument.
            var result = await _apiService.GetAsync<MarkeResult>(ApiConstants.Marke, fahrzeug.Details.Eckdaten.MarkeSlug);

            if (result != null && result.Data != null)
            {
                fahrzeug.Marke = result.Data;
            }
        }

        /// <summary>
        /// Changes the tests in place and returns the same list; a null list is returned as null. A
        /// test whose Noten is null is skipped entirely, so its test object and target group colors
        /// are not set either, because those steps sit inside the same check.
        /// </summary>
        private List<BaureiheTest> SetRatingColors(List<BaureiheTest> tests)
        {
            // Check if the list is not null
            tests?.ForEach((autotest) =>
            {
                // Set colors only if grades is not null
                if (autotest.Noten != null)
                {
                    autotest.Noten.ForEach(note =>
                    {
                        // The grade named "Autokosten" is also copied onto the test itself as its
                        // cost grade and color; it still gets its own NoteFarbe on the next line.
                        if (note.Bezeichnung == "Autokosten")
                        {
                            autotest.Autokosten = note.Note;
                            autotest.AutokostenNoteFarbe = UiHelper.GetGradeColor(note.NoteZahl);
                        }
                        note.NoteFarbe = UiHelper.GetGradeColor(note.NoteZahl);

                        note.Unterkategorien.ForEach(kategorie =>
                        {
                            kategorie.NoteFarbe = UiHelper.GetGradeColor(kategorie.NoteZahl);
                        });
                    });

                    // Set color for test object grade, if the test has a test object
                    if (autotest.TestObjekt != null)
                    {
                        autotest.TestObjekt.FarbeGesamtnote = UiHelper.GetGradeColor(autotest.TestObjekt.Gesamtnote);
                    }

                    // Set colors for target group ratings; a test may come without them
                    if (autotest.Zielgruppenbewertung != null)
                    {
                        autotest.Zielgruppenbewertung.NoteFarbeSportlichkeit = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Sportlichkeit);
                        autotest.Zielgruppenbewertung.NoteFarbeFamilien = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Familien);
                        autotest.Zielgruppenbewertung.NoteFarbeSenioren = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Senioren);
                        autotest.Zielgruppenbewertung.NoteFarbePreisleistung = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Preisleistung);
                        autotest.Zielgruppenbewertung.NoteFarbeCity = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.City);
                        autotest.Zielgruppenbewertung.NoteFarbeTransport = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Transport);
                        autotest.Zielgruppenbewertung.NoteFarbeLangstrecken = UiHelper.GetGradeColor(autotest.Zielgruppenbewertung.Langstrecken);
                    }
                }
            });

            return tests;
        }

        private async Task SetAssetUrlsForBaseData(FahrzeugModel fahrzeug)
        {
            // Preview and detail URLs come from the same main image name and differ only in the
            // flag passed to the builder.
            fahrzeug.Assets = new FahrzeugAssetUrlModel
            {
                ImageUrlPreview = _assetUrlService.BuildFahrzeugImageUrl(fahrzeug.Details.Eckdaten.Bild.Name, false),
                ImageUrlDetail = _assetUrlService.BuildFahrzeugImageUrl(fahrzeug.Details.Eckdaten.Bild.Name, true)
            };

            fahrzeug.Assets.ImageUrls = new List<ImageUrlModel>();

            // Keep only the image urls that exist
            foreach (var image in fahrzeug.Details.Bildnamen)
            {
                string imageUrl = _assetUrlService.BuildFahrzeugImageUrl(image.Name, true);
                // Each gallery image costs one sequential existence request; images that do not
                // exist are dropped, and the remaining ones keep their order.
                var exists = await _apiService.UrlExists(imageUrl);
                if (exists)
                {
                    fahrzeug.Assets.ImageUrls.Add(new ImageUrlModel { Url = imageUrl });
                }
            }

            // The brand image is built only when the brand fetch succeeded; Marke.Bild is read
            // without a check.
            if (fahrzeug.Marke != null)
            {
                fahrzeug.Marke.ImageUrl = _assetUrlService.BuildMarkeImageUrl(fahrzeug.Marke.Bild.Name);
            }

            // Check 360 image url
            if (!string.IsNullOrEmpty(fahrzeug.Details.Eckdaten.Bild.Name))
            {
                // ImageUrl360 stays unset when no 360 filename can be derived from the main image
                // or the built URL does not exist.
                var image360 = _assetUrlService.FilenameImage360(fahrzeug.Details.Eckdaten.Bild.Name);
                if (!string.IsNullOrEmpty(image360))
                {
                    var imageUrl = _assetUrlService.BuildImage360Url(image360);
                    var exists = await _apiService.UrlExists(imageUrl);
                    if (exists)
                    {
                        fahrzeug.Assets.ImageUrl360 = imageUrl;
                    }
                }
            }

            // Set autotest pdf urls
            if (fahrzeug.Autotest != null)
            {
                // Tests without a test object get no PDF; each PDF URL is built from DokumentExt.
                var testObjekte = fahrzeug.Autotest.Where(t => t.TestObjekt != null).Select(t => t.TestObjekt);
                foreach (var testObjekt in testObjekte)
                {
                    testObjekt.PdfUrl = _assetUrlService.BuildPdfUrl(testObjekt.DokumentExt);
                }
            }
        }

        /// <summary>
        /// Unlike the base data step, these URLs are built without checking that they exist.
        /// </summary>
        private void SetAssetUrlsRemainingData(FahrzeugModel fahrzeug)
        {
            //Crashtest urls
            if (fahrzeug.Crashtest != null)
            {
                foreach (var weiteresBild in fahrzeug.Crashtest.WeitereBilder)
                {
                    weiteresBild.ImageUrl = _assetUrlService.BuildCrashtestImageUrl(weiteresBild.Dateiname);
                }
            }

            //Gebrauchtwageninfo urls
            if (fahrzeug.Gebrauchtwageninfo != null && !string.IsNullOrEmpty(fahrzeug.Gebrauchtwageninfo.Pdf))
            {
                fahrzeug.Gebrauchtwageninfo.PdfUrl = _assetUrlService.BuildPdfUrlGwInfo(fahrzeug.Gebrauchtwageninfo.Pdf);
            }
        }

        /// <summary>
        /// Turns HTML entities such as &amp;amp; back into plain characters in the text fields
        /// shown for the base data. Each level is checked for null, so a partly loaded model is
        /// accepted.
        /// </summary>
        private static void ReplaceHtmlEncodingForBaseData(FahrzeugModel fahrzeug)
        {
            if (fahrzeug != null)
            {
                if (fahrzeug.Details != null && fahrzeug.Details.Eckdaten != null)
                {
                    var eckdaten = fahrzeug.Details.Eckdaten;
                    eckdaten.Marke = HttpUtility.HtmlDecode(eckdaten.Marke);
                    eckdaten.Modell = HttpUtility.HtmlDecode(eckdaten.Modell);
                    eckdaten.Baureihe = HttpUtility.HtmlDecode(eckdaten.Baureihe);
                    eckdaten.Typ = HttpUtility.HtmlDecode(eckdaten.Typ);
                    eckdaten.Fahrzeug = HttpUtility.HtmlDecode(eckdaten.Fahrzeug);
                }

                if (fahrzeug.Autotest != null && fahrzeug.Autotest.Any())
                {
                    var testObjekte = fahrzeug.Autotest.Where(t => t.TestObjekt != null).Select(t => t.TestObjekt);
                    foreach (var testObjekt in testObjekte)
                    {
                        testObjekt.Fazit = HttpUtility.HtmlDecode(testObjekt.Fazit);
                    }
                }
            }
        }

        private static void ReplaceHtmlEncodingRemainingData(FahrzeugModel fahrzeug)
        {
            if (fahrzeug != null)
            {
                if (fahrzeug.Ecotest != null && fahrzeug.Ecotest.Any())
                {
                    foreach (var test in fahrzeug.Ecotest)
                    {
                        test.AutotestBeurteilung = HttpUtility.HtmlDecode(test.AutotestBeurteilung);
                    }
                }

                if (fahrzeug.Crashtest != null)
                {
                    fahrzeug.Crashtest.Fazit = HttpUtility.HtmlDecode(fahrzeug.Crashtest.Fazit);
                }

                if (fahrzeug.TechnischeDatenGruppen != null)
                {
                    foreach (var datenGruppe in fahrzeug.TechnischeDatenGruppen)
                    {
                        // Only these four entries in each group are decoded; all other technical
                        // values are left as they are.
                        HtmlDecodeValueForTechnicalDataEntry(datenGruppe.TechnischeDaten, "MARKE");
                        HtmlDecodeValueForTechnicalDataEntry(datenGruppe.TechnischeDaten, "TYP");
                        HtmlDecodeValueForTechnicalDataEntry(datenGruppe.TechnischeDaten, "MODELL");
                        HtmlDecodeValueForTechnicalDataEntry(datenGruppe.TechnischeDaten, "BAUREIHE");
                    }
                }

                if (fahrzeug.Rueckrufe != null && fahrzeug.Rueckrufe.Rueckrufe != null)
                {
                    foreach (var rueckruf in fahrzeug.Rueckrufe.Rueckrufe)
                    {
                        rueckruf.Varianteneingrenzung = HttpUtility.HtmlDecode(rueckruf.Varianteneingrenzung);
                        rueckruf.Details = HttpUtility.HtmlDecode(rueckruf.Details);
                    }
                }

                if (fahrzeug.Maengel != null)
                {
                    foreach (var mangel in fahrzeug.Maengel)
                    {
                        mangel.Beschreibung = HttpUtility.HtmlDecode(mangel.Beschreibung);
                    }
                }

                if (fahrzeug.Gebrauchtwageninfo != null)
                {
                    // Charakterisierung is read without a null check here as well.
                    fahrzeug.Gebrauchtwageninfo.Charakterisierung.FazitUeberschrift = HttpUtility.HtmlDecode(fahrzeug.Gebrauchtwageninfo.Charakterisierung.FazitUeberschrift);
                    fahrzeug.Gebrauchtwageninfo.Charakterisierung.Fazit = HttpUtility.HtmlDecode(fahrzeug.Gebrauchtwageninfo.Charakterisierung.Fazit);
                }
            }
        }

        private static void HtmlDecodeValueForTechnicalDataEntry(List<TechnischeDaten> daten, string nameInUppercase)
        {
            // Only the first entry whose Name matches, ignoring case under the current culture, is
            // decoded.
            var technicalDataEntry = daten.FirstOrDefault(x => x.Name.Equals(nameInUppercase, StringComparison.CurrentCultureIgnoreCase));
            if (technicalDataEntry != null)
            {
                technicalDataEntry.Wert = HttpUtility.HtmlDecode(technicalDataEntry.Wert);
            }
        }

        /// <summary>
        /// Splits the single string both by comma and by newline and keeps the split with more
        /// pieces. For "a, b, c" the comma split has three pieces and the newline split one, so the
        /// comma split wins. For "x\ny, z" both have two pieces, and on a tie the newline split is
        /// chosen. If neither splits, the original list is returned unchanged.
        /// </summary>
        private List<string> SplitSingleItemList(List<string> values)
        {
            var commaSplit = values[0].Split(',');
            var lineSplit = values[0].Split("\n");

            if (commaSplit.Length > 1 || lineSplit.Length > 1)
            {
                return [.. (commaSplit.Length > lineSplit.Length ? commaSplit : lineSplit)];
            }

            return values;
        }
    }
}
