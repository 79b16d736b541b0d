/*
 * Holds the used-car information returned for one model. GebrauchtwageninfosResult wraps a
 * GebrauchtwagenData, which carries the names, a Charakterisierung summary with strengths and
 * weaknesses, lists of defects and model-history entries, and image and PDF references. Alongside
 * the received fields sit NotMapped properties that entity mapping leaves out and that are
 * computed for display.
 */
using Cynolin.AutoDb.Models.Apil.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cynolin.AutoDb.Models.Apil.Fahrzeug.Gebrauchtwageninfos
{
    public class GebrauchtwageninfosResult : CynolinResultBase
    {
        public GebrauchtwagenData Data { get; set; }
    }

    public class GebrauchtwagenData
    {
        public int InfoId { get; set; }
        public string Slug { get; set; }
        public string Markenname { get; set; }
        public string Modellbezeichnung { get; set; }
        public Charakterisierung Charakterisierung { get; set; }
        public List<GebrauchtwagenMaengel> Maengel { get; set; }
        public List<Modellgeschichte> Modellgeschichte { get; set; }
        public string Bild { get; set; }
        public string Pdf { get; set; }

        /// <summary>
        /// This depends on PdfUrl, not Pdf, so the link stays hidden until some code assigns
        /// PdfUrl. A null or empty value hides it.
        /// </summary>
        [NotMapped] public bool PdfLinkVisible => !String.IsNullOrEmpty(PdfUrl);
        
        [NotMapped] public string PdfUrl { get; set; }
        
        /// <summary>
        /// A null Markenname or Modellbezeichnung is concatenated as empty text, which leaves extra
        /// spaces instead of throwing.
        /// </summary>
        [NotMapped] public string LabelModellgeschichte => "Modellgeschichte des " + Markenname + " " + Modellbezeichnung;    
    }

    public class Charakterisierung
    {
        public int Id { get; set; }
        public string FazitUeberschrift { get; set; }
        public string Fazit { get; set; }
        public List<string> Staerken { get; set; }
        public List<string> Schwaechen { get; set; }
        /// <summary>
        /// True if either list has at least one entry. A null list counts as empty, so two null
        /// lists give false.
        /// </summary>
        [NotMapped] public bool StaerkenSchwaechenVisible => (Staerken != null && Staerken.Count > 0) || (Schwaechen != null && Schwaechen.Count > 0);
        
    }

    /// <summary>
    /// A known defect of the used car.
    /// </summary>
    public class GebrauchtwagenMaengel
    {
    }

    /// <summary>
    /// One change in the model history; SortDate orders the entries and gives the shown date.
    /// </summary>
    public class Modellgeschichte
    {
        public DateTime SortDate { get; set; }
        public string AenderungArt { get; set; }

        /// <summary>
        /// Month and year only, e.g. "09/2019".
        /// </summary>
        [NotMapped] public string FormattedDisplayDate => SortDate.ToString("MM/yyyy");
    }
}
